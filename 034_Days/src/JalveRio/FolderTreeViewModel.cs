using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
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

            public bool IsExpanded
            {
                get => _IsExpanded;
                set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); }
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
            public void TreeNodeNewSet(ILrdMediaDeviceNode node, bool bFavorite)
            {
                if (node == null)
                    return;
                if (thisNode != null && !ReferenceEquals(thisNode, node))
                    thisNode.Dispose();
                thisNode = node;
                IsFavorite = bFavorite;
                Label = node.GetDisplayName();
                Path = node.GetURI();
                if (getNodesCancel.IsCancellationRequested)
                    getNodesCancel = new CancellationTokenSource();
                nodeRefCount = 1;
                lock (nodeList)
                {
                    if (!nodeList.Contains(this))
                        nodeList.Add(this);
                }
            }

            public void Dispose()
            {
                CancelGetNodes();
                lock (nodeList)
                    nodeList.Remove(this);
                thisNode?.Dispose();
                thisNode = null;
                nodeRefCount = 0;
            }
        }
    }
}
