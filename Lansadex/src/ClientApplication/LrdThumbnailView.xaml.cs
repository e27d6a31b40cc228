/*
 * Code-behind for the thumbnail list box. Its data and selection calls go to the view model found
 * as the "ViewModel" resource, and scrolling and visible-range work go through a virtualizing tile
 * panel. On load it subscribes TilePanel_Update to the panel's UpdateContainEvent. Each update
 * restores the scroll position from the anchor item, frees bitmaps outside the visible range plus
 * a margin, and gives the visible items to main.thumclass. ScrollChanged decides when the anchor
 * is cleared, and mouse handlers run drag autoscroll. The shared state is the last processed index
 * range, FirstHash and the reset flag, and the constructor needs the application's main window to
 * be a MainWindow.
 */
using Days.JalveRio;
using EvnoTo;
using Days.LrdImageItem;
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using Reactive.Bindings;
using Days.LrdGlobalDataName;
using System.Threading.Tasks;
using System.Threading;
using Days.ClientApplication;
using Days.LrdUtility;


namespace Days.ClientApplication
{
    #region LrdThumbnailView
    public partial class LrdThumbnailView : LrdThumbnailViewBase, ISelectedAssetList<ListBoxItem, ListBox>, System.ComponentModel.INotifyPropertyChanged
    {
        private LrdThumbanilViewVM ViewModel;


        #region INPC
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }
        #endregion

        #region メンバ
        private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        /// <summary>
        /// Stays null when the application's main window is not a MainWindow, and then the
        /// constructor stops before binding the list.
        /// </summary>
        private MainWindow main = null;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = null;
        /// <summary>
        /// The panel and the scroll viewer are looked up lazily in the visual tree, and only a
        /// found result is cached.
        /// </summary>
        private GarsavelVirtualizingTilePanelEx _panel = null;
        private System.Windows.Controls.ScrollViewer _scrollViewer = null;
        /// <summary>
        /// The zoom and viewport width seen by the last vertical ScrollChanged. 0.0 means nothing
        /// has been recorded yet.
        /// </summary>
        private double _prevZoom = 0.0;
        private double _prevViewportWidth = 0.0;
        /// <summary>
        /// Set by ResetInitialScrollPosition. The next TilePanel_Update clears it and scrolls to
        /// the top instead of restoring the anchor.
        /// </summary>
        bool _bResetScrollPosition = false;


        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LrdThumbnailView()
        {
            InitializeComponent();

            ViewModel = TryFindResource("ViewModel") as LrdThumbanilViewVM;

            // コントロールの親ウインドウを取得する
            main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main == null) return;

            // DataContext and ItemsSource both point at the list the view model held at
            // construction time. A later SetListData does not rebind them.
            ThumbnailListbox.DataContext = ViewModel.ImageLists;
            ThumbnailListbox.ItemsSource = ViewModel.ImageLists;

            // -1 means no range has been processed yet. TilePanel_Update treats LastMaxIndex == -1
            // as the first display.
            LastMinIndex = -1;
            LastMaxIndex = -1;
        }

        #region 画像更新
        /// <summary>
        /// The scheduler is static, so every instance of this view queues its bitmap cleanup on the
        /// same scheduler through tf3.
        /// </summary>
        private static Days.Tools.RemoveReentryTaskScheduler bts3 = new Days.Tools.RemoveReentryTaskScheduler();
        TaskFactory tf3 = new TaskFactory(bts3);
        /// <summary>
        /// setStartAssetIDpで存在するページに涛モ|塔する。atークの画像が削除されていた保
        /// そのページの先^の画像に付けbり函として保^する。
        /// 
        /// 画像が一版ない保(新fIに~いてファイルがない保)は、
        /// 蓄__幛撙ⅳ扦扦皮い毪@工いて保^しているデ[タをおす
        /// </summary>
        private void setStartAssetID()
        {
            ulong id = 0;
            bool t = false;

            // The main window's common anchor wins, is copied into this view and is flagged true.
            // Otherwise this view's own anchor is used and flagged false. With neither, id stays 0
            // and no start asset is stored.
            AnchorItem anchor = main.GetCommonAnchorItem();
            if (!anchor.IsEmpty())
            {
                id = anchor.id;
                t = true;
                SetAnchorItem(anchor);
            }
            else
            {
                AnchorItem detail = GetAnchorItem();
                if (!detail.IsEmpty())
                {
                    id = detail.id;
                    t = false;
                }
            }

            //開始位置取得が成功した保
            if (id != 0)
                GD[LrdGlobalConst.StartAssetID] = new Tools.StartAssetIDInfo(id, false, t);
        }

        /// <summary>
        /// The padded index range the last update handled. FirstHash is the hash of the first
        /// visible container, so a changed container set is noticed even when the range is the
        /// same.
        /// </summary>
        int LastMinIndex = -1;  //前回の_始index
        int LastMaxIndex = -1;  //前回表示された最後のindex
        int FirstHash = 0;
        public PhotoList GetPhotoList()
        {
            return ViewModel.GetPhotoList();
        }

        public void SetListData(PhotoList list)
        {
            ViewModel.SetListData(list);
        }

        public IEnumerable<ulong> GetSelectedList()
        {
            return ViewModel.GetSelectedList();
        }

        /// <summary>
        /// 指定イメージを選択状態にする
        /// </summary>
        public bool ScrollIntoView(ImageFile ifile)
        {
            return ViewModel.ScrollIntoView(ifile);
        }

        /// <summary>
        /// 弊庆取扱モ[ド设定
        /// </summary>
        /// <param name="mode">true:モu|ドfalse:ャモu|ド</param>
        public void SetSelectionMode(bool mode)
        {
            ViewModel.SetSelectionMode(mode);
        }

        /// <summary>
        /// 弊庆取扱モ[ド取得
        /// </summary>
        public bool IsMultiSelectionMode()
        {
            return ViewModel.IsMultiSelectionMode();
        }
        #endregion

        /// <summary>
        /// 指定イメージを選択状態にする
        /// </summary>
        public void SelectAsset(ulong assetID)
        {
            // 0 means no asset. The lookup holds a lock on the list and matches only items that
            // have a Guid.
            if (assetID == 0) return;

            ImageFile ifile = null;
            lock (ViewModel.ImageLists) ifile = ViewModel.ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
            if (ifile != null) GetListControl().SelectedItem = ifile;
        }

        /// <summary>
        /// 指定イメージを選択状態にする
        /// ※メソッド内で現在表示されている場所はスクロールする
        /// </summary>
        public bool ScrollIntoView(ulong assetID, bool bSelect)
        {
            // An id of 0 scrolls to the top and reports success without any lookup.
            if (assetID == 0)
            {
                ScrollViewer viewer = GetScrollViewer();
                if (viewer != null) viewer.ScrollToHome();
                return true;
            }

            if (ViewModel.ImageLists != null)
            {
                ImageFile ifile = null;
                lock (ViewModel.ImageLists) ifile = ViewModel.ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
                // ifile is null when no item has that id, and it is still passed on.
                return ScrollIntoView(ifile, bSelect);
            }
            else
                return false;
        }

        /// <summary>
        /// 指定イメージを選択状態にする
        /// ※メソッド内で現在表示されている場所はスクロールする
        /// </summary>
        public bool ScrollIntoView(ImageFile ifile, bool bSelect)
        {
            // Returns true only when a container exists for the item after BringIntoView. A
            // missing panel or an empty item rect returns false before anything is selected.
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel == null) return false;

            Rect rect = panel.GetItemRect(ifile);
            if (rect == Rect.Empty) return false;

            panel.BringIntoView(rect);

            bool bFound = false;
            ItemContainerGenerator generator = panel.ItemContainerGenerator.GetItemContainerGeneratorForPanel(panel);
            if (generator != null)
            {
                DependencyObject item = generator.ContainerFromItem(ifile);
                // 表示アイテムに情報がない保(前に~~rでないと出来ない不具合?ータビ[)
                if (item == null)
                {
                    // モまないんで、无理やりスクロ[ル
                    panel.UpdateLayout();
                }
                else bFound = true;
            }

            if (bSelect) ThumbnailListbox.SelectedItem = ifile;

            return bFound;
        }

        /// <summary>
        /// 指定したアセットまでスクロールする(取得できない保はfalse)
        /// </summary>
        /// <param name="assetID">アセットID</param>
        /// <param name="offset">先^からオフセットする保分</param>
        /// <param name="bSelect">yまでスクロ[ルするか</param>
        /// <returns></returns>
        private bool ScrollToAsset(ulong assetID, double offset = 0.0, bool bSelect = false)
        {
            // Scrolls so the item's top edge sits offset pixels below the viewport top. Returns
            // false if the panel, the list, the item, the scroll viewer or the item rect is
            // missing.
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null && ViewModel.ImageLists != null)
            {
                ImageFile ifile = null;
                lock (ViewModel.ImageLists) ifile = ViewModel.ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
                if (ifile == null) return false;

                Rect rect = panel.GetItemRect(ifile);
                ScrollViewer scrollViewer = GetScrollViewer();
                if (scrollViewer != null && rect.IsEmpty == false)
                {
                    System.Windows.Point p = panel.TransformToAncestor(scrollViewer).Transform(new System.Windows.Point(0, rect.Top));
                    // p.Y is the item's top relative to the viewport. Example: VerticalOffset 300,
                    // p.Y 120 and offset -40 give 380, which leaves the item 40 px below the top.
                    // TilePanel_Update passes -anchor.top to bring back the anchor's saved
                    // distance.
                    double vertical = scrollViewer.VerticalOffset + p.Y + offset;
                    // No scroll call is made when the target equals the current offset.
                    if (vertical != scrollViewer.VerticalOffset) scrollViewer.ScrollToVerticalOffset(vertical);

                    if (bSelect) ThumbnailListbox.SelectedItem = ifile;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 表示されているアイテムを返す
        /// </summary>
        /// <returns></returns>
        public List<ListBoxItem> GetViewedList()
        {
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            // Cast requires every visual child to be a ListBoxItem. Without a panel the result is
            // an empty list, never null.
            if (panel != null && panel.VisualItems != null)
                return panel.VisualItems.Cast<ListBoxItem>().ToList();
            else
                return new List<ListBoxItem>();
        }

        /// <summary>
        /// リストボックスを返す
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.ListBox GetListControl()
        {
            return ThumbnailListbox;
        }

        #region ItemSource変更通知用イベントハンドラ登録
        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
            // Each true call adds the handler once more, so two true calls need two false calls to
            // detach it fully.
            if (bOnOff) ThumbnailListbox.SelectionChanged += ThumbnailListbox_SelectionChanged;
            else if (!bOnOff) ThumbnailListbox.SelectionChanged -= ThumbnailListbox_SelectionChanged;
        }
        #endregion

        #region SelctedItemsPropery
        /// <summary>
        /// Defaults to null and has no change callback, so setting it only stores the list.
        /// </summary>
        public static readonly DependencyProperty ViewSelctedItemsProperty =
            DependencyProperty.Register("ViewSelctedItems",
            typeof(IList<ImageFile>),
            typeof(LrdThumbnailView),
            new PropertyMetadata(null));

        public IList<ImageFile> ViewSelctedItems
        {
            get { return (IList<ImageFile>)GetValue(ViewSelctedItemsProperty); }
            set { SetValue(ViewSelctedItemsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Panel取得
        /// </summary>
        /// <returns></returns>
        private GarsavelVirtualizingTilePanelEx GetPanel()
        {
            // Before the template exists the search finds nothing. Null is not cached, so the next
            // call searches again.
            if (_panel == null)
                _panel = Days.Tools.VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(ThumbnailListbox);
            return _panel;
        }

        /// <summary>
        /// ScrollViewer取得
        /// </summary>
        /// <returns></returns>
        private ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
                _scrollViewer = Days.Tools.VirtualTreeTools.FindVisualChild<ScrollViewer>(ThumbnailListbox);
            return _scrollViewer;
        }

        #region ScrollChangedイベント
        private void ThumbnailListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only vertical scrolling counts. Events that also change extent or viewport size are
            // ignored, because their offsets come from the resize.
            if (e.VerticalChange == 0)
                return;

            // マWメント、コントロ[ルのサイズ変更が行われた保
            // (e.xxxChangeで判定)垂直スクロ[ル情Bがズレるため
            // メソッド冥浪激で先^情Bが取れず、带モげてスクロ[ルする
            // ことを防ぐす
            if (e.ExtentHeightChange != 0.0 || e.ExtentWidthChange != 0.0
                || e.ViewportHeightChange != 0.0 || e.ViewportWidthChange != 0.0)
            {
                return;
            }

            // サムネイルの表示位置や、ズ[ム率、表示スタイル(リスト、ベタ
            // 焼き、ストリー)、画像銫学bペ[ジャ[(リモ[ティブネ`、
            // ムベのローカル)切り替え等の阑KモへのBまれる保、(余
            // 分SFF2のあるGTK)スクロ[ルC璧になんもef颚hる琛B
            // 痛も(バグに爻される)次の_条件になるとBまれる
            // 
            //  ・メソッドをちDるCモ(ズ[ムの simple lock が早まるCモ)
            //  ・总_B情報が不当になるくらexpectedData.vertical)
            //
            // 以下毪l条目で判定する
            //
            //  1)前^の画像栅筏毪欷违Δ坤Г啤现肖丹欷饯匹毪悉胜长工毪取
            //  2)メ[カ[情醯盲幛浚㄂[ョンAPI)が同いトが连工毪取
            //
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            // Zoom is the ScaleX of the panel's LayoutTransform, or 0.0 if there is none. With
            // 0.0, _prevZoom stays 0 and every scroll clears the anchor.
            ScaleTransform transform = panel != null ? panel.LayoutTransform as ScaleTransform : null;
            double currentZoom = (transform != null) ? transform.ScaleX : 0.0;
            // The anchor is cleared only for a scroll at an unchanged zoom and width, or before
            // any values are recorded. Example: the zoom goes from 1.0 to 1.5, the values differ
            // and the anchor is kept for the next update to restore. The next scroll at 1.5 clears
            // it.
            if (_prevZoom == 0.0 || _prevViewportWidth == 0.0
                || (_prevZoom == currentZoom && _prevViewportWidth == e.ViewportWidth))
            {
                ResetAnchorItem();
            }

            _prevZoom = currentZoom;
            _prevViewportWidth = e.ViewportWidth;
        }
        #endregion

        #region スクロ[ル状Bミングのためキャッシャイベントキ[をリセットする
        public void ResetDetailThumbnailCache()
        {
            // Only LastMaxIndex is reset, and that alone makes the next update behave as the first
            // display.
            LastMaxIndex = -1;
        }
        #endregion

        #region スクロ[ル位置も[リセットする
        public void ResetInitialScrollPosition()
        {
            // Clears this view's anchors, then the main window's common anchor, then the range
            // cache. Last it sets the flag, so the next TilePanel_Update scrolls to the top
            // instead of restoring an anchor.
            ResetAllAnchorItems();

            // スプリッターガイドモでスクロールされた保のため
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main != null) main.ResetCommonAnchorItem();

            ResetDetailThumbnailCache();

            _bResetScrollPosition = true;
        }
        #endregion

        #region SelectionChankedのイベント
        private void ThumbnailListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 親クラスのSelectionChankedのイベントを舜wする
            base_SelectionChanged(sender, e);

            // 先^位置情Bの更新
            //この琛微攵扔下姢堝`に利用していない。ページもき苯痈陇毪皮怼
            UpdateAnchorItem(GetListControl(), GetScrollViewer(), GetPanel());
        }
        #endregion

        #region リストボックスのマウスイベント
        private void ListBox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Stylus-generated mouse events are ignored here and in the other mouse handlers.
            if (e.StylusDevice != null) return;
        }
        private void ListBox_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null) return;

            // Releasing the button stops any autoscroll timer and clears the main window's drag
            // flag.
            if (timer != null) timer.Stop();
            timer = null;
            if (main != null) main.bDragStarted = false;
        }
        private void ListBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            // Clicking the list box clears its selection. Handled stops later handlers on the
            // route from processing the click.
            if (listbox != null) listbox.SelectedIndex = -1;
            e.Handled = true;
            if (main != null) main.bDragStarted = false;
        }

        private void ListBox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.StylusDevice != null) return;
            ListBox lb = sender as ListBox;
            if (lb == null) return;

            // スクロールbarを押していて、Thumbの上のときは处理しない
            DependencyObject? dep = Days.Tools.VirtualTreeTools.FindVisualChild<Thumb>(e.OriginalSource as UIElement);
            // Dragging the scroll bar thumb is excluded from drag handling and autoscroll.
            if (dep != null || e.OriginalSource is Thumb) return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (main != null) main.bDragStarted = true;
                verticalPos = e.GetPosition(lb).Y;
                // The top band ends at 2 × tolerance and the bottom band starts at ActualHeight −
                // tolerance. Example: tolerance 20 and height 500: y = 35 and y = 490 start the
                // timer, y = 250 stops it.
                if (verticalPos - tolerance < tolerance || verticalPos > lb.ActualHeight - tolerance)
                {
                    // Only one timer runs at a time. It ticks every 10 ms into scroll_timerTick,
                    // and each new timer restarts timer_startCnt at 0.
                    if (timer == null)
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        timer.Tick += new EventHandler(scroll_timerTick);
                        timer_startCnt = 0;
                        timer.Start();
                    }
                }
                else
                {
                    if (timer != null) timer.Stop();
                    timer = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// 表示画像を更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TilePanel_Update(object sender, UpdateContainEventArgs e)
        {
            // スクロ[ルをリセットする
            if (_bResetScrollPosition)
            {
                _bResetScrollPosition = false;
                LastMaxIndex = -1;

                ScrollViewer? sv = GetScrollViewer();
                if (sv != null) sv.ScrollToTop();
            }
            else
            {
                // 先^位置情Bの更新
                AnchorItem anchor = GetAnchorItem();
                if (!anchor.IsEmpty()) ScrollToAsset(anchor.id, -anchor.top);
                else UpdateAnchorItem(GetListControl(), GetScrollViewer(), GetPanel());
            }

            // 表示画像のUWを行うd
            int min = (e.minIndex - 10) < 0 ? 0 : e.minIndex - 10;
            int max = e.maxIndex + 10;

            bool initFlag = false;
            //初回表示だった保(grpのreadでマックスindex - 1になる肖胜い
            if (LastMaxIndex == -1)
            {
                initFlag = true;
            }
            // S在表示されているメモリ上の画像をクリアする
            if (LastMinIndex != min && LastMaxIndex != max)
            {
                await tf3.StartNew(() =>
                {
                    PhotoList pl = null;
                    try
                    {
                        pl = GD.PL;
                        // addlock is held for the whole parallel pass, so any other code taking it
                        // waits until every off-range item has been reset.
                        lock (pl.addlock)
                        {
                            //n先w理。Linqが重い为イ［が多赡
                            Enumerable.Select(pl, (val, index) => new { val, index })
                            .AsParallel()
                            .Where(p => p != null && (p.index < min || p.index > max))
                            .ForAll(item =>
                            {
                                if (item != null)
                                    item.val.ResetBitmapThumbanil(false);
                            });
                        }
                    }
                    catch (System.InvalidOperationException) { return; }
                    catch (System.NullReferenceException) { return; }
                    catch (System.AggregateException) { return; }
                    catch (System.ArgumentException) { return; }
                });
            }
            GarsavelVirtualizingTilePanelEx wrap = GetPanel();
            System.Windows.Controls.UIElementCollection vlist = wrap?.VisualItems;

            // 表示データの先^位置が同耀丹工毪取I理しない
            if (vlist != null)
            {
                //初回&先^同皮取⑺有I理的毪取
                if (LastMinIndex == min && LastMaxIndex == max && !initFlag)
                {
                    if (vlist.Count == 0 || vlist[0].GetHashCode() == FirstHash) return;
                }
                FirstHash = vlist.Count > 0 ? vlist[0].GetHashCode() : 0;
            }

            LastMinIndex = min;
            LastMaxIndex = max;


            // 現在表示しているボックス系のデ[タサムネイルのG成をし直す
            if (main.thumclass != null) main.thumclass.Cancel();

            // ビジュアルデ[タ
            if (vlist != null)
            {
                List<ImageFile> files = new List<ImageFile>();
                // Containers whose DataContext is not an ImageFile add null entries.
                foreach (ListBoxItem i in vlist) files.Add(i.DataContext as ImageFile);
                if (files.Count > 0)
                {
                    //input_thumクラスがnullの晤したくなかったら
                    //インスタンスを作成をして追加してください。
                    if (main.thumclass != null) main.thumclass.AddList(files, true);
                }
            }
        }


        #region アンロ[ド暗

        /// <summary>
        /// アンロ[ド暗のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the update handler first, then cancels thumbnail work while ignoring the
            // two thread exceptions, then clears the preview.
            GarsavelVirtualizingTilePanelEx? panel = GetPanel();
            if (panel != null) panel.UpdateContainEvent -= TilePanel_Update;

            //非同期処理を止めるなら最後のほうへ移す
            if (main.thumclass != null)
            {
                //非同期処理を停止
                try
                {
                    main.thumclass.Cancel();
                }
                catch (System.Threading.ThreadStartException)
                {
                }
                catch (System.Threading.ThreadStateException)
                {
                }
            }

            main.ClearPreview(false);
        }

        /// <summary>
        /// ロ[ド完了のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_loaded(object sender, RoutedEventArgs e)
        {
            if (this.LoadedThumbNailWindow != null)
                LoadedThumbNailWindow();

            //新しく表示するサムネイルをみる
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            // The panel has to exist at load time. Otherwise no updates are received until the
            // next load.
            if (panel != null) panel.UpdateContainEvent += TilePanel_Update;

            List<RepeatButton> list = new List<RepeatButton>();
            Days.Tools.VirtualTreeTools.FindVisualChild<RepeatButton>(ThumbnailListbox, list);

            foreach (RepeatButton but in list)
            {
                // Scroll bar repeat buttons cannot take keyboard focus, so clicking them leaves
                // focus where it was.
                but.Focusable = false;
            }

            // The start asset is recorded last, after the update handler is attached.
            setStartAssetID();
        }
        #endregion
    }
    #endregion
}
