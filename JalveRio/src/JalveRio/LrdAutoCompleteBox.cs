using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
    /// <summary>
    /// AutoCompleteBox that hands out its template parts (text box, suggestion popup and list) to
    /// the tag and update-property editors. Each getter returns null before the template is applied.
    /// </summary>
    public class LrdAutoCompleteBox : AutoCompleteBox
    {
        private double _ListBoxMinWidth;

        /// <summary>
        /// Minimum width of the suggestion list; applied to the list whenever the template is.
        /// </summary>
        public double ListBoxMinWidth
        {
            get => _ListBoxMinWidth;
            set
            {
                _ListBoxMinWidth = value;
                var listbox = GetListBox();
                if (listbox != null)
                    listbox.MinWidth = value;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ListBoxMinWidth = _ListBoxMinWidth;
        }

        public TextBox GetTextBox()
        {
            return Template?.FindName("Text", this) as TextBox;
        }

        public Popup GetPopup()
        {
            return Template?.FindName("Popup", this) as Popup;
        }

        public ListBox GetListBox()
        {
            return Template?.FindName("Selector", this) as ListBox;
        }
    }
}
