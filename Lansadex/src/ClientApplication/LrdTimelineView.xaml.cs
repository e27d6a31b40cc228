/*
 * Drives a WPF timeline list of ImageFile items grouped by date under header items, shown in a
 * virtualizing tile panel inside TimelineListbox. Page_Loaded wires the collection, culture,
 * window-move and panel events through RegisterEvent and then picks a start position. Each panel
 * update (TilePanel_Update) restores the scroll position from a reset request, a one-shot date or
 * an anchor item, then releases thumbnails far outside the visible index range and queues the
 * visible items with the main window's thumbnail loader. Collection changes rebuild the panel's
 * run-length grouping and adjust or remove date headers. Mouse handlers drive edge auto-scrolling,
 * and a popup shows the date of the topmost visible group after the scroll thumb is dragged.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdTimelineView.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdTimelineView : LrdThumbnailViewBase, ISelectedAssetList<ListBoxItem, ListBox>
    {
        /// <summary>
        /// Main window reference, assigned in setStartAssetID (called from Page_Loaded);
        /// Page_Unloaded and TilePanel_Update dereference it, so they rely on the view having been
        /// loaded first.
        /// </summary>
        MainWindow main;
        /// <summary>
        /// Selection helper created once in Page_Loaded around the list and panel; the mouse
        /// handlers enable and disable it, and every scroll change is forwarded to it.
        /// </summary>
        ItemsSelectBox listb;
        /// <summary>
        /// Date to scroll to on the next panel update; default(DateTime) means none.
        /// TilePanel_Update consumes it once and resets it to default.
        /// </summary>
        DateTime InitDate;
        /// <summary>
        /// Caches filled lazily by GetScrollViewer and GetPanel from the visual tree; they stay
        /// null until the template has produced those elements, so callers check for null.
        /// </summary>
        ScrollViewer _scrollViewer;
        GarsavelVirtualizingTilePanelEx _panel;

        /// <summary>
        /// Hash code of the first visible container when thumbnails were last requested;
        /// TilePanel_Update compares against it to skip a repeated request for an unchanged view.
        /// </summary>
        int FirstHash = 0;
        /// <summary>
        /// Zoom (the panel's ScaleX) and viewport width seen at the last pure vertical scroll;
        /// Listbox_ScrollChanged uses them to tell an ordinary scroll from one that follows a zoom
        /// or width change. Zero means not yet recorded.
        /// </summary>
        double _prevZoom = 0;
        double _prevViewportWidth = 0;
        /// <summary>
        /// Set by ResetInitialScrollPosition; the next TilePanel_Update scrolls to the top instead
        /// of restoring a date or anchor, and clears it.
        /// </summary>
        bool _bResetScrollPosition = false;
        /// <summary>
        /// Looks up the ScrollViewer once and caches it; a null result is not cached, so later
        /// calls search the visual tree again.
        /// </summary>
        ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(TimelineListbox);
            }
            return _scrollViewer;
        }
        /// <summary>
        /// Same lazy lookup for the virtualizing tile panel; every panel-dependent method in this
        /// class tolerates a null return.
        /// </summary>
        GarsavelVirtualizingTilePanelEx GetPanel()
        {
            if (_panel == null)
            {
                _panel = VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(TimelineListbox);
            }
            return _panel;
        }

        // global data...
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        // collection of image file...
        internal PhotoList ImageLists = new PhotoList(LrdGlobalData.GetInstance().DB);

        /// <summary>
        /// Thumbnail-release work in TilePanel_Update is started through tf3, so it runs on this
        /// static RemoveReentryTaskScheduler, which is shared by all instances of this view.
        /// </summary>
        static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();
        TaskFactory tf3 = new TaskFactory(bts3);

        /// <summary>
        /// Index range, already widened by 10 on each side, used at the last thumbnail update.
        /// LastMaxIndex of -1 marks the next update as a first run; ResetDetailThumbnailCache
        /// forces that state.
        /// </summary>
        int LastMinIndex = -1;
        int LastMaxIndex = -1;

        /// <summary>
        /// Index of the container that had keyboard focus before headers were removed;
        /// TilePanel_Update refocuses it and sets it back to -1.
        /// </summary>
        int _focusedIndex = -1;

        /// <summary>
        /// Set while the scroll thumb is dragged; the next panel update shows the date popup and
        /// clears it.
        /// </summary>
        bool bShowScrollNavi = false;
        /// <summary>
        /// Format for the popup date text; ChangeCultureInfo replaces it with the culture's long
        /// date pattern minus the weekday.
        /// </summary>
        string _strDateFormat = "D";

        /// <summary>
        /// Set when the list is resized so that the next popup display recomputes its position and
        /// width even if the text is unchanged.
        /// </summary>
        bool IsSizeUpdate = false;

        /// <summary>
        ///Timelineビューの constructor
        /// <param name="date">初期アサットのDateTime</param>
        /// </summary>
        public LrdTimelineView(DateTime date = default(DateTime))
        {
            // Creates the XAML-defined elements; TimelineListbox and the popup parts are usable
            // only after this call.
            InitializeComponent();
            // ImageLists is bound as the DataContext here. SetListData later replaces the field
            // and the DataContext, and moves the change handler to the new list while loaded.
            this.DataContext = this.ImageLists;

            //---------------------------------------------------------
            // コンストラクタにdate(DateTime)がある場合は、
            // Timeline表示時の InitAssetIDの代わりに利用する
            if (date != default(DateTime))
                InitDate = date;
        }

        /// <summary>
        ///初期アサットＩＤをセットする処理
        /// <param name="date">初期アサットのDateTime</param>
        /// </summary>
        private void setStartAssetID(DateTime date = default(DateTime))
        {
            // main is assigned on every load, before the early return below, so it is set even
            // when a date is given.
            main = Application.Current.MainWindow as MainWindow;

            // An explicit date wins: InitDate is used by the first panel update and no start asset
            // ID is written.
            if (date != default(DateTime))
            {
                InitDate = date;            //コンストラクタにdateがある場合はこちらを優先
                return;
            }
            ulong startAssetID = 0;
            bool bShowEnd = false;
            // The main window's shared anchor takes precedence over this view's own anchor; it is
            // copied into this view and recorded with bShowEnd true, while this view's own anchor
            // gives false.
            AnchorItem aitem = main.GetCommonAnchorItem();
            if (!aitem.IsEmpty())
            {
                startAssetID = aitem.id;
                bShowEnd = true;
                SetAnchorItem(aitem);
            }
            else
            {
                AnchorItem caitem = GetAnchorItem();
                if (!caitem.IsEmpty())
                {
                    startAssetID = caitem.id;
                    bShowEnd = false;
                }
            }
            // Asset ID 0 stands for "no anchor found"; in that case StartAssetID in the global
            // data is left untouched.
            if (startAssetID != 0)
                GD[LrdGlobalConst.StartAssetID] = new StartAssetIDInfo(startAssetID, false, bShowEnd);
        }

        #region ISelectedAssetList メンバ

        /// <summary>
        /// リストコントロールを返すメソッド
        /// </summary>
        public ListBox GetListControl()
        {
            return this.TimelineListbox;
        }

        /// <summary>
        /// PhotoListを返すメソッド
        /// </summary>
        public PhotoList GetPhotoList()
        {
            return this.ImageLists;
        }

        /// <summary>
        /// PhotoListを設定するメソッド
        /// 検索結果のImageListsを再設定用
        /// list--------------I:PhotoList list
        /// </summary>
        public void SetListData(PhotoList list)
        {
            // The handler is attached by RegisterEvent only while the view is loaded, so it is
            // moved from the old list to the new one only then; when the view is unloaded, the
            // next Page_Loaded attaches it to whichever list is current.
            if (this.IsLoaded)
                this.ImageLists.CollectionChanged -= new NotifyCollectionChangedEventHandler(ImageLists_CollectionChanged);
            this.ImageLists = list;
            this.DataContext = this.ImageLists;
            if (this.IsLoaded)
                this.ImageLists.CollectionChanged += new NotifyCollectionChangedEventHandler(ImageLists_CollectionChanged);
        }

        /// <summary>
        /// 選択されている全てのアサットＩＤを返すメソッド
        /// </summary>
        public IEnumerable<ulong> GetSelectedList()
        {
            // Lazy iterator: SelectedItems is read when the caller enumerates, not when this
            // method is called. Items that are not ImageFile, have no Guid, or have id 0 are
            // skipped.
            foreach (object obj in TimelineListbox.SelectedItems)
            {
                ImageFile fo = obj as ImageFile;
                if (fo != null && fo.Guid != null && fo.Guid.id > 0)
                {
                    yield return fo.Guid.id;
                }
            }
        }

        /// <summary>
        /// 複数選択モードに設定するメソッド
        /// </summary>
        public void SetSelectionMode(Boolean mode)
        {
            // true switches to Multiple mode, where each click toggles an item; false returns to
            // Extended mode (Ctrl/Shift selection). IsMultiSelectionMode tests for Multiple.
            if (mode)
            {
                TimelineListbox.SelectionMode = SelectionMode.Multiple;
            }
            else
            {
                TimelineListbox.SelectionMode = SelectionMode.Extended;
            }
        }

        /// <summary>
        /// 複数選択モードかを判定するメソッド
        /// </summary>
        public bool IsMultiSelectionMode()
        {
            return TimelineListbox.SelectionMode == SelectionMode.Multiple;
        }

        /// <summary>
        /// アサットＩＤを指定して、リブトボックスを選択するメソッド
        /// </summary>
        /// <param name="assetID">アサットＩＤ</param>
        public void SelectAsset(ulong assetID)
        {
            // ID 0 is ignored. The list is searched under addlock, the lock CreateGroupedInfo and
            // the thumbnail release also take; if no item matches, the current selection stays as
            // it is.
            if (assetID > 0)
            {
                ImageFile find = null;
                lock (ImageLists.addlock)
                    find = ImageLists.FirstOrDefault(p => { return p.Guid != null && p.Guid.id == assetID; });

                if (find != null)
                    GetListControl().SelectedItem = find;
            }
        }

        /// <summary>
        /// 指定のImageFileが見えるところまでスクロールする
        /// </summary>
        /// <param name="ifile">フォーカスするImageFile</param>
        /// <param name="bSelect">trueの時は、Selectする</param>
        /// <returns></returns>
        public bool ScrollIntoView(ImageFile ifile, bool bSelect)
        {
            // Returns false when the panel is not yet available or the item has no layout
            // rectangle in the panel; otherwise it asks the panel to bring that rectangle into
            // view and returns true.
            var panel = GetPanel();
            if (panel == null)
                return false;
            Rect itemRect = panel.GetItemRect(ifile);
            if (itemRect == Rect.Empty)
                return false;
            panel.BringIntoView(itemRect);

            ItemContainerGenerator icg = panel.ItemContainerGenerator.GetItemContainerGeneratorForPanel(panel);
            if (icg != null && icg.ContainerFromItem(ifile) == null)
            {
                // リストボックスのイベントの発動がアイテム所得より先行するケースがあるようで
                // その場合は、まだコンテナーが作られてないので、レイアウトを更新してからContainerを取得する
                panel.UpdateLayout();
            }
            // Selection is set only after the item has been brought into view and, if needed, laid
            // out, so its container exists by then.
            if (bSelect)
                TimelineListbox.SelectedItem = ifile;

            return true;
        }

        /// <summary>
        /// 指定のImageFileが見えるところまでスクロールする
        /// </summary>
        /// <param name="assetID">フォーカスするImageFileのAssetID</param>
        /// <param name="bSelect">trueの時は、Selectする</param>
        /// <returns></returns>
        public bool ScrollIntoView(ulong assetID, bool bSelect)
        {
            // ID 0 means the top of the list: the viewer is scrolled home, and true is returned
            // even when no viewer was found.
            if (assetID == 0)
            {
                var viewer = GetScrollViewer();
                if (viewer != null)
                    viewer.ScrollToHome();
                return true;
            }
            if (ImageLists != null)
            {
                // 検索
                ImageFile find = null;
                lock (ImageLists.addlock)
                    find = ImageLists.FirstOrDefault(p => { return p.Guid != null && p.Guid.id == assetID; });
                // An ID with no matching item passes null on to the ImageFile overload.
                return ScrollIntoView(find, bSelect);
            }
            return false;
        }

        /// <summary>
        /// Attaches or detaches Listbox_SelectionChanged. Each += adds a separate subscription, so
        /// attaching twice makes the handler run twice per change.
        /// </summary>
        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
            if (bOnOff)
            {
                TimelineListbox.SelectionChanged += new SelectionChangedEventHandler(Listbox_SelectionChanged);
            }
            else if (!bOnOff)
            {
                TimelineListbox.SelectionChanged -= new SelectionChangedEventHandler(Listbox_SelectionChanged);
            }
        }

        #endregion

        /// <summary>
        /// Finds the item for assetID under addlock and scrolls so its top sits offset away from
        /// the viewport top; TilePanel_Update passes -anchor.top to put the anchor item back where
        /// it was. Returns false if the panel, the list or the item is missing, and selects only
        /// after a successful scroll.
        /// </summary>
        bool ScrollToAsset(ulong assetID, double offset = 0, bool bSelect = false)
        {
            if (GetPanel() != null && ImageLists != null)
            {
                // アサットＩＤに該当するImageFileを探す
                ImageFile find = null;

                lock (ImageLists.addlock)
                    find = ImageLists.FirstOrDefault(p => { return p.Guid != null && p.Guid.id == assetID; });
                // アサットＩＤに該当するImageFileがあるならスクロールポジションを設定する
                if (find == null)
                    return false;

                var bScroll = ScrollToItem(find, offset);

                if (bScroll)
                {
                    if (bSelect)
                        TimelineListbox.SelectedItem = find;
                }
                return bScroll;
            }
            return false;
        }

        /// <summary>
        /// Tag the panel reads for each item: the item's media type, or null for objects that are
        /// not ImageFile.
        /// </summary>
        object TilePanel_GetObjectTag(object obj)
        {
            ImageFile ifile = obj as ImageFile;
            if (ifile == null)
                return null;

            return ifile.mediaType;
        }

        /// <summary>
        /// Header items cannot be selected through the panel; any other object, including objects
        /// that are not ImageFile, can.
        /// </summary>
        bool TilePanel_CanSelectObject(object obj)
        {
            ImageFile ifile = obj as ImageFile;
            if (ifile != null &&
                ifile.mediaType == MediaType.Header)
                return false;

            return true;
        }


        /// <summary>
        ///表示されてるImageFileのリストを返すメソッド
        /// </summary>
        public List<ListBoxItem> GetViewedList()
        {
            // Returns the panel's realized containers as ListBoxItems, or an empty list while the
            // panel does not exist.
            GarsavelVirtualizingTilePanelEx panel = GetPanel();
            if (panel != null && panel.VisualItems != null)
            {
                return panel.VisualItems.Cast<ListBoxItem>().ToList();
            }
            return new List<ListBoxItem>();
        }
        /// <summary>
        ///ファイルタブ表示ページロード処理
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Event wiring comes first, so collection changes and panel updates are handled from
            // here on, before the start position is chosen below.
            RegisterEvent(true);

            // スクロールした時にリストアイテムがフォーカスされないようにタブストップを無くす
            List<RepeatButton> buttons = new List<RepeatButton>();
            VirtualTreeTools.FindVisualChild(TimelineListbox, buttons);
            foreach (var button in buttons)
            {
                // スクロールバーを含めて、Repeatbuttonの既定のフォーカス属性をオフにする
                button.Focusable = false;
            }

            // Created once; later loads reuse the same helper.
            if (listb == null)
                listb = new ItemsSelectBox(TimelineListbox, GetPanel());

            //External communication of LrdMediaViewerW
            if (this.LoadedThumbNailWindow != null)
            {
                // Notifies the subscriber of LoadedThumbNailWindow that the view has loaded.
                this.LoadedThumbNailWindow();
            }
            // Runs last; it sets main and chooses InitDate or the global start asset ID for the
            // coming panel updates.
            setStartAssetID(InitDate);

        }
        /// <summary>
        ///他のタブへ移動した時の処理
        /// </summary>
        void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooks the same handlers that Page_Loaded attached.
            RegisterEvent(false);

            if (main.thumclass != null)
            {
                // Pending thumbnail loading is canceled; thread start and thread state exceptions
                // from Cancel are ignored.
                try { main.thumclass.Cancel(); }
                catch (ThreadStartException) { }
                catch (ThreadStateException) { }
            }
            // Broadcasts RemoveAllThumbnail with no payload through the shared notification
            // instance.
            NotificationMessage.Instance.Send(NotifyMessageEnum.RemoveAllThumbnail.ToString(), null);
        }

        #region スクロール
        /// <summary>
        /// 指定のオブジェクトまでスクロールする
        /// </summary>
        /// <param name="obj">スクロールするオブジェクト</param>
        /// <param name="offset">スクロール位置のオフセット</param>
        /// <returns>アイテムが見えるようになった場合は、trueを返す</returns>
        bool ScrollToItem(object obj, double offset = 0)
        {
            // Converts the item's top from panel coordinates to scroll viewer coordinates and adds
            // it to the current offset. Example: VerticalOffset 1000, item top at 150 in the
            // viewer and offset -30 give 1120, leaving the item 30 below the viewport top. Returns
            // true whenever a position was computed, even if no scroll was needed.
            var panel = GetPanel();
            if (panel != null)
            {
                Rect itemRect = panel.GetItemRect(obj);
                ScrollViewer scrollViewer = GetScrollViewer();
                if (scrollViewer != null && itemRect.IsEmpty == false)
                {
                    // スクロール位置を指定のアイテム位置に移動させる
                    var pnt = panel.TransformToAncestor(scrollViewer).Transform(new Point(0, itemRect.Top));
                    // 指定したアイテムが見えるスクロール位置を取得
                    double scrollPos = scrollViewer.VerticalOffset + pnt.Y + offset;
                    // オフセットが変わらないような場合はスクロール処理終了
                    if (scrollPos != scrollViewer.VerticalOffset)
                        scrollViewer.ScrollToVerticalOffset(scrollPos);

                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Finds the first header in the list's item order whose date is on or before InitDate's
        /// date and scrolls it to the viewport top; if no header matches, nothing scrolls.
        /// </summary>
        void ScrollToDateTime(DateTime date)
        {
            if (this.TimelineListbox.Items != null)
            {
                ImageFile find = null;
                // Enumerating Items can throw while the collection is changing; either exception
                // abandons the scroll.
                try
                {
                    find = TimelineListbox.Items.OfType<ImageFile>().FirstOrDefault(p =>
                    { return p.mediaType == MediaType.Header && p.DTime.Date <= InitDate.Date; }
                    );
                }
                catch (NullReferenceException) { return; }
                catch (InvalidOperationException) { return; }
                if (find != null)
                {
                    ScrollToItem(find);
                }
            }
        }

        /// <summary>
        /// ビューのオフセットが変わった時に呼ばれるイベント
        /// ビューのオフセットに併せて更新用アサットＩＤを変更する
        /// </summary>
        async void TilePanel_Update(object sender, UpdateContainEventArgs e)
        {
            // Runs on each panel content update with the visible index range. It restores the
            // scroll position first, then releases thumbnails outside a padded range, and finally
            // queues the visible items for thumbnail loading unless nothing changed since the last
            // run.
            var panel = GetPanel();

            // The popup appears only when a thumb drag happened since the last update; it is
            // passed 1000 as its duration and gets its text from the visible items.
            if (bShowScrollNavi)
            {
                ShowScrollNaviPopup(null, 1000);
                bShowScrollNavi = false;
            }

            UIElementCollection visibleItems;
            // Position restoring has three exclusive sources in priority order: a reset request,
            // the one-shot InitDate, then this view's anchor. With no anchor, the current position
            // becomes the new anchor.
            if (_bResetScrollPosition)
            {
                _bResetScrollPosition = false;
                ScrollViewer viewer = GetScrollViewer();
                if (viewer != null)
                    viewer.ScrollToTop();
            }
            else if (InitDate != default(DateTime))
            {
                //日付からスクロール設定する場合（Files->Media）
                ScrollToDateTime(InitDate);
                //-------------------------------------
                // 初期スクロール位置設定後は、InitDateをリセットしておく
                InitDate = default(DateTime);
                // Clearing the anchor makes the next update record the current position instead of
                // jumping back to an older anchor.
                ResetAnchorItem();
            }
            else
            {
                //表示ページを再表示した時の処理
                AnchorItem anchor = GetAnchorItem();
                if (!anchor.IsEmpty())
                {
                    //新しく検出した画像などによりオフセットの所まで表示出来ない場合があるので、
                    //見付からない場合は無視する
                    ScrollToAsset(anchor.id, -anchor.top);
                }
                else
                {
                    UpdateAnchorItem(GetListControl(), GetScrollViewer(), GetPanel());
                }
            }

            // 画像ページからタイムラインへの復帰時にアイテムをフォーカスしておく
            if (_focusedIndex != -1)
            {
                // Restores the focus recorded by UpdateGroupHeaderAsync before headers were
                // removed; the index is cleared even when there is no panel.
                if (panel != null)
                {
                    panel.FocusItem(_focusedIndex, false);
                }
                _focusedIndex = -1;
            }


            // スクロールされた場合は、遅延読み込み処理を行う
            int min = ((e.minIndex - 10) < 0) ? 0 : (e.minIndex - 10);
            // Range padded by 10 items on each side and clamped at 0 below. Example: minIndex 5
            // and maxIndex 40 give min 0 and max 50.
            int max = e.maxIndex + 10;
            bool initFlag = false;

            // LastMaxIndex of -1 means a first run or a reset by ResetDetailThumbnailCache; it
            // forces the thumbnail request further down.
            if (LastMaxIndex == -1)
                initFlag = true;

            // Thumbnails are released only when both ends of the range moved; a change at one end
            // alone keeps the current bitmaps.
            if (LastMinIndex != min
                &&
                LastMaxIndex != max
                )
            {
                // The release runs through tf3 and is awaited, so the rest of this handler
                // continues after it. Under addlock, ResetBitmapThumbanil(false) is called in
                // parallel on every item whose index lies outside [min, max]; the indexes come
                // from Select before AsParallel, so they match list positions.
                await tf3.StartNew(new Action(() =>
                {
                    // Exceptions from the list or its items during the pass are logged; they end
                    // the pass without stopping the handler.
                    try
                    {
                        lock (ImageLists.addlock)
                        {
                            ImageLists
                            .Select((val, index) => new { val, index })  // Where前に index を取得し
                            .AsParallel()
                            .Where(p => { return p != null && (p.index < min || p.index > max); })
                            .ForAll(item =>
                            {
                                if (item != null)
                                {
                                    item.val.ResetBitmapThumbanil(false);
                                }
                            })
                            ;
                        }
                    }
                    catch (InvalidOperationException e1)
                    {
                        PluginUtil.PutDebugLog(e1.Message);
                    }
                    catch (NullReferenceException e2)
                    {
                        PluginUtil.PutDebugLog(e2.Message);
                    }
                    catch (AggregateException e3)
                    {
                        PluginUtil.PutDebugLog(e3.Message);
                    }
                    catch (ArgumentException e4)
                    {
                        PluginUtil.PutDebugLog(e4.Message);
                    }
                }));
            }

            // Skips the request when the range, the first-run flag and the first visible container
            // are all unchanged; an empty visible set counts as unchanged. Otherwise the first
            // container's hash is recorded for the next comparison.
            if ((visibleItems = panel?.VisualItems) != null)
            {
                if (LastMinIndex == min
                        && LastMaxIndex == max
                        && initFlag == false
                        && (visibleItems.Count == 0 || visibleItems[0].GetHashCode() == FirstHash))
                {
                    return;
                }
                else
                    FirstHash = visibleItems.Count > 0 ? visibleItems[0].GetHashCode() : 0;

            }
            // 値の退避
            LastMinIndex = min;
            LastMaxIndex = max;

            // Any pending thumbnail work is canceled before the new visible set is queued.
            if (main.thumclass != null)
            {
                main.thumclass.Cancel();
            }

            // Queues the ImageFile data of each realized container in panel order; containers with
            // other content are skipped, and an empty set queues nothing.
            if (visibleItems != null)
            {
                List<ImageFile> urllist = new List<ImageFile>();
                foreach (ListBoxItem obj in visibleItems)
                {
                    ImageFile ifile = obj.DataContext as ImageFile;
                    if (ifile != null)
                        urllist.Add(ifile);
                }
                if (urllist.Count > 0)
                {
                    if (main.thumclass != null)
                        main.thumclass.AddList(urllist, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// グループ先頭IFへのフォルダ配下のファイル数の更新
        /// </summary>
        /// <param name="group">日付がおなじ画像のリスト</param>
        /// <param name="removeList">グループが空になる場合のグループ先頭画像</param>
        private void UpdateGroupHeaderChildrenCount(IGrouping<DateTime, ImageFile> group, ref List<ImageFile> removeList)
        {
            // Counts include the header. A group with no header is left alone, a header-only group
            // is queued for removal, and otherwise the header's ChildrenCount becomes the
            // non-header count. Example: a header plus 4 items, with ChildrenCount 6 and
            // ChildrenMaxCount 6, gives diff -1, ChildrenMaxCount max(5, 4) = 5 and ChildrenCount
            // 4.
            int groupCount = group.Count();
            if (groupCount == 0)
                return;
            //グループのうちヘッダ
            ImageFile findheader = group.FirstOrDefault(p => IsHeader(p.mediaType));

            if (findheader == null)
                return;

            int cntwithoHeader = groupCount - 1;
            if (cntwithoHeader <= 0)
            {
                // ヘッダだけになった場合はリストから削除するものとして記録
                removeList.Add(findheader);
                return;
            }

            // Headers whose count already matches are not written.
            if (findheader.ChildrenCount != cntwithoHeader)
            {
                int diff = cntwithoHeader - groupCount;
                uint max = (uint)Math.Max(findheader.ChildrenMaxCount + diff, cntwithoHeader);
                findheader.ChildrenMaxCount = max;
                findheader.ChildrenCount = cntwithoHeader;
            }
        }

        /// <summary>
        /// ObservableCollection<ImageFile>の画像リストから日付が前日以前のimagefileの子供の数を取得するメソッド
        /// </summary>
        /// <param name="pl">ImageFileのリスト（子供が数増える可能性あり）</param>
        /// <param name="dates">追加されたファイルの日付リスト</param>
        private async void UpdateGroupHeaderAsync(PhotoList pl, List<DateTime> dates)
        {
            // ファイルロード前の場合は、すぐ抜ける
            if (pl == null)
            {
                return;
            }

            // Gathers header-only groups into removeList and removes them afterwards on the
            // dispatcher. Items are grouped by calendar date, ignoring the time of day.
            var removeList = new List<ImageFile>();

            //日付毎にグループ化
            var group_bydate = pl.GroupBy(p => p.DTime.Date);

            // A null or empty date list, which the Reset path passes, rechecks every group;
            // otherwise only groups whose date matches one of the given dates are checked, and a
            // date with no group is skipped.
            if (dates == null || dates.Count == 0)
            {
                // 追加された画像がない場合は、全てのグループを再計算
                foreach (IGrouping<DateTime, ImageFile> group in group_bydate)
                {
                    if (group == null) continue;
                    UpdateGroupHeaderChildrenCount(group, ref removeList);
                }
            }
            else
            {
                // 追加された日付のグループだけを再計算
                foreach (DateTime dt in dates)
                {
                    IGrouping<DateTime, ImageFile> group = group_bydate.FirstOrDefault(p => p.Key.Date == dt.Date);
                    if (group == null) continue;
                    UpdateGroupHeaderChildrenCount(group, ref removeList);
                }
            }

            // Removal is posted to the dispatcher with removeList as the argument. Before
            // removing, the index of the focused element's container is recorded (-1 when the
            // focused element is not one of this list's containers), so TilePanel_Update can
            // restore focus after items shift.
            if (removeList.Count > 0)
            {
                // コレクションの変更（非同期モードでなければ、このtaskが戻ってくるまで
                // 呼び出し元に処理が戻らないので）
                await Application.Current.Dispatcher.BeginInvoke((Action<object>)((arg) =>
                {
                    // 削除により背後の表示が移動する場合に備え、現在フォーカスされているコンテナーをどこにあるかを探しておく
                    DependencyObject focused = Keyboard.FocusedElement as DependencyObject;
                    if (focused != null)
                    {
                        _focusedIndex = TimelineListbox.ItemContainerGenerator.IndexFromContainer(focused);
                    }
                    var param = arg as List<ImageFile>;
                    pl.RemoveRange(param, true);
                }), removeList);
            }
        }

        /// <summary>
        /// 日付のグループごとに撮影日時のリストを作成
        /// </summary>
        private List<Tuple<int, int>> CreateGroupedInfo(PhotoList pl)
        {
            // Splits the list into runs of consecutive items that share a date and a header flag,
            // stored as (start index, length) pairs. Example: [header Jan 2, a Jan 2, b Jan 2,
            // header Jan 1, c Jan 1] gives (0,1), (1,2), (3,1), (4,1). The first item adds no run
            // because cnt - head is 0; an empty list yields a single (0,0).
            List<Tuple<int, int>> grouped = new List<Tuple<int, int>>();
            lock (pl.addlock)
            {
                int head = 0;
                int cnt = 0;
                DateTime cur_dt = default(DateTime);
                bool curHeader = false;
                foreach (ImageFile ifile in pl)
                {
                    var newHeader = IsHeader(ifile.mediaType);
                    if (ifile.DTime.Date != cur_dt.Date || curHeader != newHeader)
                    {
                        // 日付が入れ替わったか、ヘッダの有無が入れ替わった場合は、新しいグループととして記録
                        if (cnt - head > 0)
                        {
                            grouped.Add(new Tuple<int, int>(head, cnt - head));
                        }
                        head = cnt;
                        cur_dt = ifile.DTime;
                        curHeader = newHeader;
                    }
                    cnt++;
                }
                // 最後のグループ
                grouped.Add(new Tuple<int, int>(head, cnt - head));
            }
            return grouped;
        }

        bool IsHeader(MediaType type)
        {
            return type == MediaType.Header;
        }

        /// <summary>
        ///ObservableCollection<ImageFile> ImageListsコレクション変更時呼ばれる処理
        /// </summary>
        void ImageLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change, including Reset, first rebuilds the panel's grouping from the whole
            // list.
            PhotoList list = sender as PhotoList;
            if (list == null)
                return;

            // ヘッダリストを作るためグループ化の情報を収集
            var panel = GetPanel();
            if (panel != null)
            {
                List<Tuple<int, int>> grouped = CreateGroupedInfo(list);
                panel.GroupedInfo = grouped;
            }

            List<DateTime> dates = new List<DateTime>();

            // On Reset the empty date list makes UpdateGroupHeaderAsync recheck every group.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateGroupHeaderAsync(list, dates);
                return;
            }

            // 新規にファイルが追加された日付を洗い出し、その日付の子供の数を調整する
            IList[] lst = { e.NewItems, e.OldItems };
            // For any other action, dates of changed non-header items are collected from both
            // NewItems and OldItems, once per date per list, so a date can appear twice. Changes
            // that involve only headers leave the header counts untouched.
            foreach (IList item in lst)
            {
                if (item != null)
                {
                    var dts = item.Cast<ImageFile>()
                                           .Where(p => { return !IsHeader(p.mediaType); })
                                           .GroupBy(p => p.DTime.Date);
                    foreach (IGrouping<DateTime, ImageFile> group in dts)
                    {
                        dates.Add(group.Key);
                    }
                }
            }

            if (dates.Count > 0)
                UpdateGroupHeaderAsync(list, dates);

        }

        /// <summary>
        ///マウス移動でスクロールさせる為の処理
        /// </summary>
        void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Ignores mouse moves raised by touch or pen and moves over a scroll bar thumb.
            if (e.StylusDevice != null)     // 指の動きでもmousemoveが入るので先頭で判定する
            {
                return;
            }
            ListBox lb = sender as ListBox;
            if (lb == null)
                return;


            Thumb thumb = VirtualTreeTools.FindVisualChild<Thumb>(e.OriginalSource as UIElement);
            if (thumb != null || e.OriginalSource is Thumb)
                return;

            // While the left button is held, the main window is flagged as dragging. Auto-scroll
            // starts when the pointer is within 2 × tolerance of the top or within tolerance of
            // the bottom, e.g. with tolerance 20, y < 40 or y > height - 20. A 10 ms timer running
            // scroll_timerTick is created once, then stopped and dropped when the pointer returns
            // to the middle.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (main != null)
                    main.bDragStarted = true;

                verticalPos = e.GetPosition(lb).Y;

                if (verticalPos - tolerance < tolerance || verticalPos > lb.ActualHeight - tolerance)
                {
                    if (timer == null)
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        timer.Tick += new EventHandler(scroll_timerTick);

                        timer_startCnt = 0;     // スクロール位置はじめ、スクロール速度をコントロールするためのカウンタ
                        timer.Start();
                    }
                }
                else
                {
                    if (timer != null)
                        timer.Stop();
                    timer = null;
                }
            }
        }

        /// <summary>
        ///MouseDownイベントを補足して 選択済みの枠線を解除する
        /// </summary>
        void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks reaching this handler clear the selection and are marked handled, so they do
            // not route further; the drag flag is reset as well.
            ListBox lb = sender as ListBox;
            if (lb == null)
                return;

            lb.SelectedItem = null;

            if (e != null)
                e.Handled = true;

            if (main != null)
                main.bDragStarted = false;
        }

        /// <summary>
        ///MouseUpイベント発生時 スクロール処理を止める
        /// </summary>
        void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)     // 指の動きでもmousemoveが入るので先頭で判定する
            {
                return;
            }

            // Ends an edge-scroll drag: the selection helper is disabled, the timer is stopped and
            // discarded, and the drag flag is cleared. Touch- and pen-generated events return
            // before this.
            if (listb != null)
                listb.Enabled = false;

            if (timer != null)
                timer.Stop();
            timer = null;

            if (main != null)
                main.bDragStarted = false;

        }

        /// <summary>
        ///Listboxの表示アイテムの選択変更イベント
        /// </summary>
        void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Base handling runs first, then the anchor is updated from the list, viewer and
            // panel.
            base_SelectionChanged(sender, e);
            UpdateAnchorItem(GetListControl(), GetScrollViewer(), GetPanel());
        }

        /// <summary>
        ///表示されてるファイル一覧をスクロールした時の処理
        ///画像の遅延読み込みや再表示時もスクロール位置を記録しておく
        /// </summary>
        void Listbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only pure vertical scrolls count, not scrolls caused by extent or viewport changes.
            // The anchor is reset on the first such scroll, or when zoom and viewport width match
            // the last ones, so the next panel update records the current position; right after a
            // zoom or width change the anchor is kept.
            if (e.VerticalChange != 0 && e.ExtentHeightChange == 0 && e.ExtentWidthChange == 0 && e.ViewportHeightChange == 0 && e.ViewportWidthChange == 0)
            {
                var panel = GetPanel();
                ScaleTransform ss = panel != null ? panel.LayoutTransform as ScaleTransform : null;
                double zoom = ss != null ? ss.ScaleX : 0;

                if (_prevZoom == 0 || _prevViewportWidth == 0 || (_prevZoom == zoom && _prevViewportWidth == e.ViewportWidth))
                {
                    // 初めての時は行表示がデフォルトと同じかを決めるため、AnchorItemのリセットは必要。
                    // 行表示数の変更、スクロールバーがビューモードの変更等の影響を受けていない
                    // ときもリセットして、素直にスクロール位置を取るようにする
                    ResetAnchorItem();
                }
                _prevZoom = zoom;
                _prevViewportWidth = e.ViewportWidth;
            }


            // Every scroll, pure or not, is forwarded to the selection helper.
            if (listb != null)
                listb.OffsetChanged(e.VerticalChange);
        }

        public void ResetDetailThumbnailCache()
        {
            // Makes the next TilePanel_Update behave as a first run and request thumbnails.
            LastMaxIndex = -1;
        }

        public void ResetInitialScrollPosition()
        {
            // Clears this view's and the main window's anchors and the thumbnail range state, then
            // flags the next panel update to scroll to the top.
            ResetAllAnchorItems();
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            if (win != null)
                win.ResetCommonAnchorItem();
            ResetDetailThumbnailCache();
            _bResetScrollPosition = true;
        }

        void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)     // 指の動きでもmousemoveが入るので先頭で判定する
            {
                return;
            }
            // Preview fires before MouseDown and MouseUp, so the selection helper is enabled for
            // the whole press; touch-generated events are skipped.
            if (listb != null)
                listb.Enabled = true;
        }

        void RegisterEvent(Boolean bregister)
        {
            // Attaches or detaches the same set of handlers. Panel handlers are touched only if
            // the panel already exists, so a panel created after loading gets none until the next
            // Page_Loaded.
            MainWindow mainwindows = Application.Current.MainWindow as MainWindow;
            var panel = GetPanel();

            if (bregister)
            {
                CultureResources.UpdateCultureInfo += new CultureResources.DateChangeCultureInfo(ChangeCultureInfo);
                this.ImageLists.CollectionChanged += new NotifyCollectionChangedEventHandler(ImageLists_CollectionChanged);
                if (mainwindows != null)
                {
                    mainwindows.LocationChanged += new EventHandler(main_LocationChanged);
                }
                if (panel != null)
                {
                    panel.UpdateContainEvent += new GarsavelVirtualizingTilePanelEx.UpdateContainEventHandler(TilePanel_Update);
                    panel.GetObjectTag += TilePanel_GetObjectTag;
                    panel.CanSelectObject += TilePanel_CanSelectObject;
                }
            }
            else
            {
                CultureResources.UpdateCultureInfo -= new CultureResources.DateChangeCultureInfo(ChangeCultureInfo);
                this.ImageLists.CollectionChanged -= new NotifyCollectionChangedEventHandler(ImageLists_CollectionChanged);
                if (mainwindows != null)
                {
                    mainwindows.LocationChanged -= new EventHandler(main_LocationChanged);
                }
                if (panel != null)
                {
                    panel.UpdateContainEvent -= new GarsavelVirtualizingTilePanelEx.UpdateContainEventHandler(TilePanel_Update);
                    panel.GetObjectTag -= TilePanel_GetObjectTag;
                    panel.CanSelectObject -= TilePanel_CanSelectObject;
                }
            }
        }

        #region 表示テキスト制御

        /// <summary>
        /// Culture info 記録
        /// </summary>
        private CultureInfo cultureInfo = null;

        /// <summary>
        /// Long date pattern of the culture with the weekday part removed. Example: "dddd, MMMM d,
        /// yyyy" loses "dddd," and becomes "MMMM d, yyyy" after trimming. Only the first occurrence
        /// of each element is removed; an empty result or a null culture gives "D".
        /// </summary>
        private string GetDateTimeFormat(CultureInfo info)
        {
            if (info != null)
            {
                string format = info.DateTimeFormat.LongDatePattern;
                if (format != null)
                {
                    string[] removeElements = { "dddd,", "ddd," };
                    foreach (var elem in removeElements)
                    {
                        int pos = format.IndexOf(elem);
                        if (pos != -1)
                        {
                            format = format.Remove(pos, elem.Count());
                        }
                    }
                    format = format.Trim();
                    if (format.Count() > 0)
                        return format;
                }
            }
            // 念の為こちらのフォーマットを返す(ビューを更新するため，文字列長さが変わるようにしておく)
            return "D";
        }

        /// <summary>
        ///言語、地域設定変更が呼ばれた時の処理
        /// </summary> 
        private void ChangeCultureInfo(CultureInfo info)
        {
            // Acts only when the culture object differs from the last one: the format is replaced
            // and the default view of ItemsSource is refreshed. The popup's minimum width is reset
            // because otherwise it only grows. The culture is stored even when null.
            if (info != null && cultureInfo != info)
            {
                _strDateFormat = GetDateTimeFormat(info);
                var view = System.Windows.Data.CollectionViewSource.GetDefaultView(this.TimelineListbox.ItemsSource);
                if (view != null)
                    view.Refresh();

                // 地域を変更した場合は、最小幅を一旦リセットして表示幅を改めて計る
                ScrollPopupGrid.MinWidth = 0;
            }
            cultureInfo = info;
        }

        #endregion

        /// <summary>
        ///メインウィンドウの表示位置が変わったとき
        ///PopupScrollbarも追従する
        /// </summary>
        void main_LocationChanged(object sender, EventArgs e)
        {
            // Keeps the absolutely placed popup aligned with the viewport after the window moves.
            UpdatePopupPosition();
        }

        void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only sets a flag; the popup appears on the next panel update.
            bShowScrollNavi = true;
        }
        void ShowScrollNaviPopup(string text = null, int msec = 1000)
        {
            // With no text given, it takes the date of the first header among the visible
            // containers, or of an earlier non-header item that lies partly inside the viewport,
            // and formats it with _strDateFormat.
            if (text == null)
            {
                // スクロールバーのDateTipヘッダのテキストを、表示中のIFの内容にあわせて更新する
                GarsavelVirtualizingTilePanelEx panel = GetPanel();
                if (panel != null && panel.VisualItems != null)
                {
                    DateTime dt = default(DateTime);
                    foreach (var v in panel.VisualItems)
                    {
                        ImageFile ifile = ((ListBoxItem)v).Content as ImageFile;

                        if (ifile != null)
                        {
                            if (ifile.mediaType == MediaType.Header)
                            {
                                dt = ifile.DTime;
                                break;
                            }
                            else if (dt == default(DateTime))
                            {
                                // ヘッダが見つかっていない場合は、見えてるアイテムで一番上のアイテム
                                // どうか
                                // 現在の選択されているアイテムが見えるかもしれないので、その解決ができるまで
                                // 下記の方法を利用する
                                ScrollViewer viewer = GetScrollViewer();
                                if (viewer != null)
                                {
                                    Rect rect = Rect.Empty;
                                    // Index in the list's Items, used with the viewer and panel to
                                    // measure how much of the item lies in the viewport.
                                    int index = this.TimelineListbox.Items.IndexOf(ifile);
                                    // 表示領域に含まれる場合は先頭画像とみなす。
                                    if (GetItemVisibleRate(index, viewer, panel, ref rect) > 0.0)
                                    {
                                        dt = ifile.DTime;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //先頭に見えている画像の日付
                    if (dt != default(DateTime))
                    {
                        // Formats with the resource culture; a null format falls back to "D".
                        if (_strDateFormat != null)
                            text = dt.ToString(_strDateFormat, Properties.Resources.Culture);
                        else
                            text = dt.ToString("D", Properties.Resources.Culture);
                    }
                }
            }

            // The popup is measured again only when the text changed; empty text shows no popup.
            bool bUpdate = (this.textInfoDate.Text != text);
            if (bUpdate)
            {
                this.textInfoDate.Text = text;
                ScrollPopupGrid.InvalidateMeasure();
            }

            if (this.textInfoDate.Text == null || this.textInfoDate.Text.Count() == 0)
                return;

            popupScrollPos.ShowPopup(msec, 0.7);

            // Position is recomputed after a text change or a resize, and MinWidth rises to
            // ActualWidth; only ChangeCultureInfo lowers it back to 0.
            if (bUpdate || IsSizeUpdate)
            {
                IsSizeUpdate = false;
                UpdatePopupPosition();

                // 小さくなった時はそれより小さくはならないように幅指定する
                if (ScrollPopupGrid.MinWidth < ScrollPopupGrid.ActualWidth)
                {
                    ScrollPopupGrid.MinWidth = ScrollPopupGrid.ActualWidth;
                }
            }
        }
        void UpdatePopupPosition()
        {
            // Visibility=Collapsed が、Visibility=hiddenでないとメインウインドウが非表示時にポップアップがでることがあるようになった
            // 都度判定
            if (!IsTimelineView())
                return;

            try
            {
                // Centers the popup in the viewport with 20 taken off the horizontal space: a
                // viewport of 800×600 and a popup of 200×40 give (290, 280). PointToScreen returns
                // device pixels, and TransformFromDevice turns them into the device-independent
                // units used for the Absolute placement offsets. InvalidOperationException is
                // logged.
                ScrollViewer viewer = GetScrollViewer();
                if (viewer != null)
                {
                    // Popupの表示位置合わせをするために画面のdpiの設定を取得する
                    PresentationSource source = PresentationSource.FromVisual(viewer);
                    if (source != null)
                    {
                        var s = source.CompositionTarget.TransformFromDevice;

                        // 配置場所を計算
                        var a = viewer.PointToScreen(new Point((viewer.ViewportWidth - ScrollPopupGrid.ActualWidth - 20) / 2, (viewer.ViewportHeight - ScrollPopupGrid.ActualHeight) / 2));
                        var b = s.Transform(a);

                        popupScrollPos.HorizontalOffset = b.X;
                        popupScrollPos.VerticalOffset = b.Y;
                        popupScrollPos.Placement = PlacementMode.Absolute;

                    }
                }
            }
            catch (InvalidOperationException e) { PluginUtil.PutDebugLog(e.Message); }
        }

        /// <summary>
        /// True only when the main window's current page is an LrdTimelineView, whichever instance
        /// it is.
        /// </summary>
        static bool IsTimelineView()
        {
            if (Application.Current == null)
                return false;
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            if (mw != null && mw.uPage is LrdTimelineView)
                return true;
            return false;
        }
        void ListBox_SizeChange(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // A resize closes the popup and flags a position and width refresh for its next
            // showing.
            if (popupScrollPos.IsOpen) popupScrollPos.Close();

            IsSizeUpdate = true;
        }

    }
}
