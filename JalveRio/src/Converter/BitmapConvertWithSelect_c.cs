/*
 * Multi-binding converter that takes an image from values[0] (a BitmapImage, BitmapSource, Uri,
 * string or DataTemplate) and returns it either unchanged or passed through
 * BitmapConvertConv.Conv. The choice depends on the Select flag in values[1], an optional flag in
 * values[2] or values[3], and the global "ColorStyle" setting. Conversion works one way only, and
 * any exception inside Convert produces null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Days.LrdGlobalDataName;

namespace Days.Converter
{
    /// <summary>
    /// Convert BitmapImage to BitmapImage with Select.
    /// </summary>

    public class BitmapConvertWithSelect_c : IMultiValueConverter
    {
        /// <summary>
        /// Shared global data; its "ColorStyle" entry must hold a bool, because Convert casts it
        /// and a failed cast falls into the catch and returns null.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Convert to Bitmap From BitmapImage
        /// </summary>

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A missing or unset input, or a null ColorStyle, returns UnsetValue so the target
                // property keeps its default instead of receiving null.
                if (values == null || values[0] == null || values[1] == null || GD["ColorStyle"] == null ||
                    values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                bool don_Convert = true;

                bool Select = (bool)values[1];

                bool IsReverse = true;

                // The third value is read only when exactly three values are bound, so with four
                // values IsReverse stays true.
                if (values.Count() == 3)
                {
                    if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                    {
                        IsReverse = (bool)values[2];
                    }
                }

                // Example: with ColorStyle false, IsReverse true and Select true, the second
                // branch clears the flag and the image is returned as is; with IsReverse false the
                // flag stays true and Conv runs whatever Select is. ColorStyle true always skips
                // Conv.
                if (!IsReverse && !(bool)GD["ColorStyle"])
                {
                    don_Convert = true;
                }
                else if ((bool)GD["ColorStyle"] || Select)
                {
                    don_Convert = false;
                }

                // A true fourth value forces the unchanged image and overrides the outcome above.
                if (values.Count() == 4)
                {
                    if (values[3] != null && (bool)values[3])
                    {
                        don_Convert = false;
                    }
                }

                if (values[0] is BitmapImage)
                {
                    BitmapImage image = values[0] as BitmapImage;

                    if (don_Convert)
                    {
                        return BitmapConvertConv.Conv(image);
                    }
                    else
                    {
                        return image;
                    }
                }
                else if (values[0] is BitmapSource)
                {
                    BitmapSource image = values[0] as BitmapSource;

                    if (don_Convert)
                    {
                        return BitmapConvertConv.Conv(image);
                    }
                    else
                    {
                        return image;
                    }
                }
                else if (values[0] is Uri)
                {
                    BitmapImage image = new BitmapImage(values[0] as Uri);

                    if (don_Convert)
                    {
                        return BitmapConvertConv.Conv(image);
                    }
                    else
                    {
                        return image;
                    }
                }
                else if (values[0] is DataTemplate)
                {
                    // Templates are returned untouched, whatever the flags.
                    return values[0];
                }
                else if (values[0] is string)
                {
                    // new Uri(string) accepts only an absolute URI; a relative path throws and
                    // ends in the catch, giving null.
                    BitmapImage image = new BitmapImage(new Uri(values[0] as string));

                    if (don_Convert)
                    {
                        return BitmapConvertConv.Conv(image);
                    }
                    else
                    {
                        return image;
                    }
                }
            }
            catch
            {
            }

            // Reached for unrecognised value types and after any exception swallowed above.
            return null;
        }

        /// <summary>
        /// Not supported.
        /// </summary>

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
