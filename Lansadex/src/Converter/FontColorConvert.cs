/*
 * Maps check state to a text brush. FontColorConvert takes one bool: true gives the application's
 * default foreground brush and false gives red. FontColorConvertMulti takes two bools and gives
 * the default brush only when both are true. In both converters, missing or UnsetValue inputs give
 * the default brush, and a failure such as a non-bool value gives white.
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

    public class FontColorConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // TryFindResource returns null when the resource is not found, so the "default"
                // brush can be null.
                SolidColorBrush defaultbrush = Application.Current.TryFindResource("Brush-Foreground-Default") as System.Windows.Media.SolidColorBrush;
                if (value == null || value == DependencyProperty.UnsetValue)
                    return defaultbrush;

                // A non-bool value throws here and ends in the white brush.
                bool isitemchecked = (bool)value;

                if (isitemchecked)
                {
                    return defaultbrush;
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            catch
            {
                // White marks an input that could not be read as a bool, which is distinct from
                // both the default and the red results.
                return new SolidColorBrush(Colors.White);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class FontColorConvertMulti : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Looked up on every call, so a change to the application resource shows up on the
                // next conversion.
                SolidColorBrush defaultbrush = Application.Current.TryFindResource("Brush-Foreground-Default") as System.Windows.Media.SolidColorBrush;
                if (values == null || values[0] == null || values[1] == null ||
                    values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                    return defaultbrush;

                bool isitemchecked = (bool)values[0];
                bool ismodifyfile = (bool)values[1];

                // Both flags must hold: checked true with modified false gives red.
                bool result = isitemchecked && ismodifyfile;

                if (result)
                {
                    return defaultbrush;
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            catch
            {
                // Reached when either value is not a bool.
                return new SolidColorBrush(Colors.White);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
