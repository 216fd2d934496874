/*
 * Declares an empty Panel subclass that adds no behaviour of its own.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace BelreTo.Controls
{
    public class TwPanel : Panel
    {
    }
}
