/*
 * A WPF user control that shows a folder tree bound to a FolderTreeViewModel and works on its
 * nodes. The model fills two URI-keyed node dictionaries that this control owns, and the control
 * uses them to find nodes and to dispose or rebuild nodes. The control also drags a node out as
 * "FolderItem" data and jumps to nodes when the user types. For that jump, each node's
 * TreeViewItem is stored when the container loads, and the search walks those containers. A typed
 * prefix is built from keystrokes that arrive within 0.4 seconds of each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using LrdConstant = Days.LrdConstant;


namespace Days.JalveRio
{
    /// <summary>
    /// LrdTreeView : フォルダツリーの表示
    /// </summary>
    public partial class LrdTreeViewCtrl : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// Process-wide data store; ClearDispose(node) reads the device manager from it to rebuild
        /// a node.
        /// </summary>
        Days.LrdGlobalDataName.LrdGlobalData GD =
            Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

        // ノードのディクショナリ
        // 文字列(フォルダURI)とノードをディクショナリ
        private Dictionary<string, List<FolderTreeViewModel.TreeNode>> _FavNodeDictionary =
            new Dictionary<string, List<FolderTreeViewModel.TreeNode>>();

        /// <summary>
        /// One node per folder URI, filled through the view model and locked by the find and
        /// dispose methods here.
        /// </summary>
        private Dictionary<string, FolderTreeViewModel.TreeNode> _NodeDictionary
                = new Dictionary<string, FolderTreeViewModel.TreeNode>();

        /// <summary>
        /// Created once in the constructor and exposed through Model; every tree operation here
        /// goes through it.
        /// </summary>
        private FolderTreeViewModel model;      // view model

        // drag&drop
        private System.Windows.Controls.TreeViewItem dragItem;
        /// <summary>
        /// Mouse position relative to dragItem at button-down, compared with later positions to
        /// decide when a drag begins.
        /// </summary>
        private System.Windows.Point dragStartPos;
        /// <summary>
        /// Visual copy of the dragged item; it is non-null only while a drag is running, which also
        /// blocks a second drag from starting.
        /// </summary>
        private Days.Tools.DragAdorner dragGhost;
        /// <summary>
        /// Set just before DoDragDrop and cleared after it returns, so extra mouse moves during the
        /// drag start nothing.
        /// </summary>
        private bool bDragStarted;

        // タイムスタンプ
        private int timestamp;

        /// <summary>
        /// The dictionaries are created before the model so the model and this control share the
        /// same instances.
        /// </summary>
        public LrdTreeViewCtrl()
        {
            InitializeComponent();

            // The model gets references to both dictionaries, so nodes it adds can be found later
            // by FindNode and FindNodeIncludeChildren.
            model = new FolderTreeViewModel(_NodeDictionary, _FavNodeDictionary);
            this.DataContext = model;

            // Binds the top-level nodes directly; SetTreeContent binds this again after the model
            // rebuilds its roots.
            this.TreeView.ItemsSource = model.TreeContent;
        }

        public FolderTreeViewModel Model
        {
            get { return model; }
        }
        public System.Windows.Controls.TreeView Tree
        {
            get { return this.TreeView; }
        }

        /// <summary>
        /// URLからノードを見つける
        /// </summary>
        public FolderTreeViewModel.TreeNode FindNode(string url)
        {
            // Returns null for a URI that is not registered rather than throwing.
            lock (_NodeDictionary)
            {
                if (_NodeDictionary.ContainsKey(url))
                {
                    return _NodeDictionary[url];
                }
                return null;
            }
        }

        /// <summary>
        /// URLから親ノード以下の子もセットで見つける
        /// </summary>
        public List<FolderTreeViewModel.TreeNode> FindNodeIncludeChildren(string url, bool bFavorite)
        {
            // Keys are copied to an array first so the filter runs on a snapshot of the keys.
            lock (_NodeDictionary)
            {
                var list = new List<FolderTreeViewModel.TreeNode>();
                string[] keys;

                if (bFavorite == true)
                {
                    keys = _FavNodeDictionary.Keys.ToArray();
                }
                else
                {
                    keys = _NodeDictionary.Keys.ToArray();
                }

                // Every key that starts with url at a path boundary is returned, including the
                // node itself and all nodes below it. Note that "C:\A" does not match "C:\AB".
                var hits = keys.Where(p => p.IndexOf(url) == 0 &&
                    (p.Length == url.Length || url.EndsWith("\\") || url.EndsWith("/") ||
                     p[url.Length] == '\\' || p[url.Length] == '/'));

                // With no match an empty list comes back, never null, so callers can call ForEach
                // on it directly.
                if (hits.Count() == 0)
                {
                    return list;
                }

                foreach (var key in hits)
                {
                    if (bFavorite == true)
                    {
                        // A favorite URI maps to a list of nodes, and every node in that list is
                        // added, so the result can hold several nodes per key.
                        list.AddRange(_FavNodeDictionary[key].ToArray());
                    }
                    else
                    {
                        list.Add(_NodeDictionary[key]);
                    }
                }
                return list;
            }
        }

        // Z+キー押下時に展開されているツリー内を検索するランダムアクセス段取り。
        private string preKeyDownString = string.Empty;     // 前回ジャンプした文字列.
        /// <summary>
        /// The node the user was on when a typed prefix started; later keystrokes of the same
        /// prefix search again from here.
        /// </summary>
        private System.Windows.Controls.TreeViewItem preSelectedItem; // 前回ジャンプしたアイテム.
        /// <summary>
        /// DateTime ticks of the last accepted keystroke, used by TreeView_KeyDown to decide
        /// whether a key extends the prefix. It is separate from the int timestamp used for right
        /// clicks.
        /// </summary>
        private long Timestamp;                             // イベント発生時間

        /// <summary>
        /// 次のノードをみつける
        /// </summary>
        public System.Windows.Controls.TreeViewItem FindJumpedNode(string target)
        {
            // Any exception during the walk is swallowed and the method returns null, so a failed
            // jump just leaves the selection alone.
            try
            {
                var selectedItem = this.TreeView.SelectedItem as FolderTreeViewModel.TreeNode;
                if (selectedItem != null)
                {
                    // For a prefix of two or more characters, the search restarts from the node
                    // saved on the first keystroke, not from the current selection. A jump has
                    // already moved the selection by then, so searching from it would skip
                    // matches.
                    if (target.Length > 1)
                    {
                        selectedItem = preSelectedItem.DataContext as FolderTreeViewModel.TreeNode;
                        selectedItem.IsSelected = true;
                    }
                    else
                    {
                        preSelectedItem = selectedItem.TreeViewItem;
                    }

                    // The search starts from the selected node's RootTree and looks first inside
                    // it if that tree is expanded.
                    var parentTree = selectedItem.RootTree;
                    // 自分が開いているなら、自分の子を調べる
                    if (parentTree.TreeViewItem.IsExpanded == true)
                    {
                        foreach (var elementChild in parentTree.TreeViewItem.Items)
                        {
                            var item = FindNodeFromTreeItem(elementChild as FolderTreeViewModel.TreeNode, target, selectedItem);
                            if (item != null)
                            {
                                return item;
                            }
                        }
                    }

                    // 自分の兄弟を探す
                    var nodeList = new List<FolderTreeViewModel.TreeNode>();
                    List<FolderTreeViewModel.TreeNode> resList = null;
                    // Collects the children of every expanded top-level node into one flat list,
                    // in display order.
                    var p = this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>();
                    foreach (var item in p)
                    {
                        if (item.IsExpanded == true)
                        {
                            foreach (var q in item.TreeViewItem.Items)
                            {
                                nodeList.Add(q as FolderTreeViewModel.TreeNode);
                            }
                        }
                    }

                    // "自分"から一番近い兄弟を調べる
                    var n = nodeList.IndexOf(parentTree) + 1;
                    // Rotates the list so the search starts just after the current tree and wraps
                    // around. For [A,B,C,D] with B at index 1, n is 2 and resList is [C,D,A,B]. If
                    // the tree is not in the list, IndexOf gives -1, n is 0 and the list keeps its
                    // order.
                    resList = nodeList.GetRange(n, nodeList.Count() - n);
                    resList.AddRange(nodeList.GetRange(0, n));

                    // 残りサーチ
                    foreach (var child in resList)
                    {
                        // Each candidate is passed as its own selected node, so the sibling-order
                        // checks in FindNodeFromTreeItemSub compare it only with itself.
                        var rootitem = FindNodeFromTreeItem(child, target, child);
                        if (rootitem != null)
                        {
                            return rootitem;
                        }

                        // 自身が開いていたら、子を調べる
                        if (child.TreeViewItem.IsExpanded == true)
                        {
                            foreach (var elementChild in child.TreeViewItem.Items)
                            {
                                var item = FindNodeFromTreeItem(elementChild as FolderTreeViewModel.TreeNode, target, elementChild as FolderTreeViewModel.TreeNode);
                                if (item != null)
                                {
                                    return item;
                                }
                            }
                        }

                        // どっちでもないなら無視
                        continue;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// TreeViewNode内の一致したノードを返す
        /// </summary>
        private System.Windows.Controls.TreeViewItem FindNodeFromTreeItem(FolderTreeViewModel.TreeNode viewItem, string target, FolderTreeViewModel.TreeNode selectedItem)
        {
            // Null arrives when an Items entry is not a TreeNode, because callers use an "as"
            // cast.
            if (viewItem == null)
            {
                return null;
            }
            System.Windows.Controls.TreeViewItem resItem = null;

            // 自分が開いているなら、自分の子を調べる
            if (viewItem.IsExpanded == true)
            {
                // For an expanded node, the node itself is checked first, then its generated child
                // containers by label prefix, then each child recursively.
                resItem = FindNodeFromTreeItemSub(viewItem, target, selectedItem);
                if (resItem == null)
                {
                    // 展開時のキーダウンはﾄﾞﾗｲﾌﾞ情報が無くても検索出来るように。リストアイテムから検索する
                    var items = viewItem.TreeViewItem.Items.OfType<System.Windows.Controls.TreeViewItem>();
                    // Matches case-insensitively on the start of the label and skips an already
                    // selected item, so pressing the same letter again moves on.
                    resItem = items.FirstOrDefault(
                        p =>
                        {
                            FolderTreeViewModel.TreeNode treeItem = p.DataContext as FolderTreeViewModel.TreeNode;
                            int itemIndex = treeItem.Label.ToLower().IndexOf(target.ToLower());

                            // 先頭一致で未選択に限る
                            if (itemIndex == 0 && p.IsSelected == false)
                            {
                                return true;
                            }
                            return false;
                        }
                    );
                }

                if (resItem != null)
                {
                    return resItem;
                }

                foreach (var elementChild in viewItem.TreeViewItem.Items)
                {
                    // Depth-first: the first match found at any depth ends the loop.
                    resItem = FindNodeFromTreeItem(elementChild as FolderTreeViewModel.TreeNode, target, selectedItem);
                    if (resItem != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                // A collapsed node is checked only by itself; its hidden children are not
                // searched.
                resItem = FindNodeFromTreeItemSub(viewItem, target, selectedItem);
            }
            return resItem;
        }

        /// <summary>
        /// TreeViewNode内の一致したノードを返す
        /// </summary>
        private System.Windows.Controls.TreeViewItem FindNodeFromTreeItemSub(FolderTreeViewModel.TreeNode viewItem, string target, FolderTreeViewModel.TreeNode selectedItem)
        {
            // IndexOf returning 0 means the label starts with the target. "Documents" matches "do"
            // but not "cu".
            int index = viewItem.Label.ToLower().IndexOf(target.ToLower());

            if (index == 0)
            {
                // The order checks below apply only when both nodes have a parent. A root-level
                // node that matches the prefix is returned without them.
                if (viewItem.ParentTree != null && selectedItem.ParentTree != null)
                {
                    string viewdrive = viewItem.ParentTree.Path;
                    string seldrive = selectedItem.ParentTree.Path;
                    // Finds select and source among the children of baseTree's parent. With bMode
                    // true, select must come strictly before source. With bMode false, it may also
                    // be the same node. A node not in that list gets index -1 and so counts as
                    // earlier.
                    Func<FolderTreeViewModel.TreeNode, FolderTreeViewModel.TreeNode, FolderTreeViewModel.TreeNode, bool, bool> RootCheck = (source, select, baseTree, bMode) =>
                    {
                        if (baseTree == null || baseTree.ParentTree == null)
                        {
                            return false;
                        }
                        // ノード順番をチェック
                        {
                            var nodes = baseTree.ParentTree.TreeViewItem.Items.OfType<FolderTreeViewModel.TreeNode>().ToList();
                            var checkSelect = nodes.IndexOf(select);
                            var checkSource = nodes.IndexOf(source);
                            
                            // そうじゃなければselect以下なので検索対象にする
                            if (bMode == true)
                            {
                                if (checkSelect >= checkSource)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if (checkSelect > checkSource)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    };

                    // 階層数カウント
                    Func<FolderTreeViewModel.TreeNode, int> GetItemLevel = (p) =>
                    {
                        int level = 0;

                        var tmp = p;
                        while (true)
                        {
                            if (tmp.ParentTree == null)
                            {
                                break;
                            }
                            level++;
                            tmp = tmp.ParentTree;
                        }

                        return level;
                    };

                    // ソース側を階層が低いid側に合わせて、同じ階層に親をよせる
                    Func<FolderTreeViewModel.TreeNode, FolderTreeViewModel.TreeNode, FolderTreeViewModel.TreeNode> GetUpTree = (source, target_tree) =>
                    {
                        FolderTreeViewModel.TreeNode resItem = null;

                        var source_item = source;
                        while (true)
                        {
                            if (source_item.ParentTree == null)
                            {
                                break;
                            }

                            if (source_item.ParentTree.Path == target_tree.ParentTree.Path)
                            {
                                resItem = source_item;
                                break;
                            }
                            source_item = source_item.ParentTree;
                        }
                        return resItem;
                    };

                    // 親がﾄﾞﾗｲﾌﾞ単位で異なる場合
                    if (viewdrive != seldrive)
                    {
                        // 階層を合わせる
                        int viewItemLevel = GetItemLevel(viewItem);
                        int selItemLevel = GetItemLevel(selectedItem);
                        if (viewItemLevel < selItemLevel)
                        {
                            // idの方があげる
                            var item = GetUpTree(selectedItem, viewItem);
                            // Here the third argument is always true, so the lifted selection must
                            // lie strictly before the candidate.
                            if ( RootCheck(viewItem, item, item, viewItemLevel < selItemLevel) == false)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // idは合ってるから、searchの方をあげる
                            var item = GetUpTree(viewItem, selectedItem);
                            // Here the third argument is always false, so the candidate's ancestor
                            // may also be the selection's own position.
                            if (RootCheck(item, selectedItem, item, viewItemLevel < selItemLevel) == false)
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        // With the same parent, the candidate must not come before the selected
                        // node, so the search only moves downward.
                        if (RootCheck(viewItem, selectedItem, viewItem, false) == false)
                        {
                            return null;
                        }
                    }
                }

                // 一致したら返す
                if (index == 0)
                {
                    // 既に選択しているのは、タイマー押下なので返さない。
                    if (viewItem.TreeViewItem == null || viewItem.TreeViewItem.IsSelected == false)
                    {

                        // Can be null if the node's container has not loaded yet; callers treat
                        // null as no match.
                        return viewItem.TreeViewItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ツリーに最上位フォルダをセットする
        /// </summary>
        public void SetTreeContent()
        {
            // The model rebuilds its roots first; ItemsSource is then set again to the model's
            // TreeContent.
            model.SetRootNodes();
            this.TreeView.ItemsSource = model.TreeContent;
        }

        /// <summary>
        /// コンピュータ、リムーバブルディスク、フォルダツリーの各ノードを返す
        /// </summary>
        public System.Windows.Controls.TreeViewItem GetDeviceNode(LrdConstant.LrdTreeNode nodeType)
        {
            IEnumerable<FolderTreeViewModel.TreeNode> items = null;
            if (nodeType == LrdConstant.LrdTreeNode.device)
            {
                // Top-level nodes are found by comparing their labels with the localized resource
                // strings.
                items = this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>().Where(p => p.Label == (global::JalveRio.Properties.Resources.RES_v03_strRemoveableDevice));
            }
            else if (nodeType == LrdConstant.LrdTreeNode.favorite)
            {
                items = this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>().Where(p => p.Label == (global::JalveRio.Properties.Resources.RES_v03_strFavoriteFolder)); // フォルダツリーノード
            }
            else
            {
                items = this.TreeView.Items.OfType<FolderTreeViewModel.TreeNode>().Where(p => p.Label == (global::JalveRio.Properties.Resources.RES_v03_strComputer));
            }

            // コレクションからでてきてるインデックスにノードは入っていないので、ContainerFromItem で検索.
            if (items.Count() != 0)
            {
                // Returns null if WPF has not generated a container for that item yet, for example
                // while it is virtualized.
                return (this.TreeView.ItemContainerGenerator.ContainerFromItem( items.ElementAt(0))  as System.Windows.Controls.TreeViewItem);
            }
            return null;
        }


        // 解放用のイメージソース.
        public static BitmapFrame fopen = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdFolderOpenImagePath));
        /// <summary>
        /// Static, so each image is loaded once and shared by every instance of the control.
        /// </summary>
        public static BitmapFrame fclose = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdFolderImagePath));
        public static BitmapFrame ffav = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdFavFolderImagePath));
        public static BitmapFrame bmpfPC = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdPCImagePath));
        public static BitmapFrame bmpfRemovableDevice = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdHDD2ImagePath));
        public static BitmapFrame bmpfOptical = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdOpticalIconPath));
        public static BitmapFrame bmpfRemovable = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdMediaIconPath));
        public static BitmapFrame bmpfRemovableHDD = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdRemovableImagePath));
        public static BitmapFrame bmpfFixedHDD = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdHDDImagePath));


        #region -- Events --

        #region Drag&Drop

        /// <summary>
        /// Records the pressed item and where it was pressed; PreviewMouseMove compares later
        /// positions against this point.
        /// </summary>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragItem = sender as TreeViewItem;
            dragStartPos = e.GetPosition(dragItem);
        }

        private void TreeViewItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var item = sender as TreeViewItem;
            if (item == null)
            {
                return;
            }

            // A drag starts only on the item that got the button-down and only when no ghost
            // already exists.
            if ((dragGhost == null) && (dragItem == item))
            {
                // Only vertical movement counts. The drag begins once the pointer moves more than
                // the system's minimum vertical drag distance.
                if (Math.Abs(e.GetPosition(item).Y - dragStartPos.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    if (bDragStarted)
                    {
                        // もしドラッグ複数回走らないようにreturn
                        return;
                    }

                    // AllowDrop is on only while this drag is running and is turned off again when
                    // it ends.
                    this.AllowDrop = true;
                    bDragStarted = true;

                    var dragItemNode = item.DataContext as FolderTreeViewModel.TreeNode;

                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                    // The adorner is drawn at 0.7 opacity; QueryContinueDrag moves it during the
                    // drag.
                    dragGhost = new Tools.DragAdorner(this, item, 0.7, dragStartPos, "");
                    layer.Add(dragGhost);

                    DataObject obj = new DataObject();
                    // The node itself is carried under the "FolderItem" format for the drop target
                    // to read.
                    obj.SetData("FolderItem", dragItemNode);

                    // DoDragDrop blocks until the drop ends or is cancelled, so the cleanup after
                    // it runs once the drag is over.
                    DragDrop.DoDragDrop(item, obj, DragDropEffects.Copy);

                    this.AllowDrop = false;
                    layer.Remove(dragGhost);

                    dragGhost = null;
                    dragItem = null;
                    bDragStarted = false;
                }
            }
        }
        #endregion // Drag&Drop

        private void ClickOpenMenu(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Finds the TreeViewItem that contains the clicked button.
            var findItem = Days.Tools.VirtualTreeTools.FindVisualParent<TreeViewItem>(button);
            if (findItem != null)
            {
                if (findItem.ContextMenu != null)
                {
                    findItem.ContextMenu.UpdateDefaultStyle();
                }

                var item = findItem.DataContext as FolderTreeViewModel.TreeNode;
                if (item != null)
                {
                    // お気に入りはドライブ限定
                    if ((item.IsFavorite == true) && (item.IsRootNode == true))
                    {
                        findItem.ContextMenu.IsOpen = true;
                        return;
                    }

                    if (item.RootNodeType == LrdRootNodeType.LrdRootNodeTypeComputer)
                    {
                        findItem.ContextMenu.IsOpen = true;
                        return;
                    }
                }
            }

            if ((this.Tree != null) && (this.Tree.ContextMenu != null))
            {
                this.Tree.ContextMenu.UpdateDefaultStyle();
                this.Tree.ContextMenu.IsOpen = true;
            }
        }
        private void TreeViewItem_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (dragGhost != null)
            {
                // Uses the screen cursor position from Windows Forms, because the WPF mouse
                // position is not updated here during DoDragDrop. It converts that position into
                // this control's coordinates for the ghost.
                System.Drawing.Point pGlobal = System.Windows.Forms.Cursor.Position;
                Point pLocal = this.PointFromScreen(new Point(pGlobal.X, pGlobal.Y));
                dragGhost.LeftOffset = pLocal.X;
                dragGhost.TopOffset = pLocal.Y;
            }
        }

        public void SetFirstFolder(string uri)
        {
            this.model.SetFirstFolder(uri);
        }

        protected void TreeView_rightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tviewitem = sender as TreeViewItem;
            if (tviewitem == null)
            {
                return;
            }

            // The same input event reaching another TreeViewItem has the same Timestamp and is
            // ignored, so only the first item to get the click selects itself.
            if (this.timestamp == e.Timestamp)
            {
                return;
            }
            this.timestamp = e.Timestamp;

            var item = tviewitem.DataContext as FolderTreeViewModel.TreeNode;
            var treeViewItem = this.Tree.SelectedItem as FolderTreeViewModel.TreeNode;
            
            // Selects the clicked node before the context menu opens; marking the event handled
            // stops its routing here.
            if (item != treeViewItem)
            {
                item.IsSelected = true;
                e.Handled = true;
            }
        }

        protected void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            var tviewitem = sender as TreeViewItem;
            if (tviewitem == null)
            {
                return;
            }

            var item = tviewitem.DataContext as FolderTreeViewModel.TreeNode;
            if(item == null)
            {
                return;
            }

            // コレ().TreeViewItemに、サムネイルなどをセットするため.
            item.TreeViewItem = tviewitem;
        }

        protected void TreeViewItem_RequestIntoView(object sender, RoutedEventArgs e)
        {
            // Every request that reaches this handler is marked handled, so it goes no further.
            // TreeViewSelectedItemChanged adjusts the scroll position itself.
            e.Handled = true;
        }

        /// <summary>
        /// 選択中のアイテムが変わった
        /// </summary>
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // Reacts only when the sender is now selected, keeping the item and the 20-pixel space
            // below it visible.
            var viewItem = sender as TreeViewItem;
            // 選択したアイテムが表示範囲外なら表示範囲内に変える
            if ((viewItem != null) && (viewItem.IsSelected == true))
            {
                try
                {
                    // スクロールバー
                    var scrollViewer = Tools.VirtualTreeTools.FindVisualChild<ScrollViewer>(this);

                    // 表示領域
                    var contentView = Tools.VirtualTreeTools.FindVisualChild<ScrollContentPresenter>(this);

                    if ((scrollViewer != null) && (contentView != null))
                    {
                        // たてのみ
                        double viewPos = viewItem.TranslatePoint(new Point(0,0), contentView).Y;                  // 今選択してるアイテムの座標
                        // Fixed row height, so the check assumes rows are 24 pixels high.
                        const double viewItemHeight = 24; // 1アイテムの高さ
                        var lastDispY = viewPos + viewItemHeight + 20; // ポップアップ高さ分 

                        // 最惜敷に下回ったら戻す(ポップアップすべて見せるようにする）
                        if ((lastDispY - contentView.ActualHeight) >= 0)
                        {
                            double normalScrollPos2 = scrollViewer.VerticalOffset + (lastDispY - contentView.ActualHeight); // フォルダ先頭補正
                            if (normalScrollPos2 > 0)
                            {
                                scrollViewer.ScrollToVerticalOffset(normalScrollPos2);
                            }
                        }

                        // 先頭ﾌｫﾙﾀでは1階層構造だから、復帰押下しないと見えないので補正.
                        if (viewPos - 15 < 0) // 15は、適当。
                        {
                            double normalScrollPos2 = scrollViewer.VerticalOffset + (viewPos - 15); // フォルダ先頭補正
                            if (normalScrollPos2 > 0)
                            {
                                scrollViewer.ScrollToVerticalOffset(normalScrollPos2);
                            }
                        }
                    }
                }
                catch
                {
                    // no action
                }
            }
        }

        /// <summary>
        /// ノード解放処理
        /// </summary>
        public void ClearDispose()
        {
            // 選択解除
            ClearSelection(this.TreeView.Items,  this.TreeView.ItemContainerGenerator);

            // ディクショナリを解放
            lock (_NodeDictionary)
            {
                foreach (KeyValuePair<string, FolderTreeViewModel.TreeNode> t in _NodeDictionary)
                {
                    try
                    {
                        // ObjectDisposedException is ignored for nodes that were already disposed
                        // by the walk above.
                        if (t.Value != null)
                            t.Value.Dispose();
                    }
                    catch(System.ObjectDisposedException)
                    {
                        // no action..
                    }
                }
                // After clearing, FindNode returns null for every URI until the model registers
                // nodes again.
                _NodeDictionary.Clear();
            }
            FavoriteNodeClearDispose();
        }

        /// <summary>
        /// バックグラウンドでのサム取得を抑止する。
        /// </summary>
        public void CancelGetNodes()
        {
            // Applies CancelGetNodes to every node in the list from TreeNode.GetNodeList, not only
            // the nodes in this control's dictionaries.
            List<Days.JalveRio.FolderTreeViewModel.TreeNode> lstNodes = FolderTreeViewModel.TreeNode.GetNodeList();

            lstNodes.ForEach(p => p.CancelGetNodes());
        }

        /// <summary>
        /// ノード解放処理
        /// </summary>
        public void ComputerNodeClearDispose()
        {
            // コンピュータノードを解放
            try
            {
                // A missing computer node or container gives null, and the NullReferenceException
                // below turns that into doing nothing.
                var computerNode = GetDeviceNode(LrdConstant.LrdTreeNode.computer);
                ClearSelection(computerNode.Items,  computerNode.ItemContainerGenerator);
            }
            catch (System.NullReferenceException)
            {
            }
        }

        /// <summary>
        /// お気に入りノードの解放
        /// </summary>
        public void FavoriteNodeClearDispose()
        {
            lock (_FavNodeDictionary)
            {
                foreach (KeyValuePair<string, List<FolderTreeViewModel.TreeNode>> df in _FavNodeDictionary)
                {
                    try
                    {
                        // Each favorite key can hold several nodes, and all are disposed; one
                        // ObjectDisposedException ends the rest of that key's list.
                        if (df.Value != null)
                        {
                            foreach (var n in df.Value)
                            {
                                n.Dispose(); 
                            }
                        }
                    }
                    catch(System.ObjectDisposedException)
                    {
                        // no action
                    }
                }

                _FavNodeDictionary.Clear();
            }
        }

        /// <summary>
        /// ツリービューの選択状況を解除する
        /// </summary>
        private void ClearSelection(ItemCollection collection, ItemContainerGenerator generator)
        {
            if (collection != null && generator != null)
            {
                // Depth-first: a node's children are disposed before the node itself. Only
                // children with generated containers are visited.
                for (int i = 0; i < collection.Count; i++)
                {
                    if (collection.GetItemAt(i) is FolderTreeViewModel.TreeNode node)
                    {
                        if (generator.ContainerFromItem(node) is TreeViewItem item)
                        {
                            ClearSelection(item.Items, item.ItemContainerGenerator);
                        }
                        node.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// ノード解放処理
        /// </summary>
        public void ClearDispose(FolderTreeViewModel.TreeNode node)
        {
            if (node == null)
            {
                // その親もヌル.
                return;
            }

            // A count of zero means this node and its parents are already released, so nothing is
            // disposed or rebuilt.
            if (node.nodeRefCount == 0)
            {
                // 既に解放されている。
                // icon takeoutで展開した時に、nullでくる場合があり先に解放されているのでスキップ
                // その親もnodeRefcount == 0.
                return;
            }

            // URLを取得
            string URL = node.thisNode.GetURI();

            // 解放
            var list = FindNodeIncludeChildren(URL, node.IsFavorite);
            list.ForEach( p => p.Dispose() );

            // ノードを作り直し
            var deviceManager = GD[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
            if (deviceManager != null)
            {
                var newNode = deviceManager.GetDeviceNode(URL);
                node.TreeNodeNewSet(newNode, node.IsFavorite);
            }
        }


        /// <summary>
        /// キー入力された文字列に一致するノードへジャンプする
        /// </summary>
        private void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Held-down keys are ignored, so only distinct presses add to the prefix.
            if (e.IsRepeat)
            {
                return;
            }
            // システムキーは対象外
            if ( e.Key == Key.System )
            {
                return;
            }

            // Accepts letters, keypad digits and top-row digits; other keys do not touch the
            // prefix.
            if(e.Key >= Key.A && e.Key <= Key.Z ||
                e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
                e.Key >= Key.D0 && e.Key <= Key.D9
                )
            {
                var keyString = e.Key.ToString();
                // Key names for digits carry a prefix, so the last character is used. NumPad7 and
                // D7 both give "7".
                if (keyString.Length > 1) // pad対応
                {
                    keyString = keyString.Last().ToString();
                }
                DateTime eventTime = DateTime.Now;
                // Shifts the current time back by the gap between the event's Timestamp and
                // Environment.TickCount, giving roughly the time the key was pressed.
                eventTime = eventTime.AddMilliseconds((e.Timestamp - System.Environment.TickCount));

                // プラス入力のための、時間判定
                if (Math.Abs(Timestamp- eventTime.Ticks) < 4000000)
                {
                    preKeyDownString += keyString;
                }
                else
                {
                    preKeyDownString = keyString;
                }
                this.Timestamp  = eventTime.Ticks;
                
                var item = FindJumpedNode(preKeyDownString);
                if (item != null)
                {
                    // A match that is already selected is left as it is, so the selection is not
                    // set again.
                    if (item.IsSelected == false) // ハイライト対象が無しでない場合のみ処理を行う（フォーカス制御の為）
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }
        #endregion // Events
    }
}
