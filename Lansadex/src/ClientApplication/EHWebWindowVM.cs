/*
 * Holds the reactive state that EHWebWindow follows: whether it is hidden, the address to load and
 * a one-shot request to come to the front, plus commands for the close button and finished
 * navigations. Subscriptions made here are collected and released together by Dispose.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Days.ClientApplication
{
    public class EHWebWindowVM : IDisposable
    {
        /// <summary>
        /// Only the constructor's subscriptions are kept here; the properties and commands
        /// themselves are not disposed by Dispose.
        /// </summary>
        internal readonly List<IDisposable> disList = new List<IDisposable>();
        /// <summary>
        /// 閉じる
        /// </summary>
        public ReactiveProperty<bool> HideWindow { get; private set; } = new ReactiveProperty<bool>(true);
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ReactiveCommand<System.Windows.RoutedEventArgs> CloseButtonClick { get; private set; } = new ReactiveCommand<System.Windows.RoutedEventArgs>();
        /// <summary>
        /// 画面遷移
        /// </summary>
        public ReactiveCommand<CoreWebView2NavigationCompletedEventArgs> NaviCompleted { get; private set; } = new ReactiveCommand<CoreWebView2NavigationCompletedEventArgs>();
        /// <summary>
        /// 遷移先
        /// </summary>
        public ReactiveProperty<Uri> NaviUri { get; private set; } = new ReactiveProperty<Uri>();
        /// <summary>
        /// Topmost
        /// </summary>
        public ReactiveProperty<bool> MWTopmost { get; private set; } = new ReactiveProperty<bool>(false);
        internal bool disposed = false;

        public EHWebWindowVM()
        {
            // The close button only sets HideWindow, so the window is hidden rather than closed
            // and can be shown again.
            disList.Add(CloseButtonClick.Subscribe(e => HideWindow.Value = true));
            disList.Add(NaviCompleted.Subscribe(e =>
            {
                if (e.IsSuccess)
                {
                }
            }));
        }
        #region 破棄
        /// <summary>
        /// 破棄
        /// </summary>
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
            // Later calls return at once.
            if (this.disposed) return;

            if (disposing)
            {
                // Null entries are skipped.
                disList.ForEach(p => p?.Dispose());
                disList.Clear();
            }
            this.disposed = true;
        }
        #endregion
    }
}
