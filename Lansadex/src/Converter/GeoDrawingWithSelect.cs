/*
 * Picks the fill brush of a vector icon by selection state. values[0] must be a GeometryDrawing
 * and values[1] a bool saying whether the item is selected. The converter sets the drawing's Brush
 * to the "Brush-Foreground-Inverse" resource when selected, or to "Brush-Foreground-Default"
 * otherwise. It then returns the drawing wrapped in a DrawingImage. The global "ColorStyle" entry
 * is only checked for null. Any other input type, or any exception, gives null.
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

    public class GeoDrawingWithSelect : IMultiValueConverter
    {
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values == null || values[0] == null || values[1] == null || GD["ColorStyle"] == null ||
                    values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                    return DependencyProperty.UnsetValue;

                // displayinverse starts false and is set true only for the selected item, so the
                // inverse brush is used for that item alone.
                bool displayinverse = false;

                bool isselecteditem = (bool)values[1];

                if (isselecteditem)
                {
                    displayinverse = true;
                }


                // Only GeometryDrawing inputs produce an image, and every other type falls through
                // to null.
                GeometryDrawing geometrydrawing = values[0] as GeometryDrawing;
                if (geometrydrawing != null)
                {
                    DrawingImage iii = new DrawingImage();
                    iii.Drawing = geometrydrawing;

                    // The brush is set on the passed drawing itself, so every other user of the
                    // same GeometryDrawing sees the change. A frozen drawing throws on this
                    // assignment, and the converter then returns null.
                    if (displayinverse)
                        geometrydrawing.Brush = Application.Current.MainWindow.FindResource("Brush-Foreground-Inverse") as SolidColorBrush;
                    else
                        geometrydrawing.Brush = Application.Current.MainWindow.FindResource("Brush-Foreground-Default") as SolidColorBrush;
                    return iii;
                }

            }
            catch
            {
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
