/*
 * Rebuilds the asset thumbnail board off the UI thread and keeps the hit count, the page bar and
 * the side-bar counts in step with the content DB. Each update entry point resets paging as needed
 * and calls UpdateThumbnailViewSub. That method packs the criteria, the current DB and the
 * duplicate flag into a tuple and queues ShowThumbnail_System on a scheduler that every instance
 * shares. The task copies the criteria into CurrentViewCriteria, fetches asset IDs through
 * MakeAssetView and ThumbnailViewGetAsset, and hands them to the image list. Each queued task
 * waits in tasks, with its CancellationTokenSource stored in tokenSourceQueue under the task's Id,
 * and the two cancel methods use both to stop runs. LrdCreateCriteriaClass builds each side-bar
 * view's criteria by ANDing a folder criterion with the tag-search and condition-search criteria.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;


using Days.Tools;


using Days.LrdConstant;
using Days.LrdUtility;
using JalveRio;

using Days.LrdImageItem;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Reflection;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    // アセットのサムネイル画面構築関係動作
    public class ThumbanilViewUpdateClass : IDisposable
    {
        /// <summary>
        /// The window's view model; paging state, counts and the closing flag are read and written
        /// on it both from the UI thread and from update tasks (ThumbnailViewGetAsset writes
        /// TotalCount and CurrentPage).
        /// </summary>
        MainWindow_VM MWVM = null!;

        /// <summary>
        /// Hands out UpDateViewEvent so callers can wait until an update has fetched its assets;
        /// after Dispose this returns null.
        /// </summary>
        internal ManualResetEventSlim GetUpdateEventFlag()
        {
            return UpDateViewEvent;
        }

        /// <summary>
        /// Process-wide data store, indexed by LrdGlobalConst keys, that also supplies the global
        /// DB (GD.DB) and the image list (GD.PL).
        /// </summary>
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

        /// <summary>
        /// Criteria helper; here only its CheckIncludingWantedItem is used, by the page walk in
        /// ThumbnailViewGetAsset.
        /// </summary>
        internal Days.ClientApplication.LrdCreateCriteriaClass cc = new Days.ClientApplication.LrdCreateCriteriaClass();

        // サムネイル盤面更新中かどうかのフラグ。初期値はサムネ盤面非更新中
        internal ManualResetEventSlim UpDateViewEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Maps a queued update task's Id to the token source that cancels it;
        /// UpdateThumbnailViewSub adds entries, and the cancel methods remove, cancel and dispose
        /// them.
        /// </summary>
        internal ConcurrentDictionary<int, CancellationTokenSource> tokenSourceQueue = new ConcurrentDictionary<int, CancellationTokenSource>();

        /// <summary>
        /// Runs one job at a time, so the waits queued by UpdateViewCancel never overlap; it is
        /// static and therefore shared by every instance.
        /// </summary>
        static LimitedConcurrencyLevelTaskScheduler cancelShe = new LimitedConcurrencyLevelTaskScheduler(1);
        /// <summary>
        /// Scheduler for board update tasks, static and shared by every instance; UpdateViewCancel
        /// asks it to drop a task that has not started yet.
        /// </summary>
        internal static RemoveReentryTaskScheduler bts1 = new RemoveReentryTaskScheduler();
        /// <summary>
        /// Update tasks in the order they were queued; the cancel methods dequeue from the front,
        /// so the oldest run is handled first.
        /// </summary>
        internal ConcurrentQueue<Task> tasks = new ConcurrentQueue<Task>();

        /// <summary>
        /// Factory for the cancel-and-wait jobs, bound to the single-threaded cancelShe scheduler.
        /// </summary>
        internal TaskFactory tcancelTF = new TaskFactory(cancelShe);
        /// <summary>
        /// Factory for update tasks on bts1; Dispose sets it to null, after which
        /// UpdateThumbnailViewSub queues nothing.
        /// </summary>
        TaskFactory tf1 = new TaskFactory(bts1);
        /// <summary>
        /// Holds the criteria of the board being shown; CurrentViewCriteria and the get/release
        /// pair below forward to it.
        /// </summary>
        internal LrdCriteriaClass currnt_criteria = new LrdCriteriaClass();

        /// <summary>
        /// Read by ShowThumbnail_System to clear the check state instead of restoring it, and to
        /// send true in its end notice; that method resets it to false in its finally block, so it
        /// affects one run.
        /// </summary>
        internal bool bRecycleChangeView = false;
        
        public ThumbanilViewUpdateClass(MainWindow_VM vm)
        {
            MWVM = vm;
        }

        /// <summary>
        /// Shared reference to the shown criteria; ShowThumbnail_System disposes the old reference
        /// before storing a copy of each new criteria, and Dispose clears it.
        /// </summary>
        internal shared_ref<ILrdAssetCriteria> CurrentViewCriteria
        {
            get
            {
                return currnt_criteria.CurrentViewCriteria;
            }

            set
            {
                currnt_criteria.CurrentViewCriteria = value;
            }
        }

        // CurrentViewCriteriaをロックして取得
        internal ILrdAssetCriteria getCurrentCriteria()
        {
            // Pair each call with releaseCurrentCriteria; the lock itself is kept by
            // currnt_criteria.
            return currnt_criteria.getCurrentCriteria();
        }


        // CurrentViewCriteriaをアンロック
        internal void releaseCurrentCriteria()
        {
            currnt_criteria.releaseCurrentCriteria();
        }

        // 第一階層対象ページ更新
        internal void UpdateThumbnailViewForPageUpdate(uint? page = null)
        {
            // Unlike the other entry points, this leaves MWVM.CurrentPage as it is, so the page
            // walk in ThumbnailViewGetAsset starts from the page already set.
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();

            UpdateThumbnailViewSub(MWVM.AssetCriteria, flag);
        }

        // 新規タグ追加した時にこちらが実行される
        internal void UpdateThumbnailViewAddSearch()
        {

            // Restart on the first page: CurrentPage is zero-based (it is multiplied by the page
            // size to get the fetch offset), while pagenum starts at 1.
            MWVM.CurrentPage = 0;
            MWVM.pagenum = 1;
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            UpdateThumbnailViewSub(MWVM.AssetCriteria, flag);
        }

        internal void UpdateThumbnailView(ILrdAssetCriteria aCriteria)
        {

            MWVM.CurrentPage = 0;
            MWVM.pagenum = 1;
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            UpdateThumbnailViewSub(aCriteria, flag);
        }

        internal void UpdateThumbnailView(ILrdAssetCriteria aCriteria, bool bPassNonParam)
        {
            MWVM.CurrentPage = 0;
            MWVM.pagenum = 1;
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            flag.bPassNonParam = bPassNonParam;
            UpdateThumbnailViewSub(aCriteria, flag);
        }

        internal void UpdateThumbnailViewFromChange(ILrdAssetCriteria aCriteria, bool bUseAsset)
        {
            MWVM.CurrentPage = 0;
            MWVM.pagenum = 1;
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            flag.bUseAsset = bUseAsset;
            UpdateThumbnailViewSub(aCriteria, flag);
        }

        internal void UpdatethumbanilDup(ILrdAssetCriteria aCriteria)
        {
            MWVM.CurrentPage = 0;
            MWVM.pagenum = 1;
            UpdateThumbanilViewFlag flag = new UpdateThumbanilViewFlag();
            // bExistCheck travels as the tuple's third item; with it set, ShowThumbnail_System
            // clears the check state rather than restoring it.
            flag.bExistCheck = true;
            UpdateThumbnailViewSub(aCriteria, flag);
        }
        
        /// <summary>
        /// Counts the matching assets, publishes the count, then fetches either the whole result
        /// (when it fits on one page) or one page of IDs, paging forward to find the start asset;
        /// returns null when cancelled.
        /// </summary>
        private ILrdAssetIDTimeVector? ThumbnailViewGetAsset(ILrdAssetCriteria cri, bool btrash, bool bImportLog, CancellationToken ct, ILrdContentDB db)
        {
            ILrdAssetIDTimeVector? avec = null;

            // Import logs list assets in any state; otherwise the trash shows removed assets and
            // every other view shows normal ones, and bImportLog wins over btrash.
            ILrdContentDB.AssetStateFilter filter = ILrdContentDB.AssetStateFilter.All;
            if (!bImportLog) filter = btrash ? ILrdContentDB.AssetStateFilter.Removed : ILrdContentDB.AssetStateFilter.Normal;

            LrdAssetOrderSettingAdditional additional = new LrdAssetOrderSettingAdditional();
            // The count and hit text are published before the cancel check, so a cancelled run
            // still leaves the new count on screen.
            MWVM.TotalCount = db.GetCountOfAsset(cri, filter);
            MWVM.HitCountText = MWVM.TotalCount.ToString(System.Globalization.CultureInfo.CurrentCulture);

            if (ct.IsCancellationRequested) return null;
            // Example: 250 hits at 100 per page give maxPage 3, that is pages 0, 1 and 2.
            double maxPage = Math.Ceiling((double)MWVM.TotalCount / (double)MWVM.AssetCountOf1Page);
            if (MWVM.TotalCount > MWVM.AssetCountOf1Page)
            {
                // Walks forward from the current page until a page holds the wanted item.
                // CurrentPage is left on that page, or back on the starting page if no page matched.
                uint startPage = MWVM.CurrentPage;
                // Makes at most maxPage fetches; when there is no start asset to find,
                // CheckIncludingWantedItem is true for the first page, so only the current page is
                // read.
                for (int i = 0; i < maxPage; i++)
                {
                    avec = db.GetAssetIDTimes(MWVM.AssetCountOf1Page * MWVM.CurrentPage, MWVM.AssetCountOf1Page, cri, filter, additional.IntToLrdAssetOrderSetting(MWVM.Order));
                    if (cc.CheckIncludingWantedItem(avec) == true)
                    {
                        break;
                    }
                    MWVM.CurrentPage++;
                }
                // Trace from page 0 with 250 hits at 100 per page: no match leaves CurrentPage at
                // 3, 3 - 0 >= 3, so it returns to 0 and refetches that page; a match on page 2
                // gives 2 - 0 < 3 and keeps page 2.
                if (MWVM.CurrentPage - startPage >= maxPage)
                {
                    MWVM.CurrentPage = startPage;
                    avec = db.GetAssetIDTimes(MWVM.AssetCountOf1Page * MWVM.CurrentPage, MWVM.AssetCountOf1Page, cri, filter, additional.IntToLrdAssetOrderSetting(MWVM.Order));
                }
            }
            else
            {
                // A small result is fetched whole, with no offset, so CurrentPage plays no part
                // here.
                avec = db.GetAssetIDTimes(cri, filter, additional.IntToLrdAssetOrderSetting(MWVM.Order));
            }

            if (ct.IsCancellationRequested) return null;
            // The page bar is redrawn after the fetch, so it shows whatever page the walk settled
            // on.
            MWVM.UpdatePageNumber(MWVM.TotalCount, true);

            return avec;
        }

        /// <summary>
        /// Recounts from the content DB what flag (LrdUpdateCount bits) names: the view shown when
        /// its side-bar item is among them, and the entries of the side bar's album lists. Runs on
        /// the UI thread; a call from another thread is queued there.
        /// </summary>
        internal void SetNumberOfAsset(uint flag)
        {
            // Nothing is recounted without an application dispatcher or while the window is
            // closing.
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || MWVM.bClosing) return;
            if (!dispatcher.CheckAccess())
            {
                // Queued rather than invoked synchronously, so the calling thread does not block
                // on the UI.
                dispatcher.BeginInvoke(new Action<uint>(SetNumberOfAsset), flag);
                return;
            }

            // Prefers the current DB and falls back to the global one.
            ILrdContentDB? db = CurrentDataBase.GetCurrentDB()?.get ?? GD.DB;
            if (db == null) return;
            // The uint is a set of LrdUpdateCount bits; each check below ANDs it with one bit.
            LrdUpdateCount update = (LrdUpdateCount)flag;
            // A core failure stops the recount, and counts already set stay. Example: with the
            // favourite view shown, a flag holding UpdateFavorite recounts the view, while one
            // holding only UpdateAlbum skips it and goes straight to the album entries.
            try
            {
                if (GD[LrdGlobalConst.CurrentSideBarItem] is LrdCurrentSideBar side && (update & SideBarCountFlag(side)) != 0)
                    SetNumberOfCurrentView(db, side);

                using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
                {
                    foreach (var item in SideBarListItems(update))
                    {
                        // Album entries count the album's normal assets and smart albums count the
                        // normal assets their saved criteria match; entries with other tag types
                        // are left unchanged.
                        if (item.Tag.Value is LrdAlbumID album)
                        {
                            using (ILrdAssetCriteria cri = creator.AlbumID(album))
                                item.SetCount(db.GetCountOfAsset(cri, ILrdContentDB.AssetStateFilter.Normal));
                        }
                        else if (item.Tag.Value is LrdSmartCatalogID smart)
                        {
                            using (ILrdAssetSmartCatalog catalog = db.GetSmartCatalog(smart))
                            using (ILrdAssetCriteria cri = catalog.GetAssetCriteria())
                                item.SetCount(db.GetCountOfAsset(cri, ILrdContentDB.AssetStateFilter.Normal));
                        }
                    }
                }
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>
        /// Recounts the clips of one storyboard and shows the count in the storyboard search's row
        /// and in the side bar's storyboard entry for it.
        /// </summary>
        internal void SetNubmerOfClipsFromStoryboardID(ulong id)
        {
            // Without a media controller there is nothing to count.
            if (!(GD[LrdGlobalConst.MediaController] is IGarsavelMediaController mc)) return;
            try
            {
                uint count;
                // The storyboard ID wrapper is disposed as soon as the count is read.
                using (GarsavelStoryboardID sid = new GarsavelStoryboardID(id))
                    count = mc.GetStoryboardNumberOfClips(sid);

                MWVM.stroyboardsearch?.UpdateStoryboardNumberOf(count, id);
                // Only storyboard entries are listed, and among them only the one with this id
                // gets the count.
                foreach (var item in SideBarListItems(LrdUpdateCount.UpdateStoryboard))
                {
                    if (item.Tag.Value is GarsavelStoryboardID story && story.id == id) item.SetCount(count);
                }
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>
        /// The count bit of a side-bar item (0 for those without a count).
        /// </summary>
        private static LrdUpdateCount SideBarCountFlag(LrdCurrentSideBar side)
        {
            // A result of 0 ANDed with any flag stays 0, so SetNumberOfAsset never recounts such a
            // view.
            switch (side)
            {
                case LrdCurrentSideBar.All: return LrdUpdateCount.UpdateAllFiles;
                case LrdCurrentSideBar.Favorite: return LrdUpdateCount.UpdateFavorite;
                case LrdCurrentSideBar.Trash: return LrdUpdateCount.UpdateTrash;
                case LrdCurrentSideBar.Album: return LrdUpdateCount.UpdateAlbum;
                case LrdCurrentSideBar.Smart: return LrdUpdateCount.UpdateSmartAlbum;
                case LrdCurrentSideBar.ImportLog: return LrdUpdateCount.UpdateImportHistory;
                case LrdCurrentSideBar.Offline: return LrdUpdateCount.UpdateOffline;
                case LrdCurrentSideBar.Duplicate: return LrdUpdateCount.UpdateDuplicate;
                default: return 0;
            }
        }

        /// <summary>
        /// The result count and page bar of the view shown. The duplicate and offline lists are
        /// made of the assets a search found, not of a criteria: they count the listed assets still
        /// in the library (the offline list those still offline), and their side-bar entry shows it.
        /// </summary>
        private void SetNumberOfCurrentView(ILrdContentDB db, LrdCurrentSideBar side)
        {
            uint count;
            if (side == LrdCurrentSideBar.Duplicate || side == LrdCurrentSideBar.Offline)
            {
                if (GD.PL == null) return;
                // Taken from the image list: entries that have an asset ID and, for the offline
                // list, only those flagged offline.
                LrdAssetID[] listed = GD.PL.getArray()
                                           .Where(p => p.Guid != null && (side != LrdCurrentSideBar.Offline || p.Offline))
                                           .Select(p => p.Guid).ToArray();
                using (ILrdAssetCriteriaCreator creator = db.GetAssetCriteriaCreator())
                using (ILrdAssetIDVector ids = new ILrdAssetIDVector(listed))
                using (ILrdAssetCriteria cri = creator.AssetIDs(ids))
                    count = db.GetCountOfAsset(cri, ILrdContentDB.AssetStateFilter.Normal);

                var main = MainWindow.GetMainWindow;
                // The side-bar entry for that list gets the same count; a missing window or entry
                // skips this.
                var entry = (side == LrdCurrentSideBar.Duplicate) ? main?.Sidebinding.duplicate : main?.Sidebinding.offline;
                entry?.vm?.SetCount(count);
            }
            else
            {
                // The filter the view's own load uses: removed assets in the trash, all in an import
                // log, else normal ones.
                using (ILrdAssetCriteria? cri = MWVM.AssetCriteria)
                    count = db.GetCountOfAsset(cri, side == LrdCurrentSideBar.Trash ? ILrdContentDB.AssetStateFilter.Removed
                                                  : side == LrdCurrentSideBar.ImportLog ? ILrdContentDB.AssetStateFilter.All
                                                  : ILrdContentDB.AssetStateFilter.Normal);
            }

            // Both branches end here to publish the count and redraw the page bar.
            MWVM.TotalCount = count;
            MWVM.HitCountText = count.ToString(System.Globalization.CultureInfo.CurrentCulture);
            MWVM.UpdatePageNumber(count, true);
        }

        /// <summary>
        /// The entries of the album lists in the side bar whose kind (album, smart album, import
        /// log, storyboard) is among kinds.
        /// </summary>
        private static IEnumerable<Days.JalveRio.LrdAlbumEditBoxVm> SideBarListItems(LrdUpdateCount kinds)
        {
            // With no main window there are no entries.
            var main = MainWindow.GetMainWindow;
            if (main == null) return Enumerable.Empty<Days.JalveRio.LrdAlbumEditBoxVm>();

            var expanders = new List<Days.JalveRio.LrdAlbumExpander>();
            // Collects every album expander under the side bar's album pane by walking the WPF
            // visual tree, which must be read on the elements' owning thread.
            VirtualTreeTools.FindVisualChild(main.AlbumPane, expanders);
            // Each expander's kind is tested in the order storyboard, smart, import, else album,
            // and its entries count when that kind's bit is in kinds; ToList runs the walk now
            // rather than when the caller enumerates.
            return expanders.Where(e => e.vm != null)
                            .Where(e => (kinds & (e.vm.IsStoryboardType ? LrdUpdateCount.UpdateStoryboard
                                                : e.vm.IstSmartType ? LrdUpdateCount.UpdateSmartAlbum
                                                : e.vm.IsImportType ? LrdUpdateCount.UpdateImportHistory
                                                : LrdUpdateCount.UpdateAlbum)) != 0)
                            .SelectMany(e => e.vm.idList)
                            .ToList();
        }

        /// <summary>
        /// Signature of the work run by an update task: the packed tuple plus the run's token.
        /// </summary>
        delegate void ShowThumbnailHandler(object args, CancellationToken ct);

        /// <summary>
        /// Notifications are sent under the enum member's name.
        /// </summary>
        void SendNotify(Days.LrdConstant.NotifyMessageEnum not, object? arg = null) => NotificationMessage.Instance.Send(not.ToString(), arg);

        /// <summary>
        /// Body of an update task; any argument other than the tuple from UpdateThumbnailViewSub
        /// (criteria, DB, duplicate flag), or a null DB, ends it quietly.
        /// </summary>
        private void ShowThumbnail_System(object? arg, CancellationToken ct)
        {
            try
            {
                if (!(arg is Tuple<ILrdAssetCriteria?, ILrdContentDB?, bool> myArgs)) return;
                if (myArgs.Item2 == null) return;
                // The old shared reference is disposed before it is replaced.
                if (CurrentViewCriteria != null) CurrentViewCriteria.Dispose();
                // A copy is stored, so the criteria passed in stays the caller's.
                if (myArgs.Item1 != null) CurrentViewCriteria = shared_ref<ILrdAssetCriteria>.make_shared(myArgs.Item1.CreateCopy());
                bool bNotifyFlag = true;
                // The trash lists removed assets, the import log all of its assets.
                var side = GD[LrdGlobalConst.CurrentSideBarItem] as LrdCurrentSideBar?;
                // Runs with bSystem true; the current side-bar item selects the trash or
                // import-log filtering.
                MakeAssetView(myArgs.Item1, ct, myArgs.Item2, true, bNotifyFlag, side == LrdCurrentSideBar.Trash, side == LrdCurrentSideBar.ImportLog);

                // Sent after the fetch and before UpDateViewEvent is set, with the run's token as
                // its argument.
                SendNotify(NotifyMessageEnum.Notify_SetSpecifiedAsset, ct);
                // Releases waiters on GetUpdateEventFlag; this happens before the check states
                // below are restored, so a waiter may run while that loop is still going.
                UpDateViewEvent.Set();

                // 重複ファイルでの表示かどうかの判定
                if (!myArgs.Item3 && !this.bRecycleChangeView)
                {
                    // チェック状態の維持
                    Days.LrdImageItem.ImageFile[] pitem = GD.PL.getArray();
                    // Copies each image's stored bCheckItem back into checkItem; stopping early on
                    // close or cancel also skips the end notice.
                    foreach (LrdImageItem.ImageFile? image in pitem)
                    {
                        image.checkItem = image.bCheckItem;
                        if (MWVM.bClosing || ct.IsCancellationRequested) return;

                    }
                }
                else
                {
                    // チェック状態のクリア
                    GD.DB.ClearCheckState();
                }

                // この通知は画像の読み込み終了の合図なので、表示非表示の判定に使用するなどは避けること
                if (bNotifyFlag)
                {
                    // Invoked synchronously on the UI thread; the bool is bRecycleChangeView when
                    // that is set, otherwise the bExistCheck item.
                    Application.Current?.Dispatcher.Invoke(
                        new Action<CancellationToken, bool>((c, b) => SendNotify(NotifyMessageEnum.Notify_SystemFolder_ThreadEnd, new Tuple<CancellationToken, bool>(c, b))),
                        ct, ((this.bRecycleChangeView) ? this.bRecycleChangeView : myArgs.Item3));
                }
            }
            catch (ApplicationException)
            {
            }
            finally
            {
                // Cleared however the run ends, including early returns and caught exceptions.
                this.bRecycleChangeView = false;
            }
        }
        /// <summary>
        /// Sends Notify_LoadingBegin, fetches assets only in the thumbnail, detail and day view
        /// modes, and hands them to the image list; other view modes fetch nothing.
        /// </summary>
        internal void MakeAssetView(ILrdAssetCriteria? cri, CancellationToken ct, ILrdContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bTrash = false, bool bImportLog = false)
        {
            Days.LrdUtility.NotificationMessage.Instance.Send(Days.LrdConstant.NotifyMessageEnum.Notify_LoadingBegin.ToString(), null);
            try
            {
                // The global view mode is stored boxed and is unboxed to int before being cast to
                // the enum.
                Days.LrdConstant.LrdViewMode viewmode = (Days.LrdConstant.LrdViewMode)(int)GD[Days.LrdConstant.LrdGlobalConst.CurrentView];
                if (viewmode == Days.LrdConstant.LrdViewMode.modeThumbnail ||
                    viewmode == Days.LrdConstant.LrdViewMode.modeThumbnailDetail ||
                    viewmode == Days.LrdConstant.LrdViewMode.EventDay)
                {
                    // Assets are fetched in the thumbnail, detail and day (timeline) view modes. The
                    // vector is disposed once the refresh call returns.
                    using (ILrdAssetIDTimeVector? avec = ThumbnailViewGetAsset(cri, bTrash, bImportLog, ct, db))
                    {
                        if(ct.IsCancellationRequested) return;

                        CalRefreshAsync(avec, ct, db, bSystem, bFromImportDevice); // サムネ情報更新
                    }
                }
                // For imports from a device, the registered-item display is switched off when its
                // check box is unchecked; any failure here is swallowed.
                if (bFromImportDevice)
                {
                    try
                    {
                        if (MWVM.RegisteredCheckBoxFlag.Value == false)
                        {
                            SendNotify(NotifyMessageEnum.Notify_ChangeRegisteredItemDisplay, false);
                        }
                    }
                    catch { };
                }
            }
            finally
            {
                // Notify_LoadingEnd is sent only when bFromImportDevice is false, even if the
                // fetch was cancelled or threw.
                if (bFromImportDevice == false)
                {
                    Days.LrdUtility.NotificationMessage.Instance.Send(Days.LrdConstant.NotifyMessageEnum.Notify_LoadingEnd.ToString(), null);
                }
            }
        }

        internal void CalRefreshAsync(ILrdAssetIDTimeVector assetIDVec, CancellationToken ct, ILrdContentDB db, bool bSystem = false, bool bFromImportDevice = false, bool bClearNotify = false)
        {
            try
            {
                // Passes the ID vector, the token and the UI dispatcher to the image list; core
                // errors and null references (for example a missing GD.PL or Application.Current)
                // are swallowed.
                GD.PL.RefreshAsync(assetIDVec, ct, db, Application.Current.Dispatcher, bClearNotify, bSystem, bFromImportDevice);
            }
            catch (ILrdCoreException)
            {
            }
            catch (NullReferenceException)
            {
            }
            finally
            {
            }
        }

        // サムネイル盤面更新処理
        internal void UpdateThumbnailViewSub(ILrdAssetCriteria? aCriteria, UpdateThumbanilViewFlag flag)
        {
            // Nothing is queued once the window is closing.
            if (MWVM.bClosing) return;

            // With bCancel set, the oldest queued update is cancelled first.
            if (flag.bCancel) UpdateViewCancel();


            if (UpDateViewEvent == null) return;
            // Marks the board as updating until the new task sets the event again.
            UpDateViewEvent.Reset();

            CancellationTokenSource tokenSource = new CancellationTokenSource();

            Task? t1 = null;

            object arg = aCriteria;
            ShowThumbnailHandler? delegate_exe = null;

           
            // Short-cut keys are switched on here and back off after the argument is packed, both
            // before the task is queued.
            if (MWVM != null && MWVM.twvm.Value != null) MWVM.twvm.Value.IsEnabledShortCutKey.Value = true;
            // Without a current DB no task is queued and UpDateViewEvent stays reset.
            if (CurrentDataBase.GetCurrentDB() == null || CurrentDataBase.GetCurrentDB().get == null) return;
            arg = new Tuple<ILrdAssetCriteria?, ILrdContentDB?, bool>(aCriteria, CurrentDataBase.GetCurrentDB().get ?? GD.DB, flag.bExistCheck);
            delegate_exe = new ShowThumbnailHandler(ShowThumbnail_System);
            if (MWVM != null && MWVM.twvm.Value != null) MWVM.twvm.Value.IsEnabledShortCutKey.Value = false;

            if (tf1 == null) return;
            // The token goes both to StartNew, so a run cancelled before it starts never executes,
            // and into the handler for checks while it runs; every exception from the run is
            // swallowed.
            t1 = tf1.StartNew((object? args) =>
            {
                try
                {
                    delegate_exe(args, tokenSource.Token);
                    //念のためリストバーも更新する
                    if (MWVM.ListBarUpDate != null) MWVM.ListBarUpDate();
                }
                catch
                {
                }
            }, arg, tokenSource.Token);

            // Recorded so the cancel methods can find the task and its token by Id.
            tasks.Enqueue(t1);
            tokenSourceQueue.TryAdd(t1.Id, tokenSource);
        }


        // 更新中のサムネ盤面更新処理を中断する
        internal void UpdateViewCancelSync()
        {
            // Cancels every queued update and waits for each one on the calling thread, unlike
            // UpdateViewCancel, which handles one task and waits in a background job.
            if (tokenSourceQueue.Count != 0)
            {
                // Goes on only when the queue actually holds a task.
                Task[] array = tasks.Where(i => i != null).ToArray();
                if (array.Count() > 0)
                {
                    bool bp = false;

                    do
                    {
                        CancellationTokenSource? tck = null;
                        Task? t1;
                        // Drains the queue front to back; a task with no registered token is
                        // dropped without being waited on.
                        bp = tasks.TryDequeue(out t1);

                        if (bp)
                        {
                            if (tokenSourceQueue.TryRemove(t1.Id, out tck))
                            {
                                tck.Cancel();

                                try
                                {
                                    while (true)
                                    {
                                        // Waits in 100 ms slices, calling
                                        // DispatcherHelper.DoEvents between slices; the loop ends
                                        // when the task completes within a slice or still reports
                                        // WaitingToRun.
                                        bool bResult = t1.Wait(new TimeSpan(0, 0, 0, 0, 100));
                                        if (bResult || t1.Status == TaskStatus.WaitingToRun)
                                        {
                                            break;
                                        }

                                        // リエントリーのチェック
                                        DispatcherHelper.DoEvents();


                                        bResult = true; // デバッグなら通らない
                                    }
                                }
                                catch (System.OperationCanceledException)
                                {
                                }
                                catch (AggregateException)
                                {
                                }
                                catch (ILrdCoreException)
                                {
                                }
                                finally
                                {
                                    // The token source is disposed however the wait ended,
                                    // including by a caught exception.
                                    if (tck != null) tck.Dispose();
                                }
                            }
                        }
                    } while (bp);
                }
            }
        }

        // 更新中のサムネ盤面更新処理を中断する
        internal void UpdateViewCancel()
        {
            try
            {
                // First cancels the global task manager's background operations when any of them
                // can be cancelled.
                var bgOT = GD[Days.LrdConstant.LrdGlobalConst.ManageQueue] as TaskManageClass;

                if (bgOT?.SystemOT.CanCancel() ?? false)
                {
                    bgOT?.SystemOT.CancelAll();
                }
            }
            catch (AggregateException)
            {

            }
            // とりあえず１つだけ作る
            if (tokenSourceQueue.Count != 0)
            {
                // Goes on only when the queue actually holds a task.
                Task[] array = tasks.Where(i => i != null).ToArray();
                if (array.Count() > 0)
                {
                    CancellationTokenSource? tck = null;
                    Task? t1;
                    // Each call dequeues and cancels only the oldest queued update.
                    if (tasks.TryDequeue(out t1))
                    {
                        if (tokenSourceQueue.TryRemove(t1.Id, out tck))
                        {
                            tck.Cancel();

                            // The wait moves onto the one-at-a-time cancel scheduler, so the
                            // caller returns at once; GD.TaskStart is given this method's name
                            // along with the task.
                            GD.TaskStart(this.tcancelTF.StartNew((object? arg) =>
                            {
                                LrdGlobalData gd = LrdGlobalData.GetInstance();
                                Tuple<Task, CancellationTokenSource>? myargs = arg as Tuple<Task, CancellationTokenSource>;
                                try
                                {
                                    bool bremove = false;
                                    // A task still waiting to run is first removed from bts1, and
                                    // it is waited on only if that removal fails.
                                    if (myargs.Item1.Status == TaskStatus.WaitingToRun)
                                    {
                                        bremove = bts1.RemoveTask(myargs.Item1);
                                    }
                                    if (bremove == false)
                                    {
                                        while (true)
                                        {
                                            // The same 100 ms wait as in UpdateViewCancelSync, but
                                            // without calling DoEvents, because this runs on the
                                            // cancel scheduler.
                                            bool bResult = myargs.Item1.Wait(new TimeSpan(0, 0, 0, 0, 100));
                                            if (bResult || myargs.Item1.Status == TaskStatus.WaitingToRun)
                                            {
                                                break;
                                            }
                                            bResult = true; // デバッグなら通らない
                                        }
                                    }
                                }
                                catch (System.OperationCanceledException)
                                {
                                }
                                catch (AggregateException)
                                {
                                }
                                catch (ILrdCoreException)
                                {
                                }
                                finally
                                {
                                    // The token source is disposed only after the wait, not at the
                                    // moment of cancelling.
                                    if(myargs.Item2 != null) myargs.Item2.Dispose();
                                }
                            }, new Tuple<Task, CancellationTokenSource>(t1, tck)), System.Reflection.MethodBase.GetCurrentMethod().Name);
                        }
                    }
                }
            }
        }
        #region Dispose
        /// <summary>
        /// Guards against releasing twice.
        /// </summary>
        bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, drops the task factory and disposes the event and the shared
        /// criteria; the nulls make later UpdateThumbnailViewSub calls return early. Exceptions are
        /// swallowed, and in that case disposed stays false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        this.tf1 = null;

                        UpDateViewEvent?.Dispose();
                        UpDateViewEvent = null;
                        CurrentViewCriteria?.Dispose();
                        CurrentViewCriteria = null;
                    }

                    disposed = true;
                }
            }
            catch { }
        }
        #endregion
    }

    public partial class LrdCreateCriteriaClass
    {
        /// <summary>
        /// Global data store whose DB supplies every criteria creator below.
        /// </summary>
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

        /// <summary>
        /// The criteria of the hidden (non-displayed) items, or with false of the displayed ones.
        /// </summary>
        internal static ILrdAssetCriteria ChangeNonDispCriteria(bool bNonDisp)
        {
            // Uses the global DB rather than the current one; the creator is disposed on return
            // and the criteria it built is returned.
            using (ILrdAssetCriteriaCreator creator = Days.LrdGlobalDataName.LrdGlobalData.GetInstance().DB.GetAssetCriteriaCreator())
            {
                return creator.NonDisplayFilter(bNonDisp
                    ? ILrdAssetCriteriaCreator.NonDisplayFilterType.NonDisplayFilterType_NonDisplay
                    : ILrdAssetCriteriaCreator.NonDisplayFilterType.NonDisplayFilterType_Display);
            }
        }

        /// <summary>
        /// Whether the page of assets holds the asset the view is to start at (StartAssetID);
        /// with no such asset, or when the view is not to scroll to it (ScrollToStartAssetID),
        /// any page does.
        /// </summary>
        internal bool CheckIncludingWantedItem(ILrdAssetIDTimeVector avec)
        {
            // StartAssetID holds the asset to show; ScrollToStartAssetID must be a boxed true, and
            // a missing or false value means no search.
            var wanted = GD[LrdGlobalConst.StartAssetID] as Days.Tools.StartAssetIDInfo;
            if (!(GD[LrdGlobalConst.ScrollToStartAssetID] is true) || wanted == null || wanted.ID == 0) return true;
            if (avec == null) return false;
            // Each ID wrapper is disposed right after its comparison.
            for (int i = 0; i < avec.Count; i++)
            {
                using (LrdAssetID id = avec[i].GetID())
                {
                    if (id.id == wanted.ID) return true;
                }
            }
            return false;
        }

        // 全てのアイテムのcriteriaを作成
        internal ILrdAssetCriteria? AllItemsMakeCriteria(Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup)
        {
            // The first item is the tag search and the second the condition search, as the notes
            // below say; without a tag search the condition criteria itself is returned, not a
            // copy, so the caller's tuple and the result share one object.
            if (tup.Item1 == null) return tup.Item2;

            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            {
                return creator.And(tup.Item1, tup.Item2);
            }
        }

        // お気に入りのcriteriaを作成
        internal ILrdAssetCriteria? MyFavoriteMakeCriteria(Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup)
        {
            // The folder criterion is used in the AND and disposed before the method returns.
            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            using (ILrdAssetCriteria folderCri = creator.Favorite(1, true)) //すべて
            {
                if (tup.Item1 == null) return creator.And(folderCri, tup.Item2); //，タグ検索なし，条件検索あり

                // Example: tags T and conditions C give (Favorite AND T) AND C; the intermediate
                // is disposed once the outer AND is built.
                using (ILrdAssetCriteria temp = creator.And(folderCri, tup.Item1)) // タグ検索
                    return creator.And(temp, tup.Item2);
            }
        }

        // アルバムのcriteriaを作成
        // 引数　：フラグ，AID
        internal ILrdAssetCriteria? AlbumMakeCriteria(Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup, LrdAlbumID id)
        {
            // A null album ID yields null rather than a criteria without a folder filter.
            if (id == null) return null;

            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            using (ILrdAssetCriteria folderCri = creator.AlbumID(id))
            {
                if (tup.Item1 == null) return creator.And(folderCri, tup.Item2); // タグ検索なし　条件検索あり

                // The order is (tags AND album) AND conditions.
                using (ILrdAssetCriteria temp = creator.And(tup.Item1, folderCri)) //タグ検索あり
                    return creator.And(temp, tup.Item2);
            }
        }

        // スマートアルバムのcriteriaを作成
        // 引数:フラグ，SID
        internal ILrdAssetCriteria? SmartAlbumMakeCriteria(Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup, LrdSmartCatalogID id)
        {
            // Without a smart album ID only the two searches are combined, and a lone condition
            // criteria is returned as a copy, unlike in AllItemsMakeCriteria.
            if (id == null)
            {
                using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
                {
                    if (tup.Item1 == null) return tup.Item2.CreateCopy();
                    return creator.And(tup.Item1, tup.Item2);
                }
            }

            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            {
                // スマートアルバム定義参照用のcriteria
                using (ILrdAssetSmartCatalog catalog = GD.DB.GetSmartCatalog(id))
                using (ILrdAssetCriteria folderCri = catalog.GetAssetCriteria())
                {
                    if (tup.Item1 == null) return creator.And(folderCri, tup.Item2);

                    using (ILrdAssetCriteria temp = creator.And(tup.Item1, folderCri))
                    {
                        return creator.And(temp, tup.Item2);
                    }
                }
            }
        }

        // インポートログのcriteriaを作成
        // 引数:フラグ，インポートログID
        internal ILrdAssetCriteria? ImportLogIdMakeCriteria(Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup, LrdImportLogID id)
        {
            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            using (ILrdAssetCriteria folderCri = creator.ImportLogID(id))
            {
                // Either search may be missing, and the log criterion is ANDed with whichever one
                // is present; with both, the result is (tags AND log) AND conditions.
                if (tup.Item1 == null) return creator.And(folderCri, tup.Item2);
                if (tup.Item2 == null) return creator.And(folderCri, tup.Item1);
                using (ILrdAssetCriteria temp = creator.And(tup.Item1, folderCri))
                {
                    return creator.And(temp, tup.Item2);
                }
            }
        }

        // アイテムのCriteriaを作成する
        internal ILrdAssetCriteria? AssetItemsMakeCriteria(List<LrdAssetID> list, Tuple<ILrdAssetCriteria?, ILrdAssetCriteria?> tup)
        {
            // Builds an ID-list criterion from list, then gives (tags AND conditions) AND IDs, or
            // IDs AND conditions when there is no tag search; a core error is swallowed and
            // whatever was built so far, possibly null, is returned.
            using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
            {
                ILrdAssetCriteria? folderCri = null;
                try
                {
                    using (ILrdAssetIDVector idv = new ILrdAssetIDVector())
                    {
                        foreach (LrdAssetID id in list) idv.Add(id);

                        folderCri = creator.AssetIDs(idv);
                    }

                    if (tup.Item1 == null)
                    {
                        // If AssetIDs gives null, the condition criteria alone is the result.
                        if (folderCri != null) folderCri = creator.And(folderCri, tup.Item2);
                        else folderCri = tup.Item2;
                    }
                    else
                    {
                        if (folderCri != null)
                        {
                            using (ILrdAssetCriteria temp = creator.And(tup.Item1, tup.Item2))
                            {
                                folderCri = creator.And(temp, folderCri);
                            }
                        }
                        else
                            folderCri = creator.And(tup.Item1, tup.Item2);
                    }
                }
                catch (ILrdCoreException) { }
                finally { }
                return folderCri;
            }
        }
    }
}
