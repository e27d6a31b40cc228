using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Days.Tools;

namespace Days.ClientApplication
{
    /// <summary>
    /// Drag ghost of a thumbnail picture: a DragAdorner on the main window's content (the window's
    /// adorner layer is the one above its content) showing the image source at its own size.
    /// </summary>
    public class ImageDragAdorner : DragAdorner
    {
        public ImageDragAdorner(ImageSource source)
            : base((UIElement)Application.Current.MainWindow.Content, CreateImage(source), 0.7, new Point(), null)
        {
        }

        private static UIElement CreateImage(ImageSource source)
        {
            var image = new Image { Source = source, Width = source.Width, Height = source.Height };
            // Laid out here, since the picture is not in a visual tree; the ghost takes its size.
            image.Measure(new Size(source.Width, source.Height));
            image.Arrange(new Rect(0, 0, source.Width, source.Height));
            return image;
        }
    }
}
