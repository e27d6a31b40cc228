/*
 * Darkens images for display when the shared global setting ColorStyle is 0, and passes values
 * through unchanged otherwise. Convert chooses a bitmap source based on the value's type and hands
 * it to BitmapConvertConv.Conv. Conv copies the pixels into a byte array, lowers the first three
 * bytes of each pixel by fixed amounts, and builds a new bitmap from them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Days.LrdGlobalDataName;
namespace Convert
{
    /// <summary>
    /// コンバーター
    /// </summary>
    public class BitmapConvert : IValueConverter
    {
        /// <summary>
        /// グローバルデータ
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// コンバーター
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null input, or no ColorStyle entry, yields UnsetValue so the binding uses its
            // fallback value.
            if ((value == null) || (GD["ColorStyle"] == null))
            {
                return DependencyProperty.UnsetValue;
            }

            // Any ColorStyle other than 0 leaves the value as it is.
            if (((int)GD["ColorStyle"]) != 0)
            {
                return value;
            }

            // BitmapImage is tested before BitmapSource because it derives from it; in the reverse
            // order the UriSource reload would never run.
            if (value is System.Windows.Media.Imaging.BitmapImage) {
                System.Windows.Media.Imaging.BitmapImage bitmapImage = value as System.Windows.Media.Imaging.BitmapImage;
                // Reloads from UriSource when there is one, so the result depends on the file at that URI.
                return BitmapConvertConv.Conv(bitmapImage.UriSource == null ? (BitmapSource)bitmapImage : new System.Windows.Media.Imaging.BitmapImage(bitmapImage.UriSource));
            }
            if (value is System.Windows.Media.Imaging.BitmapSource) {
                return BitmapConvertConv.Conv(value as System.Windows.Media.Imaging.BitmapSource);
            }
            if (value is System.Uri) {
                return BitmapConvertConv.Conv(new System.Windows.Media.Imaging.BitmapImage(value as System.Uri));
            }
            if (value is DataTemplate){
                return value;
            }
            // Any other value is read as a string holding a URI and loaded from there.
            return BitmapConvertConv.Conv( new System.Windows.Media.Imaging.BitmapImage(new System.Uri(value as String)));

        }
        /// <summary>
        /// 逆変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// コンバーター
    /// </summary>
    class BitmapConvertConv
    {
        /// <summary>
        /// グローバルデータ
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        public static BitmapSource Conv(System.Windows.Media.Imaging.BitmapSource bitmapImage) {
            try
            {
                // Bytes per pixel, rounded up: a 32-bit format gives (32+7)/8 = 4, and Indexed8
                // gives 1.
                int bpp = (bitmapImage.Format.BitsPerPixel + 7) / 8;
                // A 10x10 Bgra32 image needs 4*10*10 = 400 bytes, with a stride of 40.
                var bytes = new byte[bpp * bitmapImage.PixelWidth * bitmapImage.PixelHeight];
                bitmapImage.CopyPixels(bytes, bpp * bitmapImage.PixelWidth, 0);
                var _PixelFormat = bitmapImage.Format;
                // Steps bpp bytes per pixel, and only the channels the pixel has are darkened.
                for (int i = 0; i < bytes.Count(); i = i + bpp)
                {
                    // Subtracting in int and clamping at 0 avoids byte wraparound: 200 becomes 20,
                    // 100 becomes 0.
                    if ((bytes[i] - 180) < 0)
                    {
                        bytes[i] = 0;
                    }
                    else
                    {
                        bytes[i] = (byte)(bytes[i] - 180);
                    }
                    // For Bgra32, bytes 0 to 2 are blue, green and red, so white ends as blue 75,
                    // green 71, red 70, and alpha is kept.
                    if (bpp > 1)
                    if ((bytes[i + 1] - 184) < 0)
                    {
                        bytes[i + 1] = 0;
                    }
                    else
                    {
                        bytes[i + 1] = (byte)(bytes[i + 1] - 184);
                    }
                    if (bpp > 2)
                    if ((bytes[i + 2] - 185) < 0)
                    {
                        bytes[i + 2] = 0;
                    }
                    else
                    {
                        bytes[i + 2] = (byte)(bytes[i + 2] - 185);
                    }

                }
                // For Indexed8 the edited bytes are discarded and the source is returned. Other
                // formats get a new 96 DPI bitmap with the same format and stride and no palette.
                return (_PixelFormat == PixelFormats.Indexed8)?bitmapImage: BitmapSource.Create(bitmapImage.PixelWidth, bitmapImage.PixelHeight, 96d, 96d, _PixelFormat, null, bytes, bpp * bitmapImage.PixelWidth);
            }
            catch
            {
            }
            // Any exception during the copy or the creation yields an empty BitmapImage instead of
            // reaching the binding.
            return new BitmapImage();
        }
    }
}
