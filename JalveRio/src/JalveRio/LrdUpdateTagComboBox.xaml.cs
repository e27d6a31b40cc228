/*
 * A user control that pairs an autocomplete text box with a combo box over one string value,
 * keeping the DataContext's Prop<string> Value in step with whichever control the user edits or
 * picks from. A pick from the combo or typed text writes into that Value, and each path closes the
 * other control's list so only one list shows at a time. Text set from outside is copied into the
 * inner text box by a property callback. On load the control styles the autocomplete list. Once
 * ComboList has been supplied, as signalled through a ManualResetEventSlim, it hides the combo's
 * toggle when there is at most one choice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using static Days.Tools.VirtualTreeTools;


namespace Days.JalveRio
{

    public partial class LrdUpdateTagComboBox : UserControl
    {

        private bool bDark = false;
        public LrdUpdateTagComboBox()
        {
            InitializeComponent();

            // Theme index 1 is treated as dark, and bDark then skips the light-theme list styling
            // in Loaded.
            GenericPageDlg generic = LrdGlobalData.GetInstance()[LrdGlobalConst.GenericPage] as GenericPageDlg;
            if (generic.ThemeIndex == 1)
                bDark = true;
        }


        public List<string> ComboList
        {
            get { return (List<string>)GetValue(ComboListProperty); }
            set
            {
                SetValue(ComboListProperty, value);
                // The change callback also sets slim, because a binding writes through SetValue
                // and never calls this setter.
                slim.Set();
            }
        }

        /// <summary>
        /// Starts unset and is set when ComboList is assigned. Once set it stays set, so later waits
        /// return at once.
        /// </summary>
        ManualResetEventSlim slim = new ManualResetEventSlim(false);

        /// <summary>
        /// The default is one shared empty list, and the callback, which releases slim, runs only
        /// on a change. If ComboList is never assigned, the wait in Loaded never returns.
        /// </summary>
        public static readonly DependencyProperty ComboListProperty = DependencyProperty.Register("ComboList", typeof(List<string>), typeof(LrdUpdateTagComboBox), new PropertyMetadata(new List<string>(), Callback_comboList));

        private static void Callback_comboList(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LrdUpdateTagComboBox view = d as LrdUpdateTagComboBox;
            if (view != null)
            {
                view.slim.Set();
            }
        }

        public AutoCompleteFilterPredicate<string> TextFilter
        {
            get { return (AutoCompleteFilterPredicate<string>)GetValue(TextFilterProperty); }
            set { SetValue(TextFilterProperty, value); }
        }

        public static readonly DependencyProperty TextFilterProperty = DependencyProperty.Register("TextFilter", typeof(AutoCompleteFilterPredicate<string>), typeof(LrdUpdateTagComboBox), new PropertyMetadata(null));

        public IEnumerable<string> ItemsSource

        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(LrdUpdateTagComboBox), new PropertyMetadata(null));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Searches the visual tree on every access and yields null if the lookup throws.
        /// </summary>
        public LrdAutoCompleteBox AutoCompleteBox
        {
            get
            {
                try
                {
                    return this.FindVisualChild<LrdAutoCompleteBox>();
                }
                catch { }
                return null;
            }
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LrdUpdateTagComboBox), new PropertyMetadata(Callback_updateText));


        /// <summary>
        /// Pushes the new Text into the inner TextBox, returning quietly while the autocomplete box
        /// or its text box cannot be found yet.
        /// </summary>
        private static void Callback_updateText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LrdUpdateTagComboBox view = d as LrdUpdateTagComboBox;
            if (view == null)
            {
                return;
            }
            LrdAutoCompleteBox box = view.AutoCompleteBox;
            if (box == null)
            {
                return;
            }
            TextBox textbox = box.GetTextBox();
            if (textbox == null)
            {
                return;
            }
            textbox.Text = e.NewValue as string;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, as with SelectedIndex = -1 in the text handler, raises this
            // with no added items, so it never writes null back.
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                return;
            }
            var dataContext = DataContext as Prop<string>;
            if (dataContext == null)
            {
                return;
            }

            dataContext.Value = e.AddedItems[0] as string;
            // Only a selection raised by the ComboBox itself closes the autocomplete popup. One
            // raised inside the autocomplete list leaves that popup alone.
            if (e.OriginalSource is ComboBox)
            {
                var popup = AutoCompleteBox.GetPopup();
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }

        }

        /// <summary>
        /// Example: the combo shows "abc" and the user types "abcd". The combo drop-down closes,
        /// the selection is reset to -1, Value becomes "abcd" and any open popup is closed. While
        /// the suggestion popup is open, nothing is written.
        /// </summary>
        private void PART_EditableTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as Prop<string>;
            if (Combo.IsDropDownOpen == true && Text != AutoCompleteBox.Text)
            {
                Combo.IsDropDownOpen = false;
            }
            if (Text == AutoCompleteBox.Text || dataContext == null)
            {
                return;
            }

            if (AutoCompleteBox.GetPopup().IsOpen)
            {
                return;
            }

            if ((Combo.SelectedItem as string != AutoCompleteBox.Text))
            {
                Combo.SelectedIndex = -1;
            }

            dataContext.Value = AutoCompleteBox.Text;
            Combo_DropDownOpened(null, null);
        }


        private void TagUpdateACCombo_Loaded(object sender, RoutedEventArgs e)
        {

            var listbox = AutoCompleteBox.GetListBox();
            if (listbox != null)
            {
                if (!bDark)
                {
                    listbox.Margin = new Thickness(1);
                    listbox.Background = TryFindResource("Brush-Menu-Border") as SolidColorBrush;
                }
            }
            var popup = AutoCompleteBox.GetPopup();
            if (popup != null)
            {
                Border border = popup.FindName("PopupBorder") as Border;
                if (border != null)
                {
                    border.Padding = new Thickness(2, 0, 2, 0);
                }
            }

            // The wait runs off the UI thread so Loaded is not blocked. The combo template may
            // only be touched on the dispatcher thread, hence BeginInvoke.
            Task.Run(() => {
                slim.Wait();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // With zero or one entry there is nothing to choose, so the toggle is
                    // collapsed and the item border loses its margin to fill the space.
                    if (ComboList.Count <= 1)
                    {
                        var x = Combo.Template.FindName("toggleButton", Combo) as System.Windows.Controls.Primitives.ToggleButton;
                        if (x != null)
                        {
                            x.Visibility = Visibility.Collapsed;
                        }
                        var y = Combo.Template.FindName("SelectedItemBorder", Combo) as Border;
                        if (y != null)
                        {
                            y.Margin = new Thickness(0);
                        }
                    }
                }), null);
            });
        }

        /// <summary>
        /// Also called directly from the text handler with null arguments; neither argument is
        /// used.
        /// </summary>
        private void Combo_DropDownOpened(object sender, EventArgs e)
        {
            var popup = AutoCompleteBox.GetPopup();
            if (popup != null && popup.IsOpen)
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Putting focus in the text box closes the combo list so it does not overlap the
        /// suggestions.
        /// </summary>
        private void PART_EditableTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (Combo.IsDropDownOpen)
            {
                Combo.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Stops the suggestion drop-down while the value still equals InitValue and
        /// IsChangedValueNotify is false, so an untouched field does not pop up suggestions.
        /// </summary>
        private void PART_EditableTextBox_DropDownOpening(object sender, RoutedPropertyChangingEventArgs<bool> e)
        {
            var dataContext = DataContext as Prop<string>;
            if (dataContext != null && dataContext.InitValue == Text && !dataContext.IsChangedValueNotify)
            {
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// Declares a single Reset member; nothing in this file implements it.
    /// </summary>
    interface IFupdateproperties
    {
        void Reset();
    }
}
