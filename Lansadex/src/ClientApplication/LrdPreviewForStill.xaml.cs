using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Days.LrdImageItem;
using Days.Tools;

namespace Days.ClientApplication
{
    /// <summary>
    /// The preview page of a still (Converter.Resources.stillUri), shown in the preview pane, the
    /// full-screen window and each cell of the multi-photo full-screen window. Its data context is
    /// the ImageFile: the picture is read from the item's file, or is the item's thumbnail when the
    /// file can't be read. In the full-screen window the zoom range is set from the picture's size,
    /// as the video page sets it from the frame size.
    /// </summary>
    public partial class LrdPreviewForStill : Page, IPreviewForXXX
    {
        public LrdPreviewForStill()
        {
            InitializeComponent();
        }

        private void ForStill_DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            var item = DataContext as ImageFile;
            PreviewPaneImage.Source = ReadStill(item?.FilePath) ?? item?.ThumbnailPath;
            UpdateFullScreenSize();
        }

        private void ForStill_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateFullScreenSize();
        }

        private void UpdateFullScreenSize()
        {
            var fullScreen = this.FindVisualParent<LrdFullScreenWindow>();
            if (fullScreen == null || PreviewPaneImage.Source is not BitmapSource picture) return;
            var size = new Size(picture.PixelWidth, picture.PixelHeight);
            fullScreen.FullScreenMinMaxSize(size, size.Width, size.Height, new Size(0, 0));
            fullScreen.FullScreenCanvasReset(false);
        }

        /// <summary>
        /// The still read whole (the file is not kept open); null when there is no such file or it
        /// can't be decoded.
        /// </summary>
        private static BitmapSource ReadStill(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(path);
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
            catch (Exception e) when (e is NotSupportedException || e is IOException || e is FormatException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
