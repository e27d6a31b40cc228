/*
 * Attached bool property ChangeColor whose change callback asks the element it is set on to
 * recolor itself through IChangeColor, passing null.
 */
using System.Windows;

namespace Days.JalveRio;

internal class AttachedChangeColorProperty
{
    public static readonly DependencyProperty ChangeColorProperty =
    DependencyProperty
        .RegisterAttached("ChangeColor"
                        , typeof(bool)
                        , typeof(AttachedChangeColorProperty)
                        , new UIPropertyMetadata(false, OnChanged));


    public static bool GetChangeColor(DependencyObject obj)
        => (bool)obj.GetValue(ChangeColorProperty);

    public static void SetChangeColor(DependencyObject obj , bool value)
        => obj.SetValue(ChangeColorProperty , value);

    private static void OnChanged(DependencyObject d , DependencyPropertyChangedEventArgs e)
    {
        // Elements not implementing IChangeColor are ignored, and both directions, false to true
        // and true to false, trigger ChangeColor.
        if (d is IChangeColor target && !Equals(e.OldValue , e.NewValue))
            target.ChangeColor(null);
    }

}
