// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.Controls (package not served here): the extra
// dialog controls the Lansadex client adds (check box, label, combo box). They hold their values;
// WPF's dialogs do not show them.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl
    {
        public string Text { get; set; }
    }

    public class CommonFileDialogControlCollection<T> : Collection<T> where T : CommonFileDialogControl
    {
    }

    public class CommonFileDialogCheckBox : CommonFileDialogControl
    {
        public CommonFileDialogCheckBox(string text) { Text = text; }
        public bool IsChecked { get; set; }
    }

    public class CommonFileDialogLabel : CommonFileDialogControl
    {
        public CommonFileDialogLabel(string text = null) { Text = text; }
    }

    public class CommonFileDialogComboBoxItem
    {
        public CommonFileDialogComboBoxItem(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class CommonFileDialogComboBox : CommonFileDialogControl
    {
        public Collection<CommonFileDialogComboBoxItem> Items { get; } = new Collection<CommonFileDialogComboBoxItem>();
        public int SelectedIndex { get; set; } = -1;
    }
}
