/*
 * Derives from the WinForms TextBox, adding two static methods that return constant booleans.
 */
using System.Windows.Forms;

namespace Controls {
    class FrameworkTextBox : TextBox {
        internal static bool ReturnsTrue(){return true;}
        internal static bool ReturnsFalse(){return false;}
    }
}
