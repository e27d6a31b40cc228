/*
 * Turns a string into a vector outline using the application's UI font. The font family, the size
 * plus 2 and the default foreground brush come from application resources. The DPI is taken from
 * the given element. The text is laid out left to right and its geometry is built from origin (0,
 * 0). Any failure, such as a missing font-size resource, makes the method return null.
 */
namespace Days.Converter
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using LrdGlobalDataName;

    public static class TextConvert
    {
        public static Geometry Text2Path(string input, UIElement ele)
        {
            try
            {
                // Unboxing a missing resource throws, which is caught below, so the font-size
                // resource must be a double.
                var fontSize = (double)Application.Current.TryFindResource("font_uiFramework_fontSize");
                var fontFamily = Application.Current.TryFindResource("font_uiFramework_fontFamily") as FontFamily;
                var fill = Application.Current.TryFindResource("Brush-Foreground-Default") as SolidColorBrush;

                FormattedText formattedText = new FormattedText(
                    input,
                    Properties.Resources.Culture,
                    FlowDirection.LeftToRight,
                    new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                    fontSize + 2,
                    fill,
                    VisualTreeHelper.GetDpi(ele).PixelsPerDip
                    );

                // The outline starts at the top-left point (0, 0), so callers position it
                // themselves.
                Geometry geometry = formattedText.BuildGeometry(new Point(0, 0));

                return geometry;
            }
            catch
            {
                return null;
            }
        }
    }
}
