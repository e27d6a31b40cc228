/*
 * Modal dialog offering two confirming choices and a cancel: both OK buttons set DialogResult to
 * true, and the second also marks the choice as copy, which callers read from IsCopy after
 * ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Days.ClientApplication
{
    public partial class LrdCopyOrRegister : Window
    {
        private bool bCopy = false;
        public LrdCopyOrRegister()
        {
            this.InitializeComponent();

            // Shows the system question icon, converted from its icon handle to a WPF bitmap.
            this.IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            this.MouseLeftButtonDown +=  (a, b) => { this.DragMove(); };
        }

        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OK2ButtonClick(object sender, RoutedEventArgs e)
        {
            bCopy = true;
            this.DialogResult = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// False unless the second OK button was pressed; meaningful only when the dialog result is
        /// true.
        /// </summary>
        public bool IsCopy { get { return bCopy; } }
    }
}
