/*
 * Binding converter that collapses an element when the bound value is an ImageFile whose media
 * type is TEXT, and keeps it visible otherwise, including for null.
 */
using System;
using System.Globalization;
using System.Windows;

using Days.LrdImageItem;

namespace Days.Converter
{
    public class IsSettingInVisible : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return Visibility.Visible;
                }

                // Any other type gives null here, the next line then throws
                // NullReferenceException, and the catch falls through to Visible.
                var img = value as ImageFile;

                if (img.mediaType == MediaType.TEXT)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
            catch
            {
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back throws.
            throw new NotSupportedException();
        }
    }
}
