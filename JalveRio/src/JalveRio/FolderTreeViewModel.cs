using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.JalveRio
{
    /// <summary>
    /// View model of the folder tree (LrdTreeViewCtrl): the top-level nodes, and the dictionaries
    /// of the control that map a folder URI to its node (favourites may map one URI to several).
    /// </summary>
    public class FolderTreeViewModel : ViewModelsBase
    {
        private readonly Dictionary<string, TreeNode> _NodeDictionary;
        private readonly Dictionary<string, List<TreeNode>> _FavNodeDictionary;

        public FolderTreeViewModel(Dictionary<string, TreeNode> nodeDictionary, Dictionary<string, List<TreeNode>> favNodeDictionary)
        {
            _NodeDictionary = nodeDictionary;
            _FavNodeDictionary = favNodeDictionary;
        }

        /// <summary>
        /// Top-level nodes (computer, removable devices, favourite folders) the tree shows.
        /// </summary>
        public ObservableCollection<TreeNode> TreeContent { get; } = new ObservableCollection<TreeNode>();

        /// <summary>
        /// Fills TreeContent with the top-level nodes, under the labels LrdTreeViewCtrl.GetDeviceNode
        /// finds them by: the favourite folders, the computer's drives and the removable drives.
        /// </summary>
        public void SetRootNodes()
        {
            TreeContent.Clear();
            foreach (var (label, type) in new[] {
                (global::JalveRio.Properties.Resources.RES_v03_strFavoriteFolder, LrdRootNodeType.LrdRootNodeTypeFavorite),
                (global::JalveRio.Properties.Resources.RES_v03_strComputer, LrdRootNodeType.LrdRootNodeTypeComputer),
                (global::JalveRio.Properties.Resources.RES_v03_strRemoveableDevice, LrdRootNodeType.LrdRootNodeTypeRemovableDevice) })
            {
                var root = new TreeNode { Label = label, RootNodeType = type, Owner = this,
                                          IsFavorite = type == LrdRootNodeType.LrdRootNodeTypeFavorite };
                root.UpdateChild();
                TreeContent.Add(root);
            }
        }

        /// <summary>
        /// Lists a node under its URI: a favourite one (and those below it) among the favourite
        /// nodes, which drop the released ones, any other in the node dictionary.
        /// </summary>
        private void AddNode(TreeNode node)
        {
            lock (_NodeDictionary)
            {
                if (!node.IsFavorite)
                {
                    _NodeDictionary[node.Path] = node;
                    return;
                }
                if (!_FavNodeDictionary.TryGetValue(node.Path, out var list))
                    _FavNodeDictionary[node.Path] = list = new List<TreeNode>();
                list.RemoveAll(p => p.nodeRefCount == 0);
                if (!list.Contains(node))
                    list.Add(node);
            }
        }

        /// <summary>
        /// Opens the tree down to the node of the given folder and selects it; nothing happens
        /// when no node has that URI.
        /// </summary>
        public void SetFirstFolder(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return;
            TreeNode node;
            lock (_NodeDictionary)
            {
                _NodeDictionary.TryGetValue(uri, out node);
            }
            if (node == null)
                return;
            for (var parent = node.ParentTree; parent != null; parent = parent.ParentTree)
                parent.IsExpanded = true;
            node.IsSelected = true;
        }

        /// <summary>
        /// One folder or device of the tree, over the core's device node (thisNode).
        /// </summary>
        public class TreeNode : ViewModelsBase, IDisposable
        {
            private static readonly List<TreeNode> nodeList = new List<TreeNode>();

            /// <summary>
            /// The live nodes (set with TreeNodeNewSet and not yet disposed).
            /// </summary>
            public static List<TreeNode> GetNodeList()
            {
                lock (nodeList)
                    return nodeList.ToList();
            }

            private CancellationTokenSource getNodesCancel = new CancellationTokenSource();
            private bool _IsExpanded;
            private bool _IsSelected;
            private string _Label = string.Empty;

            /// <summary>
            /// The core's node; null before TreeNodeNewSet and after Dispose.
            /// </summary>
            public ILrdMediaDeviceNode thisNode;

            /// <summary>
            /// 1 while the node holds its core node, 0 once it has been released.
            /// </summary>
            public int nodeRefCount;

            public string Label
            {
                get => _Label;
                set { _Label = value; OnPropertyChanged("Label"); }
            }

            /// <summary>
            /// The folder URI of the node.
            /// </summary>
            public string Path { get; set; } = string.Empty;

            /// <summary>
            /// Opening a node reads the children of its children that have none yet, so that
            /// those which hold folders can be opened in turn.
            /// </summary>
            public bool IsExpanded
            {
                get => _IsExpanded;
                set
                {
                    if (value && !_IsExpanded)
                        foreach (var child in Children.Where(p => p.Children.Count == 0).ToList())
                            child.UpdateChild();
                    _IsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }

            public bool IsSelected
            {
                get => _IsSelected;
                set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
            }

            public bool IsFavorite { get; set; }

            public LrdRootNodeType RootNodeType { get; set; }

            public ObservableCollection<TreeNode> Children { get; } = new ObservableCollection<TreeNode>();

            public TreeNode ParentTree { get; set; }

            /// <summary>
            /// The view model whose dictionaries list this node by its URI.
            /// </summary>
            public FolderTreeViewModel Owner { get; set; }

            /// <summary>
            /// The TreeViewItem that shows this node, set when it is loaded.
            /// </summary>
            public System.Windows.Controls.TreeViewItem TreeViewItem { get; set; }

            public bool IsRootNode => ParentTree == null;

            /// <summary>
            /// The top-level node this node is under (itself when it is one).
            /// </summary>
            public TreeNode RootTree
            {
                get
                {
                    var node = this;
                    while (node.ParentTree != null)
                        node = node.ParentTree;
                    return node;
                }
            }

            /// <summary>
            /// Token that background work for this node (children, thumbnails) watches.
            /// </summary>
            public CancellationToken GetNodesToken => getNodesCancel.Token;

            public void CancelGetNodes()
            {
                getNodesCancel.Cancel();
            }

            /// <summary>
            /// Puts a (new) core node behind this tree node: label and path come from it.
            /// </summary>
            public void TreeNodeNewSet(ILrdMediaDeviceNode node, bool bFavorite = false)
            {
                if (node == null)
                    return;
                lock (this)
                {
                    if (thisNode != null && !ReferenceEquals(thisNode, node))
                    {
                        thisNode.Dispose();
                        ReleaseDevice();
                    }
                    thisNode = node;
                    nodeRefCount = 1;
                }
                IsFavorite = bFavorite;
                Label = node.GetDisplayName();
                Path = node.GetURI();
                Owner?.AddNode(this);
                if (getNodesCancel.IsCancellationRequested)
                    getNodesCancel = new CancellationTokenSource();
                lock (nodeList)
                {
                    if (!nodeList.Contains(this))
                        nodeList.Add(this);
                }
            }

            /// <summary>
            /// Takes one more reference on the core node (a queued operation that uses the node);
            /// nothing when the node has already been released.
            /// </summary>
            public void AddRefNode()
            {
                lock (this)
                {
                    if (nodeRefCount > 0)
                        nodeRefCount++;
                }
            }

            /// <summary>
            /// Gives one reference back; the last one releases the core node and its device.
            /// </summary>
            public void SubRefNode()
            {
                lock (this)
                {
                    if (nodeRefCount == 0)
                        return;
                    if (--nodeRefCount > 0)
                        return;
                    thisNode?.Dispose();
                    thisNode = null;
                    ReleaseDevice();
                }
                lock (nodeList)
                    nodeList.Remove(this);
            }

            /// <summary>
            /// The tree lets go of the node: background work for it stops and the tree's reference
            /// is given back (operations that still hold one keep the core node until they end).
            /// </summary>
            public void Dispose()
            {
                CancelGetNodes();
                SubRefNode();
            }

            private shared_ref<ILrdMediaDevice> _device;

            /// <summary>
            /// The device the node is on, asked of the core once; null when the node has been
            /// released or the core knows no device for it.
            /// </summary>
            public shared_ref<ILrdMediaDevice> device
            {
                get
                {
                    lock (this)
                    {
                        if (_device == null && thisNode != null)
                        {
                            var d = thisNode.GetDevice();
                            if (d != null)
                                _device = new shared_ref<ILrdMediaDevice>(d);
                        }
                        return _device;
                    }
                }
            }

            private void ReleaseDevice()
            {
                _device?.Dispose();
                _device = null;
            }

            /// <summary>
            /// The type of the node's device (Unknown when it has none).
            /// </summary>
            public LrdMediaDeviceType GetDeviceMediaType()
            {
                var d = device;
                if (d == null || d.get == null)
                    return LrdMediaDeviceType.LrdMediaDeviceTypeUnknown;
                return d.get.GetMediaDeviceType();
            }

            /// <summary>
            /// True when the node's device can register files of this folder into the asset
            /// store (the register command accepts the node as its target).
            /// </summary>
            public bool CanRegisterFiles()
            {
                var node = thisNode;
                if (node == null)
                    return false;
                using (var cmd = node.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_RegisterToAssetStore,
                    LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder))
                {
                    if (cmd == null)
                        return false;
                    using (var targets = new ILrdMediaDeviceNodeVector())
                    {
                        targets.Add(node);
                        cmd.SetTarget(targets);
                        return cmd.CanExecute();
                    }
                }
            }

            /// <summary>
            /// Set to stop a running UpdateChild from adding more children (the Children
            /// collection is about to be changed by hand); UpdateChild clears it when it starts.
            /// </summary>
            public bool ChildrenCreateCancel { get; set; }

            /// <summary>
            /// Rebuilds Children from the core: one tree node for each node directly below this
            /// one, each holding its own core node (taken again by URI from the device manager).
            /// A top-level node (no core node) takes the favourite folders of the layout
            /// setting, or the drives of its kind (removable and optical ones under the removable
            /// devices, the others under the computer).
            /// The old children are only dropped from the list; the caller releases them first.
            /// </summary>
            public void UpdateChild()
            {
                ChildrenCreateCancel = false;
                Children.Clear();
                var node = thisNode;
                var deviceManager = LrdGlobalData.GetInstance()[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                if (deviceManager == null)
                    return;
                // The top-level nodes are the only ones without a path.
                bool topLevel = node == null && Path.Length == 0;
                if (topLevel && RootNodeType == LrdRootNodeType.LrdRootNodeTypeFavorite)
                {
                    var setting = LrdGlobalData.GetInstance()[LrdConstant.LrdGlobalConst.LayoutSetting] as LayoutSetting;
                    foreach (var item in setting?.FavoriteFolderItems ?? new List<Tuple<string, string>>())
                    {
                        deviceManager.RegisterFavoriteNode(item.Item2);
                        var favorite = CreateNewFavoriteNode(item.Item2);
                        if (favorite != null)
                            Children.Add(favorite);
                    }
                    return;
                }
                if (topLevel)
                {
                    foreach (var drive in System.IO.DriveInfo.GetDrives())
                    {
                        bool removable = drive.DriveType == System.IO.DriveType.Removable || drive.DriveType == System.IO.DriveType.CDRom;
                        if (ChildrenCreateCancel || !drive.IsReady || removable != (RootNodeType == LrdRootNodeType.LrdRootNodeTypeRemovableDevice))
                            continue;
                        var driveNode = deviceManager.GetDeviceNode(DaysCore.ConvertFilePathToURI(drive.RootDirectory.FullName));
                        if (driveNode == null)
                            continue;
                        var child = new TreeNode { ParentTree = this, RootNodeType = RootNodeType, Owner = Owner };
                        child.TreeNodeNewSet(driveNode);
                        Children.Add(child);
                    }
                    return;
                }
                if (node == null)
                    return;
                using (var childNodes = node.GetChildNodes())
                {
                    if (childNodes == null)
                        return;
                    foreach (var childNode in childNodes)
                    {
                        if (ChildrenCreateCancel)
                            break;
                        var ownNode = deviceManager.GetDeviceNode(childNode.GetURI());
                        if (ownNode == null)
                            continue;
                        var child = new TreeNode { ParentTree = this, RootNodeType = RootNodeType, Owner = Owner };
                        child.TreeNodeNewSet(ownNode, IsFavorite);
                        Children.Add(child);
                    }
                }
            }

            /// <summary>
            /// Makes the given nodes ready to be shown: each gets its children, so the tree can
            /// offer to expand it. Returns the same nodes.
            /// </summary>
            public IEnumerable<TreeNode> TreeNodeForUI(List<TreeNode> nodes)
            {
                foreach (var n in nodes)
                    n.UpdateChild();
                return nodes;
            }

            /// <summary>
            /// A new top-level favourite node for the folder uri (its own root, as favourites
            /// are); null when the core has no node for the uri.
            /// </summary>
            public TreeNode CreateNewFavoriteNode(string uri)
            {
                var deviceManager = LrdGlobalData.GetInstance()[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                var node = deviceManager?.GetDeviceNode(uri);
                if (node == null)
                    return null;
                var favorite = new TreeNode { RootNodeType = LrdRootNodeType.LrdRootNodeTypeFavorite, Owner = Owner };
                favorite.TreeNodeNewSet(node, true);
                return favorite;
            }
        }
    }
}
