/*
 * Modal window for the export pre-check. It plays the Waiting animation when loaded and shows the
 * outcome through IsOffline and ResultString, which its XAML binds to. It ends with DialogResult
 * true on OK or false on Cancel. The cancel delegate lets its creator stop the running check
 * first.
 */
using System.Windows;
using Days.JalveRio;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdOfflineCheckForExport.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdOfflineCheckForExport : Window
    {
        public static readonly DependencyProperty IsOfflineProperty = DependencyProperty.Register(
                "IsOffline", typeof(bool), typeof(LrdOfflineCheckForExport), new PropertyMetadata(false));

        public static readonly DependencyProperty ResultStringProperty = DependencyProperty.Register(
                "ResultString", typeof(string), typeof(LrdOfflineCheckForExport), new PropertyMetadata(string.Empty));

        public delegate void CancelHandler();

        /// <summary>
        /// Optional; when null, Cancel only closes the dialog.
        /// </summary>
        public LrdOfflineCheckForExport.CancelHandler cancel;

        public LrdOfflineCheckForExport()
        {
            InitializeComponent();
        }

        private void Offlinecheckforexport_Loaded(object sender, RoutedEventArgs e)
        {
            this.Waiting.Begin(70);
        }

        public bool IsOffline
        {
            get { return (bool)GetValue(IsOfflineProperty); }
            set { SetValue(IsOfflineProperty, value); }
        }

        public string ResultString
        {
            get { return (string)GetValue(ResultStringProperty); }
            set { SetValue(ResultStringProperty, value); }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (cancel != null)
            {
                // Runs before DialogResult is set, so the check is asked to stop while the dialog
                // is still open.
                cancel();
            }
            DialogResult = false;
        }


    }

}
