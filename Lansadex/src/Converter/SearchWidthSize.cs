/*
 * Computes the width left for a search box within an ItemsControl's MaxWidth. values[0] is the
 * search box's width, and values[1] is the ItemsControl. For each item, it finds the TextBox
 * inside the item's container and adds that box's ActualWidth. It stops at the first box whose
 * width equals values[0]. The result is MaxWidth minus that sum, floored at 0.001, and 100 is
 * returned when the inputs are missing.
 */
namespace Days.Converter
{
    using System;

    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Globalization;

    using LrdGlobalDataName;
    using Days.Tools;

    public class SearchWidthSize : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return 100;

            var listview = values[1] as ItemsControl;

            if (listview == null)
                return 100;

            var maxWidth = listview.MaxWidth;

            double currentWidth = 0;

            foreach (var item in listview.Items)
            {
                // Items without a generated container, such as virtualised items, yield no TextBox
                // and are skipped below.
                var container = listview.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;

                TextBox textbox = VirtualTreeTools.FindVisualChild<TextBox>(container);

                if (textbox == null)
                    continue;

                // Resets each box to automatic sizing. ActualWidth only changes on the next layout
                // pass, so the widths read below are from the last layout.
                textbox.Width = double.NaN;

                // The box whose width equals the given value is taken to be the search box itself,
                // so it and all later boxes are left out of the sum.
                if (textbox.ActualWidth == (double)values[0])
                {
                    break;
                }

                currentWidth += textbox.ActualWidth;
            }

            // MaxWidth 300 with boxes of 80 and 120 before the match gives 100. A sum of 320 gives
            // the 0.001 floor, and an unbounded MaxWidth gives infinity.
            return ((maxWidth - currentWidth) < 0.001) ? 0.001 : (maxWidth - currentWidth);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
