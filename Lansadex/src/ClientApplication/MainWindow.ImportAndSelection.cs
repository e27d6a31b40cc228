/*
 * Part of the main window that acts on the selected folder-tree node (queue a favorite
 * registration, open it in Explorer, eject its device), toggles the audio-level OSD, and resolves
 * the current view page into its list control, photo list and selected image files. The import
 * section keeps item check states in step across a multi-selection on a background task. It then
 * recomputes import size or duplicate info and enables the import and register buttons. The last
 * handlers marshal copy and register progress tuples onto the UI thread for the progress bar and
 * percent label. State is shared through the global data store GD, the view model MWVM, the view
 * page uPage and the bCnagingFlag re-entry flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Days.GetFunction;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdConstant;
using Days.LrdUtility;
using Days.Properties;
using Days.QueuedCommand;
using GalsaVia;
using Microsoft.Web.WebView2.Core;
using static Days.JalveRio.FolderTreeViewModel;
using static System.Windows.Forms.Cursor;
using static System.Runtime.InteropServices.RuntimeInformation;

#pragma warning disable CS0436

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Add Favorite

        /// <summary>
        /// Takes the tree's selected node and builds a register parameter dictionary holding the
        /// node, a favorite item and, optionally, Recursive. It calls AddRefNode on the node, then
        /// queues an LrddbRegisterNode on the register queue. It returns silently when sender is
        /// not a MainWindow, there is no tree view, or the selection is not a TreeNode.
        /// </summary>
        protected void AddfavoriteForNode(object sender, ExecutedRoutedEventArgs e)
        {
            var main = sender as MainWindow;
            if (main == null) return;
            if (main.Sidebinding.treeview == null) return;
            var selecteditem = main.Sidebinding.treeview.Tree.SelectedItem;
            if (selecteditem != null)
            {
                var item = selecteditem as TreeNode;
                if (item == null) return;
                var param = new Dictionary<LrdCopyParamType, object>();
                // `as string` gives null for non-string parameters, so anything other than exactly
                // "Recursive" leaves the Recursive key absent rather than setting it to false.
                if ((e.Parameter as string) == "Recursive") param.Add(LrdCopyParamType.Recursive, true);
                param.Add(LrdCopyParamType.Favorite, new Days.LrdImageItem.FavoriteItem(3));
                param.Add(LrdCopyParamType.Node, item);
                item.AddRefNode();
                var lFNC = new LrddbRegisterNode(Days.Properties.Resources.RES_v03_strRegister, param);
                // The begin, update and end handlers are attached before the operation is handed
                // to the queue; UIUpdate routes progress to UpdateLibrary2.
                lFNC.UIBegin += ProgressbarStart;
                lFNC.UIUpdate += UpdateLibrary2;
                lFNC.UIEnd += ProgressbarEnd;

                // The null-conditional means nothing is queued when the register queue entry in
                // tMange is null.
                this.tMange[LrdGlobalConst.RegisterQueue]?.addOperation(lFNC, item);
            }
        }

        protected void CopyAndRegisterAndCreateCatalog(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #endregion Add Favorite

        #region Open By Folder

        /// <summary>
        /// Explorerを開くオペレーション
        /// </summary>
        private void OpenFolderClick2(object sender, RoutedEventArgs e)
        {
            // Uses the same guard chain as the favorite handler, then opens the selected
            // TreeNode's Path through LrdMenuCommand.OpenExplorer.
            var main = sender as MainWindow;
            if (main == null) return;
            if (main.Sidebinding.treeview == null) return;
            var selecteditem = main.Sidebinding.treeview.Tree.SelectedItem;
            if (selecteditem != null)
            {
                var item = selecteditem as TreeNode;
                if (item == null) return;
                var mng = new LrdMenuCommand();
                mng.OpenExplorer(item.Path);
            }
        }

        #endregion Open By Folder

        #region Eject Methods

        /// <summary>
        /// 取り外しタブを選択
        /// </summary>
        protected async void EjectMethod(object sender, RoutedEventArgs e)
        {
            // Ejects the device behind the selected tree node by building its eject command,
            // targeting the node, and running it on a worker task. An error box is shown when the
            // eject did not report success.
            try
            {
                var main = sender as MainWindow;
                if (main == null) return;
                if (main.Sidebinding.treeview == null) return;
                // Ejecting is refused while any of the three loading markers is showing.
                if (LoadingMarker.IsShowed || SizeLoadingMarker.IsShowed || SizeLoadingMarker2.IsShowed) return;

                var selecteditem = main.Sidebinding.treeview.Tree.SelectedItem;
                if (selecteditem != null)
                {
                    var item = selecteditem as TreeNode;
                    if (item == null) return;
                    var device = item.device;
                    // Only nodes that carry a device can be ejected; other nodes leave without
                    // showing anything.
                    if (device == null) return;
                    var dnode = item.thisNode;
                    var ejectres = false;
                    // The marker is cleared in the finally block, so it disappears whether the
                    // command returns early, throws ILrdCoreException or completes.
                    LoadingMarker.Begin(70);
                    try
                    {
                        // When GetCommand yields null, the return inside the try still runs the
                        // finally. It also skips the error box below.
                        using (var cmd = dnode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_Eject, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceUnknown))
                        {
                            if (cmd == null) return;
                            // The node vector is disposed right after SetTarget; the target is set
                            // before CanExecute is asked.
                            using (var nodes = new ILrdMediaDeviceNodeVector())
                            {
                                nodes.Add(dnode);
                                cmd.SetTarget(nodes);
                            }

                            if (cmd.CanExecute())
                            {
                                // On the worker the player instance, if any, is closed before
                                // Execute runs. GD.TaskStart returns a pair: when Item1 is true
                                // the method leaves without any message, otherwise Item2 is the
                                // eject result.
                                var taskres = await GD.TaskStart(Task.Factory.StartNew(() =>
                                {
                                    MWVM.GetPlayerInstance()?.Close();
                                    return cmd.Execute(null);
                                }), MethodBase.GetCurrentMethod().Name);
                                if (taskres.Item1) return;
                                ejectres = taskres.Item2;
                            }
                        }
                    }
                    catch (ILrdCoreException) { }
                    finally
                    {
                        LoadingMarker.Finish();
                    }

                    // Reached with ejectres false when CanExecute said no, when Execute returned
                    // false, or when an ILrdCoreException was caught above.
                    if (!ejectres) LrdCreateMessagebox.createMessagebox(LrdCreateMessage.EjectError);
                }
            }
            catch (NullReferenceException) { }
            catch (ILrdCoreException) { }
        }

        #endregion Eject Methods

        protected void OsdOnOffUpdate(object sender, RoutedEventArgs e)
        {
            var check = false;
            // Flips bDisplayAudioLevelOSD on the view page held in GD (true becomes false and
            // false becomes true), then refreshes the preview so the OSD follows the new value.
            if (!((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD) check = true;
            else check = false;
            ((ViewPageDlg)GD[LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD = check;
            UpdatePreviewForOSD(null);
            return;
        }

        internal ListBox GetCurrentListBox()
        {
            return GetFuction.GetCurrentListBox(this);
        }

        internal object GetCurrentListObject()
        {
            // The ListBox-based list interface is tried before the ListView-based one; any other
            // view object gives null.
            var viewobj = GetCurrentViewObject();
            if (viewobj is ISelectedAssetList<ListBoxItem, ListBox> dsp_lb_item) { return dsp_lb_item.GetListControl(); }
            else if (viewobj is ISelectedAssetList<ListViewItem, ListView> dsp_lv_item) { return dsp_lv_item.GetListControl(); }
            else { return null; }
        }

        internal object GetCurrentViewObject()
        {
            var mw = uPage;
            if (mw != null) return mw; else return null;
        }

        internal Days.LrdImageItem.PhotoList GetCurrentPhotoList()
        {
            // Uses the same two-interface dispatch as GetCurrentListObject; views implementing
            // neither give null.
            var viewobj = GetCurrentViewObject();
            if (viewobj is ISelectedAssetList<ListBoxItem, ListBox> dsp_lb_item) { return dsp_lb_item.GetPhotoList(); }
            else if (viewobj is ISelectedAssetList<ListViewItem, ListView> dsp_lv_item) { return dsp_lv_item.GetPhotoList(); }
            else return null;
        }

        internal Days.LrdImageItem.ImageFile GetSelectedImageFile()
        {
            // Null when nothing is selected or the selection is not an ImageFile, such as when
            // GetCurrentSelectionItem returns null.
            return GetCurrentSelectionItem() as Days.LrdImageItem.ImageFile;
        }

        internal ListBoxItem GetSelectedListBoxItem()
        {
            var lvObject = GetCurrentListBox();
            var item = GetCurrentSelectionItem();
            // Maps the selected data item back to its generated container; WPF returns null when
            // no container exists for the item.
            if (lvObject != null && item != null) return lvObject.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            else return null;
        }

        /// <summary>
        /// 画面上に配備されているitemを返します。
        /// </summary>
        internal Type GetInterfaceType()
        {
            // The view page's "DetailView" element decides the item type. If it resolves to a
            // ListView, the result is ListViewItem; otherwise it is ListBoxItem.
            if (uPage.FindName("DetailView") is ListView) return new ListViewItem().GetType(); else return new ListBoxItem().GetType();
        }

        internal List<Days.LrdImageItem.ImageFile> GetValidImageFiles(IList list)
        {
            List<Days.LrdImageItem.ImageFile> files = new List<Days.LrdImageItem.ImageFile>();
            // Because && binds tighter than ||, an item passes when it has a Guid with a non-zero
            // id, or when its AssetId is non-null. For example, Guid null with AssetId set is
            // kept. A null list or a caught exception yields an empty list.
            if (list != null)
                try { files = list.OfType<Days.LrdImageItem.ImageFile>().Where(p => p.Guid != null && p.Guid.id != 0 || p.AssetId != null).ToList(); } catch (ArgumentNullException) { } catch (InvalidCastException) { } catch (NullReferenceException) { }
            return files;
        }

        internal IEnumerable<ulong> GetCurrentSelectedAssetIDs()
        {
            // Any view that is not the ListBox variant is tried as the ListView variant; if it is
            // neither, the result is null rather than an empty sequence.
            if (GetCurrentViewObject() is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                var list = GetCurrentViewObject() as ISelectedAssetList<ListBoxItem, ListBox>;
                if (list == null) return null;
                return list.GetSelectedList();
            }
            else
            {
                var list = GetCurrentViewObject() as ISelectedAssetList<ListViewItem, ListView>;
                if (list == null) return null;
                return list.GetSelectedList();
            }
        }

        /// <summary>
        /// Listbox内で現在選択されている データオブジェクトを返す
        /// </summary>
        internal object GetCurrentSelectionItem()
        {
            // The list box selection takes priority; only when there is no list box does a
            // thumbnail web view supply MWVM.WebViewState.SelectedItem.
            var box = GetCurrentListBox();
            if (box != null) return box.SelectedItem;
            else if (GetCurrentViewObject() is LrdThumbnailWebView) { return MWVM.WebViewState.SelectedItem; }
            else return null;
        }

        internal IList GetCurrentSelectionItems()
        {
            try
            {
                var box = GetCurrentListBox();
                // Stricter than GetValidImageFiles: it needs a Guid with a non-zero id, and
                // AssetId is not considered. When there is no list box or an exception is caught,
                // it returns null, not an empty list.
                if (box != null) return box.SelectedItems.OfType<Days.LrdImageItem.ImageFile>().Where(p => p.Guid != null && p.Guid.id != 0).ToList();
            }
            catch (ArgumentNullException) { }
            catch (InvalidCastException) { }
            catch (NullReferenceException) { }
            return null;
        }

        internal List<Days.LrdImageItem.ImageFile> GetViewdImageFile()
        {
            var list = GetCurrentViewObject();
            List<Days.LrdImageItem.ImageFile> images = new List<Days.LrdImageItem.ImageFile>();
            if (list is ISelectedAssetList<ListBoxItem, ListBox> dsp_lb_item)
            {
                // Each viewed container's Content is cast to ImageFile. Cast throws if any content
                // is of another type, and nothing in this method catches that.
                var lis = dsp_lb_item.GetViewedList().ToArray();
                images = lis.Select(i => i.Content).Cast<Days.LrdImageItem.ImageFile>().ToList();
            }
            else if (list is ISelectedAssetList<ListViewItem, ListView> dsp_lv_item)
            {
                var lis = dsp_lv_item.GetViewedList().ToArray();
                images = lis.Select(i => i.Content).Cast<Days.LrdImageItem.ImageFile>().ToList();
            }
            return images;
        }

        #region Import Menu

        internal async void ImportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // bCnagingFlag is raised inside the background task and cleared in its finally, so
                // clicks that arrive while an update is running are ignored.
                if (!bCnagingFlag)
                {
                    var che = sender as CheckBox;
                    var item = che?.DataContext as Days.LrdImageItem.ImageFile;
                    var box = GetCurrentListBox();
                    var selItem = box.SelectedItems;
                    // If the clicked checkbox's item is not among the selected items, it becomes
                    // the sole selection. Clicking a checkbox inside a multi-selection therefore
                    // applies to every selected item, and clicking elsewhere applies to that item
                    // alone.
                    var cont = selItem.OfType<Days.LrdImageItem.ImageFile>().FirstOrDefault(p => p.Guid == item.Guid);
                    if (cont == null)
                    {
                        box.SelectedItem = item;
                    }

                    // The selection is read on the UI thread and handed to the task inside the
                    // state tuple, not read from the worker.
                    var items = GetCurrentSelectionItems();
                    await importCheckTF.StartNew((arg) =>
                    {
                        try
                        {
                            bCnagingFlag = true;
                            var tup = arg as Tuple<IList, Days.LrdImageItem.ImageFile>;

                            // Copies the clicked item's checkItem to every selected image in
                            // parallel; bCheckItem gets false when checkItem is null.
                            tup.Item1.Cast<Days.LrdImageItem.ImageFile>().AsParallel().ForAll(p =>
                            {
                                p.checkItem = tup.Item2.checkItem;
                                p.bCheckItem = tup.Item2.checkItem ?? false;
                            });
                            // Collects the Guids of every item in GD.PL that is checked and has a
                            // non-null, non-zero Guid, across the whole photo list rather than
                            // only the selection.
                            var ids = GD.PL.getArray()
                                .Where(r => r.Guid != null && r.Guid != 0 && (r.checkItem ?? false))
                                .Select(r => r.Guid).ToArray();

                            using (var mids = new ILrdAssetIDVector(ids))
                            {
                                if (CurrentDataBase.IsValidDB)
                                {
                                    // The shared copy of the current database is released by the
                                    // using block once the size query returns.
                                    using (var db = CurrentDataBase.GetCurrentDB().shared_copy())
                                    {
                                        try
                                        {
                                            var result = importInfoParam.GetTotalAssetSize(db.get, mids);
                                            // The size result is posted back to the dispatcher
                                            // because ImportCombo and the MWVM button flag are
                                            // updated from it. The checked ids are captured so the
                                            // register button can follow them.
                                            if (Application.Current != null) Application.Current.Dispatcher.BeginInvoke((Action<bool>)(IsImport =>
                                            {
                                                ImportButtonEnableCheck(IsImport);
                                                buttonEnabledChange(ids);
                                            }), result);
                                        }
                                        catch { }
                                    }
                                }
                                else
                                {
                                    // Without a valid current database, duplicate info is
                                    // refreshed instead: all non-zero Guids of the list are passed
                                    // together with the checked subset.
                                    var rids = GD.PL.getArray().Where(p0 => p0.Guid != null && p0.Guid != 0).Select(p => p.Guid).ToArray();
                                    using (var mridss = new ILrdAssetIDVector(rids))
                                    {
                                        dupInfoParam.ChangeSelectedItem(GD.DB, mridss, mids);
                                    }
                                }
                            }
                        }
                        catch { }
                        finally { bCnagingFlag = false; }
                    }, new Tuple<IList, Days.LrdImageItem.ImageFile>(items, item));
                }
            }
            catch (NullReferenceException) { }
            catch (InvalidOperationException) { }
            catch (InvalidCastException) { }
        }

        /// <summary>
        /// ImportCombo is disabled for a fixed HDD. The register button is off on a fixed HDD in
        /// the registerTab mode, or whenever no ids are checked. For example, a removable device
        /// with three checked ids turns it on.
        /// </summary>
        public void buttonEnabledChange(LrdAssetID[] ids)
        {
            var node = (Sidebinding.treeview.Tree.SelectedItem as TreeNode);
            var state = node?.GetDeviceMediaType();
            if (state == LrdMediaDeviceType.LrdMediaDeviceTypeFixedHDD) ImportCombo.IsEnabled = false;
            else ImportCombo.IsEnabled = true;
            if (state == LrdMediaDeviceType.LrdMediaDeviceTypeFixedHDD && MWVM.currentImportTabMode.Value == "registerTab") MWVM.RegisterFilesButtonIsEnabled.Value = false;
            else if (ids.Count() == 0) MWVM.RegisterFilesButtonIsEnabled.Value = false;
            else MWVM.RegisterFilesButtonIsEnabled.Value = true;
        }

        private void ImportButtonEnableCheck(bool? b)
        {
            // A null b leaves the Tag unchanged. Otherwise a zero selected-item size forces Tag to
            // true, whatever b says; any other size stores b.
            if (b.HasValue)
            {
                if (importInfoParam.GetSelectedItemSize() == 0) ImportCombo.Tag = true;
                else ImportCombo.Tag = b ?? true;
            }
        }

        //内部ラベル変更
        internal void ImportingLabel(object tup)
        {
            // Shows the loading marker and swaps the transfer grid for the progress grid before
            // the label texts are set.
            LoadingMarker.Begin(70);
            TransferProgressGrid.Visibility = Visibility.Visible;
            TransferGrid.Visibility = Visibility.Collapsed;
            string phrase = null;

            // The percent label starts from the resource format filled with "0".
            string percentNumber = string.Format(Days.Properties.Resources.Culture, Days.Properties.Resources.RES_strImportProgressNumber, "0");
            if (tup != null)
            {
                var lis = tup as List<Tuple<LrdImportTag, string>>;
                string tag = string.Empty;
                tag = Days.Properties.Resources.RES_strTags + " : " + lis.FirstOrDefault(p => p.Item1 == LrdImportTag.Tags)?.Item2; //タグ
                tag = tag + ", " + Days.Properties.Resources.RES_strComment + " : " + lis.FirstOrDefault(p => p.Item1 == LrdImportTag.Comment)?.Item2; //コメント
                tag = tag + ", " + Days.Properties.Resources.RES_v03_strRating + " : ★ x " + lis.FirstOrDefault(p => p.Item1 == LrdImportTag.Favorites)?.Item2.ToString(); //レーティング
            }
            ProgressLabel.Text = phrase;
            ProgressPercentLabel.Text = percentNumber;
        }

        //デバイスからのインポートをライブラリにも反映する
        internal void UpdateLibrary_CopyRegister(object argo, EventArgs e)
        {
            Tuple<string, ulong, ulong> tup = null;
            // Either executor type is reduced to (label, total files, processed files); the
            // register executor is checked before the copy executor.
            if (argo is Tuple<string, ILrdRegisterExecutor> tup1)
                tup = new Tuple<string, ulong, ulong>(tup1.Item1, tup1.Item2.GetNumberOfFile(), tup1.Item2.GetNumberOfProcessedFile());
            if (tup == null && argo is Tuple<string, ILrdCopyExecuter> tup2)
                tup = new Tuple<string, ulong, ulong>(tup2.Item1, tup2.Item2.GetNumberOfFile(), tup2.Item2.GetNumberOfProcessedFile());
            // Wrapping tup in an object array passes it as the single argument of the
            // Action<object>.
            Application.Current.Dispatcher.BeginInvoke((Action<object>)((arg) =>
            {
                var agrs = arg as Tuple<string, ulong, ulong>;
                var totalFiles = agrs.Item2;
                var currentFiles = agrs.Item3;
                if (progress == null) return;
                progress.Maximum = totalFiles;
                progress.Value = currentFiles;
                // Shows, for example, "Copy:12/40" with a maximum of 40 and a value of 12, when
                // Item1 is "Copy", 12 files are processed and 40 exist.
                progress.Text = agrs.Item1 + ":" + currentFiles.ToString() + "/" + totalFiles.ToString();
            }), new object[] { tup });
        }

        //デバイスからのインポートをImport用プログレスバーに反映する
        internal void UpdateLibrary_CopyRegister2(object argo, EventArgs e)
        {
            Tuple<string, uint, uint, string> tup = null;
            if (argo is Tuple<string, uint, uint, string> tup1)
                tup = new Tuple<string, uint, uint, string>(tup1.Item1, tup1.Item2, tup1.Item3, tup1.Item4);
            Application.Current.Dispatcher.BeginInvoke((Action<object>)((arg) =>
            {
                var agrs = arg as Tuple<string, uint, uint, string>;
                var totalFiles = agrs.Item2;
                var currentFiles = agrs.Item3;
                if (progress == null) return;
                // The maximum is fixed at 1.0, and the value is computed from the tuple's two
                // counters.
                progress.Maximum = 1.0f;
                progress.Value = (float)totalFiles / (float)currentFiles;
                // Item4, when present, is appended in parentheses, so "Importing" with "DCIM"
                // reads "Importing  ( DCIM )".
                if (string.IsNullOrEmpty(agrs.Item4)) progress.Text = agrs.Item1;
                else progress.Text = agrs.Item1 + "  ( " + agrs.Item4 + " )";
            }), new object[] { tup });
        }

        //デバイスからのインポートをImport用プログレスバーに反映する
        internal void UpdateLibrary_CopyRegister_ForImportBar(object argo, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action<object>)((arg) =>
            {
                var tup = argo as Tuple<string, string>;
                // The percent label is only updated while an importing drive is stored in GD. The
                // system bind list must also hold an entry for that drive's URI whose first flag
                // is true.
                if (GD[LrdGlobalConst.ImportingDrive] != null)
                {
                    var rlis = GD[LrdGlobalConst.kGD_SystemBindList] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
                    var desTemp = GD[LrdGlobalConst.ImportingDrive] as shared_ref<ILrdMediaDeviceNode>;

                    if (desTemp == null || desTemp.get == null) return;
                    var hash = desTemp.get.GetURI();
                    if (rlis != null)
                    {
                        // Locks the bind list object itself, so other code locking the same list
                        // cannot change it between the lookup and the check.
                        lock (rlis)
                        {
                            var kvp = rlis.FirstOrDefault(k => k.Key == hash);
                            // Comparing with the default pair detects the FirstOrDefault miss,
                            // where no key matched the URI.
                            if (rlis.Count > 0 && !kvp.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>)) && kvp.Value.Item1)
                            {
                                // Item2 of the string pair is used as the percent text as given.
                                ProgressPercentLabel.Text = tup.Item2;
                                LoadingMarker.Begin(70);
                            }
                        }
                    }
                }
            }), new object[] { argo });
        }

        //デバイスからのインポートをImport用プログレスバーに反映する
        internal void UpdateLibrary_CopyRegister_ForImportBar2(object argo, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action<object>)((arg) =>
            {
                // Any exception inside the dispatched work is swallowed, so a malformed tuple only
                // skips this update.
                try
                {
                    var tup = argo as Tuple<string, uint, uint, string>;
                    if (GD[LrdGlobalConst.ImportingDrive] != null)
                    {
                        var rlis = GD[LrdGlobalConst.kGD_SystemBindList] as List<KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>>;
                        var desTemp = GD[LrdGlobalConst.ImportingDrive] as shared_ref<ILrdMediaDeviceNode>;

                        if (desTemp == null || desTemp.get == null) return;
                        var hash = desTemp.get.GetURI();
                        if (rlis != null)
                        {
                            lock (rlis)
                            {
                                var kvp = rlis.FirstOrDefault(k => k.Key == hash);
                                if (rlis != null && rlis.Count > 0 && !kvp.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, shared_ref<ILrdContentDB>>>)) && kvp.Value.Item1)
                                {
                                    // Formats processed over total as a percentage. For example,
                                    // 25 and 200 give 0.125, which "#0.00 %" shows as "12.50 %".
                                    // Since the division is done in double, a zero Item3 yields
                                    // Infinity or NaN text rather than an exception.
                                    var percent = ((double)tup.Item2 / tup.Item3).ToString("#0.00 %");
                                    if (!string.IsNullOrEmpty(tup.Item4)) percent = percent + "  ( " + tup.Item4 + " )";
                                    ProgressPercentLabel.Text = percent;
                                    LoadingMarker.Begin(70);
                                }
                            }
                        }
                    }
                }
                catch { }
            }), new object[] { argo });
        }

        #endregion Import Menu
    }
}
