using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Days.Tools
{
    /// <summary>
    /// Walks the visual tree: the nearest ancestor or the first descendant (depth first) of a type
    /// (optionally of a given x:Name), all descendants of a type, or the element of a type under a
    /// point. The single-result ones return null when there is none.
    /// </summary>
    public static class VirtualTreeTools
    {
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null)
            {
                if (parent is T found)
                    return found;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    return found;
                var descendant = FindVisualChild<T>(child);
                if (descendant != null)
                    return descendant;
            }
            return null;
        }
    

        /// <summary>
        /// The first descendant (depth first) of type T whose Name is name.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent == null)
                return null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && found.Name == name)
                    return found;
                var descendant = FindVisualChild<T>(child, name);
                if (descendant != null)
                    return descendant;
            }
            return null;
        }

        /// <summary>
        /// Adds every descendant of type T to list, in visual-tree order (depth first).
        /// </summary>
        public static void FindVisualChild<T>(this DependencyObject parent, List<T> list) where T : DependencyObject
        {
            if (parent == null || list == null)
                return;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    list.Add(found);
                FindVisualChild(child, list);
            }
        }

        /// <summary>
        /// The element of type T that is hit at point (in reference's coordinates): the hit
        /// visual itself or its nearest ancestor of that type.
        /// </summary>
        public static T HitTestVisual<T>(UIElement reference, Point point) where T : DependencyObject
        {
            if (reference == null)
                return null;
            var hit = VisualTreeHelper.HitTest(reference, point)?.VisualHit;
            if (hit == null)
                return null;
            return hit as T ?? hit.FindVisualParent<T>();
        }
    }
}
