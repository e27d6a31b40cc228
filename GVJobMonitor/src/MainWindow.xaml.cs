/*
 * Hosts the monitor web page in a WebView2 control inside a draggable window and keeps the window
 * in step with the MWVM view model. The constructor wires the size bindings, mouse handling, tray
 * icon, property window, WebView2 setup and toast delegates. It then subscribes to HideWindow and
 * MWTopmost so the view model can hide, show or raise the window. MainWindowInitFin is set last
 * and gates the restore in ShowWindow. Custom window messages arrive through WinProc. Closing
 * detaches the tray icon, disposes the subscriptions, closes the property window and stores the
 * config before MWVM is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using EHServiceUtility;
using Microsoft.Win32;
using System.Diagnostics;

using System.Collections.Concurrent;
using System.Windows.Media.Animation;
using Microsoft.Web.WebView2.Core;
using Microsoft.Toolkit.Uwp.Notifications;
using Reactive.Bindings.Extensions;

namespace JobMonitorExeWithHTML
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindowVM MWVM = null;
        public App app = null;
        public EHJobPropertyWindow prop = null;
        public EHTaskIcon notify = null;
        public string Arg = null;
        private readonly List<IDisposable> dispList = new List<IDisposable>();

        public MainWindow()
        {
            InitializeComponent();
            // The same resource instance becomes the DataContext and the source of every binding
            // and subscription below.
            MWVM = TryFindResource("MWVM") as MainWindowVM;
            StateChanged += MainWindowStateChanged;
            Loaded += (e, a) =>
            {
                // The hook and bindings are added on Loaded because the window handle exists only
                // then; the OneWayToSource bindings push every size and position change into the
                // view model.
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                source.AddHook(WinProc);

                this.SetBinding(MainWindow.WidthProperty, new Binding("MainWindowWidth") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWayToSource, Source = MWVM });
                this.SetBinding(MainWindow.HeightProperty, new Binding("MainWindowHeight") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWayToSource, Source = MWVM });
                this.SetBinding(MainWindow.LeftProperty, new Binding("MainWindowLeft") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWayToSource, Source = MWVM });
                this.SetBinding(MainWindow.TopProperty, new Binding("MainWindowTop") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWayToSource, Source = MWVM });
            };
            DataContext = MWVM;
            // The monitor page's completed navigation starts the local listener (MainWindowVMInit).
            webView.NavigationCompleted += (s, e) => MWVM.NaviCompleted.Execute(e);
            // The tray icon must exist before ToastInit, which binds the balloon fallback to it.
            this.notify = new EHTaskIcon();
            this.prop = new EHJobPropertyWindow(MWVM.ApiGatewayPort, MWVM.IdentityServicePort);
            // InitWeb is async void, so the constructor carries on before WebView2 is ready.
            InitWeb();
            app = Application.Current as App;
            ToastInit();
            this.notify.Attach(this);

            // When the window is maximized, a press on the grid restores it under the cursor,
            // offset 100 DIP to the left and 10 up. For example, a cursor X of 1500 px at 150%
            // scale gives Left = 1000 - 100 = 900. DragMove then continues the drag.
            this.mainGrid.MouseLeftButtonDown += (object a, MouseButtonEventArgs e) =>
            {
                if (WindowState == WindowState.Maximized)
                {
                    Grid? area = a as Grid;
                    if (area != null)
                    {
                        System.Drawing.Point p = System.Windows.Forms.Cursor.Position;
                        DpiScale dpi = VisualTreeHelper.GetDpi(this);
                        Left = (int)(p.X / dpi.DpiScaleX) - 100;
                        Top = (int)(p.Y / dpi.DpiScaleY) - 10;
                        WindowState = WindowState.Normal;

                        e.Handled = true;
                    }
                }
                else if (e.ClickCount == 2)
                {
                    if (this.WindowState == WindowState.Maximized)
                        this.WindowState = WindowState.Normal;
                    else if (this.WindowState == WindowState.Normal)
                        this.WindowState = WindowState.Maximized;
                }

                DragMove();
            };

            this.dispList.Add(MWVM?.HideWindow.Subscribe(s => { if (s) this.HideWindow(); else this.ShowWindow(); }));
            // MWTopmost works as a pulse: true raises the window, then it is reset to false, which
            // clears Topmost again, so the window comes to the front without staying on top.
            this.dispList.Add(MWVM?.MWTopmost.Subscribe(s => {
                this.Topmost = s;

                if (s)
                    MWVM.MWTopmost.Value = false;
            }));

            // A "tray" argument of "true", in any letter case, starts the window hidden.
            if (app.argConfig["tray"]?.ToLower() == "true")
            {
                MWVM.HideWindow.Value = true;
                WindowState = WindowState.Minimized;
                Opacity = 0;
            }

            // This is set last so that a show triggered during construction does not restore the
            // window.
            MWVM.MainWindowInitFin.Value = true;
        }
        /// <summary>
        /// A window hidden by HideWindow is minimized with opacity 0. If the user restores it, for
        /// example Normal, true, 0, this returns true and the state change clears HideWindow.
        /// </summary>
        internal static bool IsHiddenWindowRestored(WindowState windowState, bool hideWindow, double opacity)
        {
            return windowState != WindowState.Minimized && hideWindow && opacity <= 0;
        }

        private void HideWindow()
        {
            WindowState = WindowState.Minimized;
            Opacity = 0;
        }

        private void ShowWindow()
        {
            Show();

            if (MWVM.MainWindowInitFin.Value)
            {
                // Once opacity is above 0, IsHiddenWindowRestored no longer matches, and the
                // topmost pulse brings the window forward.
                Opacity = 100;
                WindowState = WindowState.Normal; //上一行的Show()會被其他視窗蓋住，如IE視窗
                MWVM.MWTopmost.Value = true;
            }
        }

        private void MainWindowStateChanged(object? sender, EventArgs e)
        {
            if ((MWVM != null) && IsHiddenWindowRestored(WindowState, MWVM.HideWindow.Value, Opacity))
            {
                MWVM.HideWindow.Value = false;
            }
        }

        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == (int)wm.WM_SHOW_WINDOW)
            {
                // lParam 1 also unhides the window; the topmost pulse happens in every case.
                if (MWVM.HideWindow.Value && (int)lParam == 1)
                    MWVM.HideWindow.Value = false;

                MWVM.MWTopmost.Value = true;
            }
            else if (msg == (int)wm.WM_USER_CLOSEPROP) //有Reopen程序
            {
                if (EHJobPropertyWindow.isOpenFromEDIUS)
                    EHJobPropertyWindow.VM?.CloseButtonClick.Execute(null); //關閉EHJobPropertyWindow
            }
            // Returns zero and leaves handled false, so every message continues to default
            // processing.
            return IntPtr.Zero;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            this.notify?.Detach();
            this.dispList.ForEach(p => { if (p == null) return; p.Dispose(); });
            this.prop?.Close();
            this.MWVM?.SetConfigStore();
            this.MWVM?.Dispose();
            base.OnClosing(e);
        }
        /// <summary>
        /// Builds the same version-specific key as Common.GetWebView2Arguments.
        /// </summary>
        private static string GetEdiusRegistryAppPath()
        {
            string mainProPath = AppContext.BaseDirectory + Process.GetCurrentProcess().MainModule.ModuleName;
            var vinfo = FileVersionInfo.GetVersionInfo(mainProPath);
            string EdiusAppKeyPath =
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\IxmeZo\\EDIUS\\" + vinfo.ProductMajorPart.ToString() + ".00\\App";
            return EdiusAppKeyPath;
        }

        public static bool IsWebView2DevModeEnabled()
        {
            string ediusAppPath = GetEdiusRegistryAppPath();
            // Only a nonzero integer value enables dev mode; a missing key or value, or a
            // non-integer value, leaves it off.
            object mode = Registry.GetValue(ediusAppPath, "WebView2DevMode", 0);
            return mode is int m && m != 0;
        }


        private async void InitWeb()
        {
            //https://learn.microsoft.com/en-us/microsoft-edge/webview2/reference/winrt/microsoft_web_webview2_core/corewebview2environmentoptions
            //regedit HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Edge\WebView\Arguments = "--remote-debugging-port=9222 --disable-web-security " +
            //regedit HKEY_LOCAL_MACHINE\SOFTWARE\IxmeZo\EDIUS\9.00\App\WebView2Arguments = "--remote-debugging-port=9222 --disable-web-security " +
            try
            {
                CoreWebView2EnvironmentOptions option = new()
                {
                    AdditionalBrowserArguments = Common.GetWebView2Arguments(),
                };
                string userDataFolder2 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\JobMonitor.WebView2";
                // The old data folder is removed with errors ignored; the environment actually
                // uses the Temp subfolder below.
                if (System.IO.Directory.Exists(userDataFolder2))
                {
                    try
                    {
                        System.IO.Directory.Delete(userDataFolder2, true);
                    }
                    catch
                    {

                    }
                }
                string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Temp\JobMonitor.WebView2";
                string exeFolder = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                // Walks up from the exe folder to the first ancestor containing the bundled
                // runtime. If none has it, exeFolder ends as null, which makes CreateAsync use the
                // installed runtime.
                for (; exeFolder != null; exeFolder = System.IO.Path.GetDirectoryName(exeFolder))
                {
                    if (System.IO.Directory.Exists(exeFolder + GlobalConstant.RuntimeFolderName))
                    {
                        exeFolder += GlobalConstant.RuntimeFolderName;
                        break;
                    }
                }

                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(exeFolder, userDataFolder, option);
                await webView.EnsureCoreWebView2Async(env);
                // DevTools stay off during setup and are set from the registry at the end.
                webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                // Certificate errors are accepted only for loopback or for the host and port of
                // the page being shown.
                webView.CoreWebView2.ServerCertificateErrorDetected += (s, e) =>
                {
                    if (IsJobMonitorServiceUri(e.RequestUri))
                        e.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
                };


                // The last format argument is 0 when asset store sync is enabled and 1 otherwise.
                MWVM.NaviUri.Value =
                        new Uri(string.Format(MainWindowVM.JobMonitorAddress,
                        MWVM.ApiGatewayPort, MWVM.Sid, MWVM.ConfigEnvId, MWVM.oslanguage, EHServiceUtil.IsEnableAssetStoreSync() ? 0 : 1));
                webView.DefaultBackgroundColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);

                webView.CoreWebView2.Settings.AreDevToolsEnabled = IsWebView2DevModeEnabled();
            }
            catch
            {
                // Any failure in runtime lookup, environment creation or URI building ends here.
                MessageBox.Show("Cannot find webveiw2 file!");
            }
        }

        private bool IsJobMonitorServiceUri(string requestUri)
        {
            if (!Uri.TryCreate(requestUri, UriKind.Absolute, out Uri? uri))
                return false;
            if (uri.IsLoopback)
                return true;
            Uri? navi = MWVM?.NaviUri.Value;
            return navi != null
                && string.Equals(uri.Host, navi.Host, StringComparison.OrdinalIgnoreCase)
                && uri.Port == navi.Port;
        }

        private void ToastInit()
        {
            EHToast.BallonShow += new DelegateString2Hander(this.notify.ShowBalloonTip);
            // windowActive is replaced rather than added, while ToastIDSelect collects two
            // handlers that run in order: TabTopmost, then sendID.
            EHToast.windowActive = new windowActiveHanlder(() => MWVM.HideWindow.Value = false);
            EHToast.ToastIDSelect += new ToastIDSelectHanlder(MWVM.TabTopmost);
            EHToast.ToastIDSelect += new ToastIDSelectHanlder(MWVM.sendID);
        }
    }
}
