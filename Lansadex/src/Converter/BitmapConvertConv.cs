/*
 * Darkens a bitmap by subtracting fixed amounts from the first three bytes of every pixel,
 * clamping each at zero, and returns the result as a new 96-dpi BitmapSource in the same pixel
 * format. Conv does all the work on the calling thread. ConvAsync reads the size, format and
 * pixels through the given dispatcher, blocking until each dispatched call finishes, then does the
 * same arithmetic on the calling thread. Indexed8 input is handed back as is, and any exception
 * yields an empty BitmapImage.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;

using Days.LrdGlobalDataName;

namespace Days.Converter
{
    class BitmapConvertConv{
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        public static BitmapSource Conv(BitmapSource bitmapImage){

            try
            {
                // Rounds bits up to whole bytes: Bgr32 gives (32 + 7) / 8 = 4, Bgr24 gives 3 and
                // Indexed8 gives 1.
                int bytesPerPixel = (bitmapImage.Format.BitsPerPixel + 7) / 8;
                // The buffer holds rows packed with no padding, so a 10 x 4 Bgr24 image needs 3 *
                // 10 * 4 = 120 bytes; the stride passed to CopyPixels must match this row size.
                byte[] pixels = new byte[bytesPerPixel * bitmapImage.PixelWidth * bitmapImage.PixelHeight];
                bitmapImage.CopyPixels(pixels, bytesPerPixel * bitmapImage.PixelWidth, 0);

                var pixelFormat = bitmapImage.Format;
                // The loop steps one whole pixel at a time and only edits formats with at least
                // three bytes per pixel.
                for (int i = 0; bytesPerPixel >= 3 && i < pixels.Count(); i += bytesPerPixel)
                {
                    // Byte operands are promoted to int, so the test sees the true difference: 100
                    // - 180 = -80 sets the byte to 0, while 200 becomes 20. Without the test, the
                    // byte subtraction would wrap around to a large value.
                    if (pixels[i] - 180 < 0)
                    {
                        pixels[i] = 0;
                    }
                    else
                    {
                        pixels[i] -= 180;
                    }

                    // Same clamp on the second byte of the pixel, with its own offset; in Bgr24
                    // and Bgr32 the three bytes are blue, green and red.
                    if (pixels[i + 1] - 184 < 0)
                    {
                        pixels[i + 1] = 0;
                    }
                    else
                    {
                        pixels[i + 1] -= 184;
                    }

                    if (pixels[i + 2] - 185 < 0)
                    {
                        pixels[i + 2] = 0;
                    }
                    else
                    {
                        pixels[i + 2] -= 185;
                    }
                }
                // Indexed8 has one byte per pixel, so the loop left the buffer untouched and the
                // source is returned instead of building a new image with a null palette.
                if (pixelFormat == System.Windows.Media.PixelFormats.Indexed8)
                {
                    return bitmapImage;
                }
                else
                {
                    // The rebuilt image always gets 96 dpi and no palette, whatever the source
                    // used.
                    return BitmapSource.Create(bitmapImage.PixelWidth, bitmapImage.PixelHeight, 96.0, 96.0,
pixelFormat, null, pixels, bytesPerPixel * bitmapImage.PixelWidth);
                }

            }
            catch
            {
            }
            // Reached only after an exception, so callers get an empty image rather than null.
            return new BitmapImage();
        }

        public static BitmapSource ConvAsync(BitmapSource bitmapImage, System.Windows.Threading.Dispatcher dispatcher){

            try
            {
                System.Windows.Media.PixelFormat pixelFormat = default(System.Windows.Media.PixelFormat);
                int pixelWidth = 0, pixelHeight = 0;
                // Invoke runs synchronously on the dispatcher thread, which owns the bitmap, so
                // the three locals are filled before the buffer size is computed.
                dispatcher.Invoke(new Action(() => { pixelFormat = bitmapImage.Format; pixelWidth = bitmapImage.PixelWidth; pixelHeight = bitmapImage.PixelHeight; }));
                int bytesPerPixel = (pixelFormat.BitsPerPixel + 7) / 8;
                byte[] pixels = new byte[bytesPerPixel * pixelWidth * pixelHeight];

                // The copy runs on the dispatcher thread but fills the pixels array allocated
                // here, so the buffer is ready for the loop on this thread once the operation
                // completes.
                var asyncOperation = dispatcher.BeginInvoke(new Func<BitmapSource, byte[], int, BitmapSource>((_bitmapImage, _bytes, _bytesPerPixel) =>
                {
                    _bitmapImage.CopyPixels(_bytes, _bytesPerPixel * _bitmapImage.PixelWidth, 0);
                    return _bitmapImage;
                }), bitmapImage, pixels, bytesPerPixel);

                // Blocks this thread until the dispatched copy has finished.
                asyncOperation.Wait();

                bitmapImage = asyncOperation.Result as BitmapSource;

                for (int i = 0; bytesPerPixel >= 3 && i < pixels.Count(); i += bytesPerPixel)
                {
                    if (pixels[i] - 180 < 0)
                    {
                        pixels[i] = 0;
                    }
                    else
                    {
                        pixels[i] -= 180;
                    }

                    if (pixels[i + 1] - 184 < 0)
                    {
                        pixels[i + 1] = 0;
                    }
                    else
                    {
                        pixels[i + 1] -= 184;
                    }

                    if (pixels[i + 2] - 185 < 0)
                    {
                        pixels[i + 2] = 0;
                    }
                    else
                    {
                        pixels[i + 2] -= 185;
                    }
                }

                // As in Conv, Indexed8 skips the loop and the bitmap is returned as given.
                if (pixelFormat == System.Windows.Media.PixelFormats.Indexed8)
                {
                    return bitmapImage;
                }
                else
                {
                    return BitmapSource.Create(pixelWidth, pixelHeight, 96.0, 96.0,
                    pixelFormat, null, pixels, bytesPerPixel * pixelWidth);
                }
            }
            catch
            {
            }
            return new BitmapImage();
        }
    }
}
