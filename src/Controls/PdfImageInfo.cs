/*
 * Renders one page of a PDF file as an image on demand, through the IPdfPrint given to the
 * constructor. FilePath, PageNum and PDFResolution are set afterwards and read at each GetImage
 * call, so they must be set first. The same resolution is passed for both axes.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using BelreTo.Interface;
namespace BelreTo.Controls;

public class PdfImageInfo : IImageInfo
{
	public string FilePath;

	public int PageNum;

	private int pdfResolution;

	private IPdfPrint pdfPrint;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PdfImageInfo(IPdfPrint pdfPrint)
	{
		this.pdfPrint = pdfPrint;
	}

	public int PDFResolution
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return pdfResolution;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			pdfResolution = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Image GetImage()
	{
		return pdfPrint.GetBitmapFromPdfPage(FilePath, PageNum, PDFResolution, PDFResolution);
	}
}
