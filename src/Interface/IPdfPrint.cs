using System.Drawing;
namespace BelreTo.Interface;

/// <summary>
/// Renders PDF files for TwImagePageView. The library's caller hands an implementation in through
/// TwImagePageView.IPdfPrint; pages are counted from 1.
/// </summary>
public interface IPdfPrint
{
	int GetNumberOfPages(string path);

	Bitmap GetBitmapFromPdfPage(string path, int pageNum, int dpiX, int dpiY);
}
