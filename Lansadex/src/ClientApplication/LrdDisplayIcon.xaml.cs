/*
 * Shows one screen as a toggle icon with a size caption. The SelectScreen and UnSelectScreen
 * handlers pass the icon's ID to whichever selectionScreen or unSelectionScreen callback the owner
 * has set, and Check and UnCheck set ScreenIcon's state from code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdDisplayIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdDisplayIcon : UserControl
    {
        private string _ID = null;

        public SelectionScreenHandler selectionScreen;
        public SelectionScreenHandler unSelectionScreen;

        public LrdDisplayIcon()
        {
            InitializeComponent();
        }

        private void SelectScreen(object sender, RoutedEventArgs e)
        {
            // Events from anything other than a ToggleButton are ignored, and a null callback is
            // skipped, so an icon with no owner callbacks still toggles but reports nothing.
            if (!(sender is ToggleButton tb)) return;

            if (selectionScreen is not null) selectionScreen(this.ID);
        }

        private void UnSelectScreen(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton tb)) return;

            if (unSelectionScreen is not null) unSelectionScreen(this.ID);
        }

        public void SetScreenText(string text)
        {
            ScreenSizeText.Text = text;
        }

        public void UnCheck()
        {
            ScreenIcon.IsChecked = false;
        }

        public void Check()
        {
            ScreenIcon.IsChecked = true;
        }

        public string ID
        {
            get => _ID;
            set => _ID = value;
        }
    }
}
