/*
 * Two attached bool properties link an element's keyboard focus to an outside value such as a
 * view-model property. Setting IsKeyboardFocusedWithIn to true focuses the element, and setting it
 * to false clears keyboard focus when the focus is on the element or inside it. Turning on
 * AttachedKeyboardFocusWithInEnable subscribes the element to IsKeyboardFocusWithinChanged, so
 * real focus changes are written back into IsKeyboardFocusedWithIn. The static IsPassCheck flag
 * stops that write-back from looping into Focus or ClearFocus calls.
 */
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication;

/// <summary>
/// ローカルで制御を外部(例えばViewModel側)で制御するための依存関係プロパティ
/// 2つ用意する必要がある
///</summary>
public static class AttachedKeyboardFocusWithInProperty
{
    public static bool GetIsKeyboardFocusedWithIn(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsKeyboardFocusedWithInProperty);
    }

    public static void SetIsKeyboardFocusedWithIn(DependencyObject obj, bool value)
    {
        obj.SetValue(IsKeyboardFocusedWithInProperty, value);
    }


    public static bool GetAttachedKeyboardFocusWithInEnable(DependencyObject obj)
    {
        return (bool)obj.GetValue(AttachedKeyboardFocusWithInEnableProperty);
    }

    public static void SetAttachedKeyboardFocusWithInEnable(DependencyObject obj, bool value)
    {
        obj.SetValue(AttachedKeyboardFocusWithInEnableProperty, value);
    }


    /// <summary>
    /// Shared by every element that uses these properties. It is true only while FocusChanged
    /// writes the element's real focus state back, and OnIsFocusedChanged returns early for as long
    /// as it is set.
    /// </summary>
    private static bool IsPassCheck = false;


    /// <summary>
    /// 値に合わせて、強引にフォーカスを設定または外す
    /// </summary>
    /// <param name="d"></param>
    /// <param name="e"></param>
    private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // ちょっと強引 要素側からの通知中は追跡処理を行わない
        if (IsPassCheck) return;
        UIElement element = d as UIElement;


        // 値がFALSEの場合
        if ((bool)e.NewValue == false)
        {
            // フォーカスを持っていたら外す
            if (element.IsKeyboardFocusWithin)
            {
                // Clears focus when the element itself or any of its children holds it.
                Keyboard.ClearFocus();
            }
        }


        // IsFocused checks only the element itself. If a child already holds the focus, setting
        // true still moves the focus onto the element.
        if ((bool)e.NewValue == true)
        {
            // すでにフォーカスがあったら何もしない
            if (element.IsFocused == false)
                element?.Focus();
        }

    }

    private static void OnIsFocusedEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {

        if (d is not UIElement element) return;
        // 有効か否か
        var oldValue = (bool)e.OldValue;
        var newValue = (bool)e.NewValue;

        // The callback runs only when the value really changes. Each false-to-true change adds
        // exactly one subscription and each true-to-false change removes it, so handlers do not
        // pile up.
        if (oldValue == false && newValue == true)
        {
            // 要素内のフォーカス変化を拾う
            element.IsKeyboardFocusWithinChanged += FocusChanged;
        }
        else if (oldValue == true && newValue == false)
        {
            // 拾わない
            element.IsKeyboardFocusWithinChanged -= FocusChanged;
        }
    }


    /// <summary>
    /// 紐づき元を変更した際に値を返しておく
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void FocusChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not UIElement element) return;
        // ここにもフラグが必要
        IsPassCheck = true;
        // Example: the user tabs into a child TextBox, so IsKeyboardFocusWithin becomes true and
        // the property, along with anything bound to it, becomes true. Because IsPassCheck is set
        // around this call, the property change does not call Focus or ClearFocus again.
        SetIsKeyboardFocusedWithIn(element, element.IsKeyboardFocusWithin);
        IsPassCheck = false;

    }

    #region 依存関係プロパティをＣ＃で作成するための処理

    /// <summary>
    /// IsKeyboardFocusedWithInの依存関係プロパティ
    /// </summary>
    public static readonly DependencyProperty IsKeyboardFocusedWithInProperty =
        DependencyProperty.RegisterAttached("IsKeyboardFocusedWithIn", typeof(bool), typeof(AttachedKeyboardFocusWithInProperty),
                                            new UIPropertyMetadata(false, OnIsFocusedChanged));

    /// <summary>
    /// AttachedKeyboardFocusWithInEnableの依存関係プロパティ
    /// </summary>
    public static readonly DependencyProperty AttachedKeyboardFocusWithInEnableProperty =
        DependencyProperty.RegisterAttached("AttachedKeyboardFocusWithInEnable", typeof(bool), typeof(AttachedKeyboardFocusWithInProperty),
                                            new FrameworkPropertyMetadata(false, OnIsFocusedEnableChanged));

    #endregion


}
