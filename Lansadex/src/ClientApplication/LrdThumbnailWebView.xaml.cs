using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Reactive.Bindings;
using Days.Tools;
using Newtonsoft.Json.Linq;
using Days.LrdConstant;
using Days.JalveRio;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    /// <summary>
    /// Interaction logic for LrdThumbnailWebView.xaml
    /// </summary>
    public partial class LrdThumbnailWebView : UserControl, IDisposable
    {
        internal ProcessingKeyEventWithExternal ProcessingKeyEvent = null;
        public LrdThumbnailWebViewVM vm { get; set; } = null;
        IDisposable completeSubscription = null;
        IDisposable naviSubscription = null;

        //Navigation queue management
        private bool hasPendingNavigation = false;
        private string pendingNavigationUri = null;
        //Claen flag
        private bool disposed = false;

        public LrdThumbnailWebView()
        {
            InitializeComponent();

            // vm comes from the XAML resource, so it is already set before the subscription below
            // uses it.
            vm = TryFindResource("vm") as LrdThumbnailWebViewVM;

            //Initialize WebView2
            Action<WebView2> init = async (webView) =>
            {
                await EHWebWindow.InitWeb(webView, "View");
            };
            // Initialization is asynchronous and not awaited. The constructor goes on before
            // CoreWebView2 exists, which is why navigation requests are queued.
            init(webView);

            //Add initialization completion event
            webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;

            //Execute pending navigation (if WebView is already initialized)
            ReplayPendingNavigation();

            // The page goes where vm.NaviUri is set and reports its navigations to vm.NaviThumbCompleted.
            naviSubscription = vm.NaviUri.Subscribe(uri => { if (uri != null) navitation(uri.AbsoluteUri); });
            webView.NavigationCompleted += (sender, e) => vm.NaviThumbCompleted.Execute(e);

            //Event monitoring for webview loading
            completeSubscription = vm.NaviThumbCompleted
                .Subscribe(e =>
                {
                    if (e.IsSuccess)
                    {
                        // Method intentionnaly left empty.
                    }
                    else
                    {
                        Uri uri = vm.NaviUri.Value;
                        // On a failed navigation, the same Uri is assigned again. The property
                        // raises nothing for an unchanged value, so the page is not retried.
                        vm.NaviUri.Value = uri;
                    }
                });
        }

        /// <summary>
        /// Page transition
        /// </summary>
        ///<param name="uri"> If null, reload the displayed page </param>
        public void navitation(string uri)
        {
            //Do nothing if freed
            if (disposed)
                return;

            //Queuing if WebView2 has not been initialized
            if (webView?.CoreWebView2 == null)
            {
                // Only the last request is kept. A null uri queued here means "reload" once the
                // engine is ready.
                hasPendingNavigation = true;
                pendingNavigationUri = uri;
                return;
            }

            if (uri != null)
                webView.CoreWebView2.Navigate(uri);
            else
                webView.CoreWebView2.Reload();
        }

        /// <summary>
        /// WebView2 initialization completion event
        /// </summary>
        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
                return;

            // Runs the queued request as soon as the engine becomes available. If initialization
            // fails, the request stays queued.
            ReplayPendingNavigation();
        }

        /// <summary>
        /// Execute pending navigation
        /// </summary>
        private void ReplayPendingNavigation()
        {
            if (disposed || !hasPendingNavigation || webView?.CoreWebView2 == null)
                return;

            if (pendingNavigationUri != null)
                webView.CoreWebView2.Navigate(pendingNavigationUri);
            else
                webView.CoreWebView2.Reload();

            // Cleared after the navigate call, so each queued request is replayed at most once.
            hasPendingNavigation = false;
            pendingNavigationUri = null;
        }

        /// <summary>
        /// Get src fragment
        /// </summary>

        //Get Src properly from CoreWebView2.Source
        public string getSourceFragment()
        {
            // Get from CoreWebView2.Source (prioritize this until navigation is complete)
            if (webView?.CoreWebView2 == null)
                return vm?.NaviUri?.Value?.Fragment;

            string source = webView.CoreWebView2.Source;
            if (!string.IsNullOrEmpty(source) && Uri.TryCreate(source, UriKind.Absolute, out Uri webUri))
                return webUri.Fragment;
            else
                return vm?.NaviUri?.Value?.Fragment;
        }

        /// <summary>
        /// Finalizer path. It only sets the disposed flag, because other managed objects must not
        /// be touched during finalization.
        /// </summary>
        ~LrdThumbnailWebView()
        {
            Dispose(false);
        }


        //Resource release
        //1. Finalizer
        //2. IDisposable interface

        /// <summary>
        /// Release managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            //Do not process if already disposed
            if (this.disposed)
                return;

            if (disposing)
            {
                //Unsubscribe
                completeSubscription?.Dispose();
                naviSubscription?.Dispose();

                // Detached before disposal so that a late initialization event cannot replay
                // navigation on a disposed control.
                webView.CoreWebView2InitializationCompleted -= WebView_CoreWebView2InitializationCompleted;
                hasPendingNavigation = false;
                pendingNavigationUri = null;

                webView.Dispose();
            }

            disposed = true;

        }

    }
}
