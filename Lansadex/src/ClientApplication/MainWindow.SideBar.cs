using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.QueuedCommand;
using GalsaVia;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// The side bar of AlbumPane: the library's entries (all items, favourites, trash, offline,
    /// duplicates) and the lists of albums, smart albums, import logs and storyboards. Selecting an
    /// entry makes the library the current DB and shows the entry's assets.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// The library (GD.DB) as a shared reference this window never releases: the current DB is a
        /// copy of it, so clearDb() drops the copy and GD.DB stays open.
        /// </summary>
        private shared_ref<ILrdContentDB> libraryDB = null;
        private readonly ImportHistorySearchVm importHistory = new ImportHistorySearchVm() { tf = new TaskFactory() };
        /// <summary>The dialog of the last duplicate search (its executor is cancelled from the entry's X).</summary>
        private LrdDuplicateClipsWindow dupWindow = null;
        /// <summary>The assets the last offline search found; they are marked offline in the list.</summary>
        private HashSet<ulong> offlineIDs = new HashSet<ulong>();

        private void InitializeSideBar()
        {
            libraryDB = shared_ref<ILrdContentDB>.make_shared(GD.DB);
            DuplicateEventflag = new ManualResetEventSlim(true);
            DupTaskFactory = new TaskFactory(new Tools.LimitedConcurrencyLevelTaskScheduler(1));
            Sidebinding.offline = SideBarOffline;
            Sidebinding.duplicate = SideBarDuplicate;
            CommandBindings.Add(new CommandBinding(TrashCleanif, TrashClean_Command, CanTrashClean));

            SetSideBarEntry(SideBarAll, "All", Properties.Resources.RES_strAllItems, LrdIconResources.LrdAllItemPath, () => SideBarSelected(LrdCurrentSideBar.All, null));
            SetSideBarEntry(SideBarFavorite, "Favorite", Properties.Resources.RES_strMyfavorite, LrdIconResources.LrdFavoritePath, () => SideBarSelected(LrdCurrentSideBar.Favorite, null));
            // "TrashBox" is the name LrdAlbumTextBlockVm's drag handling knows the trash by.
            SetSideBarEntry(SideBarTrash, "TrashBox", Properties.Resources.RES_strTrashBox, LrdIconResources.LrdTrashPath, () => SideBarSelected(LrdCurrentSideBar.Trash, null));
            SetSideBarEntry(SideBarOffline, "Offline", Properties.Resources.RES_v02_strOffline, LrdIconResources.LrdOfflinePath, StartOfflineSearch);
            SetSideBarEntry(SideBarDuplicate, "Duplicate", Properties.Resources.RES_v07_strDuplicateClips, LrdIconResources.LrdDupliate, StartDuplicateSearch);
            // While the duplicate search runs, the entry's X cancels it.
            SideBarDuplicate.vm.RemoveDevice = o => dupWindow?.Executor?.Cancel();
            // Items and folders dropped on All, Favorite or the trash, and items dropped on an album row.
            foreach (var entry in new[] { SideBarAll, SideBarFavorite, SideBarTrash })
                entry.vm.DropItem += SideBarDropItem;
            AlbumItems.vm.DropItem += SideBarDropItem;

            AlbumItems.vm.SetAlbumFlg();
            SmartAlbumItems.vm.SmartAlbumFlg();
            ImportLogItems.vm.SetImportLogFlag();
            StoryboardItems.vm.StoryboardFlg();
            // A new album or smart album is created in the library once it has been named.
            AlbumItems.vm.Vis.Value = Visibility.Visible;
            SmartAlbumItems.vm.Vis.Value = Visibility.Visible;
            AlbumItems.vm.LostFocusEvent = (s, e) => NameNewSideBarItem(s as TextBox, name => GD.DB.CreateAlbum(name));
            SmartAlbumItems.vm.LostFocusEvent = (s, e) => NameNewSideBarItem(s as TextBox, name => GD.DB.CreateSmartCatalog(name));
            AlbumItems.vm.ChangeItemOrder = ids => GD.DB.SetAlbumOrder(ids);
            SmartAlbumItems.vm.ChangeSmartItemOrder = ids => GD.DB.SetSmartCatalogOrder(ids);

            var smartMenu = SideBarItemMenu((Properties.Resources.RES_strMenuDeleteAlbum, id => DeleteSmartAlbum(id as LrdSmartCatalogID)));
            var importLogMenu = SideBarItemMenu((Properties.Resources.RES_v03_strImportHistory_bulkVerify, id => VerifyImportLog(id as LrdImportLogID)),
                                                (Properties.Resources.RES_V120_strDeleteImportHistory, id => DeleteImportLog(id as LrdImportLogID)));
            foreach (var expander in new[] { AlbumItems, SmartAlbumItems, ImportLogItems, StoryboardItems })
            {
                var menu = expander == SmartAlbumItems ? smartMenu : expander == ImportLogItems ? importLogMenu : null;
                expander.vm.idList.CollectionChanged += (s, e) =>
                {
                    foreach (var item in e.NewItems?.OfType<LrdAlbumEditBoxVm>() ?? Enumerable.Empty<LrdAlbumEditBoxVm>())
                    {
                        item.MouseLeftDownBridgeVm = SideBarListItemSelected;
                        item.cMenu.Value = menu;
                    }
                };
            }

            // Offline items are marked once the list has been filled (a lower priority than the fill).
            NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_SystemFolder_ThreadEnd.ToString(),
                arg => Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(MarkOfflineItems)));
            // Once laid out (the counts find the expanders in AlbumPane's visual tree), the lists are
            // filled and the window shows the library (All).
            Loaded += (s, e) =>
            {
                FillSideBarLists();
                SideBarSelected(LrdCurrentSideBar.All, null);
            };
        }

        private static void SetSideBarEntry(LrdAlbumTextBlock entry, string name, string text, string img, Action selected)
        {
            entry.vm.SetContent(name, text, img);
            entry.vm.Tex.Value = text;
            entry.vm.TextMouseLeftButtonDown += (s, e) => selected();
        }

        /// <summary>A context menu for the entries of one list; each item acts on the entry it was opened on (the menu's Tag).</summary>
        private static ContextMenu SideBarItemMenu(params (string header, Action<object> action)[] items)
        {
            var menu = new ContextMenu();
            foreach (var (header, action) in items)
            {
                var menuItem = new MenuItem() { Header = header };
                menuItem.Click += (s, e) => action(menu.Tag);
                menu.Items.Add(menuItem);
            }
            return menu;
        }

        /// <summary>Fills the lists from the library: albums, smart albums, import logs (ImportHistorySearchVm) and storyboards.</summary>
        private void FillSideBarLists()
        {
            try
            {
                using (ILrdAlbumIDVector ids = GD.DB.GetAlbumIDs())
                {
                    foreach (LrdAlbumID id in ids)
                    {
                        using (ILrdAssetAlbum album = GD.DB.GetAlbum(id))
                            if (album != null) AlbumItems.vm.AddItem(album.GetName(), new LrdAlbumID(id.id));
                    }
                }
                using (ILrdSmartCatalogIDVector ids = GD.DB.GetSmartCatalogIDs())
                {
                    foreach (LrdSmartCatalogID id in ids)
                    {
                        using (ILrdAssetSmartCatalog catalog = GD.DB.GetSmartCatalog(id))
                            if (catalog != null) SmartAlbumItems.vm.AddItem(catalog.GetName(), new LrdSmartCatalogID(id.id));
                    }
                }
                MWVM.up.SetNumberOfAsset((uint)(LrdUpdateCount.UpdateAlbum | LrdUpdateCount.UpdateSmartAlbum));

                // Every import log: any name, any date.
                importHistory.UpdateHistorySearchCondition(string.Empty, DateTime.MinValue, DateTime.MaxValue);
                foreach (var log in importHistory.IHList.ToList())
                    ImportLogItems.vm.AddItem(log.Name, new LrdImportLogID(log.ID)).SetCount(log.Count);

                if (GD[LrdGlobalConst.MediaController] is IGarsavelMediaController mc)
                {
                    using (IGarsavelStoryboardIDVector ids = mc.GetStoryboardIDs())
                    {
                        foreach (GarsavelStoryboardID id in ids)
                        {
                            var sid = new GarsavelStoryboardID(id.id);
                            StoryboardItems.vm.AddItem(mc.GetStoryboardName(sid), sid).SetCount(mc.GetStoryboardNumberOfClips(sid));
                        }
                    }
                }
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>
        /// Shows a side-bar entry: it becomes the current side bar (and album-pane item), the library
        /// the current DB, and the view is filled with the entry's criteria (the trash and import log
        /// filters follow the side bar in ShowThumbnail_System).
        /// </summary>
        internal void SideBarSelected(LrdCurrentSideBar side, object id)
        {
            SelectLibrary(side, id);
            var cc = MWVM.up.cc;
            var tup = DisplayCriteria();
            ILrdAssetCriteria criteria;
            switch (side)
            {
                case LrdCurrentSideBar.Favorite: criteria = cc.MyFavoriteMakeCriteria(tup); break;
                case LrdCurrentSideBar.Album: criteria = cc.AlbumMakeCriteria(tup, id as LrdAlbumID); break;
                case LrdCurrentSideBar.Smart: criteria = cc.SmartAlbumMakeCriteria(tup, id as LrdSmartCatalogID); break;
                case LrdCurrentSideBar.ImportLog: criteria = cc.ImportLogIdMakeCriteria(tup, id as LrdImportLogID); break;
                default: criteria = cc.AllItemsMakeCriteria(tup); break;
            }
            MWVM.up.UpdateThumbnailView(criteria);
        }

        /// <summary>The side bar and album-pane item are set, the folder tree deselected and the library made the current DB.</summary>
        private void SelectLibrary(LrdCurrentSideBar side, object id)
        {
            GD[LrdGlobalConst.CurrentSideBarItem] = side;
            GD[LrdGlobalConst.NowSelectedItemAlbumPane] = id;
            // No folder is shown any more (a folder still loading is then not shown either).
            GD[LrdGlobalConst.SelectedNode] = null;
            if (FolderTreeView.Tree.SelectedItem is TreeNode node) node.IsSelected = false;
            Checked_ImportBarHeight();
            clearDb();
            GD.PL?.Clear();
            CurrentDataBase.SetCurrentDB(libraryDB.shared_copy());
            // The library's views are in the asset tab: another entry leaves the open storyboard's
            // editor tab, the asset-browser or the job-monitor tab for them.
            if (MWVM.ViewTabMode != LrdViewTabMode.asset)
                UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView], LrdViewTabMode.asset, true);
        }

        /// <summary>The criteria pair the criteria creator takes: no tag criteria, the displayed (not hidden) items.</summary>
        private static Tuple<ILrdAssetCriteria, ILrdAssetCriteria> DisplayCriteria()
        {
            return new Tuple<ILrdAssetCriteria, ILrdAssetCriteria>(null, LrdCreateCriteriaClass.ChangeNonDispCriteria(false));
        }

        private bool SideBarListItemSelected(object sender, MouseButtonEventArgs e)
        {
            switch ((sender as LrdAlbumEditBoxVm)?.Tag.Value)
            {
                case LrdAlbumID id: SideBarSelected(LrdCurrentSideBar.Album, id); break;
                case LrdSmartCatalogID id: SideBarSelected(LrdCurrentSideBar.Smart, id); break;
                case LrdImportLogID id: SideBarSelected(LrdCurrentSideBar.ImportLog, id); break;
                case GarsavelStoryboardID id: OpenStoryboard(id); break;
            }
            return false;
        }

        /// <summary>A new entry (no Tag yet) has been named: it is created in the library under that name.</summary>
        private void NameNewSideBarItem<T>(TextBox box, Func<string, T> create)
        {
            if (!(box?.DataContext is LrdAlbumEditBoxVm item) || item.Tag.Value != null) return;
            try
            {
                item.Tag.Value = create(item.AlbumName);
                item.IsEditing.Value = false;
                item.SetCount(0u);
            }
            catch (ILrdCoreException) { }
        }

        private void DeleteSmartAlbum(LrdSmartCatalogID id)
        {
            if (id == null || LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveSmartcatalogConfirm) != true) return;
            try
            {
                GD.DB.DeleteSmartCatalog(id);
                SmartAlbumItems.vm.DeleteItem(id.id);
                if (GD[LrdGlobalConst.NowSelectedItemAlbumPane] is LrdSmartCatalogID shown && shown.id == id.id)
                    SideBarSelected(LrdCurrentSideBar.All, null);
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>
        /// A drop on All, Favorite or the trash (sent by the entry's LrdAlbumTextBlockVm) or on an album
        /// row (sent by the row's LrdAlbumEditBox): library items ("Assets") are added to the album
        /// (AddToCatalogCommand), made favourites at the level the favourite register gives (3), or,
        /// on the trash, removed from the library as the trash menu's Remove from library does; a
        /// folder ("FolderItem") dropped on All or Favorite is registered as the folder menu's Register
        /// or Add to favourites does; a smart album row dropped on the trash is deleted as its menu does.
        /// </summary>
        private void SideBarDropItem(object sender, DragEventArgs e)
        {
            var album = ((sender as FrameworkElement)?.DataContext as LrdAlbumEditBoxVm)?.Tag.Value as LrdAlbumID;
            var row = e.Data.GetData(typeof(LrdAlbumEditBoxVm)) as LrdAlbumEditBoxVm;
            var node = e.Data.GetData("FolderItem") as TreeNode;
            var ids = (e.Data.GetData(Days.Controls.LrdControlConstant.LRD_FORMAT) as LDragData)?.IDs;
            try
            {
                if (row != null && sender == SideBarTrash.vm)
                    DeleteSmartAlbum(row.Tag.Value as LrdSmartCatalogID);
                else if (node != null && (sender == SideBarAll.vm || sender == SideBarFavorite.vm))
                    RegisterDroppedFolder(node, sender == SideBarFavorite.vm);
                // Library items only: a folder view's items are its memory DB's ids.
                else if (ids != null && CurrentSideBarItem != LrdCurrentSideBar.FileSystem)
                {
                    using (var vec = new ILrdAssetIDVector(ids.Select(id => new LrdAssetID(id)).ToList()))
                    {
                        if (album != null)
                        {
                            using (var add = new AddToCatalogCommand(vec, album, null)) add.invoke();
                        }
                        else if (sender == SideBarFavorite.vm)
                            GD.DB.AddFavoriteAsset(vec, 3);
                        else if (sender == SideBarTrash.vm && LrdCreateMessagebox.createMessagebox(LrdCreateMessage.TrashCleanCommandConfirm) == true)
                        {
                            using (ILrdAssetTrashBox trash = GD.DB.GetAssetTrashBox())
                                trash.DeleteAsset(vec);
                            UpdateThumbnail.Update();
                        }
                    }
                    MWVM.up.SetNumberOfAsset((uint)LrdUpdateCount.UpdateAllItem);
                }
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>A folder dropped on All or Favorite: the register the folder menu's Register (RegisterFolders2) or Add to favourites (AddfavoriteForNode) queues.</summary>
        private void RegisterDroppedFolder(TreeNode node, bool favorite)
        {
            var dict = new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.Node, node } };
            if (favorite)
                dict.Add(LrdCopyParamType.Favorite, new Days.LrdImageItem.FavoriteItem(3));
            else
            {
                CreateTagRegisterItems(dict);
                if (!String.IsNullOrEmpty(MWVM.TargetBinFolder)) dict.Add(LrdCopyParamType.TargetBin, MWVM.findBinID());
            }
            node.AddRefNode();
            var reg = new LrddbRegisterNode(Properties.Resources.RES_v03_strRegister, dict);
            reg.UIBegin += ProgressbarStart;
            reg.UIUpdate += UpdateLibrary2;
            reg.UIEnd += ProgressbarEnd;
            tMange[LrdGlobalConst.RegisterQueue]?.addOperation(reg, node);
        }

        #region インポートログ
        private static Dictionary<LrdCopyParamType, object> ImportLogParam(LrdImportLogID id)
        {
            return new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.ImportLogID, new LrdImportLogID(id.id) } };
        }

        /// <summary>
        /// Deletes the import log's files: the delete checks the log first, then asks (DeleteImporthistory)
        /// before it goes on; afterwards the log's deleted date is read again.
        /// </summary>
        private void DeleteImportLog(LrdImportLogID id)
        {
            if (id == null) return;
            ulong logID = id.id;
            var delete = new BulkImportDelete(Properties.Resources.RES_V120_strDeleteImportHistory, ImportLogParam(id));
            delete.UIUpdate += (s, e) => Dispatcher.Invoke(() =>
                delete.UIButtonPressed(LrdCreateMessagebox.createMessagebox(LrdCreateMessage.DeleteImporthistory) != true));
            delete.UIEnd += (s, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                using (var log = new LrdImportLogID(logID)) importHistory.UpdateDeleteDate(log);
                if (CurrentSideBarItem == LrdCurrentSideBar.ImportLog) UpdateThumbnail.Update();
            }));
            tMange[LrdGlobalConst.BulkVerifyDelQueue]?.addOperation(delete);
        }

        /// <summary>Checks the import log's files; the confirming box stays open (Cancel stops the check) until it ends.</summary>
        private void VerifyImportLog(LrdImportLogID id)
        {
            if (id == null) return;
            var verify = new BulkImportVerify(Properties.Resources.RES_v03_strImportHistory_bulkVerify, ImportLogParam(id));
            verify.UIBegin += (s, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (LrdCreateMessagebox.createMessagebox(LrdCreateMessage.BulkImportVerify) == false) verify.Cancel();
            }));
            verify.UIEnd += (s, e) => Dispatcher.BeginInvoke(new Action(() => LrdCreateMessagebox.GetWindow()?.Close()));
            tMange[LrdGlobalConst.BulkVerifyDelQueue]?.addOperation(verify);
        }
        #endregion

        #region ゴミ箱
        private void CanTrashClean(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentSideBarItem == LrdCurrentSideBar.Trash;
        }

        /// <summary>
        /// The trash's commands: without a parameter every asset in the trash, with "Selected" the
        /// menu's assets, leave the library for good (ILrdAssetTrashBox.DeleteAsset); with
        /// "DeleteFile" the menu's assets' files go to the system's trash box.
        /// </summary>
        private void TrashClean_Command(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string mode = e.Parameter as string;
                LrdAssetID[] ids;
                if (mode == null)
                {
                    using (ILrdAssetIDVector removed = GD.DB.GetAssetIDs(null, ILrdContentDB.AssetStateFilter.Removed))
                        ids = removed.Select(p => new LrdAssetID(p.id)).ToArray();
                }
                else
                    ids = GetMenuTargetIDs(e);
                if (ids.Length == 0) return;

                using (var vec = new ILrdAssetIDVector(ids))
                {
                    if (mode == "DeleteFile")
                    {
                        string warning = GD.DB.NeedDeleteWarningForDuplicateSearch(vec) ? "needWarningDup" : null;
                        if (LrdCreateMessagebox.createMessagebox(LrdCreateMessage.RemoveAssetConfirm, warning) != true) return;
                        DaysCore.MoveToSystemTrashBox(GD.DB, vec, false);
                    }
                    else
                    {
                        if (LrdCreateMessagebox.createMessagebox(LrdCreateMessage.TrashCleanCommandConfirm) != true) return;
                        using (ILrdAssetTrashBox trash = GD.DB.GetAssetTrashBox())
                            trash.DeleteAsset(vec);
                    }
                }
                UpdateThumbnail.Update();
                MWVM.up.SetNumberOfAsset((uint)LrdUpdateCount.UpdateTrash);
            }
            catch (ILrdCoreException) { }
        }

        /// <summary>The assets a thumbnail context menu was opened for (its Tag), else the selection.</summary>
        private LrdAssetID[] GetMenuTargetIDs(RoutedEventArgs e)
        {
            DependencyObject element = e?.OriginalSource as DependencyObject;
            while (element != null && element is not System.Windows.Controls.ContextMenu)
                element = LogicalTreeHelper.GetParent(element);
            var ids = ((element as System.Windows.Controls.ContextMenu)?.Tag as Tuple<bool, Dictionary<string, LrdAssetID>, bool>)?.Item2?.Values
                      ?? GetSelectedImageFiles().Where(p => p.Guid != null).Select(p => p.Guid);
            return ids.GroupBy(p => p.id).Select(g => new LrdAssetID(g.Key)).ToArray();
        }
        #endregion

        #region オフライン、重複
        /// <summary>The offline entry: the library's assets whose files are missing (the core's offline search) are listed.</summary>
        private void StartOfflineSearch()
        {
            SelectLibrary(LrdCurrentSideBar.Offline, null);
            var entry = SideBarOffline.vm;
            entry.VisibleProgressBar(GD.DB.GetCountOfAsset());
            GD.TaskStart(Task.Factory.StartNew(() =>
            {
                var check = new LrdOfflineCheck();
                try
                {
                    using (ILrdAssetIDVector ids = GD.DB.GetAssetIDs())
                    using (ILrdOfflineSearchExecuter search = DaysCore.GetOfflineSearchExecuter(GD.DB, ids))
                    {
                        search.SetProgressUpdater(check);
                        search.Execute();
                    }
                }
                catch (ILrdCoreException) { }
                var found = check.OfflineAssets.ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    entry.CollapsedProgressBar((uint)found.Count);
                    if (CurrentSideBarItem != LrdCurrentSideBar.Offline) return;
                    offlineIDs = new HashSet<ulong>(found);
                    MWVM.up.UpdateThumbnailView(MWVM.up.cc.AssetItemsMakeCriteria(found.Select(id => new LrdAssetID(id)).ToList(), DisplayCriteria()));
                }));
            }), "OfflineSearch");
        }

        private void MarkOfflineItems()
        {
            if (CurrentSideBarItem != LrdCurrentSideBar.Offline || GD.PL == null) return;
            foreach (var item in GD.PL.getArray())
                if (item.Guid != null && offlineIDs.Contains(item.Guid.id)) item.Offline = true;
        }

        /// <summary>
        /// The duplicate entry: the search dialog (LrdDuplicateClipsWindow) sets up the core's search,
        /// which runs on DupTaskFactory; Dupsearch_Notify lists the duplicates as they are found and
        /// the entry shows the progress. At the end the list is shown from the duplicates found.
        /// </summary>
        private void StartDuplicateSearch()
        {
            if (!DuplicateEventflag.IsSet) return;
            var window = new LrdDuplicateClipsWindow() { Owner = this };
            if (window.ShowDialog() != true || window.Executor == null) return;
            dupWindow = window;
            SelectLibrary(LrdCurrentSideBar.Duplicate, null);
            var entry = SideBarDuplicate.vm;
            entry.RemoveItemVisible.Value = Visibility.Visible;
            entry.VisibleProgressBar(GD.DB.GetCountOfAsset());
            var exe = window.Executor;
            var notify = window.Notify;
            DuplicateEventflag.Reset();
            GD.TaskStart(DupTaskFactory.StartNew(() =>
            {
                try
                {
                    exe.Execute();
                }
                catch (ILrdCoreException) { }
                var found = notify.DuplicateList;
                Dispatcher.Invoke(() =>
                {
                    entry.RemoveItemVisible.Value = Visibility.Collapsed;
                    entry.CollapsedProgressBar((uint)found.Count);
                    if (CurrentSideBarItem == LrdCurrentSideBar.Duplicate)
                        MWVM.up.UpdatethumbanilDup(MWVM.up.cc.AssetItemsMakeCriteria(found, DisplayCriteria()));
                    notify.resetExe();
                    notify.lDispose();
                    window.ExeDispose();
                    DuplicateEventflag.Set();
                });
            }), "DuplicateSearch");
        }
        #endregion
    }
}
