/*
 * Shows a loading indicator after a short delay and starts the rotetSb rotation storyboard, then
 * hides it when Finish is called. Begin and Finish share the bStart flag, so a Finish that arrives
 * during the delay cancels the pending show. When the control becomes invisible, the storyboard is
 * stopped. Two brush properties expose the background and fill colours.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Days.JalveRio {
    /// <summary>
    /// GarsavelLoadingGif.xaml 的互動邏輯
    /// </summary>
    public partial class GarsavelLoadingGif : UserControl {
        public GarsavelLoadingGif() {
            InitializeComponent();
        }
        Storyboard psb;
        /// <summary>
        /// Looks up the rotetSb storyboard in resources on first access and caches it; if the
        /// lookup fails, the value stays null and is looked up again on the next access.
        /// </summary>
        Storyboard sb {
            get {
                if(psb == null) {
                    psb = TryFindResource("rotetSb") as Storyboard;
                }
                return psb;
            }
        }

        private void Windows_Loaded(object sender, RoutedEventArgs e) {
        }
        bool bStart = false;
        public async void Begin(int delay = 70) {
            // A second Begin while already started returns at once, so repeated calls neither
            // stack delays nor restart the animation.
            if(bStart == false) {
                bStart = true;
            }
            else {
                return;
            }
            if(delay != 0) {
                await Task.Delay(delay);
            }
            // Rechecked after the await: if Finish ran during the delay, for example at 40 ms into
            // the default 70 ms, the control never appears.
            if(bStart) {
                Opacity = 1;
                Visibility = Visibility.Visible;
                sb.Begin();
            }
        }

        public void Finish() {
            bStart = false;
            Opacity = 0.5;
            Visibility = Visibility.Hidden;
        }

        public bool IsShowed {
            get {
                if(Visibility == Visibility.Visible) {
                    return true;
                }
                return false;
            }
        }

        private void Window_IsvisibleChange(object sender, DependencyPropertyChangedEventArgs e) {
            // NewValue carries the new IsVisible value; on false the storyboard is stopped so it
            // does not run while hidden.
            if(!(bool)e.NewValue) {
                sb.Stop();
            }
        }

        public static readonly DependencyProperty BackGroundProperty =
DependencyProperty.Register("BackGround", typeof(SolidColorBrush), typeof(GarsavelLoadingGif), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(0x80, 0x00, 0x00, 0x00))));

        public SolidColorBrush BackGround {
            get { return (SolidColorBrush)GetValue(BackGroundProperty); }
            set { SetValue(BackGroundProperty, value); }
        }
        public static readonly DependencyProperty FillColorProperty =
DependencyProperty.Register("FillColor", typeof(SolidColorBrush), typeof(GarsavelLoadingGif), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(0xFF, 0xEC, 0xF0, 0xF1))));

        public SolidColorBrush FillColor {
            get { return (SolidColorBrush)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }
    }
}
