using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Tools;
using Days.Properties;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// The operations behind the menus of the main window, its import panel and the web page:
    /// each one builds the queued command (copy and register, bulk import, copy to a folder,
    /// upload), wires it to the main window's progress handlers and puts it on the main window's
    /// queue; the list operations remove or move items of the shown list.
    /// </summary>
    internal class LrdMenuCommand
    {
        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Opens the folder of a tree node (its URI) in Explorer.
        /// </summary>
        internal void OpenExplorer(string uri)
        {
            System.Diagnostics.Process.Start("explorer", DaysCore.ConvertURIToFilePath(uri));
        }

        /// <summary>
        /// Copies the files of the given assets of the current database (a device's items) and
        /// registers them, with the tag list, tree node and bin of the dictionary, as an import of
        /// that device.
        /// </summary>
        internal void CopyToRegisterFiles_Main(TreeNode node, List<LrdAssetID> ids, Dictionary<LrdCopyParamType, object> dict)
        {
            if (Application.Current.MainWindow is not MainWindow main) return;

            using (var vec = new ILrdAssetIDVector(ids))
                dict[LrdCopyParamType.Files] = CurrentDataBase.GetCurrentDB().get.GetURIList(vec);
            dict[LrdCopyParamType.Node] = node;

            // ProgressbarImport releases the node's reference when the import ends.
            node.AddRefNode();

            Queue(main, new LrddbRegisterAndCopyStringUseCommand(Resources.RES_strImport, dict), node, dict, true);
        }

        /// <summary>
        /// Copies the whole folder node (its sub folders too with Recursive) and registers it,
        /// with the tag list, bin or favorite that the folder menus put in the dictionary.
        /// </summary>
        internal void CopyToRegisterFiles_Main2(TreeNode node, Dictionary<LrdCopyParamType, object> dict)
        {
            if (Application.Current.MainWindow is not MainWindow main) return;

            dict[LrdCopyParamType.Node] = node;
            if (dict.TryGetValue(LrdCopyParamType.Recursive, out object recursive))
                dict[LrdCopyParamType.IsNth_low] = recursive;

            Queue(main, new LrddbRegisterAndCopyStringUseCommand(Resources.RES_v03_strCopyandReg, dict), node, dict, false);
        }

        /// <summary>
        /// Imports everything on the device node. The caller has taken the node's reference that
        /// ProgressbarImport releases. The operation is named "Bulk Import", the name the import
        /// cancel asks a confirmation for.
        /// </summary>
        internal void BulkImportAction(TreeNode node, Dictionary<LrdCopyParamType, object> dict)
        {
            if (Application.Current.MainWindow is not MainWindow main) return;

            dict[LrdCopyParamType.Node] = node;

            Queue(main, new BulkImporting("Bulk Import", dict), node, dict, true);
        }

        /// <summary>
        /// Asks for a folder and copies the files of the given assets of the current database
        /// into it.
        /// </summary>
        internal void CopyFiles(List<LrdAssetID> ids)
        {
            if (Application.Current.MainWindow is not MainWindow main) return;
            if (ids == null || ids.Count == 0) return;

            var dialog = new CommonOpenFileDialog { IsFolderPicker = true, Title = Resources.RES_strCopyToFolder };
            if (dialog.ShowDialog(main) != CommonFileDialogResult.Ok) return;
            string folder = dialog.FileName;

            var command = new LrdFileCopyClass(Resources.RES_strCopy, CurrentDataBase.GetCurrentDB()?.get ?? GD.DB, null);
            command.SetStoreFolder(folder);
            main.tMange[LrdGlobalConst.CopyQueue]?.addOperation(command, ids.ToArray());
        }

        /// <summary>
        /// Uploads the given assets through an upload account. sender is the menu item of the
        /// chosen account (its Tag is the account); without one the registered accounts are
        /// offered in a menu at the pointer, and choosing one starts the upload.
        /// </summary>
        internal void UploadClicked(object sender, Dictionary<string, LrdAssetID> list)
        {
            if ((sender as FrameworkElement)?.Tag is SnsAlbumData account)
            {
                StartUpload(account, list.Values.ToList(), list.Keys.ToList());
                return;
            }

            var menu = new ContextMenu();
            foreach (var item in ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum)
            {
                var entry = new MenuItem { Header = string.IsNullOrEmpty(item.DisplayName) ? item.Name : item.DisplayName, Tag = item };
                entry.Click += (s, e) => UploadClicked(s, list);
                menu.Items.Add(entry);
            }
            if (menu.Items.Count > 0)
                menu.IsOpen = true;
        }

        /// <summary>
        /// Removes the items from the shown list and from the thumbnail strip.
        /// </summary>
        internal void removeFromListAction(IEnumerable<ImageFile> items, LrdMenuCommand command, MainWindow main)
        {
            var files = items?.ToList();
            if (files == null || files.Count == 0) return;

            lock (GD.PL.addlock)
            {
                foreach (var file in files)
                    GD.PL.Remove(file);
            }
            main.RemoveImageFile?.Invoke(files);
        }

        /// <summary>
        /// Moves the items (a clip and, in setting mode, its setting entry) together in the shown
        /// list, in their order, to the place before the target item (to the end without one).
        /// </summary>
        internal void moveItemInList(List<ImageFile> items, ImageFile target, LrdMenuCommand command, MainWindow main)
        {
            var moving = items.Where(p => p != null && !ReferenceEquals(p, target)).ToList();
            lock (GD.PL.addlock)
            {
                foreach (var item in moving)
                    GD.PL.Remove(item);
                int index = target == null ? -1 : GD.PL.IndexOf(target);
                if (index < 0) index = GD.PL.Count;
                foreach (var item in moving)
                    GD.PL.Insert(index++, item);
            }
        }

        /// <summary>
        /// Wires the command to the main window's progress handlers and puts it on the copy
        /// queue, where the import cancel finds it by the device's URI. An import from a device
        /// also shows the import panel's tags and progress while it runs, and ends through
        /// ProgressbarImport; the others end through ProgressbarEnd.
        /// </summary>
        private static void Queue(MainWindow main, ILrdOperation operation, TreeNode node, Dictionary<LrdCopyParamType, object> dict, bool import)
        {
            dict.TryGetValue(LrdCopyParamType.Taglist, out object tags);
            UIBeginHandler begin = main.ProgressbarStart;
            if (import)
                begin += (s, e) => Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // The device whose import the import bar now shows; ProgressbarImport brings
                    // the bar back when the import of this device ends.
                    var gd = LrdGlobalData.GetInstance();
                    (gd[LrdGlobalConst.ImportingDrive] as shared_ref<ILrdMediaDeviceNode>)?.Dispose();
                    gd[LrdGlobalConst.ImportingDrive] = shared_ref<ILrdMediaDeviceNode>.make_shared(
                        (gd[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager)?.GetDeviceNode(node.Path));
                    main.ImportingLabel(tags);
                });
            UIUpdateHandler update = main.UpdateLibrary_CopyRegister2;
            UIEndHander update2 = import ? main.UpdateLibrary_CopyRegister_ForImportBar2 : null;
            UIEndHander end = import ? main.ProgressbarImport : main.ProgressbarEnd;
            if (import)
            {
                // The import bar shows the progress of a device the bind list holds, once
                // ProgressbarStart has marked its entry (Item1) as started.
                var data = LrdGlobalData.GetInstance();
                if (data[LrdGlobalConst.kGD_SystemBindList] is not List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>> bind)
                    data[LrdGlobalConst.kGD_SystemBindList] = bind = new List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>();
                lock (bind)
                {
                    if (!bind.Any(p => p.Key == node.Path))
                        bind.Add(new KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>(node.Path,
                            new Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>(false, 0, null, null, null)));
                }
            }
            switch (operation)
            {
                case LrddbRegisterAndCopyStringUseCommand copy:
                    copy.UIBegin += begin;
                    copy.UIUpdate += update;
                    copy.UIUpdate2 += update2;
                    copy.UIEnd += end;
                    break;
                case BulkImporting bulk:
                    bulk.UIBegin += begin;
                    bulk.UIUpdate += update;
                    bulk.UIUpdate2 += update2;
                    bulk.UIEnd += end;
                    break;
            }
            main.tMange[LrdGlobalConst.CopyQueue]?.addOperation(operation, node);
        }

        /// <summary>
        /// Opens the account's uploader for the assets (with the list's keys, the web page's asset
        /// store ids, which the status window takes off with each finished file); when it is
        /// confirmed the upload is listed and queued, and taken off the list when it ends.
        /// </summary>
        private async void StartUpload(SnsAlbumData account, List<LrdAssetID> ids, List<string> storeIds)
        {
            if (Application.Current.MainWindow is not MainWindow main) return;
            if (ids.Count == 0) return;

            var parameter = new Dictionary<string, string>
            {
                { Resources.RES_strUpInfo_ID, account.ID },
                { Resources.RES_strUpInfo_Name, account.Name },
                { Resources.RES_strUpInfo_VisibleName, string.IsNullOrEmpty(account.DisplayName) ? account.Name : account.DisplayName },
                { Resources.RES_strUpInfo_UpContext, account.UploadContext ?? string.Empty },
            };
            var uploader = new UploaderClass(main);
            uploader.SetOperaionName(Resources.RES_strUpload);
            if (!await uploader.ShowUploader(Json.CreateJson(parameter).ToString(), ids, storeIds)) return;

            uploader.UIEnd += (s, e) => main.tMange.RemoveUploadClassFromList(LrdGlobalConst.UploadList, uploader);
            main.tMange.AddUploadClassToList(LrdGlobalConst.UploadList, uploader);
            main.tMange[LrdGlobalConst.UploadQueue]?.addOperation(uploader, null);
        }
    }
}
