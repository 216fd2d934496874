/*
 * A TableLayoutPanel with no added behaviour, edited in the designer through ControlDesigner
 * instead of a container designer.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BelreTo.Controls
{
	[Designer(typeof(ControlDesigner))]
	public class TwTransparentPanel : TableLayoutPanel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TwTransparentPanel()
		{
		}
	}
}
