/*
 * Shortens a file path to fit a width in device-independent pixels. The text is measured with the
 * font of a cached TextBlock styled with TextBlockDefault. When the text is too wide, a character
 * count is estimated from the width ratio and PathCompactPathEx compacts the path to that count.
 * Any exception, or a count of 255 or more, returns the path unchanged.
 */
using System;
using System.Text;
using Days.LrdGlobalDataName;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


namespace Days.ClientApplication
{
    public static class MakeShortPath
    {
        private static TextBlock textb;

        public static string PathForShort(string path, double DestWidth)
        {
            try
            {
                double nWidth = MeasureString(path);

                if (nWidth < DestWidth)
                {
                    return path;
                }

                // Example: a 100-character path measuring 400 with a destination of 200 gives
                // floor(0.5 * 100) - 6 = 44 characters.
                int length = (int)Math.Floor((DestWidth / nWidth) * path.Length) - 6;

                // A negative estimate falls back to 5; an estimate of exactly 0 passes through
                // unchanged.
                if (length < 0)
                {
                    length = 5;
                }

                if (length < 255)
                {
                    StringBuilder b = new StringBuilder(length);
                    LrdNative.PathCompactPathEx(b, path, (uint)length, 0);
                    return b.ToString();
                }
            }
            catch
            {
            }
            return path;
        }

        private static double MeasureString(string candidate)
        {
            // Created once and reused; the first call needs Application.Current.MainWindow to
            // exist for the style lookup.
            if (textb == null)
            {
                Style Default = Application.Current.MainWindow.TryFindResource("TextBlockDefault") as Style;
                textb = new TextBlock() { Style = Default };
            }

            return new FormattedText(
            candidate,
            System.Globalization.CultureInfo.CurrentUICulture,
            FlowDirection.LeftToRight,
            new Typeface(textb.FontFamily, textb.FontStyle, textb.FontWeight, textb.FontStretch),
            textb.FontSize,
            Brushes.Black,
            VisualTreeHelper.GetDpi(textb).PixelsPerDip)
                .Width;
        }

}
}
