/*
 * Two attached properties that keep a bool and an element's real keyboard focus in step. Setting
 * IsFocused true focuses the element, and setting it false clears keyboard focus if the element
 * holds it. Turning IsFocusedEnable on subscribes to GotFocus and LostFocus, so real focus changes
 * write back into IsFocused. Without IsFocusedEnable, IsFocused only drives focus and never
 * reflects it.
 */
using System.Windows;
using System.Windows.Input;

namespace Days.JalveRio;

public static class AttachedFocusProperty
{


    public static readonly DependencyProperty IsFocusedEnableProperty =
    DependencyProperty.RegisterAttached("IsFocusedEnable"
                                                            , typeof(bool)
                                                            , typeof(AttachedFocusProperty)
                                                            , new FrameworkPropertyMetadata(false, OnIsFocusedEnableChanged));

    public static readonly DependencyProperty IsFocusedProperty =
    DependencyProperty
        .RegisterAttached("IsFocused"
                        , typeof(bool)
                        , typeof(AttachedFocusProperty)
                        , new UIPropertyMetadata(false, OnIsFocusedChanged));



    public static bool GetIsFocused(DependencyObject obj)
        => (bool)obj.GetValue(IsFocusedProperty);

    public static void SetIsFocused(DependencyObject obj , bool value)
        => obj.SetValue(IsFocusedProperty , value);


    public static bool GetIsFocusedEnable(DependencyObject obj)
        => (bool)obj.GetValue(IsFocusedEnableProperty);

    public static void SetIsFocusedEnable(DependencyObject obj , bool value)
        => obj.SetValue(IsFocusedEnableProperty , value);






    private static void OnIsFocusedChanged(DependencyObject d , DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement c) return;

        // Acts only when the requested state differs from the actual one, so the write-back from
        // FocusChanged, which sets IsFocused to the element's current state, triggers nothing
        // further.
        if ((bool)e.NewValue && !c.IsFocused)
        {
            c?.Focus();
        }
        else if (!(bool)e.NewValue && c.IsFocused) 
            Keyboard.ClearFocus();
    }


    private static void OnIsFocusedEnableChanged(DependencyObject d , DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element) return;

        bool oldValue = (bool)e.OldValue;
        bool newValue = (bool)e.NewValue;
        // Subscribing only on false to true and unsubscribing only on true to false keeps at most
        // one handler pair per element.
        if (!oldValue && newValue)
        {
            // 僅在啟用處理時訂閱事件
            element.LostFocus += FocusChanged;
            element.GotFocus += FocusChanged;
        }
        else if (oldValue && !newValue)
        {
            // 取消事件註冊
            element.LostFocus -= FocusChanged;
            element.GotFocus -= FocusChanged;
        }
    }

    private static void FocusChanged(object sender , RoutedEventArgs e)
    {
        if (sender is not UIElement element) return;
        // GotFocus and LostFocus bubble, so a child's focus change also runs this, and IsFocused
        // then records only the element's own focus, not its children's.
        SetIsFocused(element , element.IsFocused);
    }
}
