/*
 * A context menu strip that behaves just like its base, adding nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelreTo.Styles;

namespace BelreTo.Controls
{
	public class TwContextMenu : ContextMenuStrip
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TwContextMenu()
		{
		}
	}
}
