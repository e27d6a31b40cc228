/*
 * Produces a darkened copy of a bitmap by subtracting fixed amounts from each pixel's first three
 * bytes. It then rebuilds a 96 DPI BitmapSource from the changed buffer. Indexed8 images are
 * returned unchanged, and any exception yields an empty BitmapImage.
 */
namespace Days.Converter
{
	using LrdGlobalDataName;
	using System;
	using System.Linq;
	using System.Windows.Media.Imaging;

	public class BitmapConvertConv
	{
		private LrdGlobalData GD = LrdGlobalData.GetInstance();


		/// <summary>
		/// Imageソース
		/// </summary>

		public static BitmapSource Conv(BitmapSource bitmapImage)
		{
			try
			{
				// Rounds bits up to whole bytes, e.g. 32 bpp gives 4 and 24 bpp gives 3.
				int bytesperpixel = (bitmapImage.Format.BitsPerPixel + 7) / 8;
				byte[] pixels = new byte[bytesperpixel * bitmapImage.PixelWidth * bitmapImage.PixelHeight];
				// Uses a tightly packed stride of width times bytes per pixel, and the same stride
				// is passed back to Create.
				bitmapImage.CopyPixels(pixels, bytesperpixel * bitmapImage.PixelWidth, 0);
				System.Windows.Media.PixelFormat format = bitmapImage.Format;
				// Walks one pixel at a time, darkening up to its first three bytes and clamping at 0, e.g. 200
				// minus 180 gives 20; any fourth byte is untouched.
				for (int i = 0; i < pixels.Count(); i += bytesperpixel)
				{

					if (pixels[i] - 180 < 0)
					{
						pixels[i] = 0;

					}
					else
					{
						pixels[i] -= 180;
					}
					// For one-byte formats, skips the second byte so the index stays inside the
					// pixel.
					if (bytesperpixel < 2)
					{
					}
					else if (pixels[i + 1] - 184 < 0)
					{
						pixels[i + 1] = 0;

					}
					else
					{
						pixels[i + 1] -= 184;
					}
					if (bytesperpixel < 3)
					{
					}
					else if (pixels[i + 2] - 185 < 0)
					{
						pixels[i + 2] = 0;

					}
					else
					{
						pixels[i + 2] -= 185;
					}
				}

				// Indexed8 bytes are palette indexes, so the original bitmap is returned and the
				// changed buffer is dropped.
				if (format == System.Windows.Media.PixelFormats.Indexed8)
				{
					return bitmapImage;
				}
				else
				{
					// Uses 96 DPI and no palette, so the source's own DPI is not kept.
					return BitmapImage.Create(
				   bitmapImage.PixelWidth, bitmapImage.PixelHeight, 96, 96,
				   format, null, pixels, bytesperpixel * bitmapImage.PixelWidth);
				}
			}

			catch
			{

			}
			// Reached only after a caught exception, because both branches above return.
			return new BitmapImage();
		}
	}
}
