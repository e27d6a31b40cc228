using System.Windows.Controls;

namespace Days.ClientApplication
{
    /// <summary>
    /// An entry of the settings pages' combo boxes: shows its text and carries the setting value
    /// (an enum member, a colour, a size) that a selection writes back.
    /// </summary>
    public class LrdComboBoxItem : ComboBoxItem
    {
        public LrdComboBoxItem(object key, string text)
        {
            Key = key;
            Content = text;
        }

        public object Key { get; }
    }
}
