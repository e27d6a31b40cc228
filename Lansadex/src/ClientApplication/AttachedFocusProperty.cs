/*
 * Two attached bool properties let a binding drive keyboard focus and, if enabled, follow it.
 * Setting IsFocused to true focuses the element when it is not already focused. Setting it to
 * false clears keyboard focus when the element holds it. Turning IsFocusedEnable on hooks GotFocus
 * and LostFocus to a handler that writes the element's real focus state back into IsFocused, so a
 * two-way binding follows the user. Turning IsFocusedEnable off unhooks that handler.
 */
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication
{
    public static class AttachedFocusProperty
    {
        /// <summary>
        /// Defaults to false. The callback runs only when the value actually changes, so setting
        /// true twice calls Focus once.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
                                                        DependencyProperty.RegisterAttached("IsFocused",
                                                        typeof(bool),
                                                        typeof(AttachedFocusProperty),
                                                        new UIPropertyMetadata(false, OnIsFocusedChanged));

        /// <summary>
        /// Must be turned on before IsFocused reports focus moves made by the user rather than by
        /// the binding.
        /// </summary>
        public static readonly DependencyProperty IsFocusedEnableProperty =
                                                        DependencyProperty.RegisterAttached("IsFocusedEnable",
                                                        typeof(bool),
                                                        typeof(AttachedFocusProperty),
                                                        new FrameworkPropertyMetadata(false,
                                                            OnIsFocusedEnableChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }
        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        public static bool GetIsFocusedEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedEnableProperty);
        }
        public static void SetIsFocusedEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedEnableProperty, value);
        }

        /// <summary>
        /// When FocusChanged writes back a value that already matches the element's focus, the
        /// IsFocused checks make this callback do nothing, so the write-back never loops into Focus
        /// or ClearFocus.
        /// </summary>
        private static void OnIsFocusedChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var target = d as UIElement;
            if ((bool)e.NewValue &&
                !target.IsFocused)
            {
                target?.Focus();
            }
            else if (!(bool)e.NewValue &&
                target.IsFocused)
            {
                // Keyboard.ClearFocus clears keyboard focus wherever it is, which here is this
                // element because of the check above.
                Keyboard.ClearFocus();
            }
        }

        private static void OnIsFocusedEnableChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
                return;

            var elementOldValue = (bool)e.OldValue;
            var elementNewValue = (bool)e.NewValue;

            // Handlers are added only on a false-to-true change and removed only on true-to-false,
            // so an element holds at most one subscription pair.
            if (!elementOldValue &&
                elementNewValue)
            {
                element.LostFocus += FocusChanged;
                element.GotFocus += FocusChanged;
            }
            else if (elementOldValue &&
                !elementNewValue)
            {
                element.LostFocus -= FocusChanged;
                element.GotFocus -= FocusChanged;
            }
        }

        /// <summary>
        /// GotFocus and LostFocus bubble, so a child's focus change also arrives here with this
        /// element as sender; its own IsFocused is what gets stored.
        /// </summary>
        private static void FocusChanged(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element == null)
                return;

            SetIsFocused(element, element.IsFocused);
        }
    }
}
