// Stub: stands in for the WPF Toolkit's System.Windows.Controls.AutoCompleteBox, which no package
// registry here serves. Only the members that JalveRio uses are here. It is a working
// control: a text box ("Text") with a popup ("Popup") that lists ("Selector") the ItemsSource
// strings that TextFilter keeps for the typed text; picking one puts it in the text box.
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public delegate void RoutedPropertyChangingEventHandler<T>(object sender, RoutedPropertyChangingEventArgs<T> e);

    public class RoutedPropertyChangingEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangingEventArgs(DependencyProperty property, T oldValue, T newValue, bool isCancelable)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
            IsCancelable = isCancelable;
        }

        public DependencyProperty Property { get; }
        public T OldValue { get; }
        public T NewValue { get; }
        public bool IsCancelable { get; }
        public bool Cancel { get; set; }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox));
        public static readonly DependencyProperty TextFilterProperty = DependencyProperty.Register("TextFilter", typeof(AutoCompleteFilterPredicate<string>), typeof(AutoCompleteBox));
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AutoCompleteBox));

        private TextBox _text;
        private ListBox _selector;

        public AutoCompleteBox()
        {
            // The template is set as a local value, so a Template from a style is ignored, unlike
            // the toolkit, which takes its template from its default style.
            Template = CreateDefaultTemplate();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public AutoCompleteFilterPredicate<string> TextFilter
        {
            get => (AutoCompleteFilterPredicate<string>)GetValue(TextFilterProperty);
            set => SetValue(TextFilterProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        public event RoutedEventHandler TextChanged
        {
            add => AddHandler(TextChangedEvent, value);
            remove => RemoveHandler(TextChangedEvent, value);
        }

        /// <summary>
        /// Raised only when typing opens the list, not when IsDropDownOpen is set by code or
        /// binding, whereas the toolkit raises it for any opening.
        /// </summary>
        public event RoutedPropertyChangingEventHandler<bool> DropDownOpening;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_text != null) _text.TextChanged -= Text_TextChanged;
            if (_selector != null) _selector.PreviewMouseLeftButtonUp -= Selector_Picked;

            _text = GetTemplateChild("Text") as TextBox;
            _selector = GetTemplateChild("Selector") as ListBox;
            if (_text != null)
            {
                _text.Text = Text;
                _text.TextChanged += Text_TextChanged;
                _text.PreviewKeyDown += Text_PreviewKeyDown;
            }
            if (_selector != null) _selector.PreviewMouseLeftButtonUp += Selector_Picked;
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (box._text != null && box._text.Text != (string)e.NewValue)
                box._text.Text = (string)e.NewValue;
            box.RaiseEvent(new RoutedEventArgs(TextChangedEvent, box));
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            Text = _text.Text;
            if (!_text.IsKeyboardFocusWithin) return;
            ShowMatches(_text.Text);
        }

        /// <summary>Lists the items the filter keeps (all items when no filter is set) and opens the popup when there are any.</summary>
        private void ShowMatches(string search)
        {
            var filter = TextFilter;
            // With no TextFilter, every item is kept, whereas the toolkit falls back to its
            // FilterMode, which is StartsWith by default. Empty text keeps nothing. So with no
            // filter, typing "ab" over the items "abc" and "xab" lists both here.
            var items = (ItemsSource ?? Array.Empty<object>()).Cast<object>()
                .Where(p => string.IsNullOrEmpty(search) == false && (filter == null || filter(search, p as string ?? p?.ToString())))
                .ToList();
            if (_selector != null) _selector.ItemsSource = items;
            bool open = items.Count > 0;
            if (open && !IsDropDownOpen)
            {
                var args = new RoutedPropertyChangingEventArgs<bool>(IsDropDownOpenProperty, false, true, true);
                DropDownOpening?.Invoke(this, args);
                if (args.Cancel) return;
            }
            IsDropDownOpen = open;
        }

        private void Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!IsDropDownOpen || _selector == null) return;
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                int n = _selector.Items.Count;
                if (n == 0) return;
                _selector.SelectedIndex = e.Key == Key.Down ? Math.Min(_selector.SelectedIndex + 1, n - 1) : Math.Max(_selector.SelectedIndex - 1, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && _selector.SelectedItem != null)
            {
                Pick(_selector.SelectedItem);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
                e.Handled = true;
            }
        }

        private void Selector_Picked(object sender, MouseButtonEventArgs e)
        {
            if (_selector.SelectedItem != null) Pick(_selector.SelectedItem);
        }

        private void Pick(object item)
        {
            IsDropDownOpen = false;
            Text = item as string ?? item.ToString();
            if (_text != null) _text.CaretIndex = _text.Text.Length;
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            var text = new FrameworkElementFactory(typeof(TextBox), "Text");
            text.SetValue(Control.ForegroundProperty, new TemplateBindingExtension(Control.ForegroundProperty));
            root.AppendChild(text);

            var popup = new FrameworkElementFactory(typeof(Popup), "Popup");
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsDropDownOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            var border = new FrameworkElementFactory(typeof(Border), "PopupBorder");
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            var selector = new FrameworkElementFactory(typeof(ListBox), "Selector");
            border.AppendChild(selector);
            popup.AppendChild(border);
            root.AppendChild(popup);
            return new ControlTemplate(typeof(AutoCompleteBox)) { VisualTree = root };
        }
    }
}
