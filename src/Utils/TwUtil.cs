/*
 * Image utilities for a Windows Forms program: cropping, scaling, rotating, aspect-ratio sizing,
 * DPI scaling, colour parsing, faking control transparency and reading TIFF pages through
 * FreeImage. Each method is static and self-contained except for the cached DPI ratio, which
 * GetDPIScaledValue reads through AccGetDpiRatio. Most resize methods return a new bitmap and
 * leave the source with the caller; RotateBitmap changes its argument in place. The FreeImage
 * helpers open the file themselves and close their native handles before returning.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using FreeImageAPI;

#endregion

namespace BelreTo.Utils {
	public class TwUtil {
		/// <summary>
		/// DPI divided by 96, cached after the first read; -1 marks it as not yet read.
		/// </summary>
		private static float dpiRatio = -1;

		#region DeviceCap enum

		/// <summary>
		/// Index values passed to GetDeviceCaps to choose which device capability it returns.
		/// </summary>
		public enum DeviceCap {
			VERTRES = 10,
			DESKTOPVERTRES = 117,
			LOGPIXELSX = 88,
			LOGPIXELSY = 90
		}

		/// <summary>
		/// Laid out for RtlGetVersion, which fills it in; the fields must stay in this order and
		/// with these sizes.
		/// </summary>
		internal struct OsVersionInfoEx {
			internal int dwOSVersionInfoSize;
			internal int dwMajorVersion;
			internal int dwMinorVersion;
			internal int dwBuildNumber;
			internal int dwPlatformId;

			/// <summary>
			/// Stored inline as a fixed 128-character buffer, not as a pointer.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			internal string szCSDVersion;

			internal ushort wServicePackMajor;
			internal ushort wServicePackMinor;
			internal short wSuiteMask;
			internal byte wProductType;
			internal byte wReserved;
		}

		#endregion

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		[DllImport("dwmapi.dll")]
		public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

		/// <summary>
		/// Returns 0 on success, in which case the struct holds the running OS version.
		/// </summary>
		[SecurityCritical]
		[DllImport("ntdll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern int RtlGetVersion(ref OsVersionInfoEx versionInfo);

		/// <summary>
		/// A value such as "FF8000" becomes "#FF8000" before parsing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Color GetColorFromHex(string hex) {
			// FromHtml reads hex digits only after a leading '#'; the styles pass bare digits.
			return ColorTranslator.FromHtml("#" + hex);
		}

		#region image resizing!

		/// <summary>
		/// Returns a new bitmap holding the cropRect area of src, scaled to fill it; the caller
		/// owns both bitmaps.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap CropImage(Bitmap src, RectangleF cropRect) {
			// Width and height are truncated, so a 100.7 by 50.2 rect gives a 100 by 50 target and
			// the area is scaled down slightly to fit.
			Bitmap target    = new Bitmap((int)cropRect.Width, (int)cropRect.Height);
			Graphics graphics = Graphics.FromImage(target);

			try {
				graphics.DrawImage(src, new Rectangle(0, 0, target.Width, target.Height), cropRect, GraphicsUnit.Pixel);
			} finally { //dispose all occurences!!
				if (graphics != null)
					graphics.Dispose();
			}

			return target;
		}

		/// <summary>
		/// Height that keeps the image's width-to-height ratio at the given width: width 300 with a
		/// 400x200 image gives ratio 2 and height 150.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetProportionalHeight(int width, Size imageSize) {
			float aspectRatio = float.Parse(imageSize.Width.ToString()) / imageSize.Height;
			var target       = Math.Round(width / aspectRatio);
			return int.Parse(target.ToString());
		}


		/// <summary>
		/// With a 144 DPI screen the ratio is 1.5, so 10 becomes 15.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetDPIScaledValue(int valueToScale) {
			return (int)Math.Round(valueToScale * AccGetDpiRatio());
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float AccGetDpiRatio() {
			// Reads the horizontal DPI of the screen once; later calls return the cached value
			// even if the DPI changes.
			if (dpiRatio == -1)
				dpiRatio = Graphics.FromHwnd(IntPtr.Zero).DpiX / 96f;
			return dpiRatio;
		}


		/// <summary>
		/// Inverse of GetProportionalHeight: height 150 with a 400x200 image gives 150 * 2 = 300.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetProportionalWidth(int height, Size imageSize) {
			float aspectRatio = float.Parse(imageSize.Width.ToString()) / imageSize.Height;
			var target       = Math.Round(height * aspectRatio);
			return int.Parse(target.ToString());
		}

		/// <summary>
		/// Rotates the given bitmap in place and returns that same instance; any other angle, such
		/// as 0, 45 or 360, leaves it unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap RotateBitmap(Bitmap tmpImage, int imageRotation) {
			if (imageRotation == 90 || imageRotation == -270) {
				tmpImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
			} else if (imageRotation == 180 || imageRotation == -180) {
				tmpImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
			} else if (imageRotation == 270 || imageRotation == -90) {
				tmpImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
			}
			return tmpImage;
		}

		/// <summary>
		/// Stretches to exactly nWidth by nHeight without keeping the aspect ratio; a zero size or
		/// null input returns the input itself rather than a copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight) {
			if (nWidth == 0 || nHeight == 0 || b == null)
				return b;

			Bitmap   target = new Bitmap(nWidth, nHeight);
			Graphics g      = Graphics.FromImage(target);

			try {
				g.DrawImage(b, 0, 0, nWidth, nHeight);
			} finally {
				if (g != null)
					g.Dispose();
			}

			return target;
		}

		/// <summary>
		/// Scales the container size down by the larger of the two container-to-base ratios, so the
		/// result fits inside the base size minus the offset on each side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Size CalculateRatioSize(Size src, Size containerSize, int offsetForRelativeMouseReactivity) {
			Size baseSize   = new Size(src.Width - offsetForRelativeMouseReactivity * 2, src.Height - offsetForRelativeMouseReactivity * 2);
			Size targetSize = containerSize;

			float widthRatio  = (float)targetSize.Width / baseSize.Width;
			float heightRatio = (float)targetSize.Height / baseSize.Height;

			// Both ratios are zero only when the container is 0x0; the base size is then returned
			// as is.
			if (widthRatio == 0 && heightRatio == 0)
				return baseSize;

			float ratio = heightRatio > widthRatio ? heightRatio : widthRatio;

			int finalWidth  = (int)(targetSize.Width / ratio);
			int finalHeight = (int)(targetSize.Height / ratio);

			return new Size(finalWidth, finalHeight);
		}

		/// <summary>
		/// Resizes a bitmap
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight, bool preserveAspectRatio) {
			if (nWidth == 0 || nHeight == 0 || b == null)
				return b;

			// Here the requested size is the base and the bitmap size is the container: asking for
			// 200x100 from a 400x400 bitmap gives ratios 2 and 4, so 400/4 yields 100x100.
			if (preserveAspectRatio) {
				Size resizedSize = CalculateRatioSize(new Size(nWidth, nHeight), b.Size, 0);
				nWidth  = resizedSize.Width;
				nHeight = resizedSize.Height;
			}

			Bitmap   target = new Bitmap(nWidth, nHeight);
			Graphics g      = Graphics.FromImage(target);

			try {
				g.DrawImage(b, 0, 0, nWidth, nHeight);
			} finally {
				if (g != null)
					g.Dispose();
			}

			// Forces a collection after each resize so freed GDI+ bitmaps release their memory
			// sooner.
			GC.Collect();

			return target;
		}

		/// <summary>
		/// Fits the image inside Width by Height, centred, and returns a canvas of exactly that
		/// size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Image ResizeImageWithAspect(Image imgPhoto, int Width, int Height) {
			Bitmap bmPhoto = null;
			var    retries = 0;
			// Tries up to five times, collecting garbage and waiting one second after each
			// OutOfMemoryException; if every try fails, null is returned.
			while (retries < 5) {
				try {
					int           sourceWidth  = imgPhoto.Width;
					int           sourceHeight = imgPhoto.Height;

					int sourceX      = 0;
					int sourceY      = 0;
					int destX        = 0;
					int destY        = 0;

					float nPercent  = 0;
					float nPercentW = (float)Width / sourceWidth;
					float nPercentH = (float)Height / sourceHeight;

					// The smaller ratio wins and the leftover space is split evenly: 400x200 into
					// 100x100 gives 0.25, a 100x50 image and destY of 25.
					if (nPercentH < nPercentW) {
						nPercent = nPercentH;
						destX    = System.Convert.ToInt16((Width - sourceWidth * nPercent) / 2);
					} else {
						nPercent = nPercentW;
						destY    = System.Convert.ToInt16((Height - sourceHeight * nPercent) / 2);
					}

					int destWidth  = (int)(sourceWidth * nPercent);
					int destHeight = (int)(sourceHeight * nPercent);

					// The canvas is always the full requested size, cleared to white, so letterbox
					// bands are white and there is no alpha channel. It has 32 bits a pixel, since
					// Mono draws a 24-bit image blank on screen where it is not scaled.
					bmPhoto = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
					// A bitmap made in memory under Mono has no resolution, which SetResolution
					// refuses; the canvas then keeps its own.
					if (imgPhoto.HorizontalResolution > 0 && imgPhoto.VerticalResolution > 0)
						bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

					Graphics grPhoto = Graphics.FromImage(bmPhoto);
					grPhoto.Clear(Color.White);
					grPhoto.DrawImage(imgPhoto,
					                  new Rectangle(destX, destY, destWidth, destHeight),
					                  new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
					                  GraphicsUnit.Pixel);

					grPhoto.Dispose();

					GC.Collect();
					return bmPhoto;
				} catch (OutOfMemoryException) {
					//free memory and retry
					bmPhoto = null;
					// Waiting for finalizers lets pending GDI+ objects release native memory
					// before the next attempt.
					GC.Collect();
					GC.WaitForPendingFinalizers();
					Thread.Sleep(1000);
				}

				retries++;
			}

			return bmPhoto;
		}

		#endregion

		#region transparency stuff

		/// <summary>
		/// makes some control transparent
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MakeTransparentControl(Control control, Graphics g) {
			// A control without a parent has nothing behind it to draw, so g is left untouched.
			Control parent = control.Parent;
			if (parent == null)
				return;

			var controlBounds = control.Bounds;

			var    controls = parent.Controls;
			int    index    = controls.IndexOf(control);
			Bitmap bitmap   = null;

			// Higher indexes in Controls sit further back in z-order, so this walks from the
			// backmost sibling towards the control, letting nearer siblings overwrite farther
			// ones.
			for (int i = controls.Count - 1; i > index; i--) {
				try {
					var sibling = controls[i];
					var bounds  = sibling.Bounds;

					if (bounds.IntersectsWith(controlBounds)) {
						if (bitmap == null)
							bitmap = new Bitmap(parent.Width, parent.Height);

						sibling.DrawToBitmap(bitmap, bounds);
					}
				} catch (Exception) {
					//just doesn't get transparency going on
				}
			}

			if (bitmap != null) {
				// Copies the part of the parent-sized bitmap under the control into its client
				// area, so the siblings behind it show through.
				g.DrawImage(bitmap, control.ClientRectangle, controlBounds, GraphicsUnit.Pixel);
				bitmap.Dispose();
			}
		}

		#endregion

		#region my own awesome windows version detection!!

		/// <summary>
		/// checks whether Aero is enabled or not!
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAeroEnabled() {
			return false;
		}

		/// <summary>
		/// Asks ntdll for the version first; when RtlGetVersion does not return 0, the runtime's
		/// own reported version is used instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int GetOsMajorVersion() {
			OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
			versionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));

			if (RtlGetVersion(ref versionInfo) == 0)
				return versionInfo.dwMajorVersion;

			return Environment.OSVersion.Version.Major;
		}

		#endregion

		#region FreeImage Convert To TrueColor!

		/// <summary>
		/// convert indexed bitmap to truecolor bitmap!
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Image Indexed2Image(Image img, PixelFormat fmt) {
			// Redrawing onto a new bitmap of format fmt converts an indexed image to that format;
			// the source image is left as it was.
			Bitmap bmp = new Bitmap(img.Width, img.Height, fmt);
			using(Graphics g = Graphics.FromImage(bmp)) {
				g.DrawImage(img, 0, 0, img.Width, img.Height);
				g.Dispose();
			}

			return bmp;
		}

		/// <summary>
		/// gets image file type from file
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FREE_IMAGE_FORMAT GetImageFileType(string file) {
			// FreeImage detects the format from the file's contents rather than its extension.
			var          stream = File.OpenRead(file);
			FREE_IMAGE_FORMAT target = FreeImage.GetFileTypeFromStream(stream);
			stream.Close();
			return target;
		}

		/// <summary>
		/// returns count of images in file
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetMultiPageCount(string file) {
			// Reads the file as TIFF whatever its extension, then closes the multi-page handle,
			// its memory and the stream before returning the count.
			FIMEMORY memory;
			var          stream = File.OpenRead(file);
			var          multiBitmap = FreeImage.LoadMultiBitmapFromStream(stream, FREE_IMAGE_FORMAT.FIF_TIFF, FREE_IMAGE_LOAD_FLAGS.DEFAULT, out memory);
			int          target = FreeImage.GetPageCount(multiBitmap);
			FreeImage.CloseMultiBitmap(multiBitmap, FREE_IMAGE_SAVE_FLAGS.TIFF_NONE);
			FreeImage.CloseMemory(memory);
			multiBitmap.SetNull();
			stream.Close();
			return target;
		}

		/// <summary>
		/// returns specific page from multipage tiff
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap GetFromMultiPage(string file, int page) {
			var          stream = File.OpenRead(file);
			FIMEMORY memory;
			var          multiBitmap = FreeImage.LoadMultiBitmapFromStream(stream, FREE_IMAGE_FORMAT.FIF_TIFF, FREE_IMAGE_LOAD_FLAGS.DEFAULT, out memory);
			FreeImage.GetPageCount(multiBitmap);
			// Locks one page for reading; it is unlocked with false below, so the file is not
			// changed.
			var          pageBitmap = FreeImage.LockPage(multiBitmap, page);
			// The chosen page goes through a temp file of its own, so concurrent calls do not share
			// one.
			string       tempFile = Path.GetTempPath() + "temp_img_tiff_" + Guid.NewGuid().ToString("N") + ".bmp";
			// The page is written out as BMP and read back, which gives a GDI+ Bitmap that no
			// longer depends on the FreeImage handles closed next.
			FreeImage.Save(FREE_IMAGE_FORMAT.FIF_BMP, pageBitmap, tempFile, FREE_IMAGE_SAVE_FLAGS.TIFF_NONE);
			FreeImage.UnlockPage(multiBitmap, pageBitmap, false);
			FreeImage.CloseMultiBitmapEx(ref multiBitmap);
			FreeImage.CloseMemory(memory);
			multiBitmap.SetNull();
			stream.Flush();
			stream.Close();
			stream.Dispose();

			FREE_IMAGE_FORMAT unknown = FREE_IMAGE_FORMAT.FIF_UNKNOWN;
			// Passing FIF_UNKNOWN by reference lets FreeImage detect the temp file's format
			// itself.
			Bitmap            resImg  = FreeImage.LoadBitmap(tempFile, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref unknown);


			// The temp file is deleted only after LoadBitmap has returned, so it is never read
			// after it is gone.
			File.Delete(tempFile);
			GC.Collect();

			return resImg;
		}

		#endregion
	}
}
