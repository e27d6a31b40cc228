/*
 * Reacts to asset and album change notifications from the media controller and brings the WPF main
 * window's state in line with them. The asset overload copies the incoming types and ids, then
 * handles each change type in turn: some work runs on the calling thread and UI work is queued on
 * the application dispatcher. The album overload does its work on a background task and marshals
 * deletions back to the dispatcher. Shared state comes from the LrdGlobalData singleton (current
 * sidebar, selected node or album, item list GD.PL, database GD.DB) and from the MainWindow passed
 * in. Native id vectors are disposed explicitly, so any vector handed to queued or awaited work is
 * either a fresh copy or is used before the owner disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Days.LrdConstant;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// Implements the media controller's change listener by overriding its two OnChangeListener
    /// overloads, one for assets and one for albums.
    /// </summary>
    public class ChangeListener : ILrdMediaControllerChangeListener
    {
        /// <summary>
        /// Window whose view models and pages are updated; most handlers return early or catch
        /// NullReferenceException when it is null.
        /// </summary>
        private MainWindow main;
        /// <summary>
        /// Optional subscriber, invoked synchronously only for duration updates; the vector it
        /// receives is disposed once OnChangeListener returns, so subscribers must not keep it.
        /// </summary>
        public UpdateAssetListenerHandler UpdateAssetListener;
        /// <summary>
        /// Process-wide singleton holding sidebar state, the displayed item list and the database
        /// handle shared by every handler here.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        public ChangeListener(MainWindow _main)
        {
            main = _main;
        }

        /// <summary>
        /// Runs each change type in the order given against the same id set; NullReferenceException
        /// and ApplicationException are swallowed, so a failure in one type skips the remaining
        /// types.
        /// </summary>
        public override void OnChangeListener(LrdAssetChangeTypeVector types, ILrdAssetIDVector ids)
        {
            var list = new List<ILrdMediaControllerChangeListener.AssetChangeType>(types);
            // Working copy of the ids, disposed in the finally below after all change types are
            // handled; anything queued for later must build its own vector.
            var Pair = new ILrdAssetIDVector(ids);
            try
            {

                var TC = new Tuple<List<ILrdMediaControllerChangeListener.AssetChangeType>, ILrdAssetIDVector>(list, Pair);

                foreach (var type in TC.Item1)
                {
                    switch (type)
                    {
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Create:
                            // The callee is async void but reads the vector in its loop before its
                            // first await, so it finishes with Pair before the finally below
                            // disposes it.
                            CreatedAsset_ForFolder_ClearCheckMark(TC.Item2);
                            break;
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update_Duration:
                            {
                                var assetFrames = new List<ImageFile>();
                                // In the Album sidebar only the first id is looked up, via
                                // FindItems, which returns every item for that one id; other
                                // sidebars match the whole vector.
                                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Album)
                                {
                                    if (TC.Item2.Count > 0)
                                    {
                                        assetFrames = GD.PL.FindItems(TC.Item2[0]);
                                    }
                                }
                                else
                                {
                                    assetFrames = GD.PL.FindItem(TC.Item2);
                                }
                                foreach (var item in assetFrames)
                                {
                                    // Each item's duration refresh is queued separately on the
                                    // dispatcher because the notification can arrive off the UI
                                    // thread.
                                    Application.Current.Dispatcher.BeginInvoke(new Action<ImageFile>(o =>
                                    {
                                        o.UpdateDuration();
                                    }), item);
                                }

                                if (UpdateAssetListener != null)
                                {
                                    // Called synchronously after the refreshes are queued, not
                                    // after they run, so subscribers may see durations not yet
                                    // updated.
                                    UpdateAssetListener(type, TC.Item2);
                                }

                            }
                            break;
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update_FrameRate:
                            {

                                var list2 = new List<ImageFile>();
                                // Same lookup rule as the duration case, but no subscriber is
                                // notified for frame rate changes.
                                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Album)
                                {
                                    if (TC.Item2.Count > 0)
                                    {
                                        list2 = GD.PL.FindItems(TC.Item2[0]);
                                    }
                                }
                                else
                                {
                                    list2 = GD.PL.FindItem(TC.Item2);
                                }

                                foreach (var item in list2)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action<ImageFile>(o =>
                                    {
                                        o.UpdateFrameRate();
                                    }), item);
                                }
                            }
                            break;
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update_AssetName:
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update_Video:
                            {

                                // Thumbnails are reset and their paths refreshed on the calling
                                // thread; only the list rebuild and preview go through the
                                // dispatcher.
                                var list_itr = GD.PL.FindItem(TC.Item2);
                                foreach (var item in list_itr)
                                {
                                    item.ResetBitmapThumbanil(false);
                                    item.ThumbNailpathUpdate();
                                }

                                // The queued action receives the found items, not the id vector,
                                // so it does not depend on Pair, which may already be disposed
                                // when it runs.
                                Application.Current.Dispatcher.BeginInvoke(new Action<List<ImageFile>>(o =>
                                {
                                    if (main != null && main.thumclass != null)
                                    {
                                        try
                                        {
                                            main.thumclass.AddList(o, false);
                                            var selected = main.MWVM.GetPreviewImage();
                                            if (selected != null)
                                            {
                                                // The preview is replaced only if the currently
                                                // previewed item is among the changed ones, matched
                                                // by Guid; otherwise the preview is left alone.
                                                var tmp = o.FirstOrDefault(p => p.Guid == selected.Guid);
                                                if (tmp != null)
                                                {
                                                    main.SetPreviewImage(tmp, false, true);
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }), list_itr);
                            }
                            break;
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Restore:
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Remove:
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update:

                            // The action gets its own new vector built from TC.Item2 because Pair
                            // is disposed before the dispatcher runs this; the action disposes
                            // that copy in its finally.
                            Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>(aids =>
                            {
                                try {
                                    main?.MWVM.up?.SetNumberOfAsset(223u);
                                    if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Duplicate)
                                    {
                                        // In the Duplicate view every displayed item's id is
                                        // requeried with the Normal_Removed state filter, and the
                                        // result replaces the captured ids parameter before it is
                                        // passed to the duplicate selection info.
                                        LrdAssetID[] list_of_aid = GD.PL.getArray().Select(p => p.Guid).ToArray();

                                        // origs is created empty and passed as the last argument
                                        // to ChangeSelectedItem.
                                        using (ILrdAssetIDVector origs = new ILrdAssetIDVector())
                                        {
                                            using (var creator = GD.DB.GetAssetCriteriaCreator())
                                            {
                                                using (ILrdAssetIDVector idVector = new ILrdAssetIDVector(list_of_aid))
                                                {
                                                    using (ILrdAssetCriteria q = creator.AssetIDs(idVector))
                                                    {
                                                        ids = GD.DB.GetAssetIDs(q, ILrdContentDB.AssetStateFilter.Normal_Removed);
                                                        main.dupInfoParam.ChangeSelectedItem(GD.DB, ids, origs);
                                                    }

                                                }

                                            }
                                        }
                                    }

                                    // Remove dates are refreshed only when the detail view page is
                                    // showing.
                                    if (main.uPage is LrdThumbnailDetailView)
                                    {
                                        var list_itr = GD.PL.FindItem(aids);
                                        foreach (var item in list_itr)
                                        {
                                            item.UpdateRemoveDate();
                                        }
                                    }

                                    //イベントありが発生した際は、ステータスログに結果を上げること
                                    main.SetNumberOfAsset(512u);
                                }
                                catch (NullReferenceException) { }
                                catch (ApplicationException) { }
                                finally
                                {
                                    // Runs even on an exception so the copy made for this queued
                                    // action is always released.
                                    if (aids != null)
                                    {
                                        aids.Dispose();
                                    }
                                }

                            }), new ILrdAssetIDVector(TC.Item2));
                            break;
                        case ILrdMediaControllerChangeListener.AssetChangeType.AssetChangeType_Update_Favorite:
                            // Favorite changes may add or remove items in the smart album
                            // currently selected in the album pane.
                            AssetUpdate_InsertAssetToSmartAlbum(TC.Item2);
                            break;
                    }

                }
            }
            catch (NullReferenceException) { }
            catch (ApplicationException) { }
            finally
            {
                // Releases the working copy whether the loop finished or an exception was
                // swallowed.
                if (Pair != null){Pair.Dispose(); }
            }
        }


        /// <summary>
        /// Copies the types and ids synchronously, then processes them on a background task that
        /// receives both through a tuple state argument.
        /// </summary>
        public override void OnChangeListener(LrdAlbumChangeTypeVector types, ILrdAlbumIDVector ids)
        {
            var list = new List<ILrdMediaControllerChangeListener.AlbumChangeType>(types);

            var ar = new ILrdAlbumIDVector(ids);
            // The lambda is async, so the task StartNew returns completes at its first await; the
            // remainder continues after the dispatcher action.
            GD.TaskStart(Task.Factory.StartNew(async (arg) =>
            {

                var _tup = arg as Tuple<List<ILrdMediaControllerChangeListener.AlbumChangeType>, ILrdAlbumIDVector>;
                foreach (var type in _tup.Item1)
                {

                    // A created album only triggers a refresh request on the main window view
                    // model found in global data.
                    if (type == ILrdMediaControllerChangeListener.AlbumChangeType.AlbumChangeType_Create)
                    {
                        //新規アルバム作成以降、アルバムリストの更新を行います
                        (GD[LrdGlobalConst.MainViewMode] as MainWindow_VM)?.up?.SetNumberOfAsset(128u);

                    }
                    else if (type == ILrdMediaControllerChangeListener.AlbumChangeType.AlbumChangeType_Delete)
                    {
                        //一応、表示中のアルバムに対して、アルバム削除を行うとデータが残るためここに記載
                        await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAlbumIDVector>(vec =>
                        {
                            try {
                                // Locates the album list expander named AlbumItems under the album
                                // pane and removes each deleted album id from its view model.
                                var expander = VirtualTreeTools.FindVisualChild<LrdAlbumExpander>((Application.Current.MainWindow as MainWindow).AlbumPane, "AlbumItems");
                                foreach (LrdAlbumID id in vec)
                                {
                                    expander.vm.DeleteItem(id.id);
                                }
                            }
#pragma warning disable
                            catch (ILrdCoreException e) { }
                            catch (NullReferenceException e) { }
#pragma warning restore
                        }), _tup.Item2);
                    }


                }

                // Disposed after the loop; because the delete branch awaits the dispatcher
                // operation, the vector is not disposed while that action is still using it.
                _tup.Item2?.Dispose();
            }, new Tuple<List<ILrdMediaControllerChangeListener.AlbumChangeType>, ILrdAlbumIDVector>(list, ar)), "");

        }

        
        /// <summary>
        /// Signature for UpdateAssetListener: the change type plus the ids it applies to.
        /// </summary>
        public delegate void UpdateAssetListenerHandler(ILrdMediaControllerChangeListener.AssetChangeType type, ILrdAssetIDVector ids);

        /// <summary>
        /// Clears the import check mark on displayed items that correspond to newly created assets,
        /// only while the FileSystem sidebar with a selected folder node is active. It matches by
        /// URI: for each created asset, its original URI and its current URI, when not empty, are
        /// OR-ed into one criteria; two assets with both URIs give four URI terms. The query runs
        /// on a shared copy of the current database, held until the outer finally.
        /// </summary>
        private async void CreatedAsset_ForFolder_ClearCheckMark(ILrdAssetIDVector list)
        {
            Days.LrdUtility.shared_ref<ILrdContentDB> db_tmp = null;
            try
            {
                if (main == null)
                {
                    return;
                }

                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] != LrdCurrentSideBar.FileSystem)
                {
                    return;
                }

                var node = GD[LrdGlobalConst.SelectedNode] as FolderTreeViewModel.TreeNode;

                if (node == null)
                {
                    return;
                }
                var uri = node.thisNode.GetURI();

                var db = CurrentDataBase.GetCurrentDB();
                if (db == null)
                {
                    return;
                }
                // The shared copy keeps the database alive across the await below and is released
                // in the outer finally.
                db_tmp = db.shared_copy();
                if (db_tmp == null)
                {
                    return;
                }

                using (var cric = db_tmp.get.GetAssetCriteriaCreator())
                {
                    
                    ILrdAssetCriteria cri = null;
                    ILrdAssetIDVector ids = null;
                    try
                    {
                        foreach (LrdAssetID aid in list)
                        {
                            // Assets are read through GD.DB while the combined criteria is queried
                            // against db_tmp.
                            using (var asset = GD.DB.GetAsset(aid))
                            {
                                string str = asset.GetOriginalURI();
                                if (!string.IsNullOrEmpty(str))
                                {

                                    using (var originalUriCriteria = cric.URI(str))
                                    {
                                        cri = cric.Or(originalUriCriteria, cri);
                                    }
                                }
                                str = asset.GetURI();
                                if (!string.IsNullOrEmpty(str))
                                {
                                    using (var uriCriteria = cric.URI(str))
                                    {
                                        cri = cric.Or(uriCriteria, cri);
                                    }
                                }
                            }
                        }

                        // All criteria building above happens before the first await, so the
                        // caller's vector is fully read before it disposes it.
                        ids = db_tmp.get.GetAssetIDs(cri);
                        // Awaiting the dispatcher operation means ids is not disposed in the
                        // finally until this action has run.
                        await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>(_ids =>
                        {
                            foreach (var item in GD.PL.FindItem(_ids))
                            {
                                //インポート済みの場合初期化したら減算
                                if (item.checkItem == true)
                                {
                                    // Deducts the item's size from the import selection total
                                    // before unchecking it, so the total matches the remaining
                                    // checked items; unchecked items are not deducted twice.
                                    main.importInfoParam.CalcSelectedItemAdd(-(long)item.FileSizeDetail);
                                }

                                item.checkItem = false;
                                item.AlreadyImport = System.Windows.Visibility.Visible;
                                item.bCheckItem = false;
                            }
                        }), ids);

                    }
#pragma warning disable
                    catch (ILrdCoreException e) { }
                    catch (ArgumentException e) { }
                    catch (ApplicationException e) { }
#pragma warning restore
                    finally
                    {
                        // Both native handles are released even when a core or argument exception
                        // was swallowed.
                        if (cri != null) cri.Dispose();
                        if (ids != null) ids.Dispose();
                    }

                }
            }
#pragma warning disable
            catch (InvalidOperationException e) { }
            catch (NullReferenceException e) { }
#pragma warning restore
            finally
            {
                if (db_tmp != null)
                {
                    db_tmp.Dispose();
                }
            }
        }

        /// <summary>
        /// アセット更新時に、スマートアルバムリストを更新するイベント
        /// </summary>
        internal async void AssetUpdate_InsertAssetToSmartAlbum(ILrdAssetIDVector ll)
        {
            // Work is done only when the album pane selection is a smart catalog and the id list
            // is not empty.
            if (GD[LrdGlobalConst.NowSelectedItemAlbumPane] == null)
            {
                return;
            }

            if (ll.Count == 0)
            {
                return;
            }

            try
            {
                LrdSmartCatalogID sid = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdSmartCatalogID;
                if (sid == null)
                {
                    return;
                }

                using (var creator = GD.DB.GetAssetCriteriaCreator())
                {

                    using (var sc = GD.DB.GetSmartCatalog(sid))
                    {
                        using (var catalogCriteria = sc.GetAssetCriteria())
                        {
                            // The query is the intersection of the smart catalog's criteria and
                            // the changed ids, with removed assets included by the state filter.
                            using (var idCriteria = creator.AssetIDs(ll))
                            {
                                using (var q = creator.And(catalogCriteria, idCriteria))
                                {
                                    using (var assetids = GD.DB.GetAssetIDs(q, ILrdContentDB.AssetStateFilter.Normal_Removed))
                                    {
                                        
                                        // If any changed asset still matches, each match is added;
                                        // the removal branch runs only when none of them match.
                                        if (assetids.Count > 0)
                                        {
                                            foreach (LrdAssetID aid in assetids)
                                            {
                                                // The selection is re-read before every add because
                                                // each await lets the user switch albums; the loop
                                                // stops once another catalog or nothing is selected.
                                                if (GD[LrdGlobalConst.NowSelectedItemAlbumPane] == null)
                                                {
                                                    break;
                                                }

                                                LrdSmartCatalogID con = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdSmartCatalogID;
                                                if (con == null || !(sid.id == con.id))
                                                {
                                                    break;
                                                }

                                                //存在するなら追加
                                                await AddCheckVideoOrStillInMain(aid);
                                            }
                                        }
                                        else
                                        {
                                            //存在しないなら削除
                                            await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>((_i) =>
                                            {
                                                // Removes every changed id from the displayed list
                                                // on the dispatcher; the copy passed in is disposed
                                                // there because the caller's vector may be gone by
                                                // then.
                                                GD.PL.RemoveRange(_i);
                                                _i?.Dispose();
                                            }), new ILrdAssetIDVector(ll));
                                        }

                                    }
                                }


                            }
                        }
                    }
                }
            }
            catch (ILrdCoreException) { }
            catch (InvalidOperationException) { }
            catch (ApplicationException) { }
            catch (NullReferenceException) { }
        }

        /// <summary>
        /// スマートアルバム_資料か写真かのみカテゴライズします。(内部的に利用)
        /// </summary>
        /// <param name="aid"></param>
        private async Task AddCheckVideoOrStillInMain(LrdAssetID aid)
        {
            // Adds an asset to the displayed list only if not already present and only if its
            // media type passes the current filter mask.
            try
            {
                // Filter mask: bit 1 video, bit 2 still image, bit 4 audio; -1 or 7 shows
                // everything. For example 3 admits video and stills but skips audio.
                int ShowItem = (int)GD[LrdGlobalConst.ImageContains];
                if (GD.PL.FindItem(aid) == null)
                {
                    //元データにしか追加しない
                    ImageFile iFile = new ImageFile(aid, GD.DB);
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The media type check runs inside the dispatcher action, after the
                        // ImageFile has been constructed, so filtered-out items are built but
                        // never added.
                        if (ShowItem == -1 || ShowItem == 7)
                        {
                            GD.PL.Add(iFile);
                        }
                        else if (((ShowItem & 1) > 0 && iFile.mediaType == MediaType.VIDEO) ||
                            ((ShowItem & 2) > 0 && iFile.mediaType == MediaType.STILL_IMAGE) ||
                            ((ShowItem & 4) > 0 && iFile.mediaType == MediaType.AUDIO))
                        {
                            GD.PL.Add(iFile);
                        }
                    }));
                }
            }
            catch (NullReferenceException) { }
        }
    }
}
