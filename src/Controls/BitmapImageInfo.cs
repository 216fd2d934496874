/*
 * Supplies an image held in memory: GetImage returns the Bitmap assigned to Bmp unchanged, or null
 * when none is assigned.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace BelreTo.Controls;

public class BitmapImageInfo : IImageInfo
{
	public Bitmap Bmp;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Image GetImage()
	{
		return Bmp;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public BitmapImageInfo()
	{
	}
}
