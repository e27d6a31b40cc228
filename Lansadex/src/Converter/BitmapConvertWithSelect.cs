/*
 * Multi-binding converter that picks, per list row, whether to show an image darkened or as it is.
 * values[0] is the image source, values[1] says whether the row is selected, an optional bool in
 * values[2] gives the row's display form, and a true values[3] forces the plain image. The choice
 * depends on those flags and on the global "ColorStyle" setting. The darkening itself is delegated
 * to BitmapConvertConvm.Conv. Missing inputs give UnsetValue, while unknown source types and any
 * exception give null.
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

    public class BitmapConvertWithSelect : IMultiValueConverter
    {
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // An empty string counts as a missing image, as do null and UnsetValue.
                if (values == null || values[0] == null || values[1] == null || GD["ColorStyle"] == null || values[0] as string == "" ||
                    values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;


                // Vector drawings are wrapped in a DrawingImage and never darkened, whatever the
                // flags say.
                GeometryDrawing geometrydrawing = values[0] as GeometryDrawing;
                if (geometrydrawing != null)
                {
                    DrawingImage iii = new DrawingImage();
                    iii.Drawing = geometrydrawing;
                    return iii;
                }

                // Starts as "darken". With ColorStyle 0, an unselected row and no extra flags, it
                // stays true and the image is darkened.
                bool displayinverse = true;

                bool isselecteditem = (bool)values[1];

                bool currentrowdisplayform = true;

                // Only a bool in values[2] changes the row display form, and any other value
                // leaves it true.
                if (values.Count() >= 3 && (values[2] != null || values[2] == DependencyProperty.UnsetValue))
                    if (values[2] is bool tf)
                        currentrowdisplayform = tf;

                // This branch is checked first, so with ColorStyle 0 a row whose display form is
                // false is darkened even when it is selected.
                if (currentrowdisplayform == false && (int)GD["ColorStyle"] == 0)
                {
                    displayinverse = true;
                }
                else if ((int)GD["ColorStyle"] != 0 || isselecteditem)
                {
                    // Reached when the display form is true: a non-zero style or a selected row
                    // shows the image as it is.
                    displayinverse = false;
                }

                if (values.Count() == 4 && values[3] != null)
                {
                    // A true fourth value overrides everything above and shows the image as it is.
                    if ((bool)values[3])
                    {
                        displayinverse = false;
                    }
                }

                if (values[0] is BitmapImage)
                {
                    // Unlike BitmapConvert, a BitmapImage is converted or returned as it stands,
                    // without being reloaded from its UriSource.
                    var tempvalue = values[0] as BitmapImage;
                    if (displayinverse)
                        return BitmapConvertConvm.Conv(tempvalue);

                    return tempvalue;
                }
                else if (values[0] is BitmapSource)
                {
                    var tempvalue = values[0] as BitmapSource;
                    if (displayinverse)
                        return BitmapConvertConvm.Conv(tempvalue);

                    return tempvalue;
                }
                else if (values[0] is System.Uri)
                {
                    var tempvalue = new BitmapImage(values[0] as Uri);
                    if (displayinverse)
                        return BitmapConvertConvm.Conv(tempvalue);

                    return tempvalue;

                }
                else if (values[0] is System.Windows.DataTemplate)
                {
                    return values[0];
                }
                else if (values[0] is string)
                {
                    // new Uri(string) only accepts absolute URIs. A relative path throws, the
                    // catch below swallows it, and null is returned.
                    var tempvalue = new BitmapImage(new Uri(values[0] as string));
                    if (displayinverse)
                        return BitmapConvertConvm.Conv(tempvalue);

                    return tempvalue;
                }
            }
            catch
            {
            }

            // Reached for unrecognised source types as well as after any exception.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
