/*
 * Lays out an items control's containers as fixed-size tiles in rows. It creates containers only
 * for items that fall inside the visible area and recycles the rest. Measure computes the total
 * extent, cached by width and item count, then turns the visible rectangle into an index range,
 * recycles containers outside it and generates those inside it. Arrange places each realized
 * container at the rectangle from GetItemRect. Items may be split into groups of (start index,
 * count); each group starts on a new row and takes its tile size from its first item. The panel
 * either scrolls itself through IScrollInfo and a render translation, or follows the viewport of
 * an enclosing ScrollViewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.JalveRio
{
    /// <summary>
    /// ScrollOwner decides the mode. When it is non-null, the panel keeps its own offset and shifts
    /// content with _trans. When it is null, the visible area is read from the enclosing
    /// ScrollViewer, and scroll or visibility changes of that viewer trigger remeasures.
    /// </summary>
    public class GarsavelVirtualizingTilePanelEx : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Signature of UpdateContainEvent, which reports the realized index range once each
        /// arrange pass has finished.
        /// </summary>
        public delegate void UpdateContainEventHandler(object sender, UpdateContainEventArgs e);

        /// <summary>
        /// Predicate used by keyboard navigation. Items it rejects are skipped while searching, and
        /// a rejected final target leaves focus where it is.
        /// </summary>
        public delegate bool _CanSelectObject(object obj);

        /// <summary>
        /// Returns the key under which tile sizes are cached. A null result falls back to the
        /// item's runtime type, so all items sharing a key are measured once per width.
        /// </summary>
        public delegate object _GetObjectTag(object obj);

        /// <summary>
        /// Raised at the end of ArrangeOverride with _firstItem and _lastItem.
        /// </summary>
        public event UpdateContainEventHandler UpdateContainEvent;

        public ReadOnlyCollection<object> GetObjectList()
        {
            // Returns the data items seen by this panel's generator, or null when no generator is
            // attached to this panel.
            if (ItemContainerGenerator != null)
            {
                ItemContainerGenerator itemContainer = ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
                if (itemContainer != null)
                    return itemContainer.Items;
            }

            return null;
        }

        public _GetObjectTag GetObjectTag;

        /// <summary>
        /// 检查是否能选中
        /// </summary>
        public _CanSelectObject CanSelectObject;

        /// <summary>
        /// Each tuple is (index of the group's first item, item count). List order is the vertical
        /// order of the groups, because every layout calculation accumulates group heights in that
        /// order. An empty or null list means one run of tiles sized from item 0.
        /// </summary>
        private List<Tuple<int, int>> _groupedInfo = new List<Tuple<int, int>>();

        /// <summary>
        /// Holds at most two extent results, most recent first. An entry is reused only when both
        /// the available width and the item count match.
        /// </summary>
        private List<_extentInfo> _extentCache = new List<_extentInfo>();

        private ListBox _listbox;

        private ScrollViewer _scrollViewer;

        /// <summary>
        /// One cache entry: the inputs (item count, available size) and the extent computed from
        /// them.
        /// </summary>
        private struct _extentInfo
        {
            internal int itemCount;

            internal Size availableSize;

            internal Size extentSize;
        }

        /// <summary>
        /// First and last realized indices from the latest measure, read by arrange. _lastItem is
        /// raised to at least _firstItem, so an empty range still spans one index.
        /// </summary>
        private int _firstItem = -1;

        private int _lastItem = -1;

        /// <summary>
        /// Width for which the shared _dicItemSize entries were measured. A different width clears
        /// the whole dictionary.
        /// </summary>
        private Size _prevAvaSize;

        /// <summary>
        /// Set as the RenderTransform in self-scrolling mode. Its Y is the negated vertical offset,
        /// so content moves without being re-arranged.
        /// </summary>
        private TranslateTransform _trans = new TranslateTransform();

        /// <summary>
        /// Total content size. Its width is the available width, so only vertical scrolling changes
        /// the visible area.
        /// </summary>
        private Size _extent = new Size(0, 0);

        private Size _viewport = new Size(0, 0);

        /// <summary>
        /// Only Y is ever changed; X stays 0.
        /// </summary>
        private Point _offset = new Point(0, 0);

        /// <summary>
        /// Base line-scroll step, divided by the layout ScaleY in OffsetLine.
        /// </summary>
        private const double _offsetLine = 16;

        private ScrollViewer _owner;

        private bool _canHScroll = false;

        private bool _canVScroll = false;

        public GarsavelVirtualizingTilePanelEx()
        {
            // The translation has to be the render transform before the first arrange, because
            // SetVerticalOffset only updates _trans.Y.
            RenderTransform = _trans;
            Loaded += new RoutedEventHandler(GarsavelVirtualizingTilePanel_Loaded);
            Unloaded += new RoutedEventHandler(GarsavelVirtualizingTilePanel_Unloaded);
        }

        private void GarsavelVirtualizingTilePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // These subscriptions are made on load, not in the constructor, because the ancestor
            // ScrollViewer can only be found once the panel is in the visual tree.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(GarsavelVirtualizingTilePanel_IsVisibleChanged);
            ScrollViewer scrollViewer = GetScrollViewer();
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += new ScrollChangedEventHandler(scroll_ScrollChanged);
            }
        }

        private void GarsavelVirtualizingTilePanel_Unloaded(object sender, RoutedEventArgs e)
        {
            // A freshly created delegate with the same target and method compares equal, so these
            // lines undo the subscriptions made on load.
            IsVisibleChanged -= new DependencyPropertyChangedEventHandler(GarsavelVirtualizingTilePanel_IsVisibleChanged);
            ScrollViewer scrollViewer = GetScrollViewer();
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= new ScrollChangedEventHandler(scroll_ScrollChanged);
            }
        }

        /// <summary>
        /// 组开始结束索引信息列表。
        /// </summary>
        /// <value>The grouped info.</value>
        public List<Tuple<int, int>> GroupedInfo
        {
            get { return _groupedInfo; }
            set {
                // List<T> does not override Equals, so this compares references. Changing groups
                // in place and assigning the same list does not clear the extent cache or
                // remeasure.
                if (object.Equals(_groupedInfo, value) == false)
                {
                    // Cached extents were computed from the old grouping, so they must be cleared
                    // before the next measure reads them.
                    _extentCache.Clear();
                    _groupedInfo = value;
                    InvalidateMeasure();
                }
            }
        }

        #region virtulizing panel scrolling

        private ListBox GetListBox()
        {
            // The lookup is repeated on every call until it finds a ListBox. After that the result
            // is kept for the panel's lifetime.
            if (_listbox == null)
                _listbox = Tools.VirtualTreeTools.FindVisualParent<ListBox>(this);

            return _listbox;
        }

        private ScrollViewer GetScrollViewer()
        {
            // The viewer is cached once found. A direct logical ScrollViewer parent takes priority
            // over the visual ancestor lookup.
            if (_scrollViewer == null)
            {
                if (Parent is ScrollViewer)
                {
                    _scrollViewer = Parent as ScrollViewer;
                }
                else
                {
                    _scrollViewer = Tools.VirtualTreeTools.FindVisualParent<ScrollViewer>(this);
                }
            }

            return _scrollViewer;
        }

        #endregion


        #region 如果_TilePanel是Host的子控件，且作为Host的ItemsPanelTemplate呈现，则无法正确监听Host的滚动事件

        private void GarsavelVirtualizingTilePanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Without a ScrollOwner, the realized range depends on the external viewer. While the
            // panel was hidden, GetVisibleRect returned empty and nothing was realized, so
            // becoming visible needs a new measure.
            if(ScrollOwner == null && IsVisible == true)
            {
                InvalidateMeasure();
            }
        }

        private void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsVisible == true && ScrollOwner == null)
            {
                // Only vertical changes matter, because GetVisibleRange uses only the top and
                // bottom of the visible rectangle.
                if (e.VerticalChange != 0 || e.ExtentHeightChange != 0 || e.ViewportHeightChange != 0)
                {
                    InvalidateMeasure();
                }
            }
        }

        #endregion


        private Rect GetVisibleRect()
        {
            // The result is in panel coordinates. It stays Rect.Empty when the panel is hidden or
            // the viewer has no width yet, and GetVisibleRange then realizes nothing.
            Rect rect = Rect.Empty;
            if (ScrollOwner != null)
            {
                // The Y offset is clamped into [0, extent - viewport]. Example: extent 1000,
                // viewport 400, offset 700 gives Y 600. When content is shorter than the viewport,
                // Min goes negative and Max turns it into 0.
                Point offset = new Point(_offset.X, Math.Max(0, Math.Min(_offset.Y, _extent.Height - _viewport.Height)));
                rect = new Rect(offset, _viewport);
            }
            else
            {
                if (IsVisible == true)
                {
                    ScrollViewer oScrollViewer = GetScrollViewer();
                    if (oScrollViewer != null
                        && oScrollViewer.ViewportWidth > 0)
                    {
                        ScaleTransform scaleTransform = LayoutTransform as ScaleTransform;
                        if (scaleTransform == null)
                        {
                            scaleTransform = new ScaleTransform(1, 1);
                        }
                        // The viewer's viewport is divided by the panel's layout scale to get
                        // unscaled panel units. At ScaleX 2, a viewport 800 wide covers 400 panel
                        // units.
                        Rect oRect = new Rect(oScrollViewer.Padding.Left, oScrollViewer.Padding.Top, oScrollViewer.ViewportWidth / scaleTransform.ScaleX, oScrollViewer.ViewportHeight / scaleTransform.ScaleY);
                        // The viewer's origin is mapped into panel space, so scrolling the viewer
                        // moves this rectangle down the panel.
                        Point oPoint = oScrollViewer.TranslatePoint(new Point(0, 0), this);
                        oRect.Offset(oPoint.X, oPoint.Y);
                        // Clipping to the extent keeps the range inside real content. If the two
                        // do not overlap, the result is Rect.Empty.
                        rect = Rect.Intersect(new Rect(_extent), oRect);
                    }
                }
            }

            return rect;
        }


        private Size CalculateExtent(Size availableSize)
        {
            // A hit moves its entry to the front, so the other entry is the one dropped on the
            // next insert. The list is changed inside the foreach, which works only because the
            // method returns straight after.
            foreach (var item in _extentCache)
            {
                Size size = item.availableSize;
                if (size.Width == availableSize.Width && item.itemCount == GetItemCount())
                {
                    if (_extentCache.First().Equals(item) == false)
                    {
                        _extentCache.Remove(item);
                        _extentCache.Insert(0, item);
                    }

                    return item.extentSize;
                }
            }

            double height = 0;
            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                foreach (var item in _groupedInfo)
                {
                    int itemIndex = item.Item1;
                    int itemCount = item.Item2;
                    Size size = GetItemSize(itemIndex, availableSize);
                    // Tiles per row is at least 1, and rows are rounded up. Example: width 500,
                    // tile 120x100, 10 items gives 4 per row, 3 rows and 300 height.
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    int rowCount = (int)Math.Ceiling((double)itemCount / (double)itemPerRow);
                    height += size.Height * rowCount;
                }
            }
            else
            {
                int itemCount = GetItemCount();
                if (itemCount > 0)
                {
                    Size size = GetItemSize(0, availableSize);
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    int rowCount = (int)Math.Ceiling((double)itemCount / (double)itemPerRow);
                    height += size.Height * rowCount;
                }
            }

            // Extent width equals the available width, so the content never extends sideways.
            var newExtent = new Size(availableSize.Width, height);
            // Zero-height results are not cached, so an extent computed before any tile could be
            // measured is recomputed on the next call.
            if (height > 0)
            {
                _extentInfo info;
                info.itemCount = GetItemCount();
                info.availableSize = new Size(availableSize.Width, availableSize.Height);
                info.extentSize = newExtent;
                this._extentCache.Insert(0, info);
                if (_extentCache.Count > 2)
                {
                    // Keeps the cache at two entries by dropping the oldest.
                    _extentCache.Remove(_extentCache.Last());
                }
            }

            return newExtent;
        }


        public UIElementCollection VisualItems
        {
            get { return InternalChildren; }
        }

        private int GetItemCount()
        {
            // Counts data items through the generator, not realized children. It falls back to the
            // child count only when the generator is not an ItemContainerGenerator.
            var items = InternalChildren;
            var gen = ItemContainerGenerator as ItemContainerGenerator;
            int count = gen != null ? gen.Items.Count : InternalChildren.Count;
            return count;
        }

        /// <summary>
        /// Reflection handle for a non-public UIElementCollection method. Recycle invokes it to
        /// take recycled containers out of the child list.
        /// </summary>
        private static MethodInfo _RemoveNoVerify = typeof(System.Windows.Controls.UIElementCollection).GetMethod("RemoveNoVerify", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        /// <summary>
        /// Static, so it is shared by every panel instance. A width change in any panel clears the
        /// sizes cached for all of them.
        /// </summary>
        private static System.Collections.IDictionary _dicItemSize = new System.Collections.Hashtable();

        private void Recycle(int first, int last)
        {
            // Children are walked from the end, because taking child i out shifts every later
            // child's index down.
            var items = InternalChildren;
            var gen = ItemContainerGenerator as IRecyclingItemContainerGenerator;
            int count = items.Count;
            // The keyboard-focused container is kept even when out of range, so focus is not lost
            // while scrolling. ArrangeOverride gives it its real slot.
            UIElement focus = Keyboard.FocusedElement as UIElement;
            for (int i = count - 1; i >= 0; i--)
            {
                // Offset 0 addresses the realized child at index i itself. The generator maps it
                // back to its data item index, which is negative when it has none.
                GeneratorPosition childPos = new GeneratorPosition(i, 0);
                int itemIndex = gen.IndexFromGeneratorPosition(childPos);

                if (itemIndex >= 0)
                {
                    if ((itemIndex < first || itemIndex > last))
                    {
                        if (focus != items[i])
                        {
                            // The container goes back to the generator's pool before it leaves the
                            // child list, so a later GenerateNext can hand it out again.
                            gen.Recycle(childPos, 1);

                            _RemoveNoVerify.Invoke(items, new object[] { items[i] });
                        }
                    }
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {

            // The extent must be updated before infinite sizes are replaced, because the
            // replacement values come from it.
            this.UpdateScrollInfo(availableSize);

            //从列表的高度和宽度，可以看到，列表的宽度使用的是可用宽度，但是高度使用的是总的高度。
            if (double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = this.ExtentWidth;
            }
            if (double.IsInfinity(availableSize.Height))
            {
                availableSize.Height = this.ExtentHeight;
            }
            int first, last;
            this.GetVisibleRange(out first, out last, availableSize);
            this._firstItem = first;
            this._lastItem = Math.Max(_firstItem, last);
            var items = this.InternalChildren;
            var generator = ItemContainerGenerator;
            // Out-of-range containers are recycled before generating, so the generator can reuse
            // them for the newly visible items.
            this.Recycle(first, last);
            GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(first);
            // An offset of 0 means item 'first' already has a container at child Index. Otherwise
            // the new container belongs just after the realized child at Index.
            int childIndex = (startPosition.Offset == 0) ? startPosition.Index : startPosition.Index + 1;

            // Passing true lets the generator start at an item that already has a container and
            // return it, so already-visible tiles are revisited instead of skipped.
            using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
            {
                for (int itemIndex = first; itemIndex <= last; itemIndex++, childIndex++)
                {
                    bool newlyRealized;
                    // A null result means the generator ran past its last item, so generation
                    // stops there.
                    if (!(generator.GenerateNext(out newlyRealized) is UIElement child))
                    {
                        break;
                    }

                    if (newlyRealized)
                    {
                        // Children are kept in item order, which Recycle and the position
                        // arithmetic depend on. A new container is appended only when it belongs
                        // after every existing child.
                        if (childIndex >= items.Count)
                        {
                            base.AddInternalChild(child);
                        }
                        else
                        {
                            base.InsertInternalChild(childIndex, child);
                        }

                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        // The child has already been created, let's be sure it's in the right spot.
                        if (items.Contains(child)
                            == false)
                        {
                            base.InsertInternalChild(childIndex, child);
                            generator.PrepareItemContainer(child);
                        }

                        if (_groupedInfo != null && _groupedInfo.Count > 1)
                        {
                            // Measuring first at zero size changes the constraint, so the second
                            // Measure reruns even if the container's desired size was already
                            // valid. This is done only when there is more than one group.
                            child.Measure(new Size());
                            child.Measure(availableSize);
                        }
                    }
                }
            }

            // After the replacements above, an infinite height becomes the full extent height.
            return availableSize;
        }


        protected override Size ArrangeOverride(Size finalSize)
        {
            this.UpdateScrollInfo(finalSize);
            SetVerticalOffset(VerticalOffset);// 宽度变化时(UpdateScrollInfo(finalSize), GroupedInfo)需调整垂直滚动条

            var oGenerator = this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
            if (oGenerator != null)
            {
                // One call computes all rectangles for the realized range. Example: _firstItem 8
                // and _lastItem 19 ask for 12 rectangles starting at item 8.
                List<Tuple<int, Rect>> rectList = GetItemRect(_firstItem, _lastItem - _firstItem + 1, finalSize);
                for (int itemIndex = this._firstItem; itemIndex <= this._lastItem; itemIndex++)
                {
                    int index = itemIndex - this._firstItem;
                    if (index > rectList.Count
                        || index > rectList.Count - 1)
                        break;

                    // Map the index of the data to the position in the generator
                    var uiChild = oGenerator.ContainerFromIndex(itemIndex) as UIElement;
                    if (uiChild != null)
                    {
                        Rect itemRect = rectList[index].Item2;
                        uiChild.Arrange(itemRect);
                    }
                }

                // The focused container kept by Recycle outside the range is arranged at its own
                // item slot, so it sits where its item belongs instead of at a stale place.
                var focusChild = this.InternalChildren.Cast<UIElement>().FirstOrDefault(p => p.IsFocused);
                if (focusChild != null)
                {
                    int ix = oGenerator.IndexFromContainer(focusChild);
                    if (ix < _firstItem
                        || ix > _lastItem)
                    {
                        Rect itemRect = GetItemRect(ix);
                        focusChild.Arrange(itemRect);
                    }
                }
            }

            if (UpdateContainEvent != null)
            {
                // The range is reported after arranging, so handlers see containers already in
                // place.
                UpdateContainEvent(this, new UpdateContainEventArgs(this._firstItem, _lastItem));
            }

            return finalSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:

                    // The affected children are dropped at the generator position. ItemUICount is
                    // zero when the items had no realized container. Adds and resets are left to
                    // the next measure.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                default:
                    break;
            }
        }

        #region 上下键滚动查找

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Right:
                case Key.Left:
                case Key.PageUp:
                case Key.PageDown:
                case Key.Home:
                case Key.End:
                    // A key is marked handled only when MoveKeyFocus reports it. Base handling
                    // still runs afterwards in both cases.
                    if (MoveKeyFocus(e.Key) == true)
                    {
                        e.Handled = true;
                    }
                    break;

                default:
                    break;
            }

            base.OnKeyDown(e);
        }


        private bool CanSelectItem(ItemContainerGenerator gen, int id)
        {
            // An index outside [0, count - 1] is unselectable. This lets the Left and Right loops
            // stop at the ends.
            if (gen == null
                || id < 0
                || id > gen.Items.Count() - 1)
                return false;

            if (this.CanSelectObject != null)
            {
                object obj = gen.Items[id];
                return CanSelectObject(obj);
            }

            return true;
        }


        /// <summary>
        /// 取下一页起始图片索引
        /// </summary>
        /// <param name="gen"></param>
        /// <param name="index"></param>
        /// <param name="bNext"></param>
        /// <returns></returns>
        private int GetNextPageImageIndex(ItemContainerGenerator gen, int index, bool bNext)
        {
            // Returns the item to focus for PageUp (bNext false) or PageDown, or -1. If the
            // current item is off screen, it is first scrolled into view, and UpdateLayout makes
            // the visible rectangle and realized children match that scroll.
            if (gen == null
                || index < 0
                || index > gen.Items.Count() - 1)
                return -1;

            Rect oRectView = GetVisibleRect();
            Rect oCurrRect = GetItemRect(index);
            // 当前图片离开可视范围时滚动图片到可视范围
            if (oCurrRect.IntersectsWith(oRectView) == false)
            {
                this.BringIntoView(oCurrRect);
                this.UpdateLayout();
                oRectView = GetVisibleRect();
            }

            int itemIndex = -1;
            var items = InternalChildren;
            // With groups, candidates come from the realized containers. If none is found, the
            // view is scrolled one screen and the search runs once more.
            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                if (bNext == true)
                {
                    for (int i = 0; i < 2 && itemIndex < 0; i++)
                    {
                        // The search runs from the last realized container back toward the current
                        // item, checking the lowest rows first and the right side of each row
                        // first.
                        var last = items[items.Count - 1];
                        int lastIndex = gen.IndexFromContainer(last);
                        var list = GetItemRect(index + 1, lastIndex - index, this._extent);
                        list.Reverse();
                        Rect outRect = new Rect();
                        foreach (var iteminfo in list)
                        {
                            int ix = iteminfo.Item1;
                            Rect rect = iteminfo.Item2;

                            // Reaching the current item's row means no lower row held a candidate.
                            if (rect.Top == oCurrRect.Top)
                            {
                                break;
                            }

                            // A candidate must fit fully above the visible bottom, sit at or left
                            // of the current column, and be selectable. The first match is
                            // therefore on the lowest fully visible row, nearest the current
                            // column.
                            if (rect.Bottom > Math.Ceiling(oRectView.Bottom)
                                || rect.Left > oCurrRect.Left
                                || CanSelectItem(gen, ix) == false)
                            {
                                continue;
                            }

                            itemIndex = ix;
                            outRect = rect;
                            break;
                        }
                        if (i == 0 && itemIndex < 0)
                        {
                            // Scrolls so the view starts at the current item's bottom, then
                            // retries on the newly realized containers.
                            Rect screenRect = new Rect(oRectView.Left, oCurrRect.Bottom, oRectView.Width, oRectView.Height);
                            this.BringIntoView(screenRect);
                            this.UpdateLayout();
                            oRectView = GetVisibleRect();
                        }
                        else if (i == 1)
                        {
                            if (outRect != new Rect())
                            {
                                var ox = GetScrollViewer();
                                Point preffPoint = this.TranslatePoint(outRect.BottomLeft, ox);
                                // Puts the found item's bottom at the viewport bottom. Example:
                                // offset 1000, viewport 600, item bottom at 750 in viewer space
                                // gives new offset 1150.
                                ox.ScrollToVerticalOffset(ox.VerticalOffset - ox.ViewportHeight + preffPoint.Y);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 2 && itemIndex < 0; i++)
                    {
                        var first = items[0];
                        int firstIndex = gen.IndexFromContainer(first);
                        // The search runs forward from the first realized container up to the item
                        // just before the current one.
                        var list = GetItemRect(firstIndex, index - firstIndex, this._extent);
                        Rect outRect = new Rect();
                        foreach (var iteminfo in list)
                        {
                            int ix = iteminfo.Item1;
                            Rect rect = iteminfo.Item2;

                            if (rect.Top == oCurrRect.Top)
                            {
                                break;
                            }
                            else if (rect.Top < Math.Floor(oRectView.Top)
                                || rect.Left > oCurrRect.Left
                                || CanSelectItem(gen, ix) == false)
                            {
                                if (itemIndex >= 0)
                                    break;
                                continue;
                            }

                            // A left edge not past the last pick means a new row has started. The
                            // pick so far is the rightmost usable item on the topmost fully
                            // visible row.
                            if (outRect != new Rect()
                                && rect.Left <= outRect.Left)
                                break;

                            itemIndex = ix;
                            outRect = rect;
                        }
                        if (i == 0 && itemIndex < 0)
                        {
                            // Scrolls so the view ends at the current item's bottom, then retries.
                            Rect screenRect = new Rect(oRectView.Left, oCurrRect.Bottom - oRectView.Height, oRectView.Width, oRectView.Height);
                            this.BringIntoView(screenRect);
                            this.UpdateLayout();
                            oRectView = GetVisibleRect();
                        }
                        else if (i == 1)
                        {
                            if (outRect != new Rect())
                            {
                                var ox = GetScrollViewer();
                                Point preffPoint = this.TranslatePoint(outRect.TopLeft, ox);
                                // Puts the found item's top at the viewer's top edge.
                                ox.ScrollToVerticalOffset(ox.VerticalOffset + preffPoint.Y);
                            }
                        }
                    }
                }
            }
            else
            {
                var size = GetItemSize(index, this._extent);
                int ptPerRow = Math.Max(1, (int)Math.Floor(_extent.Width / size.Width));
                // left is the current column and top is the current row.
                var left = index % ptPerRow;
                var top = index / ptPerRow;
                if (bNext == true)
                {
                    var last = items[items.Count - 1];
                    int lastIndex = gen.IndexFromContainer(last);
                    // Steps up one row at a time from the last realized item while still below the
                    // current row. The first selectable item fully in view gives the target,
                    // placed in the current column of that row.
                    while (itemIndex < 0 && top < (lastIndex / ptPerRow))
                    {
                        if (CanSelectItem(gen, lastIndex) == true)
                        {
                            var rect = GetItemRect(lastIndex);
                            if (oRectView.Contains(rect) == true)
                            {
                                itemIndex = (lastIndex - lastIndex % ptPerRow) + left;
                            }
                        }

                        lastIndex -= ptPerRow;
                    }
                    if (itemIndex < 0)
                    {
                        // If nothing is found, the index jumps by whole rows that fit in the view.
                        // Example: 5 per row, index 7, view 450, tile 100 gives 4 rows, so 27.
                        var pageIcon = (int)(oRectView.Height / size.Height);
                        itemIndex = index + ptPerRow * pageIcon;
                    }
                }
                else
                {
                    var first = items[0];
                    int firstIndex = gen.IndexFromContainer(first);
                    while (itemIndex < 0 && top > (firstIndex / ptPerRow))
                    {
                        if (CanSelectItem(gen, firstIndex) == true)
                        {
                            var rect = GetItemRect(firstIndex);
                            if (oRectView.Contains(rect) == true)
                            {
                                itemIndex = (firstIndex - firstIndex % ptPerRow) + left;
                            }
                        }

                        firstIndex += ptPerRow;
                    }
                    if (itemIndex < 0)
                    {
                        var pageIcon = (int)(oRectView.Height / size.Height);
                        itemIndex = index - ptPerRow * pageIcon;
                    }
                }
            }

            if (itemIndex >= 0)
            {
                // A positive overshoot is pulled back to the last item.
                itemIndex = Math.Max(0, Math.Min(itemIndex, GetItemCount() - 1));
            }

            return itemIndex;
        }

        private bool MoveKeyFocus(Key key)
        {
            // Only focus held by one of this panel's containers counts. IndexFromContainer gives
            // -1 for anything else, so the key is then left unhandled.
            var focus = Keyboard.FocusedElement as DependencyObject;
            if (focus == null)
                return false;

            ItemContainerGenerator gen = ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
            if (gen == null)
                return false;

            int focusIndex = gen.IndexFromContainer(focus);
            if (focusIndex < 0)
                return false;

            switch (key)
            {
                case Key.PageUp:
                case Key.PageDown:  // 翻页键滚动
                    {
                        // A -1 result keeps the current index.
                        int index = GetNextPageImageIndex(gen, focusIndex, (key == Key.PageUp) ? false : true);
                        if (index >= 0)
                            focusIndex = index;
                    }
                    break;

                case Key.Home:
                    {
                        // If no item is selectable, the loop ends at the item count, which the
                        // final clamp turns into the last index.
                        for (focusIndex = 0; focusIndex < GetItemCount(); focusIndex++)
                        {
                            if (CanSelectItem(gen, focusIndex) == true)
                                break;
                        }
                    }
                    break;

                case Key.End:
                    {
                        // If no item is selectable, the loop ends at -1, which the final clamp
                        // turns into 0.
                        for (focusIndex = GetItemCount() - 1; focusIndex >= 0; focusIndex--)
                        {
                            if (CanSelectItem(gen, focusIndex) == true)
                                break;
                        }
                    }

                    break;

                case Key.Left:
                    {
                        // Moves by item index, so Left from a row's first tile goes to the end of
                        // the previous row. Running past 0 stops at -1, which is clamped to 0.
                        while (CanSelectItem(gen, --focusIndex) == false)
                        {
                            if (focusIndex < 0)
                                break;
                            else
                                continue;
                        }
                    }
                    break;

                case Key.Right:
                    {
                        // Running past the end stops at the item count, which is later clamped to
                        // the last index.
                        while (CanSelectItem(gen, ++focusIndex) == false)
                        {
                            if (focusIndex >= GetItemCount())
                                break;
                            else
                                continue;
                        }
                    }
                    break;

                case Key.Up:
                    if (_groupedInfo != null && _groupedInfo.Count > 0)
                    {
                        // Groups are walked bottom to top. Inside the focused group, focus moves
                        // up one row unless it is already in the first row. In that case the
                        // column is remembered and the last row of the group above is targeted.
                        var iteminfoList = _groupedInfo.ToList();
                        iteminfoList.Reverse();
                        int left = -1;
                        foreach (var iteminfo in iteminfoList)
                        {
                            int first = iteminfo.Item1;
                            int count = iteminfo.Item2;
                            if (left >= 0
                                || (focusIndex >= first && focusIndex < first + count))
                            {
                                var size = GetItemSize(first, this._extent);
                                // Tiles per row is computed from each group's own first item, so
                                // groups with different tile widths get their own column counts.
                                int ptPerRow = Math.Max(1, (int)Math.Floor(_extent.Width / size.Width));
                                if (left < 0)
                                {
                                    int ix = focusIndex - first;
                                    if (ix > ptPerRow - 1)
                                    {
                                        focusIndex -= ptPerRow;
                                        break;
                                    }

                                    left = ix % ptPerRow;
                                }
                                else
                                {
                                    focusIndex = first + count - 1;
                                    // change is the number of tiles in the group's last row. The
                                    // target moves back from the last item to the remembered
                                    // column, or stays on the last item if that row is shorter.
                                    // Example: 4 per row, first 10, count 6, column 0 gives 14.
                                    var change = count % ptPerRow;
                                    if (change == 0)
                                        change = ptPerRow;

                                    var sub = change - (left + 1);
                                    if (sub > 0)
                                        focusIndex = Math.Max(first, focusIndex - sub);

                                    // An unselectable target keeps the search going with the next
                                    // group further up.
                                    if (CanSelectItem(gen, focusIndex) == true)
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        var size = GetItemSize(focusIndex, this._extent);
                        int ptPerRow = Math.Max(1, (int)Math.Floor(_extent.Width / size.Width));
                        // Without groups, the index moves back one full row when that row exists.
                        if (focusIndex - ptPerRow >= 0)
                            focusIndex -= ptPerRow;
                    }

                    break;

                case Key.Down:
                    if (_groupedInfo != null && _groupedInfo.Count > 0)
                    {
                        int left = -1;
                        foreach (var iteminfo in _groupedInfo)
                        {
                            int first = iteminfo.Item1;
                            int count = iteminfo.Item2;
                            if (left >= 0
                                || (focusIndex >= first && focusIndex < first + count))
                            {
                                if (left < 0)
                                {
                                    int ix = focusIndex - first;
                                    var size = GetItemSize(first, this._extent);
                                    int ptPerRow = Math.Max(1, (int)Math.Floor(_extent.Width / size.Width));
                                    // True when the focused group has another row below the
                                    // current one. The step is capped at the group's last item.
                                    // Example: 4 per row, count 10, ix 6 moves 3 to reach ix 9.
                                    if (count - ix > ptPerRow - ix % ptPerRow)
                                    {
                                        focusIndex += Math.Min(ptPerRow, count - 1 - ix);
                                        break;
                                    }

                                    // In the group's last row, only the column is kept, and the
                                    // first row of the next group receives it.
                                    left = ix % ptPerRow;
                                }
                                else
                                {
                                    // The column is clamped to the group's size, so a one-item
                                    // group gets its only item.
                                    focusIndex = first + Math.Min(left, count - 1);
                                    if (CanSelectItem(gen, focusIndex) == true)
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        var size = GetItemSize(focusIndex, this._extent);
                        int ptPerRow = Math.Max(1, (int)Math.Floor(_extent.Width / size.Width));
                        // Without groups, the index moves forward one full row when that row
                        // exists.
                        if (focusIndex + ptPerRow < GetItemCount())
                            focusIndex += ptPerRow;
                    }
                    break;

                default:
                    return false;
            }

            focusIndex = Math.Max(0, Math.Min(focusIndex, GetItemCount() - 1));

            if (this.CanSelectObject != null)
            {
                object obj = gen.Items.ElementAt(focusIndex);
                // A rejected target leaves focus unchanged, but true still marks the key as
                // handled.
                if (CanSelectObject(obj) == false)
                    return true;
            }

            return FocusItem(focusIndex, true);
        }

        #endregion


        #region 滚动条滚动查找

        public bool FocusItem(int index, bool bScroll)
        {
            // Returns false for an index outside the item range, for a missing generator, or when
            // the container cannot take focus.
            if (index < 0 || index > GetItemCount() - 1)
                return false;

            var gen = ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
            if (gen == null)
                return false;

            double oldPos = -1;
            ScrollViewer sv = GetScrollViewer();
            if (bScroll == false
                && sv != null)
            {
                // With bScroll false, the viewer's vertical offset is saved here and restored
                // after focusing, so any scrolling caused by BringIntoView or focusing is undone.
                oldPos = sv.VerticalOffset;
            }

            var container = gen.ContainerFromIndex(index);
            if (container == null)
            {
                // An unrealized item has no container. Bringing its computed rectangle into view
                // and running layout makes measure create one.
                var rect = GetItemRect(index);
                this.BringIntoView(rect);
                this.UpdateLayout();
                container = gen.ContainerFromIndex(index);
            }
            bool focused = false;
            if (container is UIElement focus)
            {
                focused = focus.Focus();
            }
            if (bScroll == false
                && sv != null)
            {
                sv.ScrollToVerticalOffset(oldPos);
            }

            return focused;
        }

        private void GetVisibleRange(out int start, out int end, Size availableSize)
        {
           
            // Start 0 and end -1 stand for an empty range, returned when there are no items or no
            // visible rectangle. Measure then recycles every container.
            start = 0;
            end = -1;
            int itemCount = GetItemCount();
            if (itemCount <= 0)
            {
                return;
            }
            Rect r = GetVisibleRect();

            if (r.IsEmpty == true)
            {
                return;
            }

            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                bool find = false;
                double group = 0;
                foreach (var item in _groupedInfo)
                {
                    int itemIndex = item.Item1;
                    int itemCount2 = item.Item2;
                    Size size = GetItemSize(itemIndex, availableSize);
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    int rowCount = (int)Math.Ceiling((double)itemCount2 / (double)itemPerRow);
                    group += size.Height * rowCount;
                    // The first group whose bottom reaches the visible top holds the start. Rows
                    // wholly above the top are skipped. Example: 5 rows of 100, group 0 to 500,
                    // top 230 gives queue 270, ceil 3, rc 2, so the start is row 2.
                    if (find == false && group >= r.Top)
                    {
                        double queue = group - r.Top;
                        int rc = rowCount - (int)Math.Ceiling(queue / size.Height);
                        int ic = Math.Min(itemCount2, rc * itemPerRow);
                        start = itemIndex + ic;
                        find = true;
                    }
                    // The group whose bottom reaches the visible bottom holds the end. Rows wholly
                    // below are dropped. Example: bottom 430 in a 0 to 500 group gives queue 70,
                    // floor 0, so all 5 rows are kept.
                    if (find == true && group >= r.Bottom)
                    {
                        double queue = group - r.Bottom;
                        int rc = rowCount - (int)Math.Floor(queue / size.Height);
                        int ic = Math.Min(itemCount2, rc * itemPerRow);
                        end = itemIndex + ic - 1;
                        break;
                    }
                }


            }
            else
            {
                Size size = GetItemSize(0, availableSize);
                if (size.Width > 0 && size.Height > 0)
                {
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    // Example: tile height 100, 4 per row, visible 230 to 630 gives start 8 and
                    // end 27.
                    start = (int)Math.Floor(r.Top / size.Height) * itemPerRow;
                    end = (int)(Math.Ceiling((r.Top + r.Height) / size.Height)) * itemPerRow - 1;
                }
            }

            start = Math.Max(0, start);
            // An end at or before start is widened to the last item. This includes the case where
            // no group reached the visible bottom. Otherwise the end is clamped to the item count.
            if (end <= start)
            {
                end = itemCount - 1;
            }
            else
            {
                end = Math.Min(itemCount - 1, end);
            }
        }

        public List<Tuple<int, Rect>> GetItemRect(int itemIndex, int itemCount, Size availableSize)
        {
            List<Tuple<int, Rect>> list = new List<Tuple<int, Rect>>();
            // Returns rectangles in panel coordinates for consecutive items starting at itemIndex,
            // each paired with its item index. An out-of-range start gives an empty list.
            if (itemIndex < 0 || itemIndex >= GetItemCount())
            {
                return list;
            }

            if (_groupedInfo != null && _groupedInfo.Count > 0)
            {
                double group = 0;
                foreach (var item in _groupedInfo)
                {
                    int i = item.Item1;
                    int c = item.Item2;
                    Size size = GetItemSize(i, availableSize);
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    // Items are filled only while the next index lies inside this group, so a run
                    // that crosses groups continues in the next group below.
                    while (list.Count < itemCount && itemIndex + list.Count < (i + c))
                    {
                        int ix = itemIndex + list.Count - i;
                        // x holds the row and y the column, both relative to the group start.
                        // Example: 4 per row, tile 120x100, item 15 in a group starting at 10
                        // below 300 of earlier rows lands at (120, 400).
                        int x = ix / itemPerRow;
                        int y = ix % itemPerRow;
                        Rect r = new Rect(new Point(y * size.Width, x * size.Height + group), size);
                        list.Add(new Tuple<int, Rect>(itemIndex + list.Count, r));
                    }

                    int rowCount = (int)Math.Ceiling((double)c / (double)itemPerRow);
                    // The next group starts below every row of this one, including a partly filled
                    // last row.
                    group += size.Height * rowCount;
                    if (list.Count >= itemCount)
                    {
                        break;
                    }
                }
            }
            else
            {
                Size size = GetItemSize(0, availableSize);
                if (size.Width > 0 && size.Height > 0)
                {
                    int itemPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
                    for (int i = 0; i < itemCount; i++)
                    {
                        int ix = itemIndex + i;
                        int x = ix / itemPerRow;
                        int y = ix % itemPerRow;
                        Rect r = new Rect(new Point(y * size.Width, x * size.Height), size);
                        list.Add(new Tuple<int, Rect>(itemIndex + list.Count, r));
                    }
                }
            }

            return list;
        }

        public Rect GetItemRect(int itemIndex, Size availableSize)
        {
            List<Tuple<int, Rect>> items = GetItemRect(itemIndex, 1, availableSize);
            if (items.Count > 0)
            {
                return items.First().Item2;
            }

            // Out of range gives a zero rectangle at the origin, unlike the object overload, which
            // gives Rect.Empty.
            return new Rect();
        }

        public Rect GetItemRect(int itemIndex)
        {
            // Uses the extent as the available size, so rectangles match the width of the last
            // measure or arrange.
            return GetItemRect(itemIndex, this._extent);
        }

        public Rect GetItemRect(object obj)
        {
            var objs = GetObjectList();
            if (objs != null)
            {
                int ix = objs.IndexOf(obj);
                if (ix >= 0)
                {
                    return GetItemRect(ix);
                }
            }

            return Rect.Empty;
        }

        private Size GetItemSize(int index, Size availableSize)
        {
            // Finds a tile's size by realizing and measuring the container for index. Missing
            // generators, out-of-range indices and null items give a zero size, which is not
            // cached.
            if (this.ItemContainerGenerator == null)
                return new Size();

            var generator = this.ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
            if (generator == null
                || generator.Items.Count <= 0
                || index >= generator.Items.Count)
                return new Size();

            object obj = generator.Items.ElementAt(index);
            if (obj == null)
                return new Size();

            object type = obj.GetType();
            if (this.GetObjectTag != null)
            {
                object key = this.GetObjectTag(obj);
                if (key != null)
                    type = key;
            }

            // The cache key combines the type or tag with the width. Equal keys share one measured
            // size.
            object sizeKey = Tuple.Create(type, availableSize.Width);
            if (_prevAvaSize.Width != availableSize.Width)
            {
                _dicItemSize.Clear();
                _prevAvaSize = availableSize;
            }
            else if (_dicItemSize.Contains(sizeKey) == true)
            {
                return (Size)_dicItemSize[sizeKey];
            }

            Size size = new Size();
            if (availableSize.Width <= 0 || availableSize.Height <= 0)
            {
                // A zero or negative constraint is replaced by infinity, so the tile reports its
                // natural size.
                availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            }

            var items = InternalChildren;
            IItemContainerGenerator gen = ItemContainerGenerator;
            // Uses the same child-position arithmetic as MeasureOverride. The measured container
            // becomes a child and stays there until Recycle drops it if it is out of range.
            GeneratorPosition startPosition = gen.GeneratorPositionFromIndex(index);
            int childIndex = (startPosition.Offset == 0) ? startPosition.Index : startPosition.Index + 1;
            using (gen.StartAt(startPosition, GeneratorDirection.Forward, true))
            {
                bool realized;
                UIElement child = gen.GenerateNext(out realized) as UIElement;
                if (child != null)
                {
                    if (realized)
                    {
                        if (childIndex >= items.Count)
                        {
                            base.AddInternalChild(child);
                        }
                        else
                        {
                            base.InsertInternalChild(childIndex, child);
                        }
                        gen.PrepareItemContainer(child);
                    }
                    else
                    {
                        // The child has already been created, let's be sure it's in the right spot.
                        if (items.Contains(child) == false)
                        {
                            base.InsertInternalChild(childIndex, child);
                            gen.PrepareItemContainer(child);
                        }
                        // An existing container is first measured at zero, so the following
                        // Measure reruns under a possibly unchanged constraint.
                        child.Measure(new Size());
                    }

                    child.Measure(availableSize);
                    size = child.DesiredSize;
                    _dicItemSize[sizeKey] = size;
                }
            }

            return size;
        }

        private void UpdateScrollInfo(Size availableSize)
        {
            // The extent and viewport are recomputed. The owner is asked to re-query scroll values
            // only when one of them changed.
            bool changed = false;

            Size newExtent = CalculateExtent(availableSize);
            if (newExtent != this._extent)
            {
                this._extent = newExtent;
                changed = true;
            }

            if (availableSize != this._viewport)
            {
                // In measure this can be the raw constraint, before infinite sizes are replaced.
                this._viewport = availableSize;
                changed = true;
            }

            if (this.ScrollOwner != null && changed == true)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        public ScrollViewer ScrollOwner
        {
            // Set by a hosting ScrollViewer. A non-null value switches GetVisibleRect,
            // SetVerticalOffset and the scroll event handlers into self-scrolling mode.
            get { return _owner; }
            set { _owner = value; }
        }

        public bool CanHorizontallyScroll
        {
            get { return _canHScroll; }
            set { _canHScroll = value; }
        }

        public bool CanVerticallyScroll
        {
            get { return _canVScroll; }
            set { _canVScroll = value; }
        }

        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        public double ViewportHeight
        {
            get { return _viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return _viewport.Width; }
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        public void LineUp()
        {
            // Each line step is OffsetLine, scaled to the current zoom.
            SetVerticalOffset(this.VerticalOffset - OffsetLine);
        }

        public void LineDown()
        {
            SetVerticalOffset(this.VerticalOffset + OffsetLine);
        }

        public void PageUp()
        {
            // A page is one viewport height. SetVerticalOffset clamps the result.
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - GetOffsetWheel());
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + GetOffsetWheel());
        }

        public void LineLeft()
        {
            SetHorizontalOffset(this.HorizontalOffset - OffsetLine);
        }

        public void LineRight()
        {
            SetHorizontalOffset(this.HorizontalOffset + OffsetLine);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - GetOffsetWheel(false));
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + GetOffsetWheel(false));
        }

        public double HorizontalOffset
        {
            get { return _offset.X; }
        }

        public double VerticalOffset
        {
            get { return _offset.Y; }
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        private double GetOffsetWheel(bool IsVertical = true)
        {
            // MouseWheelScrollLines is -1 when the system setting scrolls a page per wheel notch,
            // and then a full viewport is used. Otherwise, 3 lines at scale 1 gives 48.
            if (System.Windows.Forms.SystemInformation.MouseWheelScrollLines != -1)
                return OffsetLine * System.Windows.Forms.SystemInformation.MouseWheelScrollLines;
            else if (IsVertical == true)
                return ViewportHeight;
            else
                return ViewportWidth;
        }

        public double OffsetLine
        {
            get
            {
                var scaleTransform = this.LayoutTransform as ScaleTransform;
                // Dividing by ScaleY keeps the on-screen step constant. At scale 2, one line is 8
                // panel units.
                return _offsetLine / (scaleTransform != null ? scaleTransform.ScaleY : 1);
            }
        }

        public void SetVerticalOffset(double offset)
        {
            // Negative offsets, or content that fits the viewport, give 0. An offset past the end
            // is pulled back. Example: extent 1000, viewport 400, 800 gives 600.
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else
            {
                if (offset + _viewport.Height >= _extent.Height)
                {
                    offset = _extent.Height - _viewport.Height;
                }
            }

            // b records whether the offset really moved. Both the owner notification and the
            // remeasure below depend on it.
            var b = (_offset.Y != offset);
            this._offset.Y = offset;
            if (ScrollOwner != null)
            {
                if (b == true)
                    ScrollOwner.InvalidateScrollInfo();
            }

            // The content is shifted up by the offset, scaled by the layout ScaleY when one is
            // set. At scale 2, offset 100 gives a translation of -200.
            _trans.Y = -offset;
            var scaleTransform = this.LayoutTransform as ScaleTransform;
            if (scaleTransform != null)
                _trans.Y *= scaleTransform.ScaleY;

            // A remeasure realizes the tiles for the new position. Skipping it when nothing moved
            // avoids a needless layout pass.
            if (b == true)
                InvalidateMeasure();
        }

        #endregion
    }
}
