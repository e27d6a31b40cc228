/*
 * Builds display text and menu styling for WPF bindings. A multi-value converter joins bound
 * duration values into multi-line text, and a style selector picks a menu item style from the tag
 * of the item's data context.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Days.ClientApplication;
using Days.LrdConstant;

namespace Days.Converter
{
    public class durationStringMaker : IMultiValueConverter
    {
        /// <summary>
        /// Expects values ordered as duration, clip duration, sub-clip flag, sub-clip label; for
        /// example {"10s","4s",true,"A"} yields three lines, and a false or non-bool flag drops the
        /// middle line.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return null;
            string myString = Days.Properties.Resources.RES_strDuration + " : " + values[0]?.ToString();

            if (values[2] is bool isSub)
            {
                if (isSub)
                {
                    myString += Environment.NewLine + Days.Properties.Resources.RES_v130_strSubClip + " : (" + (values[3] as string) + ")";
                }
            }
            myString += Environment.NewLine + Days.Properties.Resources.RES_v09_strClipDuration + " : " + values[1]?.ToString();

            return myString;
        }


        public object[] ConvertBack(object value, Type[] targetTypes,
           object parameter, CultureInfo culture)
        {
            // Bindings using this converter must stay one-way, because converting back throws.
            throw new NotImplementedException();
        }
    }

    public class MenuSelector : StyleSelector
    {
        public Style NormalStyle { get; set; }
        public Style OtherStyle { get; set; }
        public Style SeparatorStyle { get; set; }


        /// <summary>
        /// The container must be a MenuItem whose DataContext is a MenuItemContextSet; tags Other
        /// and Separator map to their own styles, and any other tag gets NormalStyle.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            MenuItemContextSet? menu = ((container as System.Windows.Controls.MenuItem)!).DataContext as MenuItemContextSet;
            if (menu.Tag.Value is LrdDetailColumnID.Other) return OtherStyle;
            else if (menu.Tag.Value is LrdDetailColumnID.Separator) return SeparatorStyle;
            else return NormalStyle;
        }
    }
}
