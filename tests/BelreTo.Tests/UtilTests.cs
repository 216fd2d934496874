/*
 * Tests the image utilities, the image sources and the default style's font by building
 * solid-color bitmaps with Filled and by reading a two-page TIFF kept beside the test assembly.
 * Assertions check sizes and sample single pixels, so each test states which color a given point
 * must land in. The assembly attribute below runs all tests in this assembly one at a time.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using BelreTo.Controls;
using BelreTo.Data;
using BelreTo.Fonts;
using BelreTo.Interface;
using BelreTo.Styles;
using BelreTo.Utils;
using FreeImageAPI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelreTo.Tests
{
    public class UtilTests
    {
        /// <summary>
        /// Resolved from the test assembly's own folder; the tests read its first page as 40x30 red
        /// and its second as 20x10 blue.
        /// </summary>
        internal static readonly string TwoPageTiff = Path.Combine(Path.GetDirectoryName(typeof(UtilTests).Assembly.Location), "Data", "two-pages.tif");

        /// <summary>
        /// The caller owns the returned bitmap; the Graphics is disposed once the fill is done.
        /// </summary>
        internal static Bitmap Filled(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void CropAndResizeKeepTheirSizes()
        {
            Bitmap source = Filled(400, 400, Color.Red);
            using (Graphics g = Graphics.FromImage(source))
                g.FillRectangle(Brushes.Blue, 200, 200, 200, 200);

            // The 50.7 width yields a 50-pixel crop, so the fractional part is dropped; crop pixel
            // (25,20) maps to source (235,230), inside the blue quadrant.
            Bitmap crop = TwUtil.CropImage(source, new RectangleF(210, 210, 50.7f, 40));
            Assert.Equal(new Size(50, 40), crop.Size);
            Assert.Equal(Color.Blue.ToArgb(), crop.GetPixel(25, 20).ToArgb());

            Assert.Equal(new Size(120, 60), TwUtil.ResizeBitmap(source, 120, 60).Size);
            // With aspect kept, a square 400x400 asked to fit 200x100 is bounded by the smaller
            // side, giving 100x100.
            Assert.Equal(new Size(100, 100), TwUtil.ResizeBitmap(source, 200, 100, true).Size);
            // A zero width returns the very same source instance rather than a new bitmap.
            Assert.Same(source, TwUtil.ResizeBitmap(source, 0, 100, true));
        }

        [Fact]
        public void ResizeImageWithAspectLettersboxesInWhite()
        {
            // 400x200 scaled into 300x300 becomes 300x150, centered with 75-pixel white bands
            // above and below, so y=40 is band and the center is red.
            Image wide = TwUtil.ResizeImageWithAspect(Filled(400, 200, Color.Red), 300, 300);
            Bitmap result = (Bitmap)wide;
            Assert.Equal(new Size(300, 300), result.Size);
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(150, 40).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), result.GetPixel(150, 150).ToArgb());

            // 200x400 becomes 150x300 with 75-pixel white bands at left and right, so x=40 is
            // band.
            Bitmap tall = (Bitmap)TwUtil.ResizeImageWithAspect(Filled(200, 400, Color.Red), 300, 300);
            Assert.Equal(Color.White.ToArgb(), tall.GetPixel(40, 150).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), tall.GetPixel(150, 150).ToArgb());
        }

        [Fact]
        public void RotationAndProportionsFollowTheirRules()
        {
            // Quarter turns either way swap width and height; 45 degrees keeps the original 40x30.
            Assert.Equal(new Size(30, 40), TwUtil.RotateBitmap(Filled(40, 30, Color.Red), 90).Size);
            Assert.Equal(new Size(30, 40), TwUtil.RotateBitmap(Filled(40, 30, Color.Red), -90).Size);
            Assert.Equal(new Size(40, 30), TwUtil.RotateBitmap(Filled(40, 30, Color.Red), 45).Size);

            // 640*1080/1920 = 360, and 360*1920/1080 = 640.
            Assert.Equal(360, TwUtil.GetProportionalHeight(640, new Size(1920, 1080)));
            Assert.Equal(640, TwUtil.GetProportionalWidth(360, new Size(1920, 1080)));
            Assert.Equal(Color.FromArgb(0x2B, 0x93, 0xAF).ToArgb(), TwUtil.GetColorFromHex("2B93AF").ToArgb());
        }

        [Fact]
        public void MultiPageTiffGivesEachPage()
        {
            Assert.Equal(FREE_IMAGE_FORMAT.FIF_TIFF, TwUtil.GetImageFileType(TwoPageTiff));
            Assert.Equal(2, TwUtil.GetMultiPageCount(TwoPageTiff));

            // Page index 1 is the second page, so indices start at zero.
            Bitmap second = TwUtil.GetFromMultiPage(TwoPageTiff, 1);
            Assert.Equal(new Size(20, 10), second.Size);
            Assert.Equal(Color.Blue.ToArgb(), second.GetPixel(5, 5).ToArgb());
        }

        [Fact]
        public void TwImageGetBitmapReadsMemoryThenFile()
        {
            Bitmap inMemory = Filled(4, 4, Color.Red);
            Assert.Same(inMemory, new TwImage(inMemory, null, "", TwDeviceType.TALBEVAN_DEV_NONE).GetBitmap());

            // With no bitmap the file path is read instead, giving the TIFF's first page.
            Bitmap fromFile = new TwImage(null, null, TwoPageTiff, 0).GetBitmap();
            Assert.Equal(new Size(40, 30), fromFile.Size);
            Assert.Equal(Color.Red.ToArgb(), fromFile.GetPixel(1, 1).ToArgb());

            // A missing file gives null rather than an exception.
            Assert.Null(new TwImage(null, null, "/no/such/file.tif", 0).GetBitmap());
        }

        /// <summary>
        /// Fake PDF reader that records its arguments and returns a bitmap sized from pageNum and
        /// dpiX, so the image size reveals which values were passed.
        /// </summary>
        private class PagePrinter : IPdfPrint
        {
            public string Asked;

            public int GetNumberOfPages(string path) => 3;

            public Bitmap GetBitmapFromPdfPage(string path, int pageNum, int dpiX, int dpiY)
            {
                Asked = path + " " + pageNum + " " + dpiX + " " + dpiY;
                return Filled(pageNum, dpiX, Color.Red);
            }
        }

        [Fact]
        public void ImageInfosGiveTheirPictures()
        {
            Assert.Equal(new Size(40, 30), new FileImageInfo { FilePath = TwoPageTiff }.GetImage().Size);

            Bitmap bmp = Filled(3, 3, Color.Red);
            Assert.Same(bmp, new BitmapImageInfo { Bmp = bmp }.GetImage());

            PagePrinter printer = new PagePrinter();
            PdfImageInfo pdf = new PdfImageInfo(printer) { FilePath = "a.pdf", PageNum = 2, PDFResolution = 72 };
            // A 2x72 size means page 2 and a horizontal resolution of 72 arrived; Asked confirms
            // the vertical resolution is also 72.
            Assert.Equal(new Size(2, 72), pdf.GetImage().Size);
            Assert.Equal("a.pdf 2 72 72", printer.Asked);
        }

        [Fact]
        public void DefaultStyleFontAndTheEmbeddedFontAreSegoeUi()
        {
            Assert.Equal("Segoe UI", new TwDefaultStyle().GetFontFamily().Name);

            // test.sh makes the placeholder an installed font, so the embedded one is read here.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // Both methods are private static and called by reflection; fonts must be loaded
            // before FindPrivateFont can return one.
            typeof(FontLoader).GetMethod("LoadPrivateFonts", flags).Invoke(null, null);
            FontFamily embedded = (FontFamily)typeof(FontLoader).GetMethod("FindPrivateFont", flags).Invoke(null, new object[] { "Segoe UI" });
            Assert.Equal("Segoe UI", embedded.Name);
        }
    }
}
