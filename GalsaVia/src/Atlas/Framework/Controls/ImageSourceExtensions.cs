/*
 * Reads a bitmap's pixels as a lazy sequence of opaque colours and derives two summaries from it:
 * the colour carrying the most total saturation, and the mean saturation. Only Bgra32, Indexed4
 * and Indexed8 bitmaps yield colours; a null bitmap or any other format yields nothing, and the
 * summaries then return Transparent and 0.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using System.Linq;

namespace Atlas.Framework.Controls
{
    public static class ImageSourceExtensions
    {
        /// <summary>
        /// Each distinct colour is weighted by the sum of its pixels' saturations, so a colour wins
        /// by being frequent, saturated or both; greys add 0, so an all-grey image still returns
        /// one of its greys.
        /// </summary>
        public static Color PickColor(this BitmapSource bmp)
        {
            var colorWeights = new Dictionary<Color, int>();

            foreach (var c in bmp.GetImageColors())
            {
                if (!colorWeights.ContainsKey(c))
                    colorWeights.Add(c, 0);

                colorWeights[c] += c.GetSaturation();
            }

            return colorWeights.Count > 0
                ? colorWeights.Where(c => c.Value == colorWeights.Max(c1 => c1.Value)).First().Key
                : Colors.Transparent;
        }

        public static byte GetMeanSaturation(this BitmapSource bitmapSource)
        {
            var saturation = 0;
            var count = 0;

            foreach (Color c in bitmapSource.GetImageColors())
            {
                saturation += c.GetSaturation();
                count++;
            }

            // Integer division floors the mean, e.g. a total of 500 over 3 pixels gives 166.
            return count == 0 ? (byte)0 : (byte)(saturation / count);
        }

        /// <summary>
        /// As an iterator, it copies no pixels until enumeration starts, and each new enumeration
        /// copies them again.
        /// </summary>
        public static IEnumerable<Color> GetImageColors(this BitmapSource bitmapSource)
        {
            if (bitmapSource != null)
            {
                var rect = new Int32Rect(0, 0, bitmapSource.PixelWidth, bitmapSource.PixelHeight);

                // Sized as the stride (each row rounded up to whole bytes) times the height.
                var stride = ((bitmapSource.PixelWidth * bitmapSource.Format.BitsPerPixel + 7) / 8);
                var pixels = new byte[stride * bitmapSource.PixelHeight];
                bitmapSource.CopyPixels(rect, pixels, stride, 0);

                if (bitmapSource.Format == PixelFormats.Bgra32)
                {
                    for (int i = 0; i < (bitmapSource.PixelWidth * bitmapSource.PixelHeight); i++)
                    {
                        // Bgra32 stores each pixel as blue, green, red, alpha; alpha is dropped,
                        // and FromRgb makes the result opaque.
                        byte r = pixels[2 + i * 4];
                        byte g = pixels[1 + i * 4];
                        byte b = pixels[0 + i * 4];
                        yield return Color.FromRgb(r, g, b);
                    }
                }
                else if (bitmapSource.Format == PixelFormats.Indexed4)
                {
                    for (int i = 0; i < ((bitmapSource.PixelWidth * bitmapSource.PixelHeight) / 2); i++)
                    {
                        // Each Indexed4 byte packs two palette indices, high nibble first.
                        yield return bitmapSource.Palette.Colors[(pixels[i] >> 4) & 0xF];
                        yield return bitmapSource.Palette.Colors[pixels[i] & 0xF];
                    }
                }
                else if (bitmapSource.Format == PixelFormats.Indexed8)
                {
                    for (int i = 0; i < (bitmapSource.PixelWidth * bitmapSource.PixelHeight); i++)
                    {
                        yield return bitmapSource.Palette.Colors[(pixels[i])];
                    }
                }
            }
        }
    }
}
