/*
 * Handles main-window commands that register a selected folder or selected files into the library
 * with tag settings, add or remove favorite folders in the side tree, and drive a shared progress
 * bar while queued registration runs. The registration commands build a Dictionary keyed by
 * LrdCopyParamType that holds the selected tree node, the tag list and, when present, the
 * recursive and target-bin entries. They then either queue an LrddbRegisterNode on the register
 * queue or pass the dictionary to LrdMenuCommand. Queued registrations report through
 * ProgressbarStart, UpdateLibrary2 and ProgressbarEnd, which do their UI work on the application
 * dispatcher and share the progress field. Favorites are kept in three places that these methods
 * update together: the device manager's registration, the layout setting's list of (display name,
 * URI) pairs, and the favorite branch of the side tree.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {

        /// <summary>
        /// Progress bar shared by the registration callbacks: ProgressbarStart assigns and shows
        /// it, UpdateLibrary and UpdateLibrary2 set its maximum, value and text, and ProgressbarEnd
        /// hides it and sets it back to null.
        /// </summary>
        private Days.JalveRio.LrdProgressBar progress = null;

        private System.Threading.Tasks.TaskFactory importCheckTF = null;

        private bool bCnagingFlag = false;


        private System.Threading.Tasks.TaskFactory switchItemVisibleTaskFactory = new System.Threading.Tasks.TaskFactory(switchItemVisibleScheduler);

        private bool bCheckBypass;

        public static readonly RoutedCommand cmdDummy = new RoutedCommand("cmdDummy", typeof(MainWindow));

        private Key[] FunctionKeyItems;

        internal SettingMenu swShowed;

        private ManualResetEventSlim DuplicateEventflag;

        private TaskFactory DupTaskFactory;

        internal LrdInformationBoardWindow infomationWindow = null;

        #region インポート

        /// <summary>
        /// Scheduler bound to the synchronization context that is current when the type is
        /// initialized, so tasks started with it run on that context.
        /// </summary>
        private static TaskScheduler ui_task = TaskScheduler.FromCurrentSynchronizationContext();

        private ImportingOperation ImportOpe = new ImportingOperation();

        internal RemoveImageFileHandler RemoveImageFile;

        #endregion

        #region バインディング

        /// <summary>
        /// Registers the URI with the device manager first, and only if that succeeds does it read
        /// the node's display name and append a (display name, URI) pair to the favorites list.
        /// Returns false when no LayoutSetting is stored (including null), when mm is null or when
        /// registration is refused. The device node is disposed by the using block once its name
        /// has been read.
        /// </summary>
        internal bool AddNewFavoriteFolder(global::ILrdMediaDeviceManager mm, string uri)
        {
            if (GD[LrdGlobalConst.LayoutSetting] is LayoutSetting setting == false)
                return false;

            var list = setting.FavoriteFolderItems;
            if (list == null)
                list = new List<Tuple<string, string>>();

            if (mm != null && mm.RegisterFavoriteNode(uri))
            {
                using (global::ILrdMediaDeviceNode node = mm.GetDeviceNode(uri))
                {
                    list.Add(new Tuple<string, string>(node.GetDisplayName(), uri));
                    return true;
                }
            }
            else
                return false;

        }

        /// <summary>
        /// Re-entry guard for AddfavoriteFolder, set while an add or remove is in progress and
        /// cleared in its finally block.
        /// </summary>
        public bool bAddRemovingFavorite = false;
        /// <summary>
        ///系外部もしくは仮想Dirをお気に入りに格納する. TreeNodeのFavoriteProperty
        /// </summary>
        /// <remarks>
        /// マルチウインドウ対応してない
        /// </remarks>
        protected async void AddfavoriteFolder(object sender, RoutedEventArgs e)
        {

            try
            {

                //選択中ノードからTreeNodeを取得
                if (bAddRemovingFavorite == true)
                    return;

                // The sender is expected to be the window itself, not the clicked control; any
                // other sender ends the handler with no change.
                bAddRemovingFavorite = true;

                var main = sender as MainWindow;
                if (main == null)
                    return;

                if(main.Sidebinding.treeview == null) 
                    return;

                var select = main.Sidebinding.treeview.Tree.SelectedItem;
                if(select == null)
                    return;
                var node = select as TreeNode;


                if (node == null)
                    return;

                // Continues only when the side tree has a favorite root item whose DataContext is
                // a TreeNode; favNode3 is the UI item and favNode4 is its data node, whose
                // Children list holds the favorite entries.
                if (main.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.favorite) is System.Windows.Controls.TreeViewItem favNode3 &&
                    favNode3.DataContext is TreeNode favNode4)
                {

                    if (GD[LrdGlobalConst.DeviceManager] == null)
                        return;

                    global::ILrdMediaDeviceManager mm = GD[LrdGlobalConst.DeviceManager] as global::ILrdMediaDeviceManager;
                    if (mm == null)
                        return;


                    LayoutSetting setting = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                    if (setting == null)
                        return;

                    List<Tuple<string, string>> list = setting.FavoriteFolderItems;
                    if (list == null)
                        list = new List<Tuple<string, string>>();

                    string nowUri = node.thisNode.GetURI();

                    // On a worker task, checks whether the favorites list has no pair whose URI
                    // (Item2) equals the selected node's URI. For example, with list [("Photos",
                    // "x:/a")] and nowUri "x:/b" the result is true (not yet a favorite), while
                    // nowUri "x:/a" gives false.
                    bool bDiff = await Task.Factory.StartNew(arg => {

                        if (arg is Tuple<string, List<Tuple<string, string>>> task_list)
                        {
                            if (task_list.Item2.FirstOrDefault(p => p.Item2 == task_list.Item1) is Tuple<string, string> b)
                                return false;
                            else
                                return true;
                        }
                        else
                            return false;


                    }, new Tuple<string, List<Tuple<string, string>>>(nowUri, list));


                    // A node that is not yet a favorite is added only when the list confirms its
                    // URI is new; the else branch removes a favorite only when the list does
                    // contain it. These checks keep the list and the tree in step.
                    if (node.IsFavorite == false)
                    {
                        if (bDiff == false)
                            return;

                        // Set on the favorite root before its Children are changed by hand.
                        favNode4.ChildrenCreateCancel = true;

                        if (node.thisNode == null)
                            return;

                        string uri = node.thisNode.GetURI();

                        AddNewFavoriteFolder(mm, uri);

                        TreeNode newNode = favNode4.CreateNewFavoriteNode(uri);
                        if (newNode != null)
                        {
                            var li =
                                            newNode.TreeNodeForUI(new List<TreeNode>() { newNode });

                            // TreeNodeForUI is given a one-item list and its first result is
                            // inserted at index 0, so the newest favorite appears at the top of
                            // the branch.
                            favNode4.Children.Insert(0, li.ElementAt(0));

                        }

                    }
                    else
                    {
                        if (bDiff == true)
                            return;

                        favNode4.ChildrenCreateCancel = true;

                        // Removal works on RootTree, the top-level favorite entry that contains
                        // the selected node, so choosing a node deep inside a favorite removes the
                        // whole entry.
                        global::ILrdMediaDeviceNode rootNode = node.RootTree.thisNode;
                        if (rootNode == null)
                            return;

                        string uri = rootNode.GetURI();
                        mm.UnregisterFavoriteNode(uri);

                        // Tuple equality compares both components, so the pair is removed only if
                        // the stored display name still matches the name the root node reports
                        // now.
                        list.Remove(new Tuple<string, string>(rootNode.GetDisplayName(), uri));

                        favNode4.Children.Remove(node.RootTree);

                        // The root entry is taken out of the tree before it is disposed, so the UI
                        // never holds a disposed node.
                        node.RootTree.Dispose();

                        // After a removal the sidebar state is set to Favorite and the thumbnails
                        // are refreshed for that state.
                        GD[LrdGlobalConst.CurrentSideBarItem] = LrdCurrentSideBar.Favorite;
                        UpdateThumbnail.Update();

                    }
                    // Clears the selection on the favorite root item once either branch has
                    // finished.
                    favNode3.IsSelected = false;
                }
            }
            catch (NullReferenceException)
            {

            }
            catch (global::ILrdCoreException)
            { }
            finally
            {
                // Runs on every exit path, including the early returns and the caught exceptions,
                // so the guard is always released.
                bAddRemovingFavorite = false;
            }

        }

        #region RegisterFolders
        /// <summary>
        /// Queues a registration of the selected tree folder. The parameter dictionary holds the
        /// node and the tag list, plus Recursive when the command parameter is the string
        /// "Recursive" and TargetBin when a target bin folder is set.
        /// </summary>
        protected void RegisterFolders2(object sender, ExecutedRoutedEventArgs e)
        {

            var main = sender as MainWindow;
            if (main == null)
                return;

            if (main.Sidebinding.treeview == null)
                return;

            var select = main.Sidebinding.treeview.Tree.SelectedItem;
            if (select != null)
            {
                var node = select as TreeNode;
                if (node == null) return;
                var dict = new Dictionary<LrdCopyParamType, object>() { {
                                LrdCopyParamType.Node,node}
                

                };

                // Adds the Taglist entry; Dictionary.Add throws on a duplicate key, so this may
                // run only once per dictionary.
                CreateTagRegisterItems(dict);

                if (e.Parameter as string == "Recursive")
                {

                    dict.Add(LrdCopyParamType.Recursive, true);

                }

                
                if(String.IsNullOrEmpty(MWVM.TargetBinFolder) == false){
                    dict.Add(LrdCopyParamType.TargetBin,MWVM.findBinID());
                }
                
                
                // Takes a reference on the node before it is handed to the queued operation.
                node.AddRefNode();

                var reg = new Days.QueuedCommand.LrddbRegisterNode(Days.Properties.Resources.RES_v03_strRegister,
                                                                   dict);
                // The UI callbacks are attached before the operation is queued, so they are in
                // place when the queue starts it.
                reg.UIBegin += ProgressbarStart;
                reg.UIUpdate += UpdateLibrary2;

                reg.UIEnd += ProgressbarEnd;


                // When no register queue is stored, nothing is queued and no callback fires.
                tMange[LrdGlobalConst.RegisterQueue]?.addOperation(reg, node);

                
            }
        }

        /// <summary>
        /// 登録開始時にプログレスバーを表示する
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        internal void ProgressbarStart(object obj, System.EventArgs e)
        {
            // Runs on the dispatcher with the parameter dictionary as its argument. If the
            // dictionary names a node, the matching entry in the system bind list is replaced by
            // one whose first flag is true, with the other items kept. The progress bar is then
            // shown with value 0.
            System.Windows.Application.Current.Dispatcher.BeginInvoke
                ((Action<object>)delegate (object arg)
            {
                try
                {
                    var np = arg as Dictionary<LrdCopyParamType, object>;
                    if (np != null)
                    {
                        try
                        {
                            var list = GD[LrdGlobalConst.kGD_SystemBindList] as
                                            List<KeyValuePair<string, Tuple<bool, int, string, object, Days.LrdUtility.shared_ref<global::ILrdContentDB>>>>;
                            if (np.ContainsKey(LrdCopyParamType.Node))
                            {
                                TreeNode regFd = np[LrdCopyParamType.Node] as TreeNode;
                                if (regFd != null && list != null)
                                {
                                    string hash = regFd.thisNode.GetURI();
                                    // The bind list is locked because it is read and changed from
                                    // more than one place.
                                    lock (list)
                                    {
                                        var res = list.FirstOrDefault(p => p.Key == hash);

                                        // FirstOrDefault returns a default KeyValuePair (null key,
                                        // null value) when no key matches, so comparing with
                                        // default detects that no entry was found.
                                        if (!res.Equals(default(KeyValuePair<string, Tuple<bool, int, string, object, Days.LrdUtility.shared_ref<global::ILrdContentDB>>>)))
                                        {
                                            var old = res.Value;


                                            list.Remove(res);
                                            // Tuples cannot be changed, so the entry is rebuilt
                                            // with Item1 set to true and the old Item2 to Item5;
                                            // the new entry goes to the end of the list.
                                            list.Add(new KeyValuePair<string, Tuple<bool, int, string, object, Days.LrdUtility.shared_ref<global::ILrdContentDB>>>(hash, new Tuple<bool, int, string, object, shared_ref<global::ILrdContentDB>>(true, old.Item2, old.Item3, old.Item4, old.Item5)));
                                        }
                                    }
                                }
                            }
                        }
                        catch (NullReferenceException)
                        { }
                        catch (System.Collections.Generic.KeyNotFoundException)
                        { }


                    }
                    if (System.Windows.Application.Current == null)
                        return;

                    //プログレスバー
                    var MainWin = System.Windows.Application.Current.MainWindow as MainWindow;
                    if (MainWin == null)
                        return;

                    progress = MainWin.GetLibraryProgressBar(); //プログレスバーを使ってメッセージを表示する
                    progress.Text = Days.Properties.Resources.RES_strProgress;
                    // The maximum is set very large until the first update sets the real file
                    // count.
                    progress.Maximum = UInt64.MaxValue;
                    if (progress != null)
                    {
                        progress.Visibility = System.Windows.Visibility.Visible; //表示．
                    }

                    progress.Value = 0;

                }
                catch (NullReferenceException)
                {
                }
                catch (System.ApplicationException)
                {
                }

            }, obj);

        }

        /// <summary>
        /// Turns either a (label, register executor) or a (label, copy executor) tuple into (label,
        /// total, processed), trying the register form first. For example, label "Copy" with 10
        /// files and 4 processed shows "Copy:4/10".
        /// </summary>
        protected void UpdateLibrary(object argo, System.EventArgs e)
        {

            Tuple<string,ulong,ulong> conv = null;
            if(argo is Tuple<string,ILrdRegisterToAssetStoreExecutor> == true)
            {
                
                var a = argo as Tuple<string,ILrdRegisterToAssetStoreExecutor>;
                
                conv = new Tuple<string,ulong,ulong>(a.Item1,a.Item2.GetNumberOfFile(),a.Item2.GetNumberOfProcessedFile());


            }

            if(conv == null)
            {
                if(argo is Tuple<string, global::ILrdCopyExecuter> == true)
                {
                    var a = argo as Tuple<string, global::ILrdCopyExecuter>;
                    conv = new Tuple<string,ulong,ulong>(a.Item1,a.Item2.GetNumberOfFile(),a.Item2.GetNumberOfProcessedFile());


                }
            }
            
            
            // The executor counts are read on the calling thread; only the resulting numbers are
            // passed to the dispatcher, which updates the bar.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action<object>)delegate (object arg)
            {
                var updateinfo = arg as Tuple<string, ulong, ulong>;
                ulong NumberOfFile = updateinfo.Item2;
                ulong NumberOfProcessedFile = updateinfo.Item3;

                progress.Maximum = NumberOfFile;
                progress.Value = NumberOfProcessedFile;
                progress.Text = updateinfo.Item1 + ":" + NumberOfProcessedFile.ToString() + "/" + NumberOfFile.ToString();
            }, conv);


        }

        protected void UpdateLibrary2(object argo, System.EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action<object>)delegate (object arg)
            {
                try
                {
                    // Item order here is (label, processed, total, detail), which differs from
                    // UpdateLibrary. For example, ("Register", 3, 10, "") gives "Register:3/10",
                    // and a detail of "a.jpg" gives "Register:3/10  ( a.jpg )".
                    var updateinfo = arg as Tuple<string, uint, uint, string>;
                    ulong NumberOfProcessedFile = updateinfo.Item2;
                    ulong NumberOfFile = updateinfo.Item3;

                    progress.Maximum = NumberOfFile;
                    progress.Value = NumberOfProcessedFile;
                    if (String.IsNullOrEmpty(updateinfo.Item4))
                        progress.Text = updateinfo.Item1 + ":" + NumberOfProcessedFile.ToString() + "/" + NumberOfFile.ToString();
                    else
                        progress.Text = updateinfo.Item1 + ":" + NumberOfProcessedFile.ToString() + "/" + NumberOfFile.ToString()
                                            + "  ( " + updateinfo.Item4 + " )";
                }
                catch (NullReferenceException)
                {
                }
                catch (System.InvalidOperationException)
                {
                }
                }, argo);

        }

        /// <summary>
        /// 終了時に呼ばれる
        /// </summary>
        /// <param name="obj"></param>
        internal async void ProgressbarEnd(object obj, System.EventArgs e)
        {
            try
            {

                // MixRegisterTarget takes priority over Favorite when the dictionary holds both.
                Dictionary<LrdCopyParamType, object> info = obj as Dictionary<LrdCopyParamType, object>;
                object newObj = null;

                if (info != null)
                {
                    if (info.ContainsKey(LrdCopyParamType.MixRegisterTarget))
                        newObj = info[LrdCopyParamType.MixRegisterTarget];
                    else if (info.ContainsKey(LrdCopyParamType.Favorite))
                        newObj = info[LrdCopyParamType.Favorite];

                    // When a target bin was set, its ID is stored so the browser can jump to that
                    // bin after registration.
                    if (info.ContainsKey(LrdCopyParamType.TargetBin))
                    {
                         GD[LrdGlobalConst.kGD_BrowserJumpBinId] = new Days.Tools.StartAssetIDInfo(info[LrdCopyParamType.TargetBin] as string, true, true);
                    }
                        
                }


                // Hiding and clearing progress is awaited on the dispatcher, so it completes
                // before EndCircle runs in the finally block.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke
                ((Action<object>)delegate (object arg)
                {
                    if (progress != null)
                    {
                        progress.Visibility = System.Windows.Visibility.Collapsed; //非表示
                        progress = null; //クリア
                    }
                }, newObj); //プロパティ表示 R1030

            }
            catch (System.InvalidOperationException)
            { }
            catch (global::ILrdCoreException)
            { }
            catch (System.ApplicationException)
            { }
            finally
            {
                // Runs whether or not the steps above threw.
                EndCircle();
            }


        }

        /// <summary>
        /// Cancels the register queue when one is stored; otherwise does nothing.
        /// </summary>
        public void RegisterCancel(object sender, RoutedEventArgs e)
        {

            tMange[LrdGlobalConst.RegisterQueue]?.Cancel();


        }
        #endregion



        /// <summary>
        /// Builds the same parameters as RegisterFolders2 but passes them straight to
        /// LrdMenuCommand.CopyToRegisterFiles_Main2, with no queue and no progress callbacks
        /// attached here.
        /// </summary>
        protected void CopyToRegisterFoleder(object sender, ExecutedRoutedEventArgs e)
        {

            var main = sender as MainWindow;
            if (main == null)
                return;

            if (main.Sidebinding.treeview == null)
                return;

            var select = main.Sidebinding.treeview.Tree.SelectedItem;
            if (select != null)
            {
                var node = select as TreeNode;
                if (node == null) return;

                var dict = new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.Node,node } };

                if (e.Parameter as string == "Recursive")
                    dict.Add(LrdCopyParamType.Recursive, true);
                
                if(String.IsNullOrEmpty(MWVM.TargetBinFolder) == false){
                    dict.Add(LrdCopyParamType.TargetBin,MWVM.findBinID());
                }


                // Called after the Recursive and TargetBin entries are added; the order does not
                // matter because every key is different.
                CreateTagRegisterItems(dict);

                var cmd = new LrdMenuCommand();
                cmd.CopyToRegisterFiles_Main2(node, dict);
            }


        }



        /// <summary>
        /// タグ入力欄の内容を登録パラメータに追加する
        /// </summary>
        /// <param name="dict"></param>
        private void CreateTagRegisterItems(Dictionary<LrdCopyParamType, object> dict)
        {
            // Finds every LrdCreateTagControl under AddTagStack through a visual-tree search and
            // records each one's tag type and value in the order found.
            var tagcontroll = new List<LrdCreateTagControl>();
            var taglist = new List<Tuple<LrdImportTag, string>>();

            Days.Tools.VirtualTreeTools.FindVisualChild<LrdCreateTagControl>(AddTagStack, tagcontroll);

            foreach (var a in tagcontroll)
            {
                var b = a.GetTagSetting();
                taglist.Add(new Tuple<LrdImportTag, string>(b.Item1, b.Item2));

            }

            //汎用コメント(いわゆるタグ)
            taglist.Add(new Tuple<LrdImportTag, string>(LrdImportTag.Tags, imTag5.Text));

            dict.Add(LrdCopyParamType.Taglist, taglist);

        }

        /// <summary>
        /// Registers the selected image files (not a folder) into the selected tree node. The
        /// window comes from Application.Current rather than the sender, and the dictionary carries
        /// only the tag list and the node. Any exception is caught and ignored.
        /// </summary>
        protected async void CopyToRegisterFiles(object sender, RoutedEventArgs e)
        {

            try
            {
                var main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null)
                    return;

                Dictionary<string, global::LrdAssetID> sel = await main.CreateSelectedItemDictironay(GetCommandTargetImageFile(sender,e));

                if (sel == null || sel.Count == 0)
                    return;

                // Only the asset IDs are kept; the dictionary's string keys are dropped.
                List<global::LrdAssetID> key = sel.Select(p => p.Value).ToList();


                if (main.Sidebinding.treeview == null)
                    return;

                var selecteditem = main.Sidebinding.treeview.Tree.SelectedItem;
                if (selecteditem != null)
                {

                    var node = selecteditem as TreeNode;
                    if (node == null)
                        return;

                    var dict = new Dictionary<LrdCopyParamType, object>();

                    CreateTagRegisterItems(dict);

                    dict.Add(LrdCopyParamType.Node, node);

                    var cmd = new LrdMenuCommand();
                    cmd.CopyToRegisterFiles_Main(node, key, dict);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Like CopyToRegisterFoleder, but it adds a Favorite entry so ProgressbarEnd can pick it
        /// up when no MixRegisterTarget is given. It adds no tag list and no target bin.
        /// </summary>
        protected void CopyToRegisterFolederAndAddfavorte(object sender, ExecutedRoutedEventArgs e)
        {

            var main = sender as MainWindow;
            if (main == null)
                return;

            if (main.Sidebinding.treeview == null)
                return;

            var select = main.Sidebinding.treeview.Tree.SelectedItem;
            if (select != null)
            {
                var node = select as TreeNode;
                if (node == null) return;
                var dict = new Dictionary<LrdCopyParamType, object>() { { LrdCopyParamType.Node, node } };
                dict.Add(LrdCopyParamType.Favorite, new Days.LrdImageItem.FavoriteItem(3));

                if (e.Parameter as string == "Recursive")
                    dict.Add(LrdCopyParamType.Recursive, true);
                

                var cmd = new LrdMenuCommand();
                cmd.CopyToRegisterFiles_Main2(node, dict);
            }
        }

        #endregion

    }
}
