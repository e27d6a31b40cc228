using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// Floating progress window of the upload, copy and FCP XML export jobs (written from its
    /// callers: UploaderClass, LrdFileCopyClass, ExportFCPXMLForStoryboard). It shows a title, the
    /// thumbnail of the item in work, a description, a progress bar with its percentage and a
    /// Cancel button; the job keeps the assets still to send in AssetIDs / AssetStoreIDs.
    /// </summary>
    public class LrdStatusControl : UploadWindow
    {
        public delegate void CancelHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// Raised when the user presses Cancel.
        /// </summary>
        public event CancelHandler CancelClicked;

        private readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 6) };
        private readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8, 0, 0, 0) };
        private readonly ProgressBar bar = new ProgressBar { Height = 8, Minimum = 0, Maximum = 1, Margin = new Thickness(0, 6, 0, 0) };
        private readonly TextBlock progress = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right };
        private double total = 0.0;
        private double current = 0.0;

        /// <summary>
        /// The thumbnail image of the item in work; callers size it (0 hides it).
        /// </summary>
        public Image UpThumbanil { get; } = new Image { Width = 120, Height = 67.5, Stretch = Stretch.Uniform };

        public List<LrdAssetID> AssetIDs { get; set; } = new List<LrdAssetID>();
        public List<string> AssetStoreIDs { get; set; } = new List<string>();
        public string SettingName { get; set; } = string.Empty;
        public string UploaderName { get; set; } = string.Empty;
        public string TagName { get; set; } = string.Empty;

        public LrdStatusControl() : base(true)
        {
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;

            var cancel = new Button { Content = Days.Properties.Resources.RES_strCancel, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 6, 0, 0), MinWidth = 80 };
            cancel.Click += (s, e) => CancelClicked?.Invoke(this, e);

            var row = new DockPanel();
            DockPanel.SetDock(UpThumbanil, Dock.Left);
            row.Children.Add(UpThumbanil);
            row.Children.Add(description);

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(title);
            panel.Children.Add(row);
            panel.Children.Add(bar);
            panel.Children.Add(progress);
            panel.Children.Add(cancel);

            Content = new Border
            {
                Background = SystemColors.WindowBrush,
                BorderBrush = SystemColors.ActiveBorderBrush,
                BorderThickness = new Thickness(1),
                Child = panel,
            };
        }

        public string TitleDesc
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }

        public ImageSource Thumbanil
        {
            get { return UpThumbanil.Source; }
            set { UpThumbanil.Source = value; }
        }

        /// <summary>
        /// The percentage text shown under the bar.
        /// </summary>
        public string Progress
        {
            get { return progress.Text; }
            set { progress.Text = value; }
        }

        public double SetTotalCount
        {
            get { return total; }
            set { total = value; UpdateBar(); }
        }

        public double SetCurrentCount
        {
            get { return current; }
            set { current = value; UpdateBar(); }
        }

        private void UpdateBar()
        {
            bar.Value = total > 0.0 ? System.Math.Min(1.0, current / total) : 0.0;
        }
    }
}
