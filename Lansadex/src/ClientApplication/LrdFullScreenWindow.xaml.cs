using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// The full-screen window for one photo or video (the multi-photo view is
    /// LrdFullScreenWindow2), opened by OpenFullScreenBehavior with LrdFullScreenWindowVM as its
    /// view model. The preview page is shown in FullScreenFrame, scaled by the zoom slider
    /// (MinMaxSliderValue: 1 is the image's own size) between the limits FullScreenMinMaxSize sets.
    /// The thumbnail strip and the page's player control show while the mouse moves and hide 1.5 s
    /// later, unless a listener of CanHideControl keeps them (the mouse over the player control).
    /// Written from its callers (OpenFullScreenBehavior, LrdPreviewForVideo, MainWindow).
    /// </summary>
    public partial class LrdFullScreenWindow : Window
    {
        public delegate bool CanHideControlHandler();
        public delegate void HideControlHandler();

        /// <summary>
        /// Asked before the popups hide; any listener answering false keeps them.
        /// </summary>
        public event CanHideControlHandler CanHideControl;

        /// <summary>
        /// Raised when the popups hide, for the page to hide its player control.
        /// </summary>
        public event HideControlHandler HideControl;

        public LrdFullScreenWindowVM vm = null;

        private DispatcherTimer hideTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1500) };
        private Size imageSize = new Size(0, 0);
        private Size zoomMaxSize = new Size(0, 0);
        private Size zoomMinSize = new Size(0, 0);
        private Point ptPrevMouse;
        private bool bMaximized = false;

        public LrdFullScreenWindow()
        {
            InitializeComponent();
            vm = new LrdFullScreenWindowVM();
            DataContext = vm;

            // The window opens minimized; Loaded moves it to the start point and maximizes it.
            SetBinding(WindowStateProperty, new Binding("FullScreenState.Value")
            {
                Source = vm,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            });

            MainWindow main = Application.Current.MainWindow as MainWindow;
            if (main is not null)
            {
                // The main window's shortcuts (Escape closes the view) work here too.
                InputBindings.AddRange(main.InputBindings);
                CommandBindings.AddRange(main.CommandBindings);
            }

            hideTimer.Tick += (s, e) => HidePopup(false, true);
            vm.PropertyChanged += Vm_PropertyChanged;
        }

        /// <summary>
        /// Sets the zoom range for an image of the given size: at most maxWidth by maxHeight, at
        /// least minSize (0 by 0: no lower limit), and never below the size that fits the screen
        /// unless the image is smaller than that.
        /// </summary>
        public void FullScreenMinMaxSize(Size size, double maxWidth, double maxHeight, Size minSize)
        {
            imageSize = size;
            zoomMaxSize = new Size(maxWidth, maxHeight);
            zoomMinSize = minSize;
            UpdateMinMaxValue();
        }

        /// <summary>
        /// Works the zoom range out again for the current window size, and keeps the zoom within it.
        /// </summary>
        public void UpdateMinMaxValue()
        {
            double canvasWidth = FullScreenCanvas.ActualWidth;
            double canvasHeight = FullScreenCanvas.ActualHeight;
            if (imageSize.Width <= 0 || imageSize.Height <= 0 || canvasWidth <= 0 || canvasHeight <= 0)
            {
                vm.MinMaxSliderVisible.Value = Visibility.Collapsed;
                return;
            }

            double fit = Math.Min(canvasWidth / imageSize.Width, canvasHeight / imageSize.Height);
            double max = Math.Min(zoomMaxSize.Width / imageSize.Width, zoomMaxSize.Height / imageSize.Height);
            double min = Math.Max(Math.Min(fit, max), Math.Max(zoomMinSize.Width / imageSize.Width, zoomMinSize.Height / imageSize.Height));
            max = Math.Max(max, min);

            vm.MinMaxSliderMinValue.Value = min;
            vm.MinMaxSliderMaxValue.Value = max;
            vm.MinMaxSliderVisible.Value = max > min ? Visibility.Visible : Visibility.Collapsed;
            vm.MinMaxSliderValue = Math.Min(Math.Max(vm.MinMaxSliderValue, min), max);
        }

        /// <summary>
        /// Back to the smallest zoom (the whole image), or with bKeepScale the zoom stays and is only
        /// applied again; the image is centred in the window.
        /// </summary>
        public void FullScreenCanvasReset(bool bKeepScale)
        {
            if (!bKeepScale)
                vm.MinMaxSliderValue = vm.MinMaxSliderMinValue.Value;
            ApplyScale();
        }

        /// <summary>
        /// Shows the thumbnail strip and the page's player control, and starts the hide timer.
        /// </summary>
        public void ShowPopupFull()
        {
            vm.ThumbnailListOpacity.Value = 1.0;
            ThumbnailList.IsHitTestVisible = true;
            (FullScreenFrame.Content as LrdPreviewForVideo)?.ShowControl();
            hideTimer.Stop();
            hideTimer.Start();
        }

        /// <summary>
        /// Hides the thumbnail strip and, with bWithControl, the page's player control. Unless
        /// forced, nothing hides while the mouse is over the strip or a CanHideControl listener
        /// answers false; the timer then tries again.
        /// </summary>
        public void HidePopup(bool bForce, bool bWithControl)
        {
            if (!bForce && (ThumbnailList.IsMouseOver || !CanHide()))
            {
                hideTimer.Start();
                return;
            }
            hideTimer.Stop();
            vm.ThumbnailListOpacity.Value = 0.0;
            ThumbnailList.IsHitTestVisible = false;
            if (bWithControl)
                HideControl?.Invoke();
        }

        private bool CanHide()
        {
            if (CanHideControl == null) return true;
            foreach (CanHideControlHandler handler in CanHideControl.GetInvocationList())
            {
                if (!handler()) return false;
            }
            return true;
        }

        /// <summary>
        /// The preview is shown at the image's size times the zoom; without a known size it fills
        /// the window.
        /// </summary>
        private void ApplyScale()
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                FullScreenFrame.Width = double.NaN;
                FullScreenFrame.Height = double.NaN;
                return;
            }
            FullScreenFrame.Width = imageSize.Width * vm.MinMaxSliderValue;
            FullScreenFrame.Height = imageSize.Height * vm.MinMaxSliderValue;
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LrdFullScreenWindowVM.MinMaxSliderValue))
                ApplyScale();
        }

        /// <summary>
        /// Deferred so that the window handle exists: the window is moved to StartPos (physical
        /// pixels) without resizing, then set to Normal; the state change maximizes it on that
        /// screen.
        /// </summary>
        private void FullScreen_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
                if (source is not null)
                {
                    LrdNative.SetWindowPos(source.Handle, IntPtr.Zero, vm.StartPos.X, vm.StartPos.Y, 0, 0,
                        SetWindowPosFlags.SWP_DRAWFRAME | SetWindowPosFlags.SWP_NOSIZE);
                }
                var pt = this.ActualPosition();
                Left = pt.X;
                Top = pt.Y;
                vm.FullScreenState.Value = WindowState.Normal;
            }));
        }

        private void FullScreen_StateChanged(object sender, EventArgs e)
        {
            if (!bMaximized && WindowState == WindowState.Normal)
            {
                bMaximized = true;
                vm.FullScreenState.Value = WindowState.Maximized;
            }
        }

        private void FullScreen_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateMinMaxValue();
            ApplyScale();
        }

        private void FullScreen_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only a real move shows the popups.
            Point pt = e.GetPosition(this);
            if (pt == ptPrevMouse) return;
            ptPrevMouse = pt;
            ShowPopupFull();
        }

        private void FullScreen_Unloaded(object sender, RoutedEventArgs e)
        {
            hideTimer.Stop();
            vm.PropertyChanged -= Vm_PropertyChanged;
        }
    }
}
