/*
 * Implements rubber-band selection over a ListBox's tile panel by testing a drag rectangle against
 * cached item bounds. UpdateSelection records each realized item's rectangle in ItemsControl
 * coordinates the first time it sees the item. It then selects items hit by the current area and
 * deselects those hit only by the previous one. Scroll shifts the cache and the previous area
 * after the view moves, and Reset clears both before a new drag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Days.JalveRio;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
	internal sealed class ItemsControlSelector
	{
        /// <summary>
        /// Bounds keyed by the bound ImageFile. An entry is never refreshed once added, so it
        /// outlives the item's container and only Scroll moves it.
        /// </summary>
        private Dictionary<ImageFile, Rect> cacheRect = new Dictionary<ImageFile, Rect>();

        private readonly ItemsControl itemsControl;

		private Rect previousArea;

		private GarsavelVirtualizingTilePanelEx wp;

		private ListBox listbox;

        private double offset;

		public ItemsControlSelector(ItemsControl itemsControl, GarsavelVirtualizingTilePanelEx wp, ListBox box)
		{
            this.itemsControl = itemsControl;
			this.wp = wp;
			this.listbox = box;
		}

		public void Reset()
		{
			previousArea = default(Rect);
            cacheRect.Clear();
		}

        public void Scroll(double y)
        {
            // Moving the content by y shifts every stored rectangle up by y: for y = 30, a rect at
            // Y = 100 ends at Y = 70.
            previousArea.Offset(0, -y);
            foreach (var pair in cacheRect.ToArray())
            {
                cacheRect.Remove(pair.Key);
                Rect item2 = new Rect(pair.Value.X, pair.Value.Y, pair.Value.Width, pair.Value.Height);
                item2.Offset(0, -y);
                cacheRect.Add(pair.Key, item2);
                offset -= y;
            }
        }

		public void UpdateSelection(Rect area)
		{
            try
            {
                var scaleTransform = wp.LayoutTransform as System.Windows.Media.ScaleTransform;

                for (int i = 0; i < wp.VisualItems.Count; ++i)
                {
                    ListBoxItem item = wp.VisualItems[i] as ListBoxItem;
                    if (item != null)
                    {
                        var p = item.TranslatePoint(new Point(0, 0), itemsControl);

                        // Y is floored, and width and height are scaled by the panel's
                        // ScaleTransform and floored; a 100-wide item at ScaleX 0.5 gives 50.
                        Rect item2 = new Rect(p.X, Math.Floor(p.Y), Math.Floor(item.ActualWidth * scaleTransform.ScaleX), Math.Floor(item.ActualHeight * scaleTransform.ScaleY));
                        var ob = item.DataContext as ImageFile;
                        if (!cacheRect.ContainsKey(ob))
                        {
                            cacheRect.Add(ob, item2);
                        }
                    }
                }

                foreach (KeyValuePair<ImageFile, Rect> pair2 in cacheRect)
                {
                    // Items outside the area are dropped only if the previous area touched them,
                    // so selections lying outside both rectangles are kept.
                    if (pair2.Value.IntersectsWith(area))
                    {
                        if (!listbox.SelectedItems.Contains(pair2.Key))
                        {
                            listbox.SelectedItems.Add(pair2.Key);
                        }
                    }
                    else if (pair2.Value.IntersectsWith(previousArea) && listbox.SelectedItems.Contains(pair2.Key))
                    {
                        listbox.SelectedItems.Remove(pair2.Key);
                    }
                }
            }
            catch
            {

            }

            // Runs even after an exception was swallowed, so the next pass deselects against this
            // area.
            previousArea = area;
		}


	}
}
