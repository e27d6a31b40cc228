/*
 * Holds reactive state for a WebView2-hosted window: whether it is hidden, where it navigates and
 * whether it stays on top. The constructor wires CloseButtonClick to set HideWindow to true and
 * subscribes to navigation completion. Both subscriptions are kept in disList so Dispose can
 * release them together.
 */
using EHServiceUtility;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using Reactive.Bindings;

namespace JobMonitorExeWithHTML
{
    public class EHPropertyVM : IDisposable
    {
        internal readonly List<IDisposable> disList = new List<IDisposable>();
        public ReactiveProperty<bool> HideWindow { get; private set; } = new ReactiveProperty<bool>(true);
        public ReactiveCommand<RoutedEventArgs> CloseButtonClick { get; private set; } = new ReactiveCommand<RoutedEventArgs>();
        public ReactiveCommand<CoreWebView2NavigationCompletedEventArgs> NaviCompleted { get; private set; } = new ReactiveCommand<CoreWebView2NavigationCompletedEventArgs>();
        public ReactiveProperty<Uri> NaviUri { get; private set; } = new ReactiveProperty<Uri>();
        public ReactiveProperty<bool> MWTopmost { get; private set; } = new ReactiveProperty<bool>(false);
        internal bool disposed = false;

        public EHPropertyVM()
        {
            disList.Add(
                CloseButtonClick.Subscribe(e => HideWindow.Value = true));
            

            disList.Add(
                NaviCompleted.Subscribe(e =>
                {
                    // naviSuccess is overridable and by default passes IsSuccess through; a null
                    // event argument yields null, which does not equal true.
                    if (naviSuccess(e?.IsSuccess) == true)
                    {
                    }
                }));

        }


        public virtual Nullable<bool> naviSuccess(Nullable<bool> e) { return e; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing; null entries in disList are skipped and
        /// the list is cleared afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.disList.ForEach(p =>
                    {
                        if (p == null) return;
                        p.Dispose();
                    }); 
                    disList.Clear();
                }

                this.disposed = true;
            }
        }

    }
}
