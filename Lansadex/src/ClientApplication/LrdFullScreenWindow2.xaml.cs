/*
 * Shows a set of images full screen in a grid of at most two rows (landscape screen) or two
 * columns (portrait screen), sizing each item from the screen bounds in device-independent units.
 * The window takes its view model from the XAML resource "fvm" and copies the main window's input
 * and command bindings. On load it moves the native window to the view model's start position and
 * binds WindowState two-way to Full2WindowState. It also subscribes to key, double-click,
 * mouse-move and size events and to two named notifications. Unload unregisters those
 * notifications and disposes the subscriptions collected in disRx.
 */
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using WindowState = System.Windows.WindowState;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdFullScreenWindow2.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdFullScreenWindow2 : Window
    {
        /// <summary>
        /// Taken from the XAML resource in the constructor, so XAML bindings and the DataContext
        /// share one instance; the members below use it without a null check.
        /// </summary>
        public LrdFullScreenWindow2VM vm = null;
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        /// <summary>
        /// Holds subscriptions created in Fullscreen_Loaded; FullScreen_UnLoaded disposes every
        /// entry.
        /// </summary>
        List<IDisposable> disRx = new List<IDisposable>();
        public LrdFullScreenWindow2()
        {
            InitializeComponent();
            // Null if the resource is missing or of another type.
            vm = TryFindResource("fvm") as LrdFullScreenWindow2VM;
            DataContext = vm;

            MainWindow main = Application.Current.MainWindow as MainWindow;
            if (main is not null)
            {
                // Lets shortcuts and commands defined on the main window also work while this
                // window has keyboard focus.
                InputBindings.AddRange(main.InputBindings);
                CommandBindings.AddRange(main.CommandBindings);
            }
        }

        /// <summary>
        /// A Frame's page content does not inherit the Frame's DataContext, so it is copied across
        /// by hand whenever the Frame's DataContext changes.
        /// </summary>
        private void FrameDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var frame = sender as Frame;
            var content = frame.Content as FrameworkElement;
            if (content is null) return;
            content.DataContext = frame.DataContext;
        }


        private Point ScalFactor
        {
            get
            {
                DpiScale dpi = VisualTreeHelper.GetDpi(this);
                return new Point(dpi.DpiScaleX, dpi.DpiScaleY);
            }
        }
        /// <summary>
        /// Converts the physical pixel bounds of the current screen to device-independent units; a
        /// 3840x2160 screen at scale 1.5 gives 2560x1440.
        /// </summary>
        private Size ScreenSizeConsideringScale
        {
            get
            {
                var (screen, dpiScale) = this.GetScreenInfo();
                var rect = screen.Bounds;
                var width = rect.Width / dpiScale.DpiScaleX;
                var height = rect.Height / dpiScale.DpiScaleY;
                return new Size(width, height);
            }
        }

        /// <summary>
        /// Item sizes depend on the scale, so they are recomputed. A maximized window drops back to
        /// Normal unless UnderInit is set, which FullScreen_StateChange does right after it
        /// maximizes.
        /// </summary>
        protected override void OnDpiChanged(DpiScale ol, DpiScale nw)
        {
            calculateItemSize();
            if(vm.Full2WindowState.Value == WindowState.Maximized)
                if (!vm.UnderInit)  vm.Full2WindowState.Value = WindowState.Normal;
        }

        /// <summary>
        /// Splits the margin-reduced screen area into ceil(n/2) tracks along the long side and two
        /// along the short side, leaving a 4-unit gap per item. With fewer than two images the
        /// sizes are left unchanged. Example: 5 images, landscape 1920x1080, margin 10 gives
        /// 1900x1060 and column 3, so each item is 1900/3-4 ≈ 629.3 by 1060/2-4 = 526.
        /// </summary>
        private void calculateItemSize()
        {
            int imageCount = vm.FullScreeenImages.Count;
            double width = 0;
            double height = 0;

            var padding = OuterGrid.Margin;
            width = ScreenSizeConsideringScale.Width - padding.Left * 2;
            height = ScreenSizeConsideringScale.Height - padding.Top * 2;
            // Equals ceil(n/2): 5 images give 2+1 = 3, which already counts the blank slot added
            // below.
            int column = imageCount / 2 + imageCount % 2;
            if (ScreenSizeConsideringScale.Height < ScreenSizeConsideringScale.Width)
            {
                //横長
                if (imageCount > 2)
                {
                    vm.ItemWidth.Value = width / column - 4;
                    vm.ItemHeight.Value = height / 2 - 4;
                }
                else if (imageCount == 2)
                {
                    vm.ItemWidth.Value = width / 2 - 4;
                    vm.ItemHeight.Value = height - 4;

                }
            }
            else
            {
                //縦長
                if (imageCount > 2)
                {
                    vm.ItemWidth.Value = width / 2 - 4;
                    vm.ItemHeight.Value = height / column - 4;
                }
                else if (imageCount == 2)
                {
                    vm.ItemWidth.Value = width - 4;
                    vm.ItemHeight.Value = height / 2 - 4;
                }
            }

            // An odd count gets a blank ImageFile at the front so the grid fills evenly. After
            // that the count is even, so a later call adds nothing.
            if (imageCount % 2 == 1)
            {
                vm.FullScreeenImages.Insert(0, new ImageFile());
            }

            // Forces a layout pass so the new item sizes take effect at once.
            UpdateLayout();
        }

        private void Fullscreen_Loaded(object sener, RoutedEventArgs e)
        {
            try
            {
                // Queued on the dispatcher, so it runs after this handler has set up the
                // WindowState binding below. Setting Normal at the end therefore reaches the
                // window, which starts out Minimized.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
                    if (source is not null)
                    {
                        IntPtr hWnd = source.Handle;

                        // SWP_NOSIZE keeps the current size, so only the position moves to
                        // StartPos, which is passed as raw pixel coordinates.
                        LrdNative.SetWindowPos(
                            hWnd,
                            0,
                            (int)vm.StartPos.X,
                            (int)vm.StartPos.Y,
                            0, 0,
                            SetWindowPosFlags.SWP_DRAWFRAME | SetWindowPosFlags.SWP_NOSIZE);
                    }

                    // Copies the position reported by ActualPosition into Left and Top after the
                    // native move.
                    var pt = this.ActualPosition();
                    Left = pt.X;
                    Top = pt.Y;

                    vm.Full2WindowState.Value = WindowState.Normal;
                });
                // Two-way, so user changes to the window state flow into Full2WindowState, and
                // view-model changes maximize or restore the window.
                var binding = new Binding("Full2WindowState.Value")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Source = vm
                };
                this.SetBinding(WindowStateProperty, binding);

                var images = vm.FullScreeenImages.ToReadOnlyReactiveCollection();
                // Each FromEvent attaches its handler on subscribe and detaches it when the
                // subscription is disposed.
                var btnDownRx =
                    Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(h => (s, ee) => h(ee), h => this.nullSub(p => p.PreviewMouseDoubleClick += h), h => this.nullSub(p => p.PreviewMouseDoubleClick -= h));
                var keyDownRx = Observable.FromEvent<KeyEventHandler, KeyEventArgs>(
                                            h => (s, ee) => h(ee), h => this.nullSub(p => p.KeyDown += h),
                                                                   h => this.nullSub(p => p.KeyDown -= h));
                var mouseMoveRx = Observable
                                    .FromEvent<MouseEventHandler, MouseEventArgs>(
                                                h => (s, e2) => h(e2),
                                                h => this.nullSub(p => p.PreviewMouseMove += h),
                                                h => this.nullSub(p => p.PreviewMouseMove -= h));
                var sizeChanged =
                        Observable.FromEvent<SizeChangedEventHandler, SizeChangedEventArgs>(
                                h => (ss, e3) => h(e3),
                                h => this.nullSub(p => p.SizeChanged += h),
                                h => this.nullSub(p => p.SizeChanged -= h));

                // Looked up once; the key handler below uses this captured reference.
                var main = Application.Current?.MainWindow as MainWindow;
                disRx.Add(keyDownRx.Subscribe(ee =>
                {
                    if ((main is not null))
                    {
                        // Forwards the key to the main window only when it appears in that
                        // window's CanItem list.
                        if (main?.MWVM.twvm.Value.CanItem.Where(p => p == ee.Key).Count() > 0)
                            main?.ProcessingKeyEvent(null, ee);
                    }
                    if (ee.Key == Key.Escape)
                    {
                        // This local vm is the main window's view model, taken from global data;
                        // it shadows the field.
                        MainWindow_VM vm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                        vm.CloseFullScreen();
                    }
                }));

                disRx.Add(btnDownRx.Subscribe(p =>
                {
                    // A double-click on an Image named anything other than "PreviewPaneImage" is
                    // ignored. Any other source, including non-image elements, closes the
                    // full-screen view.
                    var to = p.OriginalSource as Image;
                    if (to is not null)
                    {
                        if (to.Name != "PreviewPaneImage") return;
                    }
                    MainWindow_VM vm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                    vm.CloseFullScreen();
                }));
                disRx.Add(mouseMoveRx.Subscribe(p => MouseOverRx(p)));
                // ReactiveProperty emits its current value on subscribe by default, so item sizes
                // are computed once right away and again on each later count change.
                this.vm.ImagesCount.Subscribe(p => { 
                    this.calculateItemSize();
                 }).AddTo(disRx);

                disRx.Add(sizeChanged.Subscribe(
                p =>
                {
                    calculateItemSize();
                }));
                // Both messages carry lists of asset IDs and are registered by name.
                // FullScreen_UnLoaded unregisters them by the same names.
                NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_UpdateAssetForCompFullscreen.ToString(),
                (arg) =>
                {
                    var aids = arg as List<LrdAssetID>;
                    vm.UpdateAssetProperteis(aids);
                });
                NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_UpdateAssetRotateForCompFullscreen.ToString(),
                                mes =>
                                {
                                    var aids = mes as List<ulong>;
                                    vm.UpdateAssetRotateProperteis(aids);
                                });
            }
            catch { }
        }
        /// <summary>
        /// Acts only when the event source is this window itself, not one of its child elements.
        /// </summary>
        private void MouseOverRx(MouseEventArgs e)
        {
            if (e.Source is LrdFullScreenWindow2)
            {
                //フルスクリーンビューにカーソルが動いたらキー入力の設定はフルスクリーンビューにする
                NotificationMessage.Instance.Send(NotifyMessageEnum.PreviewWindow2Mouse.ToString());
                NotificationMessage.Instance.Send(NotifyMessageEnum.f2m_Destructure.ToString());
            }
        }
        private void FullScreen_UnLoaded(object sener, RoutedEventArgs e)
        {
            NotificationMessage.Instance.UnRegister(NotifyMessageEnum.Notify_UpdateAssetForCompFullscreen.ToString());
            NotificationMessage.Instance.UnRegister(NotifyMessageEnum.Notify_UpdateAssetRotateForCompFullscreen.ToString());
            foreach (var dis in disRx) { dis?.Dispose(); }
        }

        /// <summary>
        /// Does the same DataContext copy as FrameDataContextChanged after navigation, and also
        /// tags the page "FullScreen2".
        /// </summary>
        private void FullScreenPreviewFrame_Loaded(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var frame = sender as Frame;
            var content = frame.Content as FrameworkElement;
            if (content is null) return;
            content.Tag = "FullScreen2";
            content.DataContext = frame.DataContext;
        }
        private void FullScreenPreviewFrame_UnLoaded(object sener, RoutedEventArgs e)
        {
        }

    }
}
