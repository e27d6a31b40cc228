/*
 * An attached property that scrolls a ListBox to whatever object it is set to, through
 * ListBox.ScrollIntoView.
 */
using System.Windows;
using System.Windows.Controls;

namespace Days.ClientApplication;

/// <summary>
/// 指定された要素までListBoxをスクロールさせる添付プロパティ
/// </summary>
internal class LrdScrollToSelectedItemBehavior
{
    /// <summary>
    /// スクロール先の要素を設定
    /// </summary>
    /// <param name="source"></param>
    /// <param name="value"></param>
    public static void SetScrollObject(DependencyObject source, object value)
    {
        source.SetValue(ScrollObjectProperty, value);
    }

    public static object GetScrollObject(DependencyObject source)
    {
        return source.GetValue(ScrollObjectProperty);
    }

    public static readonly DependencyProperty ScrollObjectProperty =
        DependencyProperty.RegisterAttached("ScrollObject", typeof(object), typeof(LrdScrollToSelectedItemBehavior),
                                            new PropertyMetadata(null, OnSelectedObjectChanged));

    private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Targets that are not a ListBox are ignored. The callback runs only when the value
        // changes, so setting the same object again does not scroll again.
        if ((d as ListBox) is ListBox listBox)
        {
            listBox.ScrollIntoView(e.NewValue);
        }
    }
}
