/*
 * A text box that behaves as plain text unless IsNumeric is set; in numeric mode it keeps the
 * input to an integer within MinValue..MaxValue. Numeric mode filters keys in PreviewKeyDown, caps
 * the length on TextChanged and accepts only whole-number pastes. On losing focus it replaces the
 * text with a parsed, clamped value. A touch can open an on-screen keyboard and gives the box
 * focus.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    public class LrdTextBox : TextBox
    {
        public static readonly DependencyProperty IsNumericProperty =
                DependencyProperty.Register("IsNumeric", typeof(bool), typeof(LrdTextBox));
        public static readonly DependencyProperty MinValueProperty =
                DependencyProperty.Register("MinValue", typeof(int), typeof(LrdTextBox));
        public static readonly DependencyProperty MaxValueProperty =
                DependencyProperty.Register("MaxValue", typeof(int), typeof(LrdTextBox));
        public LrdTextBox()
        {
            // Both bounds are registered without defaults and would start at 0, so the constructor
            // widens them to the full int range.
            this.MinValue = int.MinValue;
            this.MaxValue = int.MaxValue;
            this.TextChanged += new TextChangedEventHandler(LrdTextBox_TextChanged);
            this.LostFocus += TextNumber_LostFocus;
            this.PreviewKeyDown += TextNumber_KeyDown;
            TouchDown +=new EventHandler<TouchEventArgs>(TextNumber_TouchDown);
            DataObject.AddPastingHandler(this, TextBoxPastingEventHandler);
        }
        private void LrdTextBox_TextChanged(object? sender, TextChangedEventArgs e)
        {
            if(IsNumeric)
            {
                // The cap is the longer text length of the two bounds, so range 0..100 allows 3
                // characters. Text beyond the cap has the characters added by the first change
                // removed, and the caret goes back to that offset. With the default bounds the cap
                // is 11, the length of -2147483648.
                int maxLen = Math.Max(this.MinValue.ToString().Length, this.MaxValue.ToString().Length);
                if(this.Text.Length > maxLen)
                {
                    TextChange tc = e.Changes.ElementAt(0);
                    this.Text = this.Text.Remove(tc.Offset, tc.AddedLength);
                    this.CaretIndex = tc.Offset;
                    e.Handled = true;
                    return;
                }
            }
        }
        ~LrdTextBox()
        {
            this.LostFocus -= TextNumber_LostFocus;
            this.PreviewKeyDown -= TextNumber_KeyDown;
            TouchDown -= TextNumber_TouchDown;
            DataObject.RemovePastingHandler(this, TextBoxPastingEventHandler);
        }

        public bool IsNumeric
        {
            get { return (bool)GetValue(IsNumericProperty); }
            set { SetValue(IsNumericProperty, value); }
        }
        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        /// <summary>
        /// Any modifier, Shift included, blocks the key. Otherwise only editing and navigation
        /// keys, Tab and digits pass, and the minus key passes only when MinValue is negative.
        /// </summary>
        private void TextNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsNumeric)
                return;
            var tb = sender as LrdTextBox;
            if (tb == null) return;
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true; return;
            }

            bool bSpecialKey = false;
            switch (e.Key)
            {
                case Key.Back:
                case Key.Delete:
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                case Key.Home:
                case Key.End:
                case Key.PageDown:
                case Key.PageUp:
                case Key.Tab:
                    bSpecialKey = true;
                    break;
                case Key.OemMinus:
                case Key.Subtract:
                    bSpecialKey = this.MinValue < 0;
                    break;
            }
            if (bSpecialKey || (Key.D0 <= e.Key && e.Key <= Key.D9) || (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9))
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Clamps only in numeric mode, and skips a bound that is still at its int extreme.
        /// </summary>
        private int Normalize(int val)
        {
            if (IsNumeric)
            {
                if (this.MinValue != int.MinValue)
                    val = Math.Max(val, this.MinValue);
                if (this.MaxValue != int.MaxValue)
                    val = Math.Min(val, this.MaxValue);
            }
            return val;
        }
        /// <summary>
        /// Empty or unparseable text is replaced by MinValue; the value is then clamped and written
        /// back in invariant form, so with range 1..50, empty becomes 1 and 80 becomes 50.
        /// </summary>
        private void TextNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            if(IsNumeric)
            {
                int? nValid = Parse2Int32(this.Text);
                if (nValid == null)
                    nValid = this.MinValue;
                if(nValid.HasValue)
                {
                    nValid = Normalize(nValid.Value);
                    this.Text = nValid.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// Unlike the spin box parser, a number outside the int range returns int.MaxValue instead
        /// of null, so it counts as parsed.
        /// </summary>
        public static int? Parse2Int32(string text)
        {
            int? val = null;
            try
            {
                if(string.IsNullOrEmpty(text))
                    return val;
                val = int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.ArgumentNullException)
            {
                // do nothing
            }
            catch (System.FormatException)
            {
                // do nothing
            }
            catch (System.OverflowException)
            {
                val = int.MaxValue;
            }
            return val;
        }

        /// <summary>
        /// Every paste is cancelled, so in a box with IsNumeric false pasting has no effect. In
        /// numeric mode, a string that parses replaces the whole text, which then passes through
        /// the length cap.
        /// </summary>
        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            var tb = sender as LrdTextBox;

            if(tb != null)
            {
                if(tb.IsNumeric)
                {
                    string? text = e.DataObject.GetData(typeof(string)) as string;

                    if (tb != null && !String.IsNullOrEmpty(text))
                    {
                        int? val = LrdTextBox.Parse2Int32(text);
                        if(val != null)
                            tb.Text = text;
                    }
                }
            }

            e.CancelCommand();
            e.Handled = true;
        }
        /// <summary>
        /// Shows the on-screen keyboard only when the application resource
        /// bool_touchOpenKeybord_exist is present and true, then gives the box logical and keyboard
        /// focus.
        /// </summary>
        private void TextNumber_TouchDown(object sender, TouchEventArgs e)
        {
            if (Application.Current != null &&
                Application.Current.Resources["bool_touchOpenKeybord_exist"] != null &&
                (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"] == true)
            {
                LrdUtility.TouchKeyborad.ShowKeyboard();
            }

            var textbox = sender as LrdTextBox;
            if (textbox != null)
            {
                FocusManager.SetFocusedElement(textbox, textbox);             
                Keyboard.Focus(textbox);
            }
        }
    }
}
