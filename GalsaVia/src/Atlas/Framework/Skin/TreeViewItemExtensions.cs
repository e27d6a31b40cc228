/*
 * Works out how deeply a TreeViewItem is nested by walking up the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Atlas.Framework.Skin
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            // A root item returns 0 and each enclosing item adds 1, so an item inside two others
            // returns 2.
            TreeViewItem parent = GetParent(item);
            if (parent != null)
                return parent.GetDepth() + 1;
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            // Skips intermediate visuals such as items panels; reaching the TreeView yields null,
            // which ends the recursion.
            while (!(parent is TreeViewItem || parent is TreeView))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as TreeViewItem;
        }
    }
}
