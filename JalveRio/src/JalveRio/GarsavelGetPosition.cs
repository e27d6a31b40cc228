/*
 * Attached bool property IsReCalc that, when it becomes true on an element implementing
 * IChangeColor, calls ChangeColor(null) on it. Setting it back to false does nothing.
 */
using System.Windows;

namespace Days.JalveRio;

internal class GarsavelGetPosition
{


    public static readonly DependencyProperty IsReCalcProperty =
    DependencyProperty
      .RegisterAttached("IsReCalc"
                        , typeof(bool)
                        , typeof(GarsavelGetPosition)
                        , new UIPropertyMetadata(false , OnChanged));

    public static bool GetIsReCalc(DependencyObject obj)
        => (bool)obj.GetValue(IsReCalcProperty);

    public static void SetIsReCalc(DependencyObject obj , bool value)
        => obj.SetValue(IsReCalcProperty , value);

    private static void OnChanged(DependencyObject d , DependencyPropertyChangedEventArgs e)
    {
        // The callback runs only when the value changes, so triggering again needs IsReCalc set to
        // false and then back to true.
        if ((bool)e.NewValue && d is IChangeColor target)
            target.ChangeColor(null);
    }
}
