/*
 * Holds an image together with its preview, source path and index, and produces a Bitmap from it
 * on demand. GetBitmap returns the in-memory original when there is one. Otherwise it opens the
 * file and returns the first page that can be re-encoded as TIFF into memory, logging each failure
 * to the console and moving to the next page. It returns null when the file is missing or no page
 * succeeds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BelreTo.Utils;

namespace BelreTo.Data
{
    public class TwImage
    {
        public Image OriginalImage = null;
        public Image PreviewImage = null;
        public string FileFullPath = "";
        public int Index = 0;

        public TwImage(Image original, Image preview, string fileFullPath, int index)
        {
            OriginalImage = original;
            PreviewImage = preview;
            FileFullPath = fileFullPath;
            Index = index;
        }
        
        public Bitmap GetBitmap()
        {
            // The original is cast rather than copied, so the caller shares the stored object.
            if (OriginalImage != null) return (Bitmap)OriginalImage;

            if (File.Exists(FileFullPath))
            {
                // The source image is released however the method leaves this block.
                using Image image = TwUtil.GetFromMultiPage(FileFullPath, 0);
                var frames = image.GetFrameCount(FrameDimension.Page);

                for (var i = 0; i < frames; ++i)
                {
                    try
                    {
                        image.SelectActiveFrame(FrameDimension.Page, i);
                        // The stream is not disposed; Image.FromStream needs its stream kept open
                        // for the lifetime of the image.
                        MemoryStream stream = new MemoryStream();

                        image.Save(stream, ImageFormat.Tiff);
                        
                        return (Bitmap)Image.FromStream(stream);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Bitmap image creation failed: " + e.Message);
                    }
                }
            }
            
            return null;
        }
    }

    /// <summary>
    /// Device an image came from; its values serve as a TwImage's index.
    /// </summary>
    public static class TwDeviceType
    {
        public const int TALBEVAN_DEV_NONE = 0;
    }
}
