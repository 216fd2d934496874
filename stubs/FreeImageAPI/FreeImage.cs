// Stand-in for the FreeImage .NET wrapper (FreeImageAPI), which no registry here serves. It holds
// only what TwUtil calls and does that work with System.Drawing: the format is read from a file's
// leading bytes, the pages of a multi-page TIFF are the frames of the decoded image, and a page is
// saved and loaded back through the framework's encoders.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
        FIF_BMP,
        /// <summary>
        /// Values after FIF_BMP run on one by one in this stub, unlike FreeImage, where FIF_JPEG is
        /// 2 and FIF_PNG 13.
        /// </summary>
        FIF_JPEG,
        FIF_PNG,
        FIF_GIF,
        FIF_TIFF
    }

    public enum FREE_IMAGE_LOAD_FLAGS
    {
        DEFAULT = 0
    }

    public enum FREE_IMAGE_SAVE_FLAGS
    {
        TIFF_NONE = 0
    }

    /// <summary>The memory a multi-page image is decoded from; it must live as long as the image.</summary>
    public struct FIMEMORY
    {
        internal MemoryStream Stream;
    }

    public struct FIMULTIBITMAP
    {
        internal Image Image;

        public void SetNull()
        {
            Image = null;
        }
    }

    public struct FIBITMAP
    {
        internal Bitmap Bitmap;
    }

    public static class FreeImage
    {
        public static FREE_IMAGE_FORMAT GetFileTypeFromStream(Stream stream)
        {
            byte[] head = new byte[4];
            int read = stream.Read(head, 0, head.Length);
            if (read >= 2 && head[0] == 'B' && head[1] == 'M')
                return FREE_IMAGE_FORMAT.FIF_BMP;
            if (read >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
                return FREE_IMAGE_FORMAT.FIF_JPEG;
            if (read == 4 && head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                return FREE_IMAGE_FORMAT.FIF_PNG;
            if (read == 4 && head[0] == 'G' && head[1] == 'I' && head[2] == 'F' && head[3] == '8')
                return FREE_IMAGE_FORMAT.FIF_GIF;
            if (read == 4 && ((head[0] == 'I' && head[1] == 'I' && head[2] == 42 && head[3] == 0)
                || (head[0] == 'M' && head[1] == 'M' && head[2] == 0 && head[3] == 42)))
                return FREE_IMAGE_FORMAT.FIF_TIFF;
            return FREE_IMAGE_FORMAT.FIF_UNKNOWN;
        }

        /// <summary>
        /// Format and flags are ignored in this stub, which lets System.Drawing pick the decoder
        /// from the data, unlike FreeImage, which decodes with the given format's plugin.
        /// </summary>
        public static FIMULTIBITMAP LoadMultiBitmapFromStream(Stream stream, FREE_IMAGE_FORMAT format, FREE_IMAGE_LOAD_FLAGS flags, out FIMEMORY memory)
        {
            memory = new FIMEMORY { Stream = new MemoryStream() };
            stream.CopyTo(memory.Stream);
            memory.Stream.Position = 0;
            return new FIMULTIBITMAP { Image = Image.FromStream(memory.Stream) };
        }

        public static int GetPageCount(FIMULTIBITMAP bitmap)
        {
            foreach (Guid dimension in bitmap.Image.FrameDimensionsList)
            {
                if (dimension == FrameDimension.Page.Guid)
                    return bitmap.Image.GetFrameCount(FrameDimension.Page);
            }
            return 1;
        }

        public static FIBITMAP LockPage(FIMULTIBITMAP bitmap, int page)
        {
            if (GetPageCount(bitmap) > 1)
                bitmap.Image.SelectActiveFrame(FrameDimension.Page, page);
            return new FIBITMAP { Bitmap = new Bitmap(bitmap.Image) };
        }

        /// <summary>
        /// The changed argument is ignored in this stub, unlike FreeImage, which writes an edited
        /// page back into the multi-page image.
        /// </summary>
        public static void UnlockPage(FIMULTIBITMAP bitmap, FIBITMAP page, bool changed)
        {
            page.Bitmap.Dispose();
        }

        /// <summary>
        /// The flags are ignored and failure throws in this stub, unlike FreeImage, which returns
        /// false.
        /// </summary>
        public static bool Save(FREE_IMAGE_FORMAT format, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            dib.Bitmap.Save(filename, GetImageFormat(format));
            return true;
        }

        public static Bitmap LoadBitmap(string filename, FREE_IMAGE_LOAD_FLAGS flags, ref FREE_IMAGE_FORMAT format)
        {
            // The file is decoded from a copy in memory and not kept open, so the caller may
            // delete it at once.
            using (MemoryStream memory = new MemoryStream(File.ReadAllBytes(filename)))
            {
                if (format == FREE_IMAGE_FORMAT.FIF_UNKNOWN)
                    format = GetFileTypeFromStream(memory);
                memory.Position = 0;
                using (Image image = Image.FromStream(memory))
                    return new Bitmap(image);
            }
        }

        public static bool CloseMultiBitmap(FIMULTIBITMAP bitmap, FREE_IMAGE_SAVE_FLAGS flags)
        {
            bitmap.Image.Dispose();
            return true;
        }

        public static bool CloseMultiBitmapEx(ref FIMULTIBITMAP bitmap)
        {
            bitmap.Image.Dispose();
            bitmap.SetNull();
            return true;
        }

        public static void CloseMemory(FIMEMORY memory)
        {
            memory.Stream.Dispose();
        }

        private static ImageFormat GetImageFormat(FREE_IMAGE_FORMAT format)
        {
            switch (format)
            {
                case FREE_IMAGE_FORMAT.FIF_BMP: return ImageFormat.Bmp;
                case FREE_IMAGE_FORMAT.FIF_JPEG: return ImageFormat.Jpeg;
                case FREE_IMAGE_FORMAT.FIF_PNG: return ImageFormat.Png;
                case FREE_IMAGE_FORMAT.FIF_GIF: return ImageFormat.Gif;
                case FREE_IMAGE_FORMAT.FIF_TIFF: return ImageFormat.Tiff;
                default: throw new ArgumentException("Unknown image format", nameof(format));
            }
        }
    }
}
