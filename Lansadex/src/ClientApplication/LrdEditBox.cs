using System.Windows;
using System.Windows.Controls;

namespace Days.ClientApplication
{
    /// <summary>
    /// A row of the tag settings list: shows Value ("name [count]") and, while editing, a text
    /// box holding the bare name (AlbumName). Tag holds the row's tag id; the text box's Tag is
    /// the row, so its LostFocus handler finds the row to rename.
    /// </summary>
    public class LrdEditBox : UserControl
    {
        private readonly TextBlock label = new TextBlock();
        private readonly TextBox editor = new TextBox { Visibility = Visibility.Collapsed };

        public LrdEditBox()
        {
            editor.Tag = this;
            editor.LostFocus += (s, e) =>
            {
                editor.Visibility = Visibility.Collapsed;
                label.Visibility = Visibility.Visible;
            };
            var grid = new Grid();
            grid.Children.Add(label);
            grid.Children.Add(editor);
            Content = grid;
        }

        public string AlbumName { get; set; } = string.Empty;

        public ulong NumberOfAsset { get; set; }

        public string Value
        {
            get => label.Text;
            set => label.Text = value;
        }

        /// <summary>
        /// Switches the given row into editing: its text box shows the bare name, focused and
        /// selected.
        /// </summary>
        public void SetTag(LrdEditBox item)
        {
            item.editor.Text = item.AlbumName;
            item.label.Visibility = Visibility.Collapsed;
            item.editor.Visibility = Visibility.Visible;
            item.editor.Focus();
            item.editor.SelectAll();
        }
    }
}
