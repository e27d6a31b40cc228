/*
 * Darkens bitmap images for display when the shared global "ColorStyle" setting is 0, and
 * otherwise returns them unchanged. BitmapConvert accepts a BitmapImage, any other BitmapSource, a
 * Uri or a string, turns each into a BitmapSource and hands it to BitmapConvertConvm. That class
 * copies the raw pixels into a byte array, lowers each blue, green and red byte by a fixed amount
 * clamped at zero, and builds a new 96-DPI bitmap in the same pixel format. ConvAsync does the
 * same work, but runs the pixel copy on a given Dispatcher and blocks until it finishes.
 */
namespace Days.Converter
{
    using System;
    using System.Linq;

    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Globalization;

    using LrdGlobalDataName;

    public class BitmapConvert : IValueConverter
    {
        /// <summary>
        /// Shared global settings object; Convert reads its "ColorStyle" entry and casts it to int,
        /// so the entry must hold an int.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || GD["ColorStyle"] == null)
                return DependencyProperty.UnsetValue;

            // A non-zero style passes the input through untouched, and only style 0 is darkened.
            if ((int)GD["ColorStyle"] != 0)
                return value;

            if (value is BitmapImage)
            {
                var tempvalue = value as BitmapImage;
                // An image without an absolute UriSource, such as one loaded from a stream, is
                // converted as it is. One with an absolute Uri is reloaded into a new BitmapImage
                // from that Uri before conversion.
                if (tempvalue.UriSource == null || !tempvalue.UriSource.IsAbsoluteUri)
                    return BitmapConvertConvm.Conv(tempvalue);
                return BitmapConvertConvm.Conv(new BitmapImage(tempvalue.UriSource));
            }
            else if (value is BitmapSource)
            {
                return BitmapConvertConvm.Conv(value as BitmapSource);
            }
            else if (value is Uri)
            {
                return BitmapConvertConvm.Conv(new BitmapImage(value as Uri));
            }
            else if (value is System.Windows.DataTemplate)
            {
                // Data templates pass through, because they are not images.
                return value;
            }

            // Any remaining value is treated as a Uri string. A value that is not a string becomes
            // null here, and the Uri constructor then throws, which this method does not catch.
            return BitmapConvertConvm.Conv(new BitmapImage(new Uri(value as string)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    class BitmapConvertConvm
    {
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Returns a darkened copy of the image, the input itself for Indexed8 images, or an empty
        /// BitmapImage if anything throws.
        /// </summary>
        public static BitmapSource Conv(BitmapSource bitmapImage)
        {
            try
            {
                // Rounds bits per pixel up to whole bytes: 32 bpp gives 4 and 24 bpp gives 3. The
                // stride is that times the width, so a 10-pixel-wide Bgra32 image uses 40 bytes
                // per row and 40 × height bytes in total.
                int bytesPerPixel = (bitmapImage.Format.BitsPerPixel + 7) / 8;
                byte[] bytes = new byte[bytesPerPixel * bitmapImage.PixelWidth * bitmapImage.PixelHeight];

                bitmapImage.CopyPixels(bytes, bytesPerPixel * bitmapImage.PixelWidth, 0);
                var format = bitmapImage.Format;

                // Steps one whole pixel at a time. The channel offsets assume BGR-ordered layouts
                // of 3 or more bytes per pixel.
                for (var i = 0; bytesPerPixel >= 3 && i + 2 < bytes.Count(); i += bytesPerPixel)
                {
                    // bytes[i] = B, bytes[i+1] = G and bytes[i+2] = R
                    if ((int)bytes[i + 0] - 180 < 0) bytes[i + 0] = 0; else bytes[i + 0] -= 180;  // B
                    // Each channel is lowered by a fixed amount and clamped at zero instead of
                    // wrapping around as a byte. With an offset of 184, a green of 200 becomes 16
                    // and a green of 100 becomes 0.
                    if ((int)bytes[i + 1] - 184 < 0) bytes[i + 1] = 0; else bytes[i + 1] -= 184;  // G
                    if ((int)bytes[i + 2] - 185 < 0) bytes[i + 2] = 0; else bytes[i + 2] -= 185;  // R
                }

                // An Indexed8 image has 1 byte per pixel, so the loop above never ran, and the
                // original image is returned as it was.
                if (format == PixelFormats.Indexed8)
                {
                    return bitmapImage;
                }


                return BitmapSource.Create(
                 bitmapImage.PixelWidth,
                 bitmapImage.PixelHeight,
                 96, // dpiX
                 96, // dpiY
                 format,
                 null,
                 bytes,
                  bytesPerPixel * bitmapImage.PixelWidth
                );

            }
            catch
            {
                // Any failure, such as a format or size that CopyPixels rejects, yields an empty
                // image instead of an exception.
                return new BitmapImage();
            }
        }
        /// <summary>
        /// Same result as Conv, but CopyPixels runs on the dispatcher's thread, where the bitmap
        /// can be accessed. The calling thread waits for that work and then does the byte
        /// adjustment itself.
        /// </summary>
        public static BitmapSource ConvAsync(BitmapSource bitmapImage, Dispatcher dispatcher)
        {
            try
            {
                int bytesPerPixel = (bitmapImage.Format.BitsPerPixel + 7) / 8;
                byte[] bytes = new byte[bytesPerPixel * bitmapImage.PixelWidth * bitmapImage.PixelHeight];

                var result = dispatcher.BeginInvoke(
                    new Func<BitmapSource, byte[], int, BitmapSource>((_bitmapImage, _bytes, _bytesPerPixel) =>
                    {
                        _bitmapImage.CopyPixels(_bytes, _bytesPerPixel * _bitmapImage.PixelWidth, 0);
                        return _bitmapImage;
                    }),
                    new object[] { bitmapImage, bytes, bytesPerPixel });

                // Blocks until the dispatcher has run the copy, so bytes is filled before the loop
                // below reads it.
                result.Wait();

                bitmapImage = result.Result as BitmapSource;

                var format = bitmapImage.Format;

                // Steps 4 bytes at a time, one pixel of a 4-byte format, and adjusts the first
                // three bytes of each pixel.
                for (var i = 0; i < bytes.Count(); i += 4)
                {
                    // bytes[i] = B, bytes[i+1] = G and bytes[i+2] = R
                    if ((int)bytes[i + 0] - 180 < 0) bytes[i + 0] = 0; else bytes[i + 0] -= 180;  // B
                    if ((int)bytes[i + 1] - 184 < 0) bytes[i + 1] = 0; else bytes[i + 1] -= 184;  // G
                    if ((int)bytes[i + 2] - 185 < 0) bytes[i + 2] = 0; else bytes[i + 2] -= 185;  // R
                }

                if (format == PixelFormats.Indexed8)
                {
                    return bitmapImage;
                }


                return BitmapSource.Create(
                 bitmapImage.PixelWidth,
                 bitmapImage.PixelHeight,
                 96, // dpiX
                 96, // dpiY
                 format,
                 null,
                 bytes,
                  bytesPerPixel * bitmapImage.PixelWidth
                );

            }
            catch
            {
                return new BitmapImage();
            }
        }
    }
}
