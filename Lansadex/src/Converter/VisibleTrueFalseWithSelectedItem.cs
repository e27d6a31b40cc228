/*
 * Shows a control only when both flags in values[1] and values[2] are true. If values[0] is a
 * ListView, its selection must also have at most 2 items. With both flags true, 2 selected items
 * give Visible and 3 give Collapsed, and any failed condition collapses the control.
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

    public class VisibleTrueFalseWithSelectedItem : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, or a flag that is null or not a bool, collapses the control.
            if (values == null || !(values[1] is bool) || !(bool)values[1] || !(values[2] is bool))
                return Visibility.Collapsed;

            // Any non-ListView value in values[0] skips the selection-count limit.
            if (values[0] is ListView)
            {
                if ((values[0] as ListView).SelectedItems != null)
                {
                    var isCountGreatherThanTwo = (values[0] as ListView).SelectedItems.Count > 2;

                    if (isCountGreatherThanTwo)
                        return Visibility.Collapsed;
                }
            }

            // By this point values[1] is known to be true, so the result depends only on
            // values[2].
            if (((bool)values[1]) && ((bool)values[2]))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
