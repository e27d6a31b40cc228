/*
 * Hosts a draggable WPF window with a WebView2 browser whose showing, hiding, target address and
 * brief raise to the front are driven by reactive properties on the EHWebWindowVM found in the
 * window's resources. Construction runs Init. Init builds the UI, subscribes to HideWindow and
 * shows the window. Once per instance it sets up WebView2 through the static InitWeb, then
 * subscribes navigation to NaviUri. InitWeb reads registry values for browser arguments, dev tools
 * and the runtime folder. Open marshals a "bintree" request onto a dispatcher, and Dispose, run on
 * closing, drops the subscriptions and the view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows.Markup;
using System.Windows.Media.Effects;

namespace Days.ClientApplication
{
    /// <summary>
    /// EHWebWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class EHWebWindow : Window, IDisposable
    {
        /// <summary>
        /// Holds the subscriptions made in the constructor and Init; Dispose releases each of them
        /// and empties the list.
        /// </summary>
        private readonly List<IDisposable> dispList = new List<IDisposable>();
        private bool IsInit = false;
        private static short HostingPort;
        /// <summary>
        /// Set in Init from the "VM" resource; stays null if that resource is missing or of another
        /// type.
        /// </summary>
        public EHWebWindowVM VM;
        private bool disposed = false;
        /// <summary>
        /// Shared by all windows; each InitWeb call replaces it with a processor for the newest
        /// view.
        /// </summary>
        private static WebViewCommandProcessor.WebViewCommandProcessor _webViewCommandProcessor;
        internal string DebugString = string.Empty;

        // Regkey
        private const string _regKeyNameRoot = "HKEY_LOCAL_MACHINE\\SOFTWARE\\IxmeZo\\Lansadex";
        public EHWebWindow()
        {
        }
        public EHWebWindow(short hostingport)
        {
            // The field is static, so the last window constructed sets the port seen by every
            // instance.
            HostingPort = hostingport;
            // Init is not awaited: its synchronous part (UI, VM and HideWindow subscription)
            // finishes before the next line, while WebView2 setup and the NaviUri subscription
            // complete later.
            Init();
            // Setting Topmost true and then resetting the property re-enters this handler with
            // false, which clears Topmost at once; the window is raised above others only for that
            // moment, and the next true is again a change the property passes on.
            dispList.Add(VM?.MWTopmost.Subscribe(s =>
            {
                // Topmostの状態を変更
                this.Topmost = s;

                // 次回Subscribeを促すためにfalseに戻す
                if (s) VM.MWTopmost.Value = false;
            }));
        }
        public async Task Init()
        {
            // 画面初期化
            this.InitializeComponent();

            // Any left press on the main grid starts a window drag, so the window can be moved by
            // it.
            this.mainGrid.MouseLeftButtonDown += (a, b) => { this.DragMove(); };
            // VM
            VM = TryFindResource("VM") as EHWebWindowVM;

            // ReactiveProperty sends its current value on subscribe, so the view model's initial
            // true first hides the window; the false set next shows and activates it.
            dispList.Add(VM?.HideWindow.Subscribe(Close_Window));
            // 表示
            VM.HideWindow.Value = false;


            // Keeps WebView2 from being set up twice if Init runs again on the same instance.
            if (!IsInit)
            {
                // WebView
                await InitWeb(this.webView);
                IsInit = true;
            }

            // browser連動
            dispList.Add(VM?.NaviUri.Subscribe(navignate));

        }

        private static String GetEdiusRegistryAppPath()
        {
            string modulename = System.AppContext.BaseDirectory + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
            var a = System.Diagnostics.FileVersionInfo.GetVersionInfo(modulename);
            // Example: for a product major version of 11 the path ends in "\11.00\App".
            return "HKEY_LOCAL_MACHINE\\SOFTWARE\\IxmeZo\\EDIUS\\" + a.ProductMajorPart.ToString() + ".00\\App";
        }
        public static string GetWebView2Arguments()
        {
            string path = GetEdiusRegistryAppPath();
            // A missing value falls back to allowing integrated authentication only for localhost.
            string arg = Microsoft.Win32.Registry.GetValue(path, "WebView2Arguments", null)?.ToString();
            if (arg == null)
            {
                arg = "--auth-server-allowlist=\"localhost\"";
            }
            return arg;
        }
        public static bool IsWebView2DevModeEnabled()
        {
            string path = GetEdiusRegistryAppPath();
            // A missing value yields the default 0 and a missing key yields null; either, or any
            // non-integer value, leaves dev tools off.
            var mode = Microsoft.Win32.Registry.GetValue(path, "WebView2DevMode", 0);
            if (mode is int intMode)
            {
                return intMode != 0;
            }
            return false;
        }

        /// <summary>
        /// Webの初期化
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static async Task InitWeb(WebView2 view, string tmpAddName = "")
        {
            // Any failure during setup is caught and dropped; the view then has no CoreWebView2,
            // which navignate tolerates through its null-conditional call.
            try
            {
                // WebView2初期化
                var option = new CoreWebView2EnvironmentOptions();
                option.AdditionalBrowserArguments = GetWebView2Arguments();

                // With an empty tmpAddName this is ...\temp\Lansadex.WebView2; "X" gives
                // LansadexX.WebView2. Each distinct suffix gets its own profile.
                string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\temp\Lansadex" + tmpAddName + ".WebView2";

                string exeFolder = string.Empty;
                // The default 0 is not a string, so a missing DestDir takes the development branch
                // below.
                var regValue = Microsoft.Win32.Registry.GetValue(_regKeyNameRoot, "DestDir", 0);
                if (string.IsNullOrEmpty(regValue as string))
                {
                    // 開発環境
                    // Dir単位にチェック
                    exeFolder = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                    // Walks up from the executable's folder, testing each ancestor with
                    // GlobalConstant.RuntimeFolderName appended; if none has it the loop ends with
                    // exeFolder null, and CreateAsync then uses the installed WebView2 runtime.
                    while (exeFolder != null)
                    {
                        string checkFolder = exeFolder;
                        if (System.IO.Directory.Exists(checkFolder + GlobalConstant.RuntimeFolderName))
                        {
                            exeFolder = checkFolder + GlobalConstant.RuntimeFolderName;
                            break;
                        }
                        exeFolder = System.IO.Path.GetDirectoryName(exeFolder);
                    }
                }
                else
                {
                    // Example: DestDir "C:\App\bin\" gives
                    // "C:\App\bin\..\Microsoft.WebView2.FixedVersionRuntime"; without a trailing
                    // separator the ".." would be glued to the last folder name.
                    exeFolder = regValue?.ToString() + @"..\Microsoft.WebView2.FixedVersionRuntime"; // exeを展開しているFolder
                }

                var env = await CoreWebView2Environment.CreateAsync(exeFolder, userDataFolder, option);

                // CoreWebView2 is null until this completes, so the settings below must come after
                // it.
                await view.EnsureCoreWebView2Async(env);

                // A fully transparent default background lets whatever lies behind the control
                // show through until the page paints.
                view.DefaultBackgroundColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);

                // ズーム無効,ステータスバー無効
                view.CoreWebView2.Settings.IsZoomControlEnabled = false;
                view.CoreWebView2.Settings.IsStatusBarEnabled = false;
                view.CoreWebView2.Settings.AreDevToolsEnabled = IsWebView2DevModeEnabled();

                // 特定cmdを監視
                _webViewCommandProcessor = new WebViewCommandProcessor.WebViewCommandProcessor(view.CoreWebView2);
            }
            catch
            {
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 破棄
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls, including the one from OnClosing, do nothing after the first.
            if (this.disposed) return;

            // Subscriptions and the view model are released only when called through Dispose().
            if (disposing)
            {
                dispList?.ForEach(p => p.Dispose());
                dispList.Clear();
                VM?.Dispose();
            }
            this.disposed = true;
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing tears down the subscriptions, so after this the view model no longer drives
            // this window.
            Dispose();
        }


        public void Open(string cmd, string value)
        {
            // Both arguments must be non-empty; otherwise, and for any cmd other than "bintree",
            // nothing happens.
            if (string.IsNullOrEmpty(cmd) || string.IsNullOrEmpty(value))
                return;
            switch (cmd)
            {
                case "bintree":
                    // new Uri throws for a relative or malformed value, so value must be an
                    // absolute address.
                    Uri url = new(value);
                    var self_bintree = new
                    {
                        dis = CurrentDispatcher(System.Windows.Application.Current as App),
                        dec = new Action<Uri>(arg =>
                        {
                            VM.HideWindow.Value = false;
                            VM.NaviUri.Value = arg;

                            VM.MWTopmost.Value = true;
                        })
                    };
                    // BeginInvoke queues the work on the dispatcher's thread, where it unhides the
                    // window, sets the address the NaviUri subscription loads, and briefly raises
                    // the window through MWTopmost.
                    self_bintree.dis.BeginInvoke(self_bintree.dec, url);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// With an App instance this is the application's UI dispatcher; otherwise it is the
        /// calling thread's dispatcher, created if that thread has none.
        /// </summary>
        public System.Windows.Threading.Dispatcher CurrentDispatcher(App App) => App != null ? System.Windows.Application.Current.Dispatcher : System.Windows.Threading.Dispatcher.CurrentDispatcher;

        /// <summary>
        /// The change is queued on the application dispatcher so the window is altered on the UI
        /// thread whichever thread sets HideWindow.
        /// </summary>
        private void Close_Window(bool s)
        {
            // 非同期実行
            Application.Current.Dispatcher.BeginInvoke((Action<bool>)((s2) =>
            {
                // Hiding only changes Visibility, so the window and its WebView2 survive and are
                // shown again when the value goes back to false.
                if (s2)
                {
                    // close
                    Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    // open
                    this.Show();
                    this.Activate();
                }
            }), s);
        }

        private void navignate(Uri s)
        {
            if (s == null) return;
            if (s.AbsoluteUri.IndexOf("http") == -1) return;

            // ウェブ読み込み
            this.webView.CoreWebView2?.Navigate(s.AbsoluteUri);
        }
    }
}
