/*
 * A thumbnail list base control that routes input, drag and drop to delegate fields set by its
 * owner, subscribing on Loaded and unsubscribing on Unloaded. When the selection empties because
 * the selected item left the list, it moves focus to a nearby item. It also auto-scrolls while
 * dragging. It computes an anchor: the first fully visible item, or the selected item when at
 * least 80% of it is visible, with its top offset. The anchor is stored in global data under a
 * shared key plus this instance's ToString(). AnchorItem and AnchorItemInfo carry these values as
 * copies, and ListBoxActionBehaivor scrolls a tile panel to a given file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Days.LrdConstant;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.ClientApplication;
using Days.Tools;
using Days.LrdUtility;
using Microsoft.Xaml.Behaviors;
using Newtonsoft.Json.Linq;

namespace Days.ClientApplication
{
    public class LrdThumbnailViewBase : UserControl
    {
        #region Related for loading informaion
        /// <summary>
        /// First half of the global data key for anchors. The second half is this instance's
        /// ToString(), so views that return the same string share one stored anchor.
        /// </summary>
        private const string keyAnchorItemInfo = "keyAnchorItemInfo";

        /// <summary>
        /// Callbacks assigned by the owning code; each stays null until set, and a null callback
        /// turns its event into a no-op.
        /// </summary>
        internal DoubleClickHandler DoubleClick = null;
        internal LoadedThumbNailWindowHnadler LoadedThumbNailWindow = null;
        internal DropItemHandler ListBox_DropItems_file = null;
        internal DropItemHandler ListBox_DropItems_clip = null;
        internal ClickedThumbnail ThumbnailClicked = null;
        internal KeyDownThumnailHandler KeyDownShowThumnail = null;
        internal ProcessingKeyEventWithExternal ProcessingKeyEvent = null;
        /// <summary>
        /// Looked up from the visual tree by scroll_timerTick on first use and reused afterwards.
        /// </summary>
        ListBox listBox = null;
        ScrollViewer sv = null;
        /// <summary>
        /// Starting index for the focus search in base_SelectionChanged; -1 until a selection has
        /// been recorded.
        /// </summary>
        private int _prevSelectedIndex = -1;

        public LrdThumbnailViewBase()
        {
            // The Drop handlers below (files from Explorer, clips reordered) only get drops the view accepts.
            AllowDrop = true;
            // Handlers are attached in Loaded and removed in Unloaded, so a control that is loaded
            // again does not keep a second copy of each subscription.
            Loaded += LrdThumbnailViewBase_Loaded;
            Unloaded += LrdThumbnailViewBase_Unload;
        }

        private void LrdThumbnailViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            // PreviewKeyDown tunnels, so the external processor sees keys before the inner list
            // does.
            PreviewKeyDown += ThumnailListBox_KeyDown;
            // Both Drop handlers run for every drop in subscription order: the file callback
            // first, then the clip callback, which only acts in the video edit view.
            Drop += ListBox_DropItems;
            Drop += ListBox_SortDropItem;
            MouseDoubleClick += ThumbNail_MouseDoubleClick;
            DragOver += ThumbNail_DragMove;
        }

        private void LrdThumbnailViewBase_Unload(object sender, RoutedEventArgs e)
        {
            PreviewKeyDown -= ThumnailListBox_KeyDown;
            Drop -= ListBox_DropItems;
            Drop -= ListBox_SortDropItem;
            MouseDoubleClick -= ThumbNail_MouseDoubleClick;
            DragOver -= ThumbNail_DragMove;
        }

        private void ThumnailListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The external processor returns true to consume the key, and marking it handled stops
            // further routing.
            if (ProcessingKeyEvent != null && ProcessingKeyEvent(sender, e))  e.Handled = true;
        }

        private void ListBox_DropItems(object sender, DragEventArgs e)
        {
            if (ListBox_DropItems_file != null) ListBox_DropItems_file(sender, e);
        }

        /// <summary>
        /// True only when this instance is an LrdThumbnailDetailView whose current sidebar is
        /// VideoEdit.
        /// </summary>
        private bool IsVideoEditView
        {
            get
            {
                LrdThumbnailDetailView view = this as LrdThumbnailDetailView;
                if (view != null && view.DetailCurrentSidebar() == LrdDetail_CurrentSideBar.VideoEdit) return true;
                else return false;
            }
        }
        private void ListBox_SortDropItem(object sender, DragEventArgs e)
        {
            if (!IsVideoEditView) return;
            if (ListBox_DropItems_clip != null) ListBox_DropItems_clip(sender, e);
        }

        /// <summary>
        /// Forwards a selection change to the click and key callbacks. When the selection became
        /// empty and the removed item is no longer in the list, it restores focus near the previous
        /// position. Everything is skipped, including updating _prevSelectedIndex, while the main
        /// window bypasses preview updates.
        /// </summary>
        protected void base_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main != null && main.bBypassSetPreviewImage == true) return;

                ListBox listBox = sender as ListBox;
                object temp = listBox.SelectedItem;
                ImageFile selectedItem = temp as ImageFile;
                IList selectedItems = listBox.SelectedItems;

                if (ThumbnailClicked != null) ThumbnailClicked(sender, e);

                if (KeyDownShowThumnail != null && selectedItem != null) KeyDownShowThumnail(selectedItem);

                // If RemovedItems is empty, indexing it throws ArgumentOutOfRangeException, which
                // the catch below absorbs.
                if (listBox.SelectedIndex == -1 && e.RemovedItems != null)
                {
                    // 選択項目が削除された以外でIndex == -1の場合には、選択項目がなくなるため、prevIndexのアイテムを選択状態にする
                    if (listBox.Items.Count > 0 && !listBox.Items.Contains(e.RemovedItems[0]))
                    {
                        GarsavelVirtualizingTilePanelEx panel = GetPanel(listBox);
                        if (panel != null)
                        {
                            bool succeeded = false;
                            // Tries indices from the previous selection upward until FocusItem
                            // succeeds. For example, with previous index 3 and 5 items left, it
                            // tries 3 and then 4. If neither succeeds, it falls back to the last
                            // index, 4.
                            for (int i = _prevSelectedIndex; i < listBox.Items.Count && succeeded == false; i++)
                            {
                                UIElement uie = (UIElement)Keyboard.FocusedElement;
                                succeeded = panel.FocusItem(i, false);
                            }
                            // _prevSelectedIndex以下に要素が存在しない場合
                            if (!succeeded) panel.FocusItem(listBox.Items.Count - 1, false);
                        }
                    }
                    if (Application.Current == null) return;
                    if (main != null) main.SetSelectionMode(false);
                }
                // Recorded after the focus step, so the next empty-selection event starts from
                // whatever index the list holds now.
                _prevSelectedIndex = listBox.SelectedIndex;

            }
            catch (NullReferenceException) { }
            catch (ApplicationException) { }
            catch (ArgumentOutOfRangeException) { }
        }

        private GarsavelVirtualizingTilePanelEx GetPanel(ListBox box)
        {
            return VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(box);
        }

        /// <summary>
        /// Acts on the main window's current list rather than on the sender. The callback fires
        /// only when the click point lies on a visual inside the selected item's container, so
        /// double clicks on empty space outside it do nothing.
        /// </summary>
        private void ThumbNail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (System.Windows.Application.Current != null)
            {
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main != null)
                {
                    object obj = main.GetCurrentListObject();
                    if (obj == null) return;

                    ListBox listBox = obj as ListBox;
                    if (listBox == null) return;

                    ImageFile selectedItem = listBox.SelectedItem as ImageFile;
                    if (selectedItem == null) return;

                    // インポートログの場合にはスルー
                    if (selectedItem.ImlogID != null) return;

                    // For an item with no generated container, for example one virtualized off
                    // screen, the double click is ignored.
                    ListBoxItem listBoxItem = listBox.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                    if (listBoxItem == null) return;

                    Point pos = e.GetPosition(listBoxItem);
                    HitTestResult hit = VisualTreeHelper.HitTest(listBoxItem, pos);
                    if (hit != null)
                    {
                        if (DoubleClick != null) DoubleClick(obj, e);
                    }
                }
            }
        }

        /// <summary>
        /// In editing mode, this scrolls the detail list by 1 px per DragOver event near its edges.
        /// The top test subtracts 20 before comparing with the 20 px margin, so the top zone is 40
        /// px: Y=35 gives 15&lt;20 and scrolls up, while Y=45 gives 25 and does not. The bottom
        /// zone is the last 20 px of ActualHeight.
        /// </summary>
        private void ThumbNail_DragMove(object sender, DragEventArgs e)
        {
            try
            {
                LrdThumbnailDetailView detail = sender as LrdThumbnailDetailView;
                if (detail != null && detail.IsEditingMode)
                {
                    ListBox box = detail.GetListControl();
                    if (box == null) return;
                    ScrollViewer scroll = VirtualTreeTools.FindVisualChild<ScrollViewer>(box);
                    double scrollMargin = 20;
                    double currentVerticalPos = e.GetPosition(box).Y;
                    double offset = 1;
                    if ((currentVerticalPos - 20) < scrollMargin)
                    {
                        scroll.ScrollToVerticalOffset(scroll.VerticalOffset - offset);
                    }
                    else if (currentVerticalPos > box.ActualHeight - scrollMargin)
                    {
                        scroll.ScrollToVerticalOffset(scroll.VerticalOffset + offset);
                    }
                }
            }
            catch { }

            // Explorer files are copied, items in the "Clips" format are moved, and anything else
            // is refused. Marking the event handled keeps the default drag handling from
            // overriding the effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effects = DragDropEffects.Copy;
            else if (e.Data.GetDataPresent("Clips"))
                e.Effects = DragDropEffects.Move;
            else
                e.Effects = DragDropEffects.None;

            e.Handled = true;
        }

        /// <summary>
        /// Settings read by scroll_timerTick. verticalPos is the pointer Y compared with the list
        /// edges, and a value of 0 makes the tick do nothing.
        /// </summary>
        protected double verticalPos = 0.0;
        protected double tolerance = 30;
        protected double offset = 8.0;
        protected int timer_startCnt = 0;
        protected System.Windows.Threading.DispatcherTimer timer = null;
        /// <summary>
        /// Scrolls only while the left button is held and something is selected. The first nine
        /// qualifying ticks only count up. From the tenth on, it scrolls 8 px toward an edge when
        /// verticalPos is within 30 px of it. For example, with ActualHeight 600 and verticalPos
        /// 580, 580 &gt; 570, so the list scrolls down.
        /// </summary>
        protected void scroll_timerTick(object sender, EventArgs e)
        {
            if (listBox == null)
                listBox = VirtualTreeTools.FindVisualChild<ListBox>(this);
            if (Mouse.LeftButton == MouseButtonState.Released || listBox == null)
                return;

            if (listBox.SelectedItems.Count == 0) return;

            timer_startCnt++;
            if (timer_startCnt < 10) return;

            if (listBox != null && sv == null)
                sv = VirtualTreeTools.FindVisualChild<ScrollViewer>(listBox);
            if (sv == null || verticalPos == 0) return;

            if (verticalPos < tolerance)
            {
                sv.ScrollToVerticalOffset(sv.VerticalOffset - offset);
            }
            else if (verticalPos > listBox.ActualHeight - tolerance)
            {
                sv.ScrollToVerticalOffset(sv.VerticalOffset + offset);
            }
        }

        /// <summary>
        /// Stores an empty anchor (id 0) for this view, whereas ResetAllAnchorItems clears using
        /// only the shared key, with no per-view key.
        /// </summary>
        protected void ResetAnchorItem()
        {
            SetAnchorItem(new AnchorItem());
        }

        protected void ResetAllAnchorItems()
        {
            LrdUtility.LrdGlobalDataHelper.RemoveAllGlobalValues(keyAnchorItemInfo);
        }

        protected void SetAnchorItem(AnchorItem anchor)
        {
            LrdUtility.LrdGlobalDataHelper.SetGlobalValue(keyAnchorItemInfo, ToString(), anchor);
        }

        /// <summary>
        /// Returns a new empty anchor when nothing is stored or the stored value is not an
        /// AnchorItem, so callers never receive null.
        /// </summary>
        protected AnchorItem GetAnchorItem()
        {
            if (LrdUtility.LrdGlobalDataHelper.GetGlobalValue(keyAnchorItemInfo, ToString()) is AnchorItem anchor) return anchor;
            else return new AnchorItem();
        }

        /// <summary>
        /// Stores the computed anchor for this view and passes the selected item, empty if nothing
        /// qualified, to the main window as the common anchor.
        /// </summary>
        protected void UpdateAnchorItem(ListBox box, ScrollViewer view, GarsavelVirtualizingTilePanelEx panel)
        {
            AnchorItemInfo ai = SearchAnchorItemInfo(box, view, panel);
            SetAnchorItem(ai.GetAnchorItem());

            var main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (main != null) main.SetCommonAnchorItem(ai.GetSelectedItem());
        }

        /// <summary>
        /// Walks the realized items in panel order, skipping files with no Guid or id 0. The first
        /// fully visible one becomes the anchor, with its top in ScrollViewer coordinates. The
        /// selected item is then always recorded as selected and replaces the anchor when at least
        /// 80% of it is visible. If the box, view or realized items are missing, it returns empty
        /// info.
        /// </summary>
        protected AnchorItemInfo SearchAnchorItemInfo(ListBox box, ScrollViewer view, GarsavelVirtualizingTilePanelEx panel)
        {
            AnchorItemInfo info = new AnchorItemInfo();
            if (box == null || view == null) return info;
            else if (!(panel != null && panel.VisualItems != null) || !(panel.VisualItems.Count > 0)) return info;
            else
            {
                Rect rcItem = System.Windows.Rect.Empty;
                foreach (ListBoxItem item in panel.VisualItems)
                {
                    ImageFile file = item.Content as ImageFile;
                    if (!(file != null && file.Guid != null) || file.Guid.id == 0) continue;
                    int idx = box.Items.IndexOf(file);

                    // rcItem is filled by reference, so after the check it holds this item's
                    // rectangle for the anchor's top.
                    if (GetItemVisibleRate(idx, view, panel, ref rcItem) < 1.0)
                    {
                        continue;
                    }
                    AnchorItem an = new AnchorItem(file.Guid.id, rcItem.Top);
                    info.SetAnchorItem(an);
                    
                    break;
                }

                int selIdx = box.SelectedIndex;
                if (selIdx != -1)
                {
                    ImageFile file = box.Items.GetItemAt(selIdx) as ImageFile;
                    if (file != null && file.Guid != null && file.Guid.id != 0)
                    {
                        double rate = GetItemVisibleRate(selIdx, view, panel, ref rcItem);
                    
                        AnchorItem an = new AnchorItem(file.Guid.id, rcItem.Top);
                        info.SetSelectedItem(an);

                        // For example, a 200 px tile with 170 px visible has rate 0.85, so the
                        // selected item becomes the anchor.
                        if (rate >= 0.8f)
                        {
                            info.SetAnchorItem(an);
                        }
                    }
                }

                return info;
            }
        }

        /// <summary>
        /// Transforms the item's panel rectangle into view coordinates, clamps it to
        /// 0..view.ActualHeight, and divides the visible height by the full height. For example, a
        /// top of -50 and a bottom of 150 in a 600 px view clamp to 0..150, giving 150/200 = 0.75.
        /// An item fully inside returns exactly 1.0, and one fully outside returns 0. On early
        /// return, rcItem is Rect.Empty.
        /// </summary>
        protected double GetItemVisibleRate(int idx, ScrollViewer view, GarsavelVirtualizingTilePanelEx panel, ref Rect rcItem)
        {
            rcItem = System.Windows.Rect.Empty;
            if (view == null) return 0.0;
            else if (!(panel != null && panel.VisualItems != null) || !(panel.VisualItems.Count > 0)) return 0.0;
            else
            {
                Rect rc = panel.GetItemRect(idx);
                rcItem = panel.TransformToAncestor(view).TransformBounds(rc);

                double top = Math.Max(0, rcItem.Top);
                double bottom = Math.Min(view.ActualHeight, rcItem.Bottom);
                double height = bottom - top;
                if (height <= 0) return 0.0;
                if ((top == rcItem.Top) && (bottom == rcItem.Bottom))
                {
                    return 1.0;
                }
                return height / rcItem.Height;
            }
        }
        #endregion
    }

    /// <summary>
    /// An id of 0 means empty. top is the item's vertical offset in ScrollViewer coordinates at the
    /// time it was recorded.
    /// </summary>
    public class AnchorItem
    {
        internal ulong id;    // ImageFile.Guid
        internal double top;

        public AnchorItem()
        {
            Reset();
        }

        public AnchorItem(ulong asset, double offset)
        {
            id = asset;
            top = offset;
        }

        public void Reset()
        {
            id = 0;
            top = 0.0;
        }
        public bool IsEmpty()
        {
            return id == 0;
        }

        /// <summary>
        /// Both fields are value types, so the clone shares nothing with the original.
        /// </summary>
        public AnchorItem ShallowCopy()
        {
            return (AnchorItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Stores and hands out copies only, so callers that change a returned item leave the stored
    /// state unchanged; passing null resets the slot to empty.
    /// </summary>
    public class AnchorItemInfo
    {
        private AnchorItem anchor = new AnchorItem();
        private AnchorItem selected = new AnchorItem();

        internal AnchorItem GetAnchorItem()
        {
            return anchor.ShallowCopy();
        }

        internal void SetAnchorItem(AnchorItem item)
        {
            if (item != null) this.anchor = item.ShallowCopy();
            else anchor.Reset();
        }

        internal AnchorItem GetSelectedItem()
        {
            return selected.ShallowCopy();
        }

        internal void SetSelectedItem(AnchorItem item)
        {
            if (item != null) this.selected = item.ShallowCopy();
            else selected.Reset();
        }
    }

    /// <summary>
    /// A trigger action that scrolls the associated ListBox's tile panel until ScrollImageFile's
    /// rectangle is in view. If the panel still has no container for the item, it forces a layout
    /// pass so containers can be generated at the new position.
    /// </summary>
    public class ListBoxActionBehaivor : TriggerAction<ListBox>
    {
        public ImageFile ScrollImageFile
        {
            get { return (ImageFile)base.GetValue(ScrollImageFileProperty); }
            set { base.SetValue(ScrollImageFileProperty, value); }
        }

        public static readonly DependencyProperty ScrollImageFileProperty =
            DependencyProperty.Register("ScrollImageFile", typeof(ImageFile), typeof(ListBoxActionBehaivor), new UIPropertyMetadata(null));

        protected override void Invoke(object obj)
        {
            GarsavelVirtualizingTilePanelEx panel = VirtualTreeTools.FindVisualChild<GarsavelVirtualizingTilePanelEx>(this.AssociatedObject);
            if (panel == null) return;

            Rect rc = panel.GetItemRect(ScrollImageFile);
            // Rect.Empty is treated as "no position for this file", and nothing scrolls.
            if (rc == Rect.Empty) return;
            panel.BringIntoView(rc);

            var genrator = panel.ItemContainerGenerator.GetItemContainerGeneratorForPanel(panel);
            if(genrator != null)
            {
                DependencyObject dep = genrator.ContainerFromItem(ScrollImageFile);
                if (dep == null)
                {
                    panel.UpdateLayout();
                }
            }
        }
    }
}
