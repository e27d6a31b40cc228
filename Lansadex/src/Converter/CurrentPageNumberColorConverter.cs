/*
 * Colours a page-number TextBlock for the current page. values[0] is the current page index as a
 * uint, and values[1] is the TextBlock whose Tag holds that block's page number. A match gives a
 * fixed green brush, and anything else gives the application's "Brush-Foreground-Default" brush,
 * which is null if that resource is not found.
 */
namespace Days.Converter
{
    using System;

    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Globalization;

    using LrdGlobalDataName;

    public class CurrentPageNumberColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var defaultColor = Application.Current.TryFindResource("Brush-Foreground-Default") as SolidColorBrush;

            if (values == null || values[1] == null)
                return defaultColor;

            // values[0] must be a boxed uint and Tag a boxed int. Any other type yields the
            // default color.
            if (!(values[0] is uint))
                return defaultColor;

            var currentIndex = (uint)values[0];

            var currentTag = values[1] as System.Windows.Controls.TextBlock;

            // The uint and int are both widened to long for the comparison, so a negative Tag
            // never matches. An index of 3 with a Tag of 3 matches.
            if (currentTag != null && currentTag.Tag is int && currentIndex == (int)currentTag.Tag)
            {
                // A new brush is created on every match, not shared.
                return new SolidColorBrush(Color.FromRgb(119, 185, 066));
            }

            return defaultColor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
