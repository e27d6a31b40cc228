/*
 * Handles device node change notifications by refreshing the main window's view for the changed
 * node, but only if it is the selected node. The node is looked up in the sidebar tree on the
 * calling thread. The comparison against the globally stored selected node, and any refresh, run
 * later on the UI dispatcher.
 */
using System.Windows;
using System.Windows.Threading;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Tools;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    public class DeviceNodeListener : global::ILrdMediaDeviceNodeChangeListener
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        public DeviceNodeListener(MainWindow m)
        {
            main = m;
        }

        MainWindow main = null;
        public override void OnChangeListener(string nodeUri)
        {
            // Notifications that arrive before the main window or its sidebar tree exist are
            // dropped, as are URIs with no node in the tree.
            if (main == null || main.Sidebinding.treeview == null) return;
            var node = main.Sidebinding.treeview.FindNode(nodeUri);
            if (node == null) return;

            // BeginInvoke queues the work without waiting, so the selected node is read when the
            // dispatcher runs it, not when the notification arrived.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                FolderTreeViewModel.TreeNode currentNode = GD[LrdGlobalConst.SelectedNode] as FolderTreeViewModel.TreeNode;
                if (currentNode != null && currentNode.device != null)
                {
                    try
                    {
                        // Any exception from querying the device is swallowed by the empty catch,
                        // which leaves the current view unchanged.
                        string uri = currentNode.device.invoke("GetURI", null) as string;
                        if (!string.IsNullOrEmpty(uri) && uri.Equals(nodeUri))
                            main.TreeView_SelectedChanged_sub(node);
                    }
                    catch { }
                }
            }));
        }
    }
}
