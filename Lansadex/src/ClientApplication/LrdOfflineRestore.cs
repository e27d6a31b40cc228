/*
 * Finds media assets whose original file is no longer reachable and drives their restore through a
 * native restore executer. A search request first resolves a node (a project, a library or the
 * whole library) into a target, collects the matching media assets page by page from the asset
 * store, keeps those whose original path is missing on disk, and then creates the executer for
 * those asset ids. Afterwards the user can point single assets or a folder at replacement files
 * and run the restore, with a progress dialog on the UI thread. Progress callbacks from the
 * executer refresh the shared restore list and the preview image. A cancel flag and a queue of
 * pending targets, both guarded by one lock, let a newer search stop and replace a running one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System.Text;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using EdiusHubCli.AssetStore;
using Days.LrdImageItem;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.JalveRio;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    internal class LrdOfflineRestore : ILrdRestoreOfflineNotifier
    {
        /// <summary>
        /// Page size for asset store queries; also used as the 100 ms polling delay while waiting
        /// for a running search to finish.
        /// </summary>
        private const int MAX_COUNT = 100;
        private readonly LrdAssetStoreClient assetStoreClient = new LrdAssetStoreClient();
        /// <summary>
        /// Guards reqCancel, waitTargets, and the clear-and-start step that begins a search.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Search targets requested while one search is still starting; only the last one is run.
        /// </summary>
        private readonly List<RestoreOfflineAssetsTarget> waitTargets = new List<RestoreOfflineAssetsTarget>();
        /// <summary>
        /// Shared list of restore candidates; its InProcess state keeps a search, a target change
        /// and an execution from overlapping.
        /// </summary>
        private RestoreAssetsInfo restoreAssetsInfo = new RestoreAssetsInfo();

        #region IDisposble...
        private bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true it also disposes the token source and the base object; with either
        /// value it raises the cancel flag and releases the executer, and _disposed makes a second
        /// call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                if (disposing == true)
                {
                    cancelToken?.Dispose();
                    base.Dispose();
                }

                IsCancel = true;

                ReleaseRestoreExecuter();

                _disposed = true;
            }
        }
        #endregion IDisposble

        #region Restore Executer...
        private ILrdRestoreOffline restoreOfflineExecuter = null;

        /// <summary>
        /// Cancels before disposing so any running executer work is asked to stop before its
        /// resources go; the field is nulled so later lookups return null.
        /// </summary>
        private void ReleaseRestoreExecuter()
        {
            restoreOfflineExecuter?.Cancel();
            restoreOfflineExecuter?.Dispose();
            restoreOfflineExecuter = null;
        }

        private ILrdRestoreOffline GetRestoreExecuter()
        {
            return restoreOfflineExecuter;
        }

        /// <summary>
        /// Any earlier executer is released first; with zero ids none is created, so
        /// GetRestoreExecuter returns null until the next search that finds assets.
        /// </summary>
        private void CreateRestoreExecuter(string[] assetIds)
        {
            ReleaseRestoreExecuter();

            if (assetIds.Length > 0)
                restoreOfflineExecuter = DaysCore.GetRestoreOfflineExecuter(new ILrdStringVector(assetIds));
        }
        #endregion Restore Executer...

        #region Cancel...
        private bool reqCancel = false;

        /// <summary>
        /// 中止リクエストプロパティ
        /// </summary>
        private bool IsCancel
        {
            get
            {
                lock (lockObject)
                {
                    return reqCancel;
                }
            }
            set
            {
                lock (lockObject)
                {
                    reqCancel = value;
                }
            }
        }

        /// <summary>
        /// Raises the flag polled by the search loops and also stops any executer operation in
        /// progress.
        /// </summary>
        private void Cancel()
        {
            IsCancel = true;
            GetRestoreExecuter()?.Cancel();
        }
        #endregion Cancel...

        #region Search Offline Assets...
        /// <summary>
        /// Progress dialog shown by ShowProgressAsync; the actions it runs close it through the
        /// dispatcher when they finish.
        /// </summary>
        Days.JalveRio.LrdProgress dlgProgress = null;

        CancellationTokenSource cancelToken = new CancellationTokenSource();

        /// <summary>
        /// Joins the "name" metadata of each asset with ", ", skipping missing assets and empty
        /// names, e.g. two projects named P1 and P2 give "P1, P2"; an empty array gives an empty
        /// string.
        /// </summary>
        private async Task<string> GetTargetNodeNameAsync(string[] assetIds)
        {
            string names = string.Empty;
            if (assetIds.Length > 0)
            {
                foreach (var id in assetIds)
                {
                    var asset = await assetStoreClient.AssetClient.GetAssetAsync(id, false);
                    if (asset == null)
                    {
                        continue;
                    }
                    var meta = asset.Metadata.Properties.FirstOrDefault(p => p.Key == "name");
                    var name = meta?.Value as string;
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (names.Length > 0) names += ", ";
                        names += name;
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Pages through the project's clips grouped by source id, 100 groups per request; the
        /// first value of each group is taken as a source asset id and all ids of a page are
        /// fetched in one bulk Get. Only Media documents are kept. With 250 groups the requests
        /// start at 0, 100, 200 and 300, and the empty fourth page ends the loop.
        /// </summary>
        private async Task<HashSet<Asset>> GetMediaAssetsFromProjectAsync(string projectId)
        {
            var assets = new HashSet<Asset>();

            int startAt = 0;

            while (IsCancel == false)
            {
                var request = new ClipSearchGroupRequest
                {
                    Query = new JObject { ["eq"] = new JObject { ["project:id"] = projectId } },
                    GroupBy = new List<string> { "clip:source:id" },
                    StartAt = startAt,
                    MaxResults = MAX_COUNT,
                };

                var resClipGroup = await assetStoreClient.AssetClient.ClipGroupByAsync(request);
                if (resClipGroup.Results.Count <= 0)
                {
                    break;
                }

                var assetOpes = new List<AssetDocOperation>();
                foreach (var id in resClipGroup.Results)
                {
                    AssetDocOperation aa = new AssetDocOperation
                    {
                        Ope = DocOperationType.Get,
                        Id = id.Value.First().ToString(),
                    };
                    assetOpes.Add(aa);
                }

                // Cancel is checked after each await so a replaced search stops between requests
                // instead of finishing the page.
                if (IsCancel == true) break;

                var resBulk = await assetStoreClient.AssetClient.AssetBulkOperationAsync(false, null, false, new AssetBulkRequest { Operations = assetOpes });

                if (IsCancel == true) break;

                var medias = resBulk.Results.Where(p => p.Doc?.AssetType == AssetType.Media).Select(p => p.Doc); 
                assets.UnionWith(medias);

                startAt += MAX_COUNT;
            }

            return assets;
        }

        /// <summary>
        /// A null or empty id leaves the relation filter off, which returns media from the whole
        /// library; otherwise the id is prefixed with a fixed URN to filter by relation.
        /// </summary>
        private async Task<HashSet<Asset>> GetMediaAssetsFromLibraryAsync(string libraryId = null)
        {
            var relationUri = string.IsNullOrEmpty(libraryId) ? null : "urn:edius:assetid:" + libraryId;
            return await GetAssetsAsync(AssetType.Media, relationUri);
        }

        /// <summary>
        /// Reads pages of MAX_COUNT assets until a page comes back empty or cancel is raised; the
        /// HashSet merges assets seen twice.
        /// </summary>
        private async Task<HashSet<Asset>> GetAssetsAsync(AssetType assetType, string relationUri = null)
        {
            var assets = new HashSet<Asset>();

            for (int startAt = 0; IsCancel == false; startAt += MAX_COUNT)
            {
                var data = 
                    await assetStoreClient.AssetClient.GetAssetsAsync(assetType: assetType.ToString(), 
                                                                      relationUri: relationUri, startAt: startAt, maxResults: MAX_COUNT);
                if (data.Count == 0)
                {
                    break;
                }
                assets.UnionWith(data);
            }
            return assets;
        }

        /// <summary>
        /// Serach with filter
        /// </summary>
        /// <param name="target"></param>
        public async void SearchOfflineAssetsAsync(SelectedNodeType target)
        {
            RestoreOfflineAssetsTarget restoreTargets = new RestoreOfflineAssetsTarget();
            // A 32-character id names a single node: type "0" becomes a project target and "3" a
            // library target. Other types leave both lists null, which the search treats as the
            // library root.
            if (target?.id.Length == 32)
            {
                if (target.nodeType == "0") restoreTargets.projectIds = new string[] { target.id };
                else if (target.nodeType == "3") restoreTargets.libraryIds = new string[] { target.id };
            }
            else
            {
                // For a project node without a single id, every project with at least one Original
                // association that is not Offline becomes a target. If none qualify, the empty
                // projectIds array makes the search fall through to its library branch.
                if (target?.nodeType == "0")
                {
                    HashSet<Asset> projects;
                    try
                    {
                        projects = await GetAssetsAsync(AssetType.Project, null);
                    }
                    catch
                    {
                        // The project list could not be read, so no search is started.
                        return;
                    }
                    var readyProjects = projects.Where(p => p.Associations.Where(q => q.Type == AssociationType.Original && q.State != AssociationState.Offline).Count() > 0);
                    restoreTargets.projectIds = readyProjects.Select(p => p.Id).ToArray();
                }
            }
            // Hands off to the target overload, which queues the request and does the actual
            // search.
            SearchOfflineAssetsAsync(restoreTargets);
        }

        /// <summary>
        /// Search Offline Assets 
        /// </summary>
        /// <returns></returns>
        public async void SearchOfflineAssetsAsync(RestoreOfflineAssetsTarget target)
        {
            // Only the first caller of a burst continues: with calls A, B and C in quick
            // succession, B and C just queue and return, and A later runs C.
            lock (lockObject)
            {
                waitTargets.Add(target);
                if (waitTargets.Count > 1) return;
            }

            // Stops the search or executer work in progress, waits until it has ended its process,
            // then clears the cancel flag for this search.
            Cancel();
            await Task.Run(async () =>
            {
                while (restoreAssetsInfo.InProcess)
                {
                    await Task.Delay(MAX_COUNT);
                }
                IsCancel = false;
            });

            RestoreOfflineAssetsTarget restoreTarget;
            lock (lockObject)
            {
                // The queue is read again after the wait because newer targets may have been
                // added; the latest replaces the others, and the restore list is reset before
                // starting.
                if (waitTargets.Count == 0) return;
                restoreTarget = waitTargets.Last();
                waitTargets.Clear();
                restoreAssetsInfo.Clear();
                restoreAssetsInfo.StartProcess(false);
            }

            try
            {
            // The executer built for the previous result no longer matches the new list.
            ReleaseRestoreExecuter();

            // The library root is searched when no library ids are given or any id is not 32
            // characters long, e.g. ["abc"] gives the root while ids that are all 32 characters
            // long are searched one by one.
            var isLibraryRoot = restoreTarget.libraryIds == null ||
                !string.IsNullOrEmpty(restoreTarget.libraryIds.FirstOrDefault(p => p.Length != 32));

            // 検索ノード名を取得 ( Project: projectName , libraryId: libraryName )
            var searchNodeName = Days.Properties.Resources.RES_v03_strLibrary;
            // The display name defaults to the generic library label and is replaced by the joined
            // names of the given projects or libraries.
            if (restoreTarget.projectIds?.Count() > 0)
                searchNodeName = await GetTargetNodeNameAsync(restoreTarget.projectIds);
            else if (isLibraryRoot == false)
                searchNodeName = await GetTargetNodeNameAsync(restoreTarget.libraryIds);
            restoreAssetsInfo.TargetNodeName = searchNodeName;

            // アセット取得
            var allAssets = new HashSet<Asset>();

            // Project targets take precedence over library ids; each source is merged into one
            // set, so an asset reached through several projects is checked once.
            if (restoreTarget.projectIds?.Count() > 0)
            {
                foreach (var projectId in restoreTarget.projectIds)
                {
                    if (IsCancel == true) break;
                    var assets = await GetMediaAssetsFromProjectAsync(projectId);
                    if (assets.Count > 0) allAssets.UnionWith(assets);
                }
            }
            else
            {
                if (isLibraryRoot == true)
                {
                    var assets = await GetMediaAssetsFromLibraryAsync();
                    if (assets.Count > 0) allAssets.UnionWith(assets);
                }
                else
                {
                    foreach (var libraryId in restoreTarget.libraryIds)
                    {
                        if (IsCancel == true) break;
                        var assets = await GetMediaAssetsFromLibraryAsync(libraryId);
                        if (assets.Count > 0) allAssets.UnionWith(assets);
                    }
                }
            }

            // オフラインアセットの状態を取得 (スレッド処理）
            await Task.Run(() =>
            {
                // Media assets without a category, and the listed categories, are checked off the
                // UI thread since each one touches the file system.
                foreach (var asset in allAssets.Where(p => (p.AssetType == AssetType.Media && p.Category == null) ||
                    p.Category == AssetCategory.Video || p.Category == AssetCategory.Audio || p.Category == AssetCategory.Still ||
                    p.Category == AssetCategory.Caption || p.Category == AssetCategory.Title))
                {
                    if (IsCancel) break;

                    // The Original association holds the URI of the source file; assets without
                    // one are skipped.
                    var associatedWithParent = asset.Associations.FirstOrDefault(p => p.Type == AssociationType.Original);
                    if (associatedWithParent?.Uri == null) continue;

                    var uriService = new UriService();
                    // S3 URIs are skipped since a missing local file says nothing about them.
                    var scheme = uriService?.GetSchema(associatedWithParent.Uri!);
                    if (scheme == null) continue;

                    // スキーマはS3は処理しない
                    if (string.Compare(scheme, UriService.S3_SCHEMA, true) == 0) continue;

                    // パスへ変換
                    var convertResult = uriService.UriToPath(associatedWithParent.Uri!);
                    string path = convertResult.Path;
                    // The file counts as local to this machine when the URI host matches the
                    // computer name or the local host name.
                    var isLocalSchema = (convertResult.Host?.CompareTo(uriService.GetComputerName()) == 0 || convertResult.Host?.CompareTo(uriService.GetLocalHostName()) == 0);

                    // UNC パスでは無い場合
                    if (!isLocalSchema)
                    {
                        // For a foreign host, a path starting with a drive letter such as "D:"
                        // refers to that other machine's drive, so its existence cannot be checked
                        // here and the asset is skipped.
                        if (path.Length >= 2 && path[1] == ':') // ドライブレターで始まっている場合はローカルファイル
                        {
                            continue;
                        }
                    }

                    // 存在チェック
                    if (string.IsNullOrEmpty(path) || File.Exists(path)) continue;

                    // アセットリストへ登録
                    RestoreAsset info = new RestoreAsset
                    {
                        assetId = asset.Id,
                        orgPath = path
                    };
                    // Only assets whose path is empty-free and not found on disk become restore
                    // candidates.
                    restoreAssetsInfo.Update(info);
                }
            });
            }
            catch
            {
                // Failure ...
            }

            // Runs even after a failure or cancel, so waiting searches and the other operations
            // are released.
            restoreAssetsInfo.EndProcess();

            // The executer is built from whatever the search recorded, which may be a partial list
            // after a cancel.
            IEnumerable<string> assetIds = restoreAssetsInfo.GetAssets().Select(p =>  p.assetId);

            // コア実行クラスの準備
            CreateRestoreExecuter(assetIds.ToArray());
        }
        #endregion Search Offline Assets...

        #region Change Target File or folder...
        /// <summary>
        /// Lets the user pick a replacement file for one asset, or a folder when the id has no
        /// asset id, and applies it through the executer. It returns at once while another
        /// operation holds the restore list, and ends the process in finally on every path.
        /// </summary>
        public async void ChangeTargetPathAsync(Window window, RestoreAssetId id)
        {
            if (restoreAssetsInfo.InProcess) return;

            restoreAssetsInfo.StartProcess(true);

            CommonOpenFileDialog cOpenFileDialog = new CommonOpenFileDialog();
            try
            {
                var isFolder = id.assetId == null; // アセット単位がnullはフォルダ指定
                string path = string.Empty;

                // Call show dialog on Dispatcher thread
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    cOpenFileDialog.EnsureReadOnly = true;
                    cOpenFileDialog.IsFolderPicker = isFolder;
                    cOpenFileDialog.AllowNonFileSystemItems = false;
                    cOpenFileDialog.Multiselect = false;
                    cOpenFileDialog.Title = Days.Properties.Resources.RES_v1111_strRestoreOfflineAsset;
                    if (cOpenFileDialog.ShowDialog(window) != CommonFileDialogResult.Ok) return;

                    path = cOpenFileDialog.FileName;
                }));

                // An empty path means the dialog was cancelled.
                if (string.IsNullOrEmpty(path)) return;

                if (IsCancel) return;

                var Exec = GetRestoreExecuter();
                // Registers this object so the executer's progress callbacks update the dialog and
                // the restore list.
                Exec.SetProgressUpdater(this);

                if (isFolder)
                {
                    // A folder may hold many files, so matching runs under the progress dialog;
                    // its action closes the dialog when done.
                    await ShowProgressAsync(() =>
                    {
                        Exec.SetRestoreFolder(path);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            dlgProgress?.Close();
                        }));

                    }, Days.Properties.Resources.RES_v1111_strSearching);
                }
                else
                {
                    // The file is assigned off the UI thread, then the executer's state for that
                    // asset decides whether the user must confirm the match.
                    await Task.Run(() => Exec.SetRestoreFile(id.assetId, path));

                    var info = Exec.GetRestoreOfflineInfo(id.assetId);

                    var asset = restoreAssetsInfo.GetAsset(id.assetId);

                    var state = info?.GetAssetState();
                    if (!IsConsistency(state))
                    {
                        // The message lists the attributes that are compared; when the importer
                        // cannot open the file, a different header is used and no list is added.
                        StringBuilder builder = new StringBuilder(Days.Properties.Resources.RES_v1112_strFileMatchFialed)
                            .Append(Environment.NewLine);
                        List<string> items = new List<string>();
                        if (state == AssetState.AssetState_CannotOpenWithImporter) // 整合性チェックOFFの場合
                            builder = new StringBuilder(Days.Properties.Resources.RES_v1112_strCannotCheckAssetConformance)
                                .Append(Environment.NewLine);
                        else
                            items.AddRange(new[] {
                                Days.Properties.Resources.RES_v1112_strUpdateTime,
                                Days.Properties.Resources.RES_v1112_strFileSize,
                                Days.Properties.Resources.RES_v03_strFrameSize,
                                Days.Properties.Resources.RES_v03_strFrameRate,
                                Days.Properties.Resources.RES_v1112_strAspectRatio,
                                Days.Properties.Resources.RES_v1112_strFieldOrder,
                                Days.Properties.Resources.RES_strDuration,
                                Days.Properties.Resources.RES_v03_strChannel,
                                Days.Properties.Resources.RES_v1112_strAudioSamplingRate});
                        if (items.Count > 0)
                        {
                            builder.Append(Environment.NewLine);
                            foreach (var item in items)
                            {
                                builder.Append("  - ").Append(item).Append(Environment.NewLine);
                            }

                            builder.Append(Environment.NewLine);
                        }
                        builder.Append(Days.Properties.Resources.RES_v1112_strConfirmContinuation);

                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var no = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.Warning, builder.ToString(), MessageBoxButton.YesNo);
                            // Answering No reassigns the path the list entry held before this
                            // change, or an empty string when it had none.
                            if (no == false)
                            {
                                Exec.SetRestoreFile(id.assetId, asset?.targetPath ?? string.Empty);
                            }
                        }));
                    }

                    // Copies the executer's resulting path and state into the list entry, whether
                    // the file was kept or reverted.
                    UpdateRestoreAssetsInfo(id.assetId);
                }
            }
            catch
            {
                // Failure ...
            }
            finally
            {
                cOpenFileDialog.Dispose();
                restoreAssetsInfo.EndProcess();
            }
        }
        #endregion Change Parameters...

        #region Execute Restore...
        /// <summary>
        /// Runs the restore for the current executer under the progress dialog; it returns at once
        /// while another operation holds the restore list.
        /// </summary>
        public async void ExecuteRestoreAsync()
        {
            if (restoreAssetsInfo.InProcess) return;

            restoreAssetsInfo.StartProcess(true);
            try
            {
                // A confirmation is needed when any not-yet-restored asset has a target path whose
                // match was not consistent.
                var isInconsistent =
                    restoreAssetsInfo.GetAssets().FirstOrDefault((a) => a.restore == false && string.IsNullOrEmpty(a.targetPath) == false && a.consistency == false);
                if (isInconsistent != null)
                {
                    var isContinue = true;
                    // The answer is written to isContinue inside the UI thread call, and awaiting
                    // the dispatcher operation makes it visible before the check below.
                    await Application.Current.Dispatcher.BeginInvoke(new Func<bool>(() =>
                    {
                        return isContinue = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.OfflineRestoreWarning) == true;
                    }));

                    if (isContinue == false) return;
                }

                await ShowProgressAsync(() =>
                {
                    GetRestoreExecuter()?.Execute();

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dlgProgress?.Close();
                    }));
                }, Days.Properties.Resources.RES_v1111_strRestoring);
            }
            finally
            {
                restoreAssetsInfo.EndProcess();
            }
        }

        /// <summary>
        /// Creates the progress dialog on the UI thread with the action to run and the shared token
        /// source; its cancel button forwards to the executer's Cancel.
        /// </summary>
        private async Task ShowProgressAsync(Action action, string msg)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                dlgProgress = new LrdProgress(Days.Properties.Resources.Culture, action, cancelToken);
                if (dlgProgress != null)
                {
                    dlgProgress.SetProgressText(msg);
                    dlgProgress.Cancel_button += (s, e) =>
                    {
                        GetRestoreExecuter()?.Cancel();
                    };
                    dlgProgress?.ShowPDialog();
                }
            }));
        }
        #endregion Execute Restore...

        #region Internals...
        /// <summary>
        /// Copies target path, state, consistency and restored flag from the executer's info into
        /// the matching list entry; nothing changes when there is no executer, no info or no entry.
        /// </summary>
        private void UpdateRestoreAssetsInfo(string assetID)
        {
            var Exec = GetRestoreExecuter();
            var info = Exec?.GetRestoreOfflineInfo(assetID);
            if (info == null) return;

            var asset = restoreAssetsInfo.GetAsset(assetID);
            if (asset != null)
            {
                var state = info.GetAssetState();

                asset.targetPath = info.GetRestoreToFilePath();
                asset.state = state;
                asset.consistency = IsConsistency(state);
                // Only a successful restore marks the entry as restored, which removes it from the
                // inconsistency check before executing.
                asset.restore = (state == AssetState.AssetState_RestoreSucceeded);

                restoreAssetsInfo.Update(asset);
            }
        }

        /// <summary>
        /// Only the two equality states count as consistent; a null state, as from missing info,
        /// counts as inconsistent.
        /// </summary>
        private bool IsConsistency(AssetState? state)
        {
            return state == AssetState.AssetState_CompleteryEqual ||
                state == AssetState.AssetState_CompleteryEqualAndAlreadyExist;
        }
        #endregion Internals...

        #region ILrdRestoreOffline implements ...
        /// <summary>
        /// 復元対象更新通知
        ///         asset_id: 復元対象アセットID (全体検索: NULL)
        ///         count_of_executed_items: 検索、検査済みファイル数 (検索対象なしの場合: 0)
        ///         count_of_total_items:    復元対象ファイル数    (検索対象なしの場合: 0 もしくは 1)
        ///         op_type:                 実行処理種類
        /// </summary>
        public override void SetRestoreNotifier(string assetID, uint countOfExecutedItems, uint countOfTotalItems, OperationType opType)
        {
            // The callback may arrive off the UI thread, so the dialog is updated through the
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                dlgProgress?.Progress((int)countOfExecutedItems, (int)countOfTotalItems);
            }));

            // Initialisation notices only move the progress bar; other operations also refresh the
            // asset's entry.
            if (opType != OperationType.LRD_RESTORE_INIT)
            {
                UpdateRestoreAssetsInfo(assetID);
            }
        }

        /// <summary>
        /// 復元実行時通知
        ///         asset_id: 復元アセットID
        ///         count_of_executed_items 復元完了ファイル数
        ///         count_of_total_items    復元ファイル総数
        /// </summary>
        /// <returns></returns>
        public override void ExecuteNotifier(string assetID, uint countOfExecutedItems, uint countOfTotalItems)
        {
            // Progress is posted to the UI thread and the restored asset's entry is refreshed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                dlgProgress?.Progress((int)countOfExecutedItems, (int)countOfTotalItems);
            }));

            UpdateRestoreAssetsInfo(assetID);

            // プレビュー中のメディアアセットと同じアセットの場合は画像をリフレッシュする
            try
            {
                // If the preview shows the restored asset, a new image file built from the
                // restored target path is sent so the preview reloads.
                LrdGlobalData instance = LrdGlobalData.GetInstance();
                MainWindow_VM? vm = instance[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                var imageFile = vm?.GetPreviewImage();
                if (imageFile?.AssetId == assetID)
                {
                    var asset = restoreAssetsInfo.GetAsset(assetID);

                    string uri = DaysCore.ConvertFilePathToURI(asset?.targetPath);
                    ILrdMediaAsset source = LrdMediaSourceResolver.CreateSource(uri);
                    var file = new ImageFile(asset?.targetPath, assetID, source: source);

                    // Any exception in this preview refresh is discarded, so it does not propagate
                    // out of the notification.
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetPreviewImage.ToString(), file);
                }
            }
            catch { }
        }
        #endregion ILrdRestoreOffline implements ...
    }
}
