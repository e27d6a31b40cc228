/*
 * A movable dialog window that binds to a view model resource, hands the view model a callback for
 * showing error boxes and an action for closing the window, and lets the user drag it by pressing
 * the left mouse button anywhere on it. When its size changes, it shifts itself and clamps its
 * position to the bounds of the screen it is on.
 */
using Days.LrdUtility;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using static System.Net.WebRequestMethods;
using Days.Tools;
using Microsoft.Win32;
using Microsoft;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using File = System.IO.File;
using static Days.ClientApplication.MainWindow;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.ServiceModel;
using System.ComponentModel.DataAnnotations;
using System.Security.Policy;
using Days.LrdConstant;

using Days.JalveRio;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSendTotranscoder.xaml の相互作用ロジック
    /// </summary>
    public partial class SendToTranscoder : Window
    {
        public LrdSendTotranscoder vm;
        public SendToTranscoder()
        {
            InitializeComponent();
            // If the resource is missing or of another type, the cast yields null and the next
            // line throws.
            vm = this.TryFindResource("transcoder_vm") as LrdSendTotranscoder;
            vm.ErrorMessageBox = ErrorMessage;

            this.MouseLeftButtonDown += (a, b) => {
                this.DragMove();
            };

            // Lets the view model close this window without holding a reference to it.
            vm.CloseAction = new Action(this.Close);
        }
        ~SendToTranscoder()
        {
            this.MouseLeftButtonDown -= (a, b) => {
                this.DragMove();
            };
        }

        public void ErrorMessage(string str)
        {
            // BeginInvoke queues the box on the UI thread, so the view model may report errors
            // from any thread without blocking.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The window owns the box only while it is visible; otherwise the box has no
                // owner.
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorXRETranscode,  str, null, this.IsVisible ? this : null);
            }));
        }


        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double wid = this.ActualWidth;
            double height = this.ActualHeight;
            DpiScale dpi = VisualTreeHelper.GetDpi(this);

            var posi = this.ActualPosition();
            // The position is multiplied by the DPI factors before looking up the screen, while
            // the screen bounds below are divided by them to compare with window units.
            var screen = ScreenClass.CurrentScreen(new POINT((int)(posi.X * dpi.DpiScaleX), (int)(posi.Y * dpi.DpiScaleY)));

            if (e.NewSize.Width != e.PreviousSize.Width)
            {
                // Example at DpiScaleX 1.0: Left 500 and width 400 give posX 300, then clamped to
                // the screen edges.
                int posX = (int)(this.Left - (wid / 2.0) / dpi.DpiScaleX);
                if (posX < screen.Bounds.Left / dpi.DpiScaleX)
                {
                    posX = (int)(screen.Bounds.Left / dpi.DpiScaleX);
                }
                else if ((screen.Bounds.Right / dpi.DpiScaleX < this.Left + wid / dpi.DpiScaleX))
                {
                    posX = (int)(screen.Bounds.Right / dpi.DpiScaleX - wid);
                }
                this.Left = posX;
            }

            if (e.NewSize.Height != e.PreviousSize.Height)
            {
                // Moves the window up by a fifth of its height, e.g. Top 300 and height 500 give
                // 200.
                int posY = (int)(this.Top - height / 5.0);
                if (posY < screen.Bounds.Top / dpi.DpiScaleY)
                {
                    posY = (int)(screen.Bounds.Top / dpi.DpiScaleY);
                }
                // Checked after the top clamp, so a window taller than the screen ends up aligned
                // to the bottom.
                if (screen.Bounds.Bottom / dpi.DpiScaleY < this.Top + height / dpi.DpiScaleY)
                {
                    posY = (int)(screen.Bounds.Bottom / dpi.DpiScaleY - height);
                }
                this.Top = posY;
            }

        }
    }
}
