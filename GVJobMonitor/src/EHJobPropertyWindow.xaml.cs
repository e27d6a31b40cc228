/*
 * A WPF window that shows a property page in a WebView2 control, driven by reactive properties on
 * a shared EHPropertyVM: HideWindow hides or shows the window, NaviUri navigates it, and MWTopmost
 * brings it forward. The browser core is created the first time the window is shown, not when it
 * is built. The static Open method is the entry point from outside: it builds the page URL from
 * the saved hosting port and queues the show-and-navigate work on the UI dispatcher. VM, the ports
 * and the web view reference are static, so Open always drives the window that was constructed
 * last.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reactive.Linq;
using System.Windows;
using JobMonitorExeWithHTML;
using System.Drawing;
using System.Web;
using Microsoft.Web.WebView2.Core;
using System.Diagnostics;
using JobMonitorExeWithHTML.Web;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Linq;
namespace JobMonitorExeWithHTML
{
    public partial class EHJobPropertyWindow : Window, IDisposable
    {
        /// <summary>
        /// Static so that the static Open can format the URL; they stay zero until the port
        /// constructor runs.
        /// </summary>
        private static ushort HostingPort = 0, IdentityPort = 0;
        /// <summary>
        /// Read from the window's resources in Init and replaced by each new window, so Open always
        /// reaches the latest one.
        /// </summary>
        public static EHPropertyVM VM;
        /// <summary>
        /// Subscriptions made in the constructor and in Init; Dispose(bool) disposes them together.
        /// </summary>
        private readonly List<IDisposable> dispList = new List<IDisposable>();
        /// <summary>
        /// Becomes true only after the WebView2 core is ready; while it is false, every show
        /// request starts InitWeb.
        /// </summary>
        private bool IsInit = false;
        static internal string DebugString= string.Empty;
        static Microsoft.Web.WebView2.Wpf.WebView2 webView2static;
        /// <summary>
        /// Recomputed by each Open call from the env query value.
        /// </summary>
        static internal bool  isOpenFromEDIUS = false;
        public  EHJobPropertyWindow(ushort hostingport, ushort iport)
        {
            HostingPort = hostingport;
            IdentityPort = iport;
            Init();
            // The value pulses: a true value raises the window, then resetting it to false runs
            // the handler again and clears Topmost, so the next true is seen as a change and fires
            // again.
            dispList.Add(VM?.MWTopmost.Subscribe((s) =>
            {
                this.Topmost = s;
                if (s) VM.MWTopmost.Value = false;
            }));
        }
        private bool disposed = false;
        /// <summary>
        /// Does not set the ports; the navigation only happens if the browser core already exists,
        /// because the NaviUri handler skips it otherwise.
        /// </summary>
        public EHJobPropertyWindow(Uri uri)
        {
            Init();
            VM.NaviUri.Value = uri;
        }
        public void Init()
        {
            InitializeComponent();
            mainGrid.MouseLeftButtonDown += (o, e) => DragMove();
            // If the resource is missing, VM is null and the ?. calls subscribe to nothing.
            VM = this.TryFindResource("VM") as EHPropertyVM;
            dispList.Add(VM?.HideWindow.Subscribe((s) =>
            {
                if (s)
                {
                    this.Hide();
                }
                else
                {
                    this.Show();
                    this.Activate();
                    // The first show creates the browser core; later shows skip this once IsInit
                    // is true.
                    if (!IsInit) InitWeb();
                }
            }));

            dispList.Add(VM?.NaviUri.Subscribe((s) =>
            {
                if (s == null) return;
                // Before InitWeb finishes, CoreWebView2 is null and the request is dropped.
                webView.CoreWebView2?.Navigate(s.AbsoluteUri);
            }));
        }

        private async void InitWeb()
        {
            
            // Failures are swallowed and IsInit stays false, so the next show tries again.
            try 
            {
                CoreWebView2EnvironmentOptions option = new CoreWebView2EnvironmentOptions
                {
                    AdditionalBrowserArguments = Common.GetWebView2Arguments()
                };

                string userDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Temp\JobMonitor.WebView2";
                string exeFolder = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                // Walks up from the exe's folder toward the root, looking for an ancestor that
                // contains the runtime subfolder; if none is found, exeFolder ends as null and
                // CreateAsync uses the installed WebView2 runtime.
                for (; exeFolder != null; exeFolder = Path.GetDirectoryName(exeFolder))
                {
                    if (Directory.Exists(exeFolder + GlobalConstant.RuntimeFolderName))
                    {
                        exeFolder += GlobalConstant.RuntimeFolderName;
                        break;
                    }
                }
                // Stored before the awaits so that Open can compare the current Source as soon as
                // the core exists.
                webView2static = webView;
                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(exeFolder, userDataFolder, option);
                await webView.EnsureCoreWebView2Async(env);

                IsInit = true;
                // Alpha 0 gives a transparent background behind the page.
                webView.DefaultBackgroundColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            }
            catch
            {  
            }
        }
        #region Dispose

        /// <summary>
        /// Handles closing of the form by unsubscribing all subscripted obserbables
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The close goes ahead; this only releases the subscriptions and the VM.
            Dispose();
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls, from OnClosing and from callers, into no-ops.
            if (!disposed)
            {
                if (disposing)
                {
                    dispList?.ForEach(p => p.Dispose());
                    dispList.Clear();
                    VM?.Dispose();
                }
                disposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Matches the RequestHandler signature. Only the "property" command is acted on, and an
        /// empty command or value is ignored.
        /// </summary>
        public static void Open(string cmd,string value)
        {
            if (string.IsNullOrEmpty(cmd) || string.IsNullOrEmpty(value)) return;
            if (cmd == "property")
            {

                // The URL is the base address formatted with HostingPort, then "property/", then
                // value.
                string url = string.Format(MainWindowVM.JobMonitorBaseAddress, HostingPort) + $"property/" + value;
                NameValueCollection qscoll = HttpUtility.ParseQueryString(url);
                isOpenFromEDIUS = false;
                // The flag is set only when the parsed collection has an env key equal to the
                // expected value.
                if ( qscoll.AllKeys.Contains("env") && qscoll["env"] == "EDIUS") {
                    isOpenFromEDIUS = true;
                }
                // BeginInvoke returns at once; the lambda runs later on the UI thread, with url as
                // its argument.
                CurrentDispatcher(Application.Current as App).BeginInvoke(new Action<string>((arg) =>
                {
                    VM.HideWindow.Value = false;
                    // Navigates only when the target differs from the current page, so reopening
                    // the same page does not reload it.
                    if (webView2static?.CoreWebView2?.Source != arg)
                    {
                        VM.NaviUri.Value = new Uri(arg);
                        webView2static?.CoreWebView2?.Navigate(arg);
                    }
                    // Raises the window through the topmost pulse handled in the constructor.
                    VM.MWTopmost.Value = true;
                }), url);
            }


        }

        /// <summary>
        /// Uses the application's dispatcher when an App is running; otherwise it uses the
        /// dispatcher of the calling thread.
        /// </summary>
        public static System.Windows.Threading.Dispatcher CurrentDispatcher(App App)
        {
            if (App != null)
                return Application.Current.Dispatcher;
            else
                return Dispatcher.CurrentDispatcher;
        }
    }

}
