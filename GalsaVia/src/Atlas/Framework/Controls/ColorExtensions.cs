/*
 * Helpers for colour work: a linear blend of two colours channel by channel, and an HSV-style
 * saturation score from 0 to 255 that the image analysis code sums and averages.
 */
using System;
using System.Windows.Media;

namespace Atlas.Framework.Controls
{
    public static class ColorExtensions
    {
        public static double Lerp(double start, double end, double amount)
        {
            double difference = end - start;
            double adjusted = difference * amount;
            return start + adjusted;
        }

        /// <summary>
        /// Alpha is kept from the source colour, and each RGB channel is truncated toward zero, so
        /// R going from 0 to 200 at amount 0.2537 gives 50.74, which is stored as 50.
        /// </summary>
        public static Color Lerp(this Color colour, Color to, double amount)
        {
            double sourceR = colour.R;
            double sourceG = colour.G;
            double sourceB = colour.B;

            double endR = to.R;
            double endG = to.G;
            double endB = to.B;

            //Linearly interpolate to get the result.
            byte r = (byte)Lerp(sourceR, endR, amount);
            byte g = (byte)Lerp(sourceG, endG, amount);
            byte b = (byte)Lerp(sourceB, endB, amount);

            return Color.FromArgb(colour.A, r, g, b);
        }

        public static byte GetSaturation(this Color c)
        {
            var min = Math.Min(Math.Min(c.R, c.G), c.B);
            var max = Math.Max(Math.Max(c.R, c.G), c.B);

            // Example: R=200, G=100, B=50 gives 255 * 150 / 200 = 191.25, which truncates to 191;
            // black returns 0 instead of dividing by zero.
            return max == 0 ? (byte)0 : (byte)(255 * ((double)(max - min) / (double)max));
        }
    }
}
