/*
 * Switches the window's content area between native thumbnail, detail and timeline pages and
 * web-hosted pages, based on a view mode and a tab mode, and handles the events those pages raise.
 * Every UpdateViewMode overload ends in the three-argument form. That form returns early when a
 * page exists and the stored view and tab modes already match. Otherwise it stores the new modes
 * in GD, clears the preview and selection, unhooks this window's handlers from the outgoing native
 * page, builds or reuses the incoming page, wires its events and shows it through pageViewMode.
 * The overloads share uPage and eventDay, and eventDay must be set before an EventDay page is
 * built. The other members queue dropped files for registration, requery data when a page loads,
 * and respond to pane and orientation changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Days.LrdGlobalDataName;
using Days.QueuedCommand;
using Days.LrdUtility;
using Days.LrdPageTransitions;

using Days.QueuedCommand;
using Days.Properties;
using System.Windows.Controls.Primitives;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.LrdConstant;
using Days.LrdImageItem;
using Microsoft.Web.WebView2.Wpf;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using System.Runtime.Versioning;
using System.Windows.Automation.Peers;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml に対する相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        #region LndThumbnailView イベント
        /// <summary>
        /// LndThumbnail：プレビュー画像へ切り替え(ダブルクリック)
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント(DoubleClickHandler相当)</param>
        void DoubleClickPreview(object sender, MouseButtonEventArgs e)
        {
            // LndThumbnailList(ListView)から発生した場合
            if (sender is Frame)
            {
                // Thumbnail list items arrive as a Frame whose DataContext is the ImageFile; if
                // the context is anything else, the double-click is ignored.
                Frame fl = sender as Frame;
                ImageFile? img = fl.DataContext as ImageFile;
                if (img != null)
                {
                    // A Guid is needed to preview by id. Without one, the double-click does
                    // nothing.
                    if (img.Guid != null)
                        MoveToPreviewMode(img.Guid.id);
                }
            }
            else
            {
                // それ以外なら
                ImageFile? img = sender as ImageFile;
                // Any other sender is expected to be the ImageFile itself; if it is not, nothing
                // happens.
                if (img != null)
                {
                    // An id of 0 with a non-empty path previews by file path; otherwise a non-zero
                    // StoryboardID previews the storyboard. For example, a null Guid with
                    // StoryboardID 5 opens storyboard 5, while a non-zero id with StoryboardID 0
                    // matches neither branch.
                    if (img.Guid != null && img.Guid.id == 0 && !string.IsNullOrEmpty(img.FilePath))
                        MoveToPreviewMode(img.FilePath);
                    else if (img.StoryboardID != 0)
                        MoveToPreviewMode(img.StoryboardID);
                }
            }
        }
        #endregion

        /// <summary>
        /// 表示モードを切り替えるウィンドウで
        /// OKが押されたら呼ばれる
        /// </summary>
        internal void ResetDetailThumbnailCache()
        {
            (pageViewMode.CurrentPage as LrdThumbnailView)?.ResetDetailThumbnailCache();
        }

        /// <summary>
        /// リストビューを最初にスクロールする
        /// </summary>
        internal void ResetViewScrollPosition()
        {
            // Only the thumbnail page has a scroll position to reset; the detail, timeline and web
            // pages are left as they are.
            if (pageViewMode.CurrentPage is LrdThumbnailView listView)
            {
                listView.ResetInitialScrollPosition();
            }
        }
        /// <summary>
        /// プレビュー画面をクリア
        /// </summary>
        /// <param name="bClearSelect">リストビューのアイテム選択状態もクリアするかどうか</param>
        internal void ClearPreview(bool bClearSelect = false)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so the preview is
            // still shown when ClearPreview returns.
            Application.Current.Dispatcher.BeginInvoke(new Action<bool>(arg => ClearPreviewSync(arg)), new object[] { bClearSelect });
        }
        /// <summary>
        /// Runs on the UI thread once the dispatcher reaches the item queued by ClearPreview.
        /// </summary>
        void ClearPreviewSync(bool bClearSelect = false)
        {
            // An InvalidOperationException raised while clearing is swallowed, so the preview and
            // selection may be left partly as they were.
            try
            {
                // プレビューしていなければ何もしない
                ImageFile pi = MWVM.GetPreviewImage();
                // With no preview image the method stops here, so the list selection is kept even
                // when bClearSelect is true.
                if (pi == null)
                    return;

                // プレビューを消す
                MWVM.ReleasePreviewImage(true);
                // Redraws the preview area after the image has been released.
                UpdatePreview();

                // The selection is cleared only on request; the view-mode switch calls
                // ClearPreview with the default false, so it keeps the selection.
                if (bClearSelect)
                {
                    // リストボックスの選択を解除する
                    ListBox lb = GetCurrentListBox();
                    if (lb != null)
                        lb.SelectedItem = null;
                }
            }
            catch (InvalidOperationException) { }
        }
        /// <summary>
        /// The default entry point: it asks for scrolling to the start asset and takes the tab mode
        /// from the stored value.
        /// </summary>
        internal void UpdateViewMode(LrdViewMode viewMode)
        {
            UpdateViewMode(viewMode, true);
        }
        /// <summary>The day a day view (EventDay) opens at: the one clicked in the calendar.</summary>
        private DateTime eventDay = default(DateTime);

        /// <summary>
        /// The day view (EventDay) of a day clicked in the calendar: the timeline opened at that
        /// day; a timeline already shown is opened anew at the new day.
        /// </summary>
        internal void UpdateViewMode(LrdViewMode viewMode, DateTime date)
        {
            // Stored before the switch because the EventDay branch passes eventDay to the
            // LrdTimelineView constructor; if it was never set, it is DateTime.MinValue.
            eventDay = date;
            // Setting uPage to null defeats the early return in the three-argument overload. A
            // timeline already on screen is therefore rebuilt for the new day even though the view
            // and tab modes are unchanged.
            if (uPage is LrdTimelineView) uPage = null;
            UpdateViewMode(viewMode, true);
        }
        internal void UpdateViewMode(LrdViewMode viewMode, bool bScrollToStartAsset)
        {
            // If no tab mode has been stored yet, asset is used.
            LrdViewTabMode mode = GD[LrdGlobalConst.CurrentTabMode] == null
                                ? LrdViewTabMode.asset
                                : (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode];
            UpdateViewMode(viewMode, mode, bScrollToStartAsset);
        }
        internal void UpdateViewMode(LrdViewMode viewMode, LrdViewTabMode tabMode, bool bScrollToStartAsset)
        {
            // 前回の値と比較して切り替えていなければ変更しない
            if (uPage != null &&
                (LrdViewMode)GD[LrdGlobalConst.CurrentView] == viewMode &&
                (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode] == tabMode
                )
            {
                // Same modes and an existing page: only the notification and pane state are
                // refreshed. The page, its handlers and the preview stay as they are.
                MWVM.NotifyViewTabModeChanged();
                LrdMainWindow_PreviewButton.ApplyPaneState(this, false);
                return;
            }

            // モード切替時、範囲選択モードはOFFにする（2/3拠点で不可のため）
            SetSelectionMode(false);

            // Read before the new modes are stored, so it holds the tab being left; it is unknown
            // on the first switch, when nothing is stored.
            LrdViewTabMode previousMode = GD[LrdGlobalConst.CurrentTabMode] == null
                                            ? LrdViewTabMode.unknown
                                            : (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode];

            bool switchingFromJobMonitor = MainWindow_VM.IsJobMonitorTabMode(previousMode);
            bool switchingToJobMonitor = MainWindow_VM.IsJobMonitorTabMode(tabMode);

            // Pane widths are saved only when moving into the job monitor from another tab, so
            // moving between job-monitor modes does not overwrite them.
            if (!switchingFromJobMonitor && switchingToJobMonitor)
            {
                LrdMainWindow_PreviewButton.SaveCurrentPaneWidths(this, false,false);
            }

            //モードを切り替える
            LrdViewMode currentMode = (LrdViewMode)GD[LrdGlobalConst.CurrentView];
            // currentMode, captured just above, keeps the view being left; the Media branches
            // compare it with the requested view to decide whether the web page must navigate.
            GD[LrdGlobalConst.CurrentView] = viewMode;
            GD[LrdGlobalConst.CurrentTabMode] = tabMode;
            // Leaving the editor tab ends the editing of its storyboard.
            if (previousMode == LrdViewTabMode.Editor && tabMode != LrdViewTabMode.Editor) CloseStoryboard();
            // プレビュータブ切り替わり時最初から表示を設定
            GD[LrdGlobalConst.ScrollToStartAssetID] = bScrollToStartAsset;
            // Sent only after the view mode, tab mode and scroll flag have all been stored.
            MWVM.NotifyViewTabModeChanged();

            LrdMainWindow_PreviewButton.ApplyPaneState(this, false);

            // ビューモード変更コンボボックス切り替え
            bViewModeCheck = true;
            // bViewModeCheck is true only while the combo index is set from code here. The index
            // follows the view mode's integer value.
            try { ViewmodeChangeCombo.SelectedIndex = (int)viewMode; }
            catch (InvalidCastException) { ViewmodeChangeCombo.SelectedIndex = 0; }
            bViewModeCheck = false;

            //ビューの切り替えが行われたらプレビュー画像を消す
            ClearPreview();
            // 選択しているものをクリア
            selectAssetItem sai = new selectAssetItem();
            // An empty selectAssetItem in a one-element array is sent as the SetPropertyID
            // notification, so recipients show no selected asset.
            selectAssetItem[] xx = { sai };
            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetPropertyID.ToString(), xx);

            MWVM.ClearDisplayImportedItem();

            // Only native asset pages (of the asset and editor tabs) carry handlers from this
            // window. Web pages are kept and reused, so they are not unhooked here.
            if (previousMode == LrdViewTabMode.asset || previousMode == LrdViewTabMode.Editor)
            {
                // The outgoing page is still the one on screen, because the new page is shown only
                // at the end of this method.
                var oldPage = pageViewMode.CurrentPage;

                // カレントページの取得
                if (oldPage is not null)
                {
                    // Each case removes exactly the handlers that the matching construction branch
                    // below adds, so a page that is replaced no longer calls into this window. Any
                    // other page type is left as it is.
                    switch (oldPage.GetType().Name)
                    {
                        // サムネール
                        case nameof(LrdThumbnailView):
                            if (oldPage is LrdThumbnailView oldThumb)
                            {
                                oldThumb.ThumbnailClicked -= this.ClickedThumbnailProp;
                                oldThumb.DoubleClick -= this.DoubleClickedImage;
                                oldThumb.KeyDownShowThumnail -= this.SetPreviewImage;
                                oldThumb.ListBox_DropItems_file -= this.DropItemFromOutSide;
                                oldThumb.LoadedThumbNailWindow -= this.ViewLoaded_QueryData;
                                oldThumb.ProcessingKeyEvent -= this.ProcessingKeyEvent;

                            }
                            break;




                        // サムネール詳細
                        case nameof(LrdThumbnailDetailView):
                            if (oldPage is LrdThumbnailDetailView oldDetail)
                            {
                                oldDetail.ThumbnailClicked -= this.ClickedThumbnailProp;
                                oldDetail.DoubleClick -= DoubleClickedListView;
                                oldDetail.LoadedThumbNailWindow -= this.ViewLoaded_QueryData;
                                oldDetail.KeyDownShowThumnail -= this.SetPreviewImage;
                                oldDetail.PreviewMouseLeftDown -= this.ListBoxItem_PreviewMouseLeftButtonDown;
                                oldDetail.PreviewMouseMoveD -= this.ListBoxItem_PreviewMouseMove;
                                oldDetail.PreviewMouseLeftUp -= this.ListBoxItem_PreviewMouseLeftUpSub;
                                oldDetail.DetailQueryContinueDrag -= this.ListBoxItem_QueryContinueDrag;
                                oldDetail.OrderChange -= MWVM.CheckOrderParameter;
                                oldDetail.ListBox_DropItems_file -= this.DropItemFromOutSide;
                                oldDetail.DVVM.GetOrderSetting -= this.GetCurrentOrder;
                                oldDetail.ProcessingKeyEvent -= this.ProcessingKeyEvent;
                                // The detail page's column header templates are also cleared when
                                // it is left.
                                foreach (var x in oldDetail.DetailGridView.Columns)
                                {
                                    x.HeaderTemplate = null;
                                }
                            }
                            break;

                        // タイムライン（日付）
                        case nameof(LrdTimelineView):
                            if (oldPage is LrdTimelineView oldTimeline)
                            {
                                oldTimeline.ThumbnailClicked -= this.ClickedThumbnailProp;
                                oldTimeline.DoubleClick -= this.DoubleClickedImage;
                                oldTimeline.KeyDownShowThumnail -= this.SetPreviewImage;
                                oldTimeline.ListBox_DropItems_file -= this.DropItemFromOutSide;
                                oldTimeline.LoadedThumbNailWindow -= this.ViewLoaded_QueryData;
                                oldTimeline.ProcessingKeyEvent -= this.ProcessingKeyEvent;
                            }
                            break;
                        default:
                            break;

                    }
                }
            }

            // タブモード、プレビューモードを見て、表示領域を切り替える。
            // The editor tab (a storyboard open for editing) shows the native pages as the asset
            // tab does.
            if (tabMode == LrdViewTabMode.asset || tabMode == LrdViewTabMode.Media || tabMode == LrdViewTabMode.Editor)
            {
                // Messageクライアントオブジェクトの取得
                LrdMessgeService lms = new LrdMessgeService(false);

                // viewMode chooses the page type and tabMode chooses native or web within each
                // case. For EventDay only the asset tab builds a page; in any other tab, uPage
                // keeps its current value.
                switch (viewMode)
                {
                    // 詳細ビューに切り替えられた場合
                    case LrdViewMode.modeThumbnailDetail:
                        if (tabMode == LrdViewTabMode.asset || tabMode == LrdViewTabMode.Editor)
                        {
                            // Native pages use MWVM.Order, and web pages use MWVM.Asset_Order. In
                            // both cases the order goes through CheckOrderParameter, and the
                            // result is passed to it again with false.
                            MWVM.CheckOrderParameter(MWVM.CheckOrderParameter(MWVM.Order), false);

                            LrdThumbnailDetailView Page = new();

                            // The new detail page's view model is given to MWVM as IThumbView
                            // before any handler is wired.
                            MWVM.IThumbView = Page.DVVM;

                            //----------------------------------------
                            // イベントハンドラの登録
                            //----------------------------------------
                            Page.ThumbnailClicked += this.ClickedThumbnailProp;
                            Page.DoubleClick += this.DoubleClickedListView;
                            Page.LoadedThumbNailWindow += this.ViewLoaded_QueryData;
                            Page.KeyDownShowThumnail += this.SetPreviewImage;
                            Page.PreviewMouseLeftDown += this.ListBoxItem_PreviewMouseLeftButtonDown;
                            Page.PreviewMouseMoveD += this.ListBoxItem_PreviewMouseMove;
                            Page.PreviewMouseLeftUp += this.ListBoxItem_PreviewMouseLeftUpSub;
                            Page.DetailQueryContinueDrag += this.ListBoxItem_QueryContinueDrag;
                            // OrderChange is assigned, not added, so it holds only this delegate
                            // on the new page.
                            Page.OrderChange = MWVM.CheckOrderParameter;
                            Page.ListBox_DropItems_file += this.DropItemFromOutSide;
                            Page.DVVM.GetOrderSetting += this.GetCurrentOrder;
                            Page.ProcessingKeyEvent += this.ProcessingKeyEvent;

                            //----------------------------------------
                            // バインディングするViewModelの切り替え
                            //----------------------------------------
                            Page.ContorlPage.DataContext = MWVM;
                            // These two DataContexts are set in code to MWVM.
                            Page.NumberOfString0.DataContext = MWVM;

                            uPage = Page;
                            // The new page's photo list becomes GD.PL; every branch of
                            // DisposePhotoList stores it.
                            DisposePhotoList(Page.ImageLists);
                        }
                        else if (tabMode == LrdViewTabMode.Media)
                        {
                            // BaseHost is refreshed before the URLs below are built from it.
                            MWVM.updateBaseHost();
                            MWVM.CheckOrderParameter(MWVM.CheckOrderParameter(MWVM.Asset_Order), false);

                            // The current tab-mode value is sent to the web page after navigation
                            // as the SetLansadexMode argument.
                            var detailModeStr = GD[LrdGlobalConst.CurrentTabMode]?.ToString();
                            // Both values stay null when no web page exists yet. Otherwise the
                            // current fragment is searched for "main/detail".
                            var sourceString = webPage?.getSourceFragment();
                            var matchIndex = sourceString?.IndexOf("main/detail");

                            // The Media tab keeps a single web page for both the detail and
                            // thumbnail views. It is created on first use with an initial URL that
                            // selects the detail view.
                            if (webPage is null)
                            {
                                webPage = new LrdThumbnailWebView();
                                webPage.vm.mode = LrdViewTabMode.Media;
                                webPage.vm.NaviUri.Value = new Uri($"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&removeProp=true&thumbnailView=detail");
                            }
                            else if (!(
                                    currentMode == LrdViewMode.modeThumbnailDetail &&
                                    matchIndex.HasValue && matchIndex.GetValueOrDefault() != -1)
                                    )
                            {
                                // Navigation happens unless the previous view was already detail
                                // and the fragment contains "main/detail". The query from "?"
                                // onward is kept. For example, "/main/thumb?x=1" yields "?x=1" and
                                // navigates to ".../assetbrowser/#/main/detail?x=1".
                                var paramStartIndex = sourceString?.IndexOf("?") ?? -1;
                                if(paramStartIndex >= 0)
                                {
                                    var paramStr = sourceString[paramStartIndex..];
                                    // If the fragment has no "?", there is no navigation, but the
                                    // page is still shown and the message is still sent.
                                    webPage.navitation($"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/main/detail{paramStr}");
                                }
                            }

                            uPage = webPage;
                            // The stored tab mode was set to tabMode earlier in this method, so
                            // the message carries that value's text.
                            lms.sendMessageService("SetLansadexMode", $"{detailModeStr}");
                        }

                        break;


                    // サムネールビューに切り替えられた場合
                    case LrdViewMode.modeThumbnail:
                        if (tabMode == LrdViewTabMode.asset || tabMode == LrdViewTabMode.Editor)
                        {
                            MWVM.CheckOrderParameter(MWVM.CheckOrderParameter(MWVM.Order), false);

                            LrdThumbnailView Page = new LrdThumbnailView();
                            Page.ThumbnailClicked += this.ClickedThumbnailProp;
                            Page.DoubleClick += this.DoubleClickedImage;
                            Page.KeyDownShowThumnail += this.SetPreviewImage;
                            Page.ListBox_DropItems_file += this.DropItemFromOutSide;
                            Page.LoadedThumbNailWindow += this.ViewLoaded_QueryData;
                            Page.ProcessingKeyEvent += this.ProcessingKeyEvent;
                            // The "ContorlPage" grid lives inside the list box template and exists
                            // only once the template is applied. The lookup therefore waits for
                            // Loaded and does nothing if the grid is not found.
                            Page.Loaded += (sender, e) =>
                            {
                                Grid cp = Page.ThumbnailListbox.Template.FindName("ContorlPage", Page.ThumbnailListbox) as Grid;
                                if (cp != null)
                                    cp.DataContext = MWVM;
                            };
                            uPage = Page;
                            // Unlike the detail page, the thumbnail page hands over its photo list
                            // through GetPhotoList.
                            DisposePhotoList(Page.GetPhotoList());
                        }
                        else if (tabMode == LrdViewTabMode.Media)
                        {
                            MWVM.updateBaseHost();
                            MWVM.CheckOrderParameter(MWVM.CheckOrderParameter(MWVM.Asset_Order), false);

                            // The raw stored value is put into the message; interpolation gives
                            // the same text as ToString, and an empty string for null.
                            var thumbModeStr = GD[LrdGlobalConst.CurrentTabMode];

                            var sourceString = webPage?.getSourceFragment();
                            // The same rule as the detail branch, checked against "main/thumb" and
                            // the thumbnail view.
                            var matchIndex = sourceString?.IndexOf("main/thumb");


                            if (webPage is null)
                            {
                                webPage = new LrdThumbnailWebView();
                                webPage.vm.mode = LrdViewTabMode.Media;
                                // The first Media visit from the thumbnail view starts the shared
                                // web page with the thumbnail URL instead.
                                webPage.vm.NaviUri.Value = new Uri($"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&removeProp=true&thumbnailView=thumb");
                            }
                            else if (!(
                                    currentMode == LrdViewMode.modeThumbnail &&
                                    matchIndex.HasValue && matchIndex.GetValueOrDefault() != -1)
                                    )
                            {
                                // As in the detail branch, a fragment without "?" skips the
                                // navigation; the page is still shown and the message sent.
                                var paramStartIndex = sourceString?.IndexOf("?") ?? -1;
                                if (paramStartIndex >= 0)
                                {
                                    var paramStr = sourceString[paramStartIndex..];
                                    webPage.navitation($"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/main/thumb{paramStr}");
                                }
                            }

                            uPage = webPage;
                            lms.sendMessageService("SetLansadexMode", $"{thumbModeStr}");
                        }

                        break;

                    // 日付（カレンダーで選んだ日）のタイムラインに切り替えられた場合
                    case LrdViewMode.EventDay:
                        // The timeline is built only in the asset tab. The editor tab, which
                        // shares the native pages elsewhere, gets no page here.
                        if (tabMode == LrdViewTabMode.asset)
                        {
                            MWVM.CheckOrderParameter(MWVM.CheckOrderParameter(MWVM.Order), false);

                            // The page is built with the day stored by the date overload.
                            LrdTimelineView Page = new LrdTimelineView(eventDay);
                            Page.ThumbnailClicked += this.ClickedThumbnailProp;
                            Page.DoubleClick += this.DoubleClickedImage;
                            Page.KeyDownShowThumnail += this.SetPreviewImage;
                            Page.ListBox_DropItems_file += this.DropItemFromOutSide;
                            Page.LoadedThumbNailWindow += this.ViewLoaded_QueryData;
                            Page.ProcessingKeyEvent += this.ProcessingKeyEvent;
                            uPage = Page;
                            DisposePhotoList(Page.GetPhotoList());
                        }

                        break;
                }
            }
            else if (tabMode == LrdViewTabMode.jobmonitor)
            {
                // The job monitor page is created once with its own URL and reused on later
                // visits, so it keeps its state across tab switches.
                if (jobPage is null)
                {
                    jobPage = new LrdThumbnailWebView();
                    uPage = jobPage;
                    jobPage.vm.mode = LrdViewTabMode.jobmonitor;
                    jobPage.vm.NaviUri.Value = new Uri($"{MWVM.BaseHost}{MWVM.BaseUrl}GVJobMonitorWeb/#/?{MWVM.queryParamsBase}");
                }
                else
                {
                    uPage = jobPage;
                }
            }

            // プレビュースライダー用nameScope
            INameScope? ns = NameScope.GetNameScope(uPage);
            // A page without a name scope returns here before ShowPage, so pageViewMode keeps
            // showing the previous page.
            if (ns == null) return;
            // RegisterName throws if the name is already registered, so the check lets a reused
            // web page be shown again. Once registered, name lookups in the page resolve the
            // window's zoomSlider.
            if (ns.FindName("zoomSlider") == null) ns.RegisterName("zoomSlider", zoomSlider);
            zoomSliderPanel.Visibility = Visibility.Visible;

            // 指定されたページの更新
            pageViewMode.ShowPage(uPage);
          
          
        }

        /// <summary>
        /// Every branch stores pl, so the result is always that GD.PL points to the newly built
        /// page's list.
        /// </summary>
        private void DisposePhotoList(PhotoList pl)
        {
            if (GD.PL == null)
            {
                GD.PL = pl;
            }
            else if (GD.PL.Count >= 0)
            {
                GD.PL = pl;
            }
            else
            {
                GD.PL = pl;
            }
        }

        internal DateTime GetDateTimeFromNumber(ulong i)
        {
            // The current database is used when it is valid; otherwise GD.DB is used.
            ILrdContentDB? db = CurrentDataBase.IsValidDB ? CurrentDataBase.GetCurrentDB().get : GD.DB;
            // Stays at its default value, DateTime.MinValue, when no asset matches the number.
            DateTime dt = new DateTime();

            // The asset id, the asset and its shoot time are all disposed when the using blocks
            // end.
            using (LrdAssetID aID = new LrdAssetID(i))
            using (ILrdAsset asset = db.GetAsset(aID))
            {
                if (asset != null)
                {
                    using (ILrdAssetTime time = asset.GetShootDate())
                    {
                        // Only the year, month and day are used, so the result is midnight of the
                        // shoot day.
                        dt = new DateTime(time.GetYear(), time.GetMonth(), time.GetDay());
                    }
                }
            }
            return dt;
        }

        #region ビューイベント
        /// <summary>
        /// 画面が読み込まれた時（画面が読みこまれた時は再クエリをかけないとデータが表示されない）
        /// </summary>
        private void ViewLoaded_QueryData()
        {
            // An ILrdCoreException thrown by the query is swallowed, so the page keeps whatever it
            // showed before.
            try
            {
                // Recently-posted with the refresh flag set refreshes with false, duplicates use
                // their own query, the video edit side bar lists the open storyboard's clips, and
                // everything else refreshes with true.
                if (GD[LrdGlobalConst.CBD_RefreFolder_FlagID] != null && CurrentSideBarItem == LrdCurrentSideBar.ImportLog)
                    MWVM.up.UpdateThumbnailViewFromChange(MWVM.AssetCriteria, false);
                else if (CurrentSideBarItem == LrdCurrentSideBar.VideoEdit)
                    ShowStoryboardClips();
                else if (CurrentSideBarItem == LrdCurrentSideBar.Duplicate)
                    MWVM.up.UpdatethumbanilDup(MWVM.AssetCriteria);
                else
                    MWVM.up.UpdateThumbnailViewFromChange(MWVM.AssetCriteria, true);
            }
            catch (ILrdCoreException)
            {
                // EHで例外がでます
                return;
            }
        }
        #endregion

        #region ドロップ処理（ファイルから）
        /// <summary>
        /// Files dropped from outside are not registered here. They are wrapped in a register
        /// operation and queued.
        /// </summary>
        private void DropItemFromOutSide(object sender, DragEventArgs e)
        {
            try
            {
                // Drops that carry no file list are ignored.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // GetData is called with autoConvert true, so convertible formats are accepted
                    // as a file list.
                    string[] dropFile = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                    var dic = new Dictionary<LrdCopyParamType, object>();
                    dic.Add(LrdCopyParamType.Files, dropFile);
                    LrddbRegisterFile lrddbRegisterFile = new LrddbRegisterFile(Days.Properties.Resources.RES_v03_strRegister, dic, null);
                    // Progress start, library update and progress end are reported through these
                    // handlers while the queued operation runs.
                    lrddbRegisterFile.UIBegin += new UIBeginHandler(ProgressbarStart);
                    lrddbRegisterFile.UIUpdate += new UIUpdateHandler(UpdateLibrary);
                    lrddbRegisterFile.UIEnd += new UIEndHander(ProgressbarEnd);
                    // If the register queue is missing, the operation is silently dropped. Any
                    // exception in this method is also swallowed.
                    tMange[LrdGlobalConst.RegisterQueue]?.addOperation(lrddbRegisterFile);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// 表示向きの切り替え
        /// </summary>
        /// <param name="bVertical">縦ならTrue、横ならFalseを指定する</param>
        private void SetDisplayOrientation(bool bVertical)
        {
            // Stored so that ThumbPain_SizeChange can tell which layout is active.
            bVerticalType = bVertical;
            // In vertical layout the preview is rotated by -90 degrees; in horizontal layout it is
            // not rotated.
            MWVM.RoationPreview.Value = bVertical ? -90 : 0;
            // The height limit is 470 for vertical layout and 540 for horizontal, stored as float.
            GD[LrdGlobalConst.CBD_PREVIEW_NOT_DISPLAY_VERTICAL_LIMIT_HEIGHT] = bVertical ? (float)470 : (float)540;
        }

        /// <summary>
        /// スレートPCのクラム型切り替え
        /// </summary>
        /// <param name="bClamshell">クラム型ならTrue、通常モードならFalse</param>
        internal void SetSlateClamshellType(bool bClamshell)
        {
            MWVM.SetSlateClamshellType(bClamshell);
            // Input gesture text is shown only outside clamshell mode, hence the negated flag.
            UpdateInputGestureText(!bClamshell);
        }

        private void ThumbPain_SizeChange(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Nothing is adjusted until the slide-show area size has been stored.
                if (GD[LrdGlobalConst.CBD_SLIDE_SHOW_FIRST_AREA_SIZE] == null)
                    return;
                double compensation = 0;
                // In vertical layout, column 2 keeps its current MaxWidth.
                if (bVerticalType)
                {
                    // プレビュー領域が縦の時は何もしない
                }
                else
                {
                    // プレビュー領域が横の時はサムネール領域とプレビュー領域のサイズの和で決まる
                    compensation = ABrowser.ColumnDefinitions[0].ActualWidth + ABrowser.ColumnDefinitions[1].ActualWidth - ABrowser.ColumnDefinitions[1].MinWidth;
                    // Column 2 may grow to take everything but column 1's minimum. For example,
                    // widths 600 and 300 with a minimum of 100 give a MaxWidth of 800. Any
                    // exception, such as missing columns, is swallowed.
                    ABrowser.ColumnDefinitions[2].MaxWidth = compensation;
                }
            }
            catch
            {
            }
        }

        private void PreviewFrame_SizeChange(object sender, SizeChangedEventArgs e)
        {
            // A preview resize saves the current pane widths with the same arguments used by the
            // property pane.
            LrdMainWindow_PreviewButton.SaveCurrentPaneWidths(this, false,false);
        }

        private void PropertyPane_SizeChange(object sender, SizeChangedEventArgs e)
        {
            // A property pane resize also saves the widths, so the stored widths follow any resize
            // of either pane.
            LrdMainWindow_PreviewButton.SaveCurrentPaneWidths(this, false,false);
        }


    }
}
