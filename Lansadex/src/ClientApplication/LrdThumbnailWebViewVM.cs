/*
 * View model for the web thumbnail view. The view navigates whenever NaviUri is assigned,
 * NaviThumbCompleted carries each navigation-completed result back from the WebView, and mode
 * holds the tab mode, import by default.
 */
using System;

using Reactive.Bindings;

using System.Windows.Controls;

using Microsoft.Web.WebView2.Core;

namespace Days.ClientApplication
{
    public class LrdThumbnailWebViewVM: ViewBase
    {
        /// <summary>
        /// source of web view
        /// </summary>
        public ReactiveProperty<Uri> NaviUri { get; set; } = new ReactiveProperty<Uri>();

        /// <summary>
        /// event of wevViewOnLoad
        /// </summary>
        public ReactiveCommand<CoreWebView2NavigationCompletedEventArgs> NaviThumbCompleted { get; private set; } = new ReactiveCommand<CoreWebView2NavigationCompletedEventArgs>();

        public LrdConstant.LrdViewTabMode mode = LrdConstant.LrdViewTabMode.import;
    }
}
