/*
 * Provides a WPF window base that, when chrome is requested, replaces the standard frame with a
 * square-cornered WindowChrome with no glass, a nearly transparent background, and a position
 * centred on screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Media;

using Reactive.Bindings;



namespace Days.ClientApplication
{
    /// <summary>
    /// Upload
    /// </summary>
    public class UploadWindow : Window
    {
        public string Upstring = "upload";


        public UploadWindow(bool useChrome = true)
        {
            if (useChrome)
            {
                WindowChrome desc = new WindowChrome();
                desc.GlassFrameThickness = new Thickness()
                {
                    Bottom = 0,
                    Left = 0,
                    Right = 0,
                    Top = 0
                };

                desc.CornerRadius = new CornerRadius(0);
                WindowChrome.SetWindowChrome(this, desc);
                this.WindowStyle = WindowStyle.None;
                // WPF only allows AllowsTransparency with WindowStyle.None, so the style is set
                // first.
                this.AllowsTransparency = true;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // An alpha of 1 out of 255 makes the background almost invisible without being
                // fully transparent.
                this.Background = new SolidColorBrush(Color.FromArgb(1, 1, 0, 0));
            }
        }

    }

}
