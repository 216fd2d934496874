/*
 * Loads a new image from the file at FilePath on each GetImage call.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
namespace BelreTo.Controls;

public class FileImageInfo : IImageInfo
{
	public string FilePath;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Image GetImage()
	{
		return Image.FromFile(FilePath);
	}
}
