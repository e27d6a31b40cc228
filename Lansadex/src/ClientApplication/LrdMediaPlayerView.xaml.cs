namespace Days.ClientApplication
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Reactive.Linq;
    using System.Reactive.Disposables;
    using LrdGlobalDataName;
    using LrdConstant;
    using DaysCoreDotNet;

    /// <summary>
    /// LrdMediaPlayerView.xaml に対する相互作用ロジック
    /// </summary>
    public class LrdMediaPlayerView : GarsavelMediaPlayerView
    {
        /// <summary>
        /// ReativeExtentionによるイベント購読解除を行うための
        /// IDisposable格納リスト
        /// </summary>
        private List<IDisposable> dis = new List<IDisposable>();

        /// <summary>
        /// ロード毎に作成されるゼブラ設定購読の格納リスト
        /// </summary>
        private List<IDisposable> zebraDis = new List<IDisposable>();

        public LrdMediaPlayerView()
        {
            // The view model is read once at construction, so the registry must already hold it
            // under key_vm when this view is created.
            var mwvm = LrdGlobalData.GetInstance()[LrdGlobalConst.MainViewMode] as MainWindow_VM;

            // ロードイベントを受けた際の処理
            var loaded = Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (s,e) => h(e), h => this.Loaded += h, h => this.Loaded -= h);

            // 被ロードイベント(アンロード)を受けた際の処理
            var unloaded = Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (s,e) => h(e), h => this.Unloaded += h, h => this.Unloaded -= h);

            // ロードイベント発生時に、発火させるイベントを購読する処理
            this.dis.Add(
                loaded.Subscribe(e =>
                {
                    // The zebra subscription is made per load and stored in its own list, so the
                    // unload handler disposes it while the load and unload subscriptions
                    // themselves stay active.
                    this.zebraDis.Add(
                        mwvm.zebraParameter.Subscribe(x=>f設定ゼブラ(x)));
                }));

            // アンロードイベント発生時に購読中のイベントを処理する
            this.dis.Add(
                unloaded.Subscribe( e =>
                {
                    // Only the per-load zebra subscriptions are disposed, so a second load after
                    // unload creates a new zebra subscription.
                    foreach(var d in this.zebraDis)
                    {
                        if( d == null )
                            continue;

                        d.Dispose();
                    }

                    this.zebraDis.Clear();
                }));
        }

        /// <summary>
        /// ゼブラ設定を行う
        /// </summary>
        private void f設定ゼブラ(ZebraParameter p)
        {
            // A null parameter leaves the current overlay settings unchanged.
            if( p == null )
                return;
            this.SetZebraParam(p.bShowZebra, p.nZebraUnder, p.nZebraOver, p.clrZebraUnder, p.clrZebraOver);
        }

    }
}
