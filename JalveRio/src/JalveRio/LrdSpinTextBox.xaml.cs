/*
 * A numeric spin box that wraps an inner text box named TextNumber and up and down buttons,
 * holding an int that is clamped to a min/max range, or wrapped around it when IsLoop is set. The
 * arrow keys, the buttons, paste and SetValue all change the value by writing TextNumber.Text. The
 * resulting TextChanged refreshes the button states and raises the bubbling LrdValueChange event.
 * GetValue reads the value back from the text and falls back to the last parsed value when the
 * text holds no number.
 */
#nullable enable
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    public partial class LrdSpinTextBox
    {
        #region routeEvent

        /// <summary>
        /// Raised on every text change of the inner box; the args carry no value, so listeners call
        /// GetValue to read it.
        /// </summary>
        public static RoutedEvent LrdValueChangeEvent =
        EventManager.RegisterRoutedEvent("LrdPlayerMessage", RoutingStrategy.Bubble, typeof(LrdValueChangeEventHandler), typeof(LrdSpinTextBox));

        public delegate void LrdValueChangeEventHandler(object sender, LrdValueChangeEventArgs e);
        public event LrdValueChangeEventHandler LrdValueChange
        {
            add { AddHandler(LrdValueChangeEvent, value); }
            remove { RemoveHandler(LrdValueChangeEvent, value); }
        }    

        #endregion

        #region var
        public delegate void TextChangedHandler(object sender, TextChangedEventArgs e);

        /// <summary>
        /// A public delegate field rather than an event; it is invoked with this control as sender,
        /// not the inner text box.
        /// </summary>
        public TextChangedHandler? TextChanged;

        private int _min = int.MinValue; 
        private int _max = int.MaxValue;
        private bool _bReverse = false;
        private bool _bLoop=false;
        /// <summary>
        /// The last value that parsed from the text, returned by GetValue while the text is empty
        /// or unparseable.
        /// </summary>
        private int _prevValue = 0;

        #endregion

        #region Constructor/Destructor

        public LrdSpinTextBox()
        {
            this.InitializeComponent();
            this.TextNumber.TextChanged += TextNumber_TextChanged;
            this.TextNumber.GotFocus += TextNumber_GotFocus ;
            this.TextNumber.LostFocus += TextNumber_LostFocus;
            this.TextNumber.PreviewKeyDown += TextNumber_PreviewKeyDown;
            this.TextNumber.KeyDown += TextNumber_KeyDown;
            DataObject.AddPastingHandler(TextNumber, TextBoxPastingEventHandler);
        }
        ~LrdSpinTextBox()
        {
            this.TextNumber.TextChanged -= TextNumber_TextChanged;
            this.TextNumber.GotFocus -= TextNumber_GotFocus;
            this.TextNumber.LostFocus -= TextNumber_LostFocus;
            this.TextNumber.PreviewKeyDown -= TextNumber_PreviewKeyDown;
            this.TextNumber.KeyDown -= TextNumber_KeyDown;
            DataObject.RemovePastingHandler(TextNumber, TextBoxPastingEventHandler);
        }

        #endregion

        #region function
        /// <summary>
        /// Returns null for empty text, non-numbers and numbers outside the int range, so callers
        /// can tell no value from zero; parsing uses the invariant culture.
        /// </summary>
        private static int? Parse2Int32(string text)
        {
            int? val = null;
            try
            {
                if (string.IsNullOrEmpty(text))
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
                // do nothing
            }
            return val;
        }

        /// <summary>
        /// A paste is accepted only when the whole clipboard string parses as an int, and then it
        /// replaces the entire text instead of being inserted at the caret; the built-in paste is
        /// cancelled every time, so pasting 12a changes nothing.
        /// </summary>
        static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            var tb = sender as TextBox;
            string? text = e.DataObject.GetData(typeof(string)) as string;

            if (tb != null && !String.IsNullOrEmpty(text))
            {
                int? val = LrdSpinTextBox.Parse2Int32(text);
                if (val != null)
                    tb.Text = text;
            }

            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Runs for every text change, including those made by SetValue, so the button states and
        /// the routed event always follow the current text.
        /// </summary>
        private void TextNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextChanged != null)
                TextChanged.Invoke(this, e);

            UpdateControlState();
            RaiseEvent(new LrdValueChangeEventArgs(LrdSpinTextBox.LrdValueChangeEvent));
        }
        /// <summary>
        /// Handled in the preview phase so Up and Down step the value through IncreaseValue, which
        /// honours IsReverse.
        /// </summary>
        private void TextNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    this.IncreaseValue(1, this.IsReverse);
                    e.Handled = true;
                    break;
                case Key.Down:
                    this.IncreaseValue(-1, this.IsReverse);
                    e.Handled = true;
                    break;
            }
        }
        /// <summary>
        /// Digits, Delete and Backspace pass only with no modifier held, and Tab passes alone or
        /// with Shift; every other key, the minus sign included, is marked handled.
        /// </summary>
        private void TextNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Key.D0 <= e.Key && e.Key <= Key.D9) || (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) || Key.Delete == e.Key || Key.Back == e.Key)
            {
                if (Keyboard.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true; return;
                }
            }
            else if (Key.Tab == e.Key)
            {
                e.Handled = (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift);
                return;
            }
            else
                e.Handled = true;
        }
        private void TextNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;
            tb.SelectAll();
        }
        /// <summary>
        /// Rewrites the text in clamped, canonical form: with range 0..10, a typed 50 becomes 10,
        /// 007 becomes 7, and empty text shows the last parsed value.
        /// </summary>
        private void TextNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            this.SetValue(this.GetValue());
            this.UpdateControlState();
        }
        #endregion

        #region propery interface
        public bool IsReverse
        {
            get { return _bReverse; }
            set 
            {
                _bReverse = value;
                this.UpdateControlState();
            }
        }
        public bool IsLoop
        {
            get { return _bLoop; }
            set
            {
                _bLoop = value;
                this.UpdateControlState();
            }
        }
        #endregion
        #region interface
        public void GetMinMaxValue(out int min,out int max)
        {
            min = _min;
            max = _max;
        }
        /// <summary>
        /// Arguments in the wrong order are swapped, so (10, 1) gives the range 1..10; the current
        /// value is then pushed back through SetValue so that it falls inside the new range.
        /// </summary>
        public void SetMinMaxValue(int min, int max)
        {
            if (min > max)
            {
                int tmp = min;
                min = max;
                max = tmp;
            }
            this._min = Math.Max(int.MinValue, min);
            this._max = Math.Min(int.MaxValue, max);
            this.SetValue(this.GetValue());
            this.UpdateControlState();
        }
        private int Normalize(int val)
        {
            int value = Math.Max(_min, Math.Min(this._max, val));
            return value;
        }
        /// <summary>
        /// Parseable text also updates _prevValue as a side effect. The result is always clamped,
        /// so text 50 with max 10 returns 10 while the box still shows 50.
        /// </summary>
        public int GetValue()
        {
            int? val = Parse2Int32(this.TextNumber.Text);
            if (val != null)
                _prevValue = val.Value;

            return Normalize(_prevValue);
        }
        /// <summary>
        /// With IsLoop set, a value past one end jumps to the other end, so with range 0..9, 10
        /// becomes 0 and -1 becomes 9; without it the value is clamped.
        /// </summary>
        public void SetValue(int val)
        {
            if(this.IsLoop)
            {
                if (val < _min)
                    val = this._max;
                else if (val > _max)
                    val = this._min;
            }
            else
                val = Normalize(val);
            string text = val.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!text.Equals(this.TextNumber.Text))
            {
                // Keeps the caret the same distance from the end of the text: a caret at 1 in 99
                // is offset 1, so after the text becomes 100 the caret lands at 2.
                int caretOffset = this.TextNumber.Text.Count() - this.TextNumber.CaretIndex;

                this.TextNumber.Text = text;
                this.TextNumber.CaretIndex = Math.Max(0, this.TextNumber.Text.Count() - caretOffset);
            }
        }
        /// <summary>
        /// Without looping, a button is disabled once its direction has reached a bound: with range
        /// 0..10 and value 10, Up is off and Down is on. IsReverse swaps the bound each button
        /// checks. With looping, both buttons stay enabled.
        /// </summary>
        private void UpdateControlState()
        {
            if(!IsLoop)
            {
                int val = this.GetValue();
                this.ButtonUp.IsEnabled = this.IsReverse ? val > this._min : val < this._max;
                this.ButtonDown.IsEnabled = this.IsReverse ? val < this._max : val > this._min;    
            }
            else
            {
                this.ButtonUp.IsEnabled = true;
                this.ButtonDown.IsEnabled = true;
            }
        }
        /// <summary>
        /// IsReverse negates the step; afterwards focus moves into the text box if it can take
        /// focus and does not already have it.
        /// </summary>
        private void IncreaseValue(int add, bool bReverse)
        {
            if (bReverse)
                add *= -1;
            this.SetValue(this.GetValue() + add);
            if (this.TextNumber.Focusable && !this.TextNumber.IsFocused)
                this.TextNumber.Focus();
        }
        #endregion

        #region event Hanlder
        private void Button_Click_Up(object sender, RoutedEventArgs e)
        {
            this.IncreaseValue(1, this.IsReverse);
        }
        private void Button_Click_Down(object sender, RoutedEventArgs e)
        {
            this.IncreaseValue(-1, this.IsReverse);
        }
        /// <summary>
        /// Shows the on-screen keyboard only when the application resource
        /// bool_touchOpenKeybord_exist exists and is true; the touched box then gets both logical
        /// and keyboard focus.
        /// </summary>
        private void TextNumber_TouchDown(object sender, TouchEventArgs e)
        {
            if (Application.Current != null &&
                Application.Current.Resources["bool_touchOpenKeybord_exist"] != null &&
                (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"] == true)
            {
                LrdUtility.TouchKeyborad.ShowKeyboard();
            }

            var textbox = sender as TextBox;
            if (textbox != null)
            {
                FocusManager.SetFocusedElement(textbox, textbox);
                Keyboard.Focus(textbox);
            }
        }
        #endregion
    }

    public class LrdValueChangeEventArgs : RoutedEventArgs
    {
        public LrdValueChangeEventArgs(RoutedEvent eve): base(eve)
        {
        }
    }
}
