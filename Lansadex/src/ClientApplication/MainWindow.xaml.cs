/*
 * Handles the main window's import, bulk import, register and cancel actions, and the shortcut-key
 * plumbing for its menus. The import and register handlers gather the checked items of GD.PL and
 * the selected tree node into an LrdCopyParamType-keyed dictionary. They hand it to
 * LrdMenuCommand, or to a register command queued on the copy queue. ProgressbarImport takes a
 * dictionary of the same kind: it hides the transfer progress, releases the node and, through
 * ImportCancelfromTask, unregisters the importing drive; cancelling instead finds the running
 * operation in the copy queue by the node's URI. SetImportedItemVisible removes already-imported
 * items from GD.PL, remembering their positions in MWVM.NonDisplayList, and puts them back later.
 * The key methods build window InputBindings from KeyBindingTable and MWVM.KeyBindingTable, route
 * key events through them and KeyBindingTable2, and write shortcut text into menu items, in the
 * order InitializeMenu calls them.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using Vanara.Extensions;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Import list update operation.
        /// <summary>
        /// インポート中のプログレスバーが無くなったら停止してグレーアウトを解除する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        internal void ProgressbarImport(object obj, EventArgs e)
        {
            // CdeAdd here is paired with CdeDec in the finally block of the queued delegate, so
            // the two calls stay balanced whether the queued work succeeds or throws.
            GD.CdeAdd();
            // The work is posted asynchronously to the UI dispatcher with obj as its argument, so
            // this handler returns at once and the controls are touched only on the UI thread.
            Application.Current.Dispatcher.BeginInvoke((object arg) =>
            {
                TreeNode treeNode = null;
                try
                {
                    ILrdMediaDeviceNode thisNode = null;
                    // If obj is not such a dictionary, arguments is null, ContainsKey throws and
                    // the empty catch below ends the work; the finally block still runs.
                    Dictionary<LrdCopyParamType, Object> arguments = arg as Dictionary<LrdCopyParamType, object>;
                    if (arguments.ContainsKey(LrdCopyParamType.Node))
                        treeNode = arguments[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;

                    if (treeNode != null)
                    {
                        thisNode = treeNode.thisNode;
                    }
                    // The progress field is nulled after collapsing, so a later call skips this
                    // step.
                    if (progress != null)
                    {
                        progress.Visibility = Visibility.Collapsed;
                        progress = null;
                    }
                    if (GD[LrdGlobalConst.ImportingDrive] != null)
                    {
                        shared_ref<ILrdMediaDeviceNode> import_node = GD[LrdGlobalConst.ImportingDrive] as shared_ref<ILrdMediaDeviceNode>;
                        // The transfer grids are switched back only when the finished node has the
                        // same URI as the node stored under ImportingDrive; an import on another
                        // drive leaves them as they are.
                        if (import_node != null && import_node.get.GetURI() == thisNode.GetURI())
                        {                 
                            TransferProgressGrid.Visibility = Visibility.Hidden;   //待機アイテムをプログレッシブ表示しない.
                            TransferGrid.Visibility = Visibility.Visible; //Work No3382.
                        }
                    }
                    // Unregistering is the default and an OVERWRITE_SERIAL entry inverts it:
                    // OVERWRITE_SERIAL = true gives bUnreg = false, so ImportCancelfromTask only
                    // finishes the loading marker and leaves the import registration in place.
                    bool bLegacyView = true;
                    if (arguments.ContainsKey(LrdCopyParamType.OVERWRITE_SERIAL))
                        bLegacyView = !(bool)arguments[LrdCopyParamType.OVERWRITE_SERIAL];
                    ImportCancelfromTask(thisNode, bUnreg: bLegacyView);
                }
                catch
                {

                }
                finally
                {
                    // The node reference is released even when the work above throws.
                    if (treeNode != null)
                        treeNode.SubRefNode();
                    GD.CdeDec();
                }
            }, obj);

        }

        /// <summary>
        /// 今回のインポートで増えたアイテムのサイズを更新します.
        /// shadowイベントはどうするか.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        internal void UpdateImportBar(object obj, EventArgs e)
        {
            // Delegates to importInfoParam; obj and e are not used.
            importInfoParam.ChangeDrive();
        }

        /// <summary>
        /// サムネイルを更新する.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        internal void UpdateThumbNail(object obj, EventArgs e)
        {
        }


        /// <summary>
        /// Import By Menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportButtonClicked(object sender, RoutedEventArgs e)
        {
            // Every exception in this handler is swallowed by the empty catch, so a failure just
            // leaves the import unstarted.
            try
            {
                //checked item.
                ulong size = importInfoParam.GetSelectedItemSize();
                // Nothing checked (selected size 0) shows a warning and returns before the loading
                // marker starts.
                if (size == 0)
                {
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ImportNoSelectWarning);
                    return;
                }
                LoadingMarker.Begin(70);
                PhotoList photoShadow = GD.PL;
                List<LrdAssetID> RegisterList = new List<LrdAssetID>();
                using (var Cache = new ILrdAssetIDVector())
                {
                    // Only items that are checked and have a non-zero Guid are collected, in GD.PL
                    // order.
                    foreach (var p in photoShadow.Where(p => p.Guid != 0))
                    {
                        if (p.checkItem == true)
                        {
                            RegisterList.Add(p.Guid);
                        }
                    }
                }
                if (this.Sidebinding.treeview == null) return;
                object item = Sidebinding.treeview.Tree.SelectedItem;
                if (item == null) return;
                // The selection must be a TreeNode; any other item ends the handler.
                TreeNode tn = item as JalveRio.FolderTreeViewModel.TreeNode;
                if (tn == null) return;
                //20160219 RGB0.2b4 Copy by Header method.
                Dictionary<LrdCopyParamType, Object> texts = new Dictionary<LrdCopyParamType, Object>();
                // The dictionary carries the tag items and the target node, plus the bin ID when a
                // bin folder is set; the bulk import and register handlers build the same
                // dictionary.
                CreateTagRegisterItems(texts);
                texts.Add(LrdCopyParamType.Node, tn);

                //register current bin folder to a row in MCOPY_REGIST table.
                if (!string.IsNullOrEmpty(MWVM.TargetBinFolder))
                {
                    // The bin ID is added only when TargetBinFolder is non-empty, so anything
                    // reading the dictionary has to treat TargetBin as optional.
                    texts.Add(LrdCopyParamType.TargetBin, MWVM.findBinID());
                }
                LrdMenuCommand com = new LrdMenuCommand();
                com.CopyToRegisterFiles_Main(tn, RegisterList, texts);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Import Cancel by menu
        /// And if import by event (plug-in) then cancel import task, too.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Only NullReferenceException and ApplicationException are swallowed here; any other
            // exception propagates to the caller.
            try
            {
                // Cancelling applies only while the side bar shows the file system; in other side
                // bar modes the button does nothing.
                if (CurrentSideBarItem == LrdCurrentSideBar.FileSystem)
                {
                    TreeNode tn = Sidebinding.treeview.Tree.SelectedItem as TreeNode;
                    if (tn != null)
                    {
                        string val = tn.thisNode.GetURI();
                        //give up thread.
                        var found = tMange[LrdGlobalConst.CopyQueue]?.FindLrdOperation(val);
                        // Operations in the copy queue are matched by the selected node's URI;
                        // with no queue or no match nothing happens.
                        if (found != null)
                        {
                            bool? bflg = false;
                            string opeName = found.GetOperationName();
                            // Only an operation named "Bulk Import" asks the user to confirm; any
                            // other operation is cancelled without asking.
                            if (opeName == "Bulk Import")
                                bflg = LrdCreateMessagebox.createMessagebox(LrdCreateMessage.CancelBulkImport);//if bulk copy is under process_second
                            else
                                bflg = true;
                            // GetValueOrDefault treats a null dialog result like a refusal, so
                            // only an explicit true cancels.
                            if (bflg.GetValueOrDefault())
                            {//cancel bulk copy and others.
                                found.SetObject(true);  //Cancel And Output Log.2019/11/7.
                                found.Cancel();
                                // After cancelling, the progress grid is hidden, the transfer grid
                                // restored and the node unregistered, the same end state
                                // ProgressbarImport sets when an import on the importing drive
                                // ends.
                                TransferProgressGrid.Visibility = Visibility.Hidden;
                                TransferGrid.Visibility = Visibility.Visible;
                                ImportCancelfromTask(tn.thisNode, bUnreg: true);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (System.ApplicationException) { }
        }

        /// <summary>
        /// 入力表示のカレントドライブ設定を解除する.
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="bUnreg"></param>
        private void ImportCancelfromTask(ILrdMediaDeviceNode dev = null, bool bUnreg = true)
        {
            //refleshing signboard.
            if (bUnreg)
                ImportOpe.UnregisterImporting(dev);
            //hide loading bar.
            LoadingMarker.Finish();
        }


        /// <summary>
        /// Show or Hide Imported item by program.
        /// 
        /// * screen change while/invisible,make task before,and then make task.
        /// </summary>
        /// <param name="bVisible"></param>
        private async void SetImportedItemVisible(bool bVisible)
        {
            //same action-if set copy time.
            if (bCheckBypass || GD.PL == null) return;
            // The work runs through switchItemVisibleTaskFactory with bVisible as its state; list
            // changes go to the UI thread via Dispatcher.Invoke, and the result text is updated
            // after the await.
            await switchItemVisibleTaskFactory.StartNew((object arg) =>
            {
                if ((bool)arg)
                {
                    // Show: items saved in NonDisplayList are reinserted in saved order, skipping
                    // any that GD.PL already contains.
                    if (MWVM?.NonDisplayList != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                foreach (var item in MWVM.NonDisplayList)
                                {
                                    if (!GD.PL.Contains(item.Item2))
                                    {
                                        // Saved indexes are clamped to the current count: an item
                                        // saved at 8 while GD.PL holds 5 items is appended at 5.
                                        // Reinserting in ascending saved order restores positions:
                                        // items saved at 2 and 5 go back to 2, then 5.
                                        var IRange = Math.Min(item.Item1, GD.PL.Count);
                                        GD.PL.Insert(IRange, item.Item2);
                                    }
                                }

                            }
                            catch (InvalidOperationException)
                            {
                            }
                            catch (System.NullReferenceException) { }
                        });
                        // Runs only after the UI-thread reinsert has finished, since
                        // Dispatcher.Invoke waits for it.
                        MWVM.ClearDisplayImportedItem();
                    }
                }
                else
                {
                    // Hide runs only when NonDisplayList is null; once it holds a list, even an
                    // empty one, further hide calls change nothing.
                    if (MWVM == null) return;
                    if (MWVM.NonDisplayList == null)
                    {
                        // Set to an empty list first, so with an empty GD.PL the list stays empty
                        // but non-null.
                        MWVM.NonDisplayList = new List<Tuple<int, ImageFile>>();
                        if (GD.PL.Count > 0)
                        {
                            // The query runs on the task factory's thread; an
                            // InvalidOperationException, such as GD.PL changing while it is
                            // enumerated, drops this step and leaves NonDisplayList as the empty
                            // list set above.
                            try
                            {
                                //index,item
                                MWVM.NonDisplayList = GD.PL.Where(p => p.AlreadyImport == Visibility.Visible)
                                                            .Select(val => new Tuple<int, ImageFile>(GD.PL.IndexOf(val), val)).ToList();
                                // Indexes are computed by ToList before any removal, so each entry
                                // records the item's position in the full list; the removals then
                                // run on the UI thread.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    foreach (var item in MWVM.NonDisplayList)
                                    {
                                        GD.PL.Remove(item.Item2);
                                    }
                                });
                            }
                            catch (InvalidOperationException)
                            {
                            }
                            catch (System.NullReferenceException) { }
                        }
                    }
                }

            }, bVisible);

            //Character change.
            MWVM?.SetResultTextDetail((GD.PL == null ? 0 : GD.PL.Count()));
        }

        /// <summary>
        /// Bulk Import.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BulkImportButtonClicked(object sender, RoutedEventArgs e)
        {
            if (this.Sidebinding.treeview == null) return;
            object item = this.Sidebinding.treeview.Tree.SelectedItem;
            if (item == null) return;

            //shallow copyはオーナー権限の移譲が起こるから危ない.
            TreeNode node = item as TreeNode;
            // Both the selection and its underlying thisNode must be present; otherwise nothing is
            // started.
            if (node == null || node.thisNode == null) return;

            //20160219 RGB0.2b4 Copy by Header method.
            Dictionary<LrdCopyParamType, Object> texts = new Dictionary<LrdCopyParamType, Object>();
            CreateTagRegisterItems(texts);
            texts.Add(LrdCopyParamType.Node, node);

            if (!string.IsNullOrEmpty(MWVM.TargetBinFolder))
            {
                texts.Add(LrdCopyParamType.TargetBin, MWVM.findBinID());
            }

            // A reference on the node is taken before the command receives it; ProgressbarImport
            // releases one with SubRefNode on the node it finds in its argument dictionary.
            node.AddRefNode();
            LrdMenuCommand com = new LrdMenuCommand();
            com.BulkImportAction(node, texts);
        }

        /// <summary>
        /// Clicked the [Register] button by Menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterButtonClicked(object sender, RoutedEventArgs e)
        {
            // As in ImportButtonClicked, every exception is swallowed, so a failure queues
            // nothing.
            try
            {
                //checked item.
                ulong size = importInfoParam.GetSelectedItemSize();
                if (size == 0)
                {
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ImportNoSelectWarning);
                    return;
                }
                //copy destination is current db's CREATNOLOCK uri.
                JalveRio.FolderTreeViewModel.TreeNode _currentTree = null;
                LrdCurrentSideBar curItem = (LrdCurrentSideBar)LrdGlobalData.Instance[LrdGlobalConst.CurrentSideBarItem];
                var item = Sidebinding.treeview.Tree?.SelectedItem;
                _currentTree = item as JalveRio.FolderTreeViewModel.TreeNode;
                // A null selection gives null from the ?. call, which is not false, so it passes
                // here and is stopped at the treenode test below; only a node that reports it
                // cannot register ends here.
                if (_currentTree?.CanRegisterFiles() == false) return;
                LoadingMarker.Begin(70);
                PhotoList photoShadow = GD.PL;
                List<LrdAssetID> RegisterList = new List<LrdAssetID>();
                // Same selection rule as the import handler: checked items with a non-zero Guid.
                photoShadow.Where(p => p.Guid != 0).ForEach(i =>
                {
                    if (i.checkItem == true)
                        RegisterList.Add(i.Guid);
                });

                var treenode = this.Sidebinding.treeview?.Tree?.SelectedItem as JalveRio.FolderTreeViewModel.TreeNode;
                if (treenode == null) return;

                // The IDs are wrapped in an ILrdAssetIDVector, disposed at the end of the block,
                // and resolved to URIs by the current database; with no valid database nothing is
                // queued.
                using (var Cache = new ILrdAssetIDVector(RegisterList))
                {
                    if (CurrentDataBase.IsValidDB)
                    {
                        string[] _items = CurrentDataBase.GetCurrentDB().get.GetURIList(Cache).ToArray();

                        Dictionary<LrdCopyParamType, Object> texts = new Dictionary<LrdCopyParamType, Object>();
                        texts.Add(LrdCopyParamType.Node, treenode);

                        CreateTagRegisterItems(texts);

                        //register current bin folder to a row in MCOPY_REGIST table.
                        if (!string.IsNullOrEmpty(MWVM.TargetBinFolder))
                        {
                            texts.Add(LrdCopyParamType.TargetBin, MWVM.findBinID());
                        }

                        // The command gets the localized register title and the parameter
                        // dictionary; its UI events are wired before it is queued, so its first
                        // callbacks already reach the handlers.
                        LrddbRegisterFileCommand com = new LrddbRegisterFileCommand(Days.Properties.Resources.RES_v03_strRegister, texts);
                        com.UIBegin += new UIBeginHandler(ProgressbarStart);
                        com.UIUpdate += new UIUpdateHandler(UpdateLibrary2);
                        com.UIEnd += new UIEndHander(ProgressbarEnd);

                        // With no copy queue the ?. skips queuing and the command is dropped.
                        tMange[LrdGlobalConst.CopyQueue]?.addOperation(com, _items);
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Menu Input Gesture changer.
        /// </summary>
        /// <param name="menuItem"></param>
        internal void SetInputGestureText(MenuItem menuItem, bool bClear)
        {
            if (menuItem == null) return;
            // Submenus are handled first, recursively, so every nested MenuItem is set or cleared
            // before its parent.
            foreach (Object obj in menuItem.Items)
            {
                MenuItem item = obj as System.Windows.Controls.MenuItem;
                if (item is not null)
                    SetInputGestureText(item, bClear);
            }

            if (bClear)
                menuItem.InputGestureText = string.Empty;
            else
            {
                //MyItems (default)
                KeyBindingInfo kInfo = KeyBindingTable.Concat(MWVM.KeyBindingTable).FirstOrDefault(p => p.command == menuItem.Command);
                // The command is looked up in KeyBindingTable, then MWVM.KeyBindingTable; if the
                // result has default key and modifiers, KeyBindingTable2 is searched instead.
                if (kInfo.key == default && kInfo.modifiers == default)
                {
                    //MyProject.
                    kInfo = KeyBindingTable2.FirstOrDefault(p => p.command == menuItem.Command);
                    // Both branches build the text from whichever entry was found.
                    menuItem.InputGestureText = LrdGUIHelper.MakeShortcutKeyString(kInfo.key, kInfo.modifiers);
                }
                else
                    menuItem.InputGestureText = LrdGUIHelper.MakeShortcutKeyString(kInfo.key, kInfo.modifiers);
            }
        }

        /// <summary>
        /// Collects the MenuItems under FileMenu with FindVisualChild and sets or clears the
        /// shortcut text of each, recursively through its submenus.
        /// </summary>
        internal void UpdateInputGestureText(bool bClear)
        {
            List<MenuItem> menus = new List<MenuItem>();
            FileMenu.FindVisualChild(menus);
            if (menus is not null)
            {
                foreach (MenuItem item in menus)
                {
                    SetInputGestureText(item, bClear);
                }
            }
        }

        /// <summary>
        /// CommandBindingとキーを連結します.
        /// </summary>
        internal void InitializeInputBindings(bool bClear)
        {
            // Stores the scheduler of the current synchronization context in ui_task, so this must
            // run on the UI thread; FromCurrentSynchronizationContext throws
            // InvalidOperationException where there is no context.
            ui_task = TaskScheduler.FromCurrentSynchronizationContext();
            // Without bClear the existing bindings stay, and each call adds the table entries
            // again.
            if (bClear)
                this.InputBindings.Clear();

            foreach (KeyBindingInfo info in KeyBindingTable.Concat(MWVM.KeyBindingTable))
            {
                // Entries without a command or key are skipped; the window's table comes first,
                // then MWVM's.
                if (info.command == null || info.key == default) continue;
                KeyBinding binding = new KeyBinding(info.command, info.key, info.modifiers);
                this.InputBindings.Add(binding);
            }
        }

        /// <summary>
        /// key processing in ProcessViewer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ProcessingVideoSliderKeyEvent(object sender, KeyEventArgs e)
        {
            // When the IME handled the keystroke, the key it processed is used instead of e.Key.
            Key key = e.ImeProcessedKey == Key.None ? e.Key : e.ImeProcessedKey;
            // Every matching entry runs, not just the first. Modifiers must equal
            // Keyboard.Modifiers exactly, so Ctrl+Shift does not match a Ctrl-only entry; the
            // command receives the sender and the key arguments as a tuple.
            foreach (KeyBindingInfo binding in PreviewBindingTable)
            {
                if (binding.key == key && binding.modifiers == Keyboard.Modifiers)
                {
                    if (binding.command != null && binding.command.CanExecute(sender))
                    {
                        binding.command.Execute(new Tuple<Object, KeyEventArgs>(sender, e));
                    }
                }
            }
        }


        /// <summary>
        /// Work degilent/重複起動時に移動ウィンドウからACTIVATEをもらうとコールされてコケます.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal bool ProcessingKeyEvent(object sender, KeyEventArgs e)
        {
            Key key = e.ImeProcessedKey == Key.None ? e.Key : e.ImeProcessedKey;
            // With twvm.Value set, a key listed in FunctionKeyItems pressed with Control alone is
            // forwarded to it and reported as handled; this check uses e.Key rather than the
            // IME-resolved key.
            if (MWVM.twvm.Value != null)
            {
                var found = FunctionKeyItems.Where(p => p == e.Key);
                if (found.Count() != 0 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    MWVM.twvm.Value.RaiseEvent(e.Key);
                    return true;
                }
            }

            foreach (var item in this.InputBindings)
            {
                KeyBinding binding = item as KeyBinding;
                if (binding != null)
                {
                    // The first InputBinding whose key and modifiers match ends the search and
                    // returns true, even when its command is null or cannot execute, so the key
                    // counts as handled either way.
                    if (binding.Key == key && binding.Modifiers == Keyboard.Modifiers)
                    {
                        if (binding.Command != null && binding.Command.CanExecute(sender))
                            binding.Command.Execute(new Tuple<Object, KeyEventArgs>(sender, e));
                        return true;
                    }
                }
            }

            // KeyBindingTable2 is consulted only in the project-folder side bar, and unlike
            // InputBindings a match counts as handled only when its command executes.
            if (CurrentSideBarItem == LrdCurrentSideBar.SUB_SIDEBAR_ID_PROJECTFOLDER)  //1842
            {
                //Work No3386
                foreach (KeyBindingInfo binding in KeyBindingTable2)
                {
                    if (binding.key == key && binding.modifiers == Keyboard.Modifiers)
                    {
                        if (binding.command != null && binding.command.CanExecute(sender))
                        {
                            binding.command.Execute(new Tuple<Object, KeyEventArgs>(sender, e));
                            return true;
                        }
                    }
                }
            }
            // False tells the caller that no binding took the key.
            return false;
        }



        /// <summary>
        /// menu構築.
        /// </summary>
        private void InitializeMenu()
        {
            // Command bindings are set up first, then input bindings are rebuilt from scratch,
            // then the menu shortcut text is written from the same tables.
            this.InitializeCommandBinding();
            this.InitializeInputBindings(true);
            // The shortcut text is cleared unless IsClamshellMode returns true.
            UpdateInputGestureText(!MWVM.IsClamshellMode());
        }
    }
}
