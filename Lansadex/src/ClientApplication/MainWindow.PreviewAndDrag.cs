/*
 * Animates grid columns and rows, opens the thumbnail context menu, switches full-screen preview
 * on and off, and runs the drag-and-drop of selected thumbnails with a moving ghost adorner.
 * Column animations keep their target width in _dicGridAnimation until the completion handler
 * applies it, and row animations keep theirs in rowtarget and distHegiht. The press, move and
 * release handlers share press state in fields: _mouseDownItem, dragStartPos, MouseDownModifiers,
 * _lastItem, bDragStarted and nTouchDown. A press records that state, a move past the system drag
 * distance starts DoDragDrop, QueryContinueDrag moves the ghost to the cursor, and the release or
 * the end of the drag clears it. The context menu is chosen from resources by sidebar mode and
 * item kind, and it carries the selection in its Tag as a dictionary built by
 * CreateSelectedItemDictironay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Days.LrdImageItem;
using Days.LrdConstant;
using Days.Tools;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : System.Windows.Window, global::System.IDisposable, global::System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The animation is named from the grid name plus the column number, and that name is the
        /// key in _dicGridAnimation. A second call for the same column before the first finishes
        /// overwrites the stored target. For example, grid "MainGrid" with colNo 1 gives the key
        /// "GridAnimation_MainGrid1". With bAnimation false the duration is 0, but the width still
        /// goes through AnimiationCompleted.
        /// </summary>
        internal void ApplyGridLength(Grid grid, double src, double dst, int colNo, bool bAnimation = true)
        {
            string targetName = "GridAnimation_" + grid.Name + colNo.ToString();
            GridLengthAnimation anim = new GridLengthAnimation();
            anim.Name = targetName;
            // With FillBehavior.Stop the animated value is dropped when the clock ends, so the
            // column would fall back to its old width if AnimiationCompleted did not write the
            // destination as a local value.
            anim.FillBehavior = FillBehavior.Stop;
            anim.Completed += new EventHandler(AnimiationCompleted);
            Timeline.SetDesiredFrameRate(anim, 60);
            anim.To = new GridLength(dst, GridUnitType.Pixel);
            anim.Duration = new Duration(TimeSpan.FromMilliseconds(bAnimation ? 200 : 0));
            var target = grid.ColumnDefinitions[colNo];
            // The target is stored before BeginAnimation so that the completion handler can always
            // find the entry for this animation's name.
            this._dicGridAnimation[targetName] = new GridAnimationData(target, dst);
            // Compose hands off from any animation still running on this column instead of cutting
            // it off, so a quick second call continues from the current animated width.
            target.BeginAnimation(ColumnDefinition.WidthProperty, anim, HandoffBehavior.Compose);
        }

        /// <summary>
        /// The sender is the AnimationClock. Its Timeline.Name is the key set in ApplyGridLength,
        /// and that key gives the column and the final pixel width to apply.
        /// </summary>
        private void AnimiationCompleted(object sender, EventArgs e)
        {
            var clock = sender as AnimationClock;
            if (clock != null && clock.Timeline != null)
            {
                string targetName = clock.Timeline.Name;
                if (this._dicGridAnimation.ContainsKey(targetName))
                {
                    if (this._dicGridAnimation[targetName].column != null)
                        this._dicGridAnimation[targetName].column.Width = new GridLength(this._dicGridAnimation[targetName].value, GridUnitType.Pixel);
                    // The entry is removed, so the dictionary only holds animations that have not
                    // yet completed.
                    this._dicGridAnimation.Remove(targetName);
                }
            }
        }

        //ThumbnailPage___180410_tune
        private void ApplyGridLengthh(Grid grid, double _distHegiht, int RowNo)
        {
            // The animation starts from the row's current rendered height. Only rows 2 and 3 get
            // FillBehavior.Stop and a completion handler that writes the final pixel height. Every
            // other row keeps the default fill behavior, so its animated value stays in force
            // after the 200 ms.
            var startValue = grid.RowDefinitions[RowNo].ActualHeight;
            GridLengthAnimation anim = new GridLengthAnimation();
            if (RowNo == 2 || RowNo == 3)
            {
                var row = grid.RowDefinitions[RowNo];
                // The lambda captures this row's local, so it writes the height of the right row
                // even when a later call has already changed rowtarget.
                anim.Completed += (s, e) => row.Height = new GridLength(_distHegiht, GridUnitType.Pixel);
                anim.FillBehavior = FillBehavior.Stop;
                // distHegiht is updated only for rows 2 and 3, so after a call for another row it
                // still holds the last value used for those rows.
                distHegiht = _distHegiht;
            }
            anim.From = new GridLength(startValue, GridUnitType.Pixel);
            anim.To = new GridLength(_distHegiht, GridUnitType.Star);
            Timeline.SetDesiredFrameRate(anim, 60);
            anim.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            // rowtarget is overwritten on every call. AnimiationCompletedHeigth uses it together
            // with distHegiht.
            rowtarget = grid.RowDefinitions[RowNo];
            rowtarget.BeginAnimation(RowDefinition.HeightProperty, anim);
        }

        /// <summary>
        /// Writes the most recently stored distHegiht to the most recently animated row, so it
        /// reflects whichever ApplyGridLengthh call ran last.
        /// </summary>
        private void AnimiationCompletedHeigth(object sender, EventArgs e)
        {
            rowtarget.Height = new GridLength(distHegiht, GridUnitType.Pixel);
        }

        /// <summary>
        /// The settings menu opens for PageType.Tag only when the stored current sidebar item is
        /// FileSystem. A null stored value or any other sidebar gives PageType.Generic.
        /// </summary>
        private void ShowSettingDialog(object sender, RoutedEventArgs e)
        {
            PageType pageType = PageType.Generic;
            if (GD[LrdGlobalConst.CurrentSideBarItem] != null)
            {
                var selectedItem = (Days.LrdConstant.LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem];
                if (selectedItem == LrdCurrentSideBar.FileSystem)
                {
                    pageType = PageType.Tag;
                }
            }
            MenuSetting(pageType);
        }

        /// <summary>
        /// Takes ownership of ids, which is disposed in the finally block on every path, including
        /// the early return and a swallowed exception. Each id is looked up in GD.PL. Matches get
        /// their thumbnail bitmap reset and path refreshed, and they are passed to
        /// thumclass.AddList in one batch. The previewed item is then flagged for a UI update,
        /// either by reopening the player for video or by refreshing the full-screen range for
        /// images.
        /// </summary>
        internal void RotateUpdateFroPreview(ILrdAssetIDVector ids)
        {
            try
            {
                var pl = GD.PL;
                if (pl != null)
                {
                    var cachedItems = new List<ImageFile>();
                    foreach (var id in ids)
                    {
                        // A linear search per id, so the cost grows with the id count times the
                        // list length.
                        var item = pl.FirstOrDefault(p => p.Guid == id);
                        if (item != null)
                        {
                            item.ResetBitmapThumbanil(false);
                            item.ThumbNailpathUpdate();
                            cachedItems.Add(item);
                        }
                    }
                    // AddList is skipped when none of the ids matched a loaded item.
                    if (cachedItems.Count > 0)
                        thumclass.AddList(cachedItems, false);
                }

                // The preview refresh runs even when GD.PL is null, because it sits outside the
                // list block.
                var currentItem = MWVM.GetPreviewImage();
                if (currentItem == null) return;
                currentItem.UpdateUI = true;
                if (currentItem.mediaType == MediaType.VIDEO)
                {
                    // for player
                    MWVM.OpenPlayerOnceCalling = false;
                    MWVM.OpenPlayer.Value = true;
                }
                else
                {
                    // for image
                    if (MWVM.IsFullScreenMode())
                        FullScreenWindow?.UpdateMinMaxValue();
                }
            }
            catch { }
            finally
            {
                if (ids != null) ids.Dispose();
            }
        }

        /// <summary>
        /// Builds the selection passed to commands as a dictionary. The focused item uses the key
        /// "true", and every other item uses its position in the selection as an invariant decimal
        /// string. A touch source with an item yields only that item. No item yields all selected
        /// IDs numbered from "0". Otherwise the position counter also advances on the focused item,
        /// so selected ids [10, 20, 30] with focus 20 give {"0":10, "true":20, "2":30}. The result
        /// is null when there is no selection list or when either caught exception occurs.
        /// </summary>
        internal async Task<Dictionary<string, LrdAssetID>> CreateSelectedItemDictironay(Tuple<LrdCommandSource, ImageFile> inDat)
        {
            try
            {
                ImageFile dat = null;
                if (inDat != null)
                {
                    dat = inDat.Item2;
                    if (dat != null && dat.Guid != null)
                    {
                        var selectedItemsEnumurable = GetCurrentSelectionItems()?.OfType<ImageFile>();
                        if (selectedItemsEnumurable == null)
                        {
                            // null means for hdr.window 180604
                            return null;
                        }
                        else if (selectedItemsEnumurable.Count() == 0 ||
                            (selectedItemsEnumurable.Count() == 1 && selectedItemsEnumurable.ElementAt(0).Guid.id != dat.Guid.id))
                        {  //not contain context click item
                            // The context-clicked item is selected in the list box only when the
                            // selection is empty or holds exactly one other item. A selection of
                            // two or more items is left as it is, even if it does not contain the
                            // item. Items with an ImlogID are never selected here.
                            if (dat.ImlogID == null && dat.Guid != null)
                            {
                                //selectItems.
                                var listbox = GetCurrentListBox();
                                if (listbox != null)
                                    listbox.SelectedItem = dat;
                            }
                        }
                    }
                }
                Dictionary<string, LrdAssetID> selectedItems = new Dictionary<string, LrdAssetID>();
                if (dat != null && inDat != null && inDat.Item1 == LrdCommandSource.Touch)
                {
                    // For touch, the current selection is ignored and only the touched item is
                    // returned.
                    selectedItems.Add("true", new LrdAssetID(dat.Guid.id));
                }
                else if (inDat == null || inDat.Item2 == null)
                {
                    // The ID array is built on the calling thread, because the StartNew state
                    // argument is evaluated before the task starts. The pool task then only turns
                    // numbers into LrdAssetID objects.
                    selectedItems = await Task.Factory.StartNew(arg =>
                    {
                        var dic = new Dictionary<string, LrdAssetID>();
                        var ids = arg as ulong[];
                        if (ids == null)
                            return dic;

                        var no = 0;
                        foreach (var v in ids)
                        {
                            LrdAssetID id = new LrdAssetID(v);
                            dic.Add(no.ToString(CultureInfo.InvariantCulture), id);
                            no++;
                        }
                        return dic;
                    }, GetCurrentSelectedAssetIDs().ToArray());
                }
                else
                {
                    selectedItems = await Task.Factory.StartNew(arg =>
                    {
                        var dic = new Dictionary<string, LrdAssetID>();
                        var tplAry = arg as Tuple<ulong[], ImageFile>;
                        if (tplAry == null)
                            return null;

                        ulong[] ids = tplAry.Item1;
                        ImageFile dat = tplAry.Item2;
                        var focusId = 0uL;
                        var no = 0;
                        if (dat != null && dat.Guid != null)
                            focusId = dat.Guid.id;

                        foreach (var v in ids)
                        {
                            LrdAssetID id = new LrdAssetID(v);
                            // focusId is set to 0 after the first match, so a repeated id falls
                            // through to a numeric key instead of a second Add of "true", which
                            // would throw.
                            if (v == focusId)
                            {
                                dic.Add("true", id);
                                focusId = 0;
                            }
                            else
                                dic.Add(no.ToString(CultureInfo.InvariantCulture), id);
                            // The counter advances for the focused entry too, which leaves a gap
                            // in the numeric keys at the focus position.
                            no++;
                        }
                        return dic;
                    }, new Tuple<ulong[], ImageFile>(GetCurrentSelectedAssetIDs().ToArray(), dat));
                }
                return selectedItems;
            }
            catch (ILrdCoreException)
            {
                return null;
            }
            catch (global::System.InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Only direct MenuItem children are passed on. Separators and other non-MenuItem entries
        /// are skipped, and any handling of submenus is left to SetInputGestureText.
        /// </summary>
        internal void SetShortcutText(ContextMenu menu, bool bClear)
        {
            if (menu != null)
            {
                foreach (var item in menu.Items)
                {
                    var itemAsMenUItem = item as MenuItem;
                    if (itemAsMenUItem != null)
                        SetInputGestureText(itemAsMenUItem, bClear);
                }
            }
        }

        /// <summary>
        /// Returns the menu last assigned by OpenOperationPopupProcess, which is null until a menu
        /// has been opened.
        /// </summary>
        public ContextMenu GetMenu()
        {
            return menu;
        }

        /// <summary>
        /// Returns at once for a null item or a zero id. It builds the selection dictionary, picks
        /// a context menu resource, and stores a tuple in the menu's Tag: the full-screen flag, the
        /// selection and the touch flag, read back by the command handlers. It then opens the menu
        /// on sender, or, when sender is not a UIElement, on the list container of the first
        /// selected item.
        /// </summary>
        internal async void OpenOperationPopupProcess(object sender, ImageFile dat, bool bTouchDownEvent = false, bool oneFileMode = false)
        {
            if (dat == null || dat.Guid == null || dat.Guid.id == 0)
                return;

            // The dictionary is built before the item is added to the list selection below, so it
            // reflects the selection at the moment of the click.
            var selectedItems = await CreateSelectedItemDictironay(new Tuple<LrdCommandSource, ImageFile>(LrdCommandSource.Key, dat));
            if (!oneFileMode)
            {
                var items = GetCurrentSelectionItems();
                // The item is added to the existing selection without clearing it.
                if (items != null && !items.Contains(dat))
                {
                    var list = GetCurrentListBox();
                    if (list != null)
                    {
                        list.SelectedItems.Add(dat);
                    }
                }

                // Menu order: Trash uses the trash menu. Otherwise an item outside the file-system
                // database gets the edit menu in VideoEdit or the normal menu elsewhere, and a
                // file-system item gets the folder menu.
                if ((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Trash)
                {
                    object res = Resources["LrdContextTrashboxR"];
                    menu = res as ContextMenu;
                }
                else
                {
                    if (!dat.bFileSystemDB)
                    {
                        if (CurrentSideBarItem == LrdCurrentSideBar.VideoEdit)
                        {
                            object res = Resources["ThumbnailMenuForEdit"];
                            menu = res as ContextMenu;
                        }
                        else
                        {
                            object res = Resources["LrdContentNormalR"];
                            menu = res as ContextMenu;
                        }
                    }
                    else
                    {
                        object res = Resources["LrdContentNormalRForFolder"];
                        menu = res as ContextMenu;
                    }
                }

            }
            else
            {
                // In one-file mode the dictionary computed above is replaced by the single item
                // under "true", and the "_f" menu variants are chosen. The "as LrdCurrentSideBar?"
                // conversion gives null for a missing value, which falls to the default menu.
                selectedItems = new Dictionary<string, LrdAssetID>();
                selectedItems.Add("true", dat.Guid);
                var sideBarMode = GD[LrdGlobalConst.CurrentSideBarItem] as LrdCurrentSideBar?;
                switch (sideBarMode)
                {
                    case LrdCurrentSideBar.Trash:
                        menu = Resources["LrdContextTrashboxR_f"] as ContextMenu;
                        break;
                    case LrdCurrentSideBar.FileSystem:
                        menu = Resources["LrdContentNormalRForFolder_f"] as ContextMenu;
                        break;
                    default:
                        menu = Resources["LrdContentNormalR_f2"] as ContextMenu;
                        break;
                }
                menu.Opacity = 1;
            }

            // bClear is true whenever MWVM.IsClamshellMode() returns false.
            SetShortcutText(menu, !MWVM.IsClamshellMode());
            menu.Tag = new Tuple<bool, Dictionary<string, LrdAssetID>, bool>(MWVM.IsFullScreenMode(), selectedItems, bTouchDownEvent);
            if (sender != null && sender is UIElement)
            {
                UIElement elemant = sender as UIElement;
                menu.PlacementTarget = elemant;
                menu.IsOpen = true;
            }
            else
            {
                // The fallback placement uses the first entry the dictionary enumerates. If that
                // item has no generated container, for example because it is scrolled out of a
                // virtualized list, the menu is not opened.
                if (selectedItems.Count > 0)
                {
                    // The temporary LrdAssetID exists only for the lookup and is disposed when the
                    // using block ends.
                    using (LrdAssetID aid = new LrdAssetID(selectedItems.ElementAt(0).Value.id))
                    {
                        ImageFile ifile = GD.PL.FindItem(aid);
                        if (ifile != null)
                        {
                            var box = GetCurrentListBox();
                            if (box != null)
                            {
                                var item = box.ItemContainerGenerator.ContainerFromItem(ifile);
                                if (item != null)
                                {
                                    menu.PlacementTarget = item as UIElement;
                                    menu.IsOpen = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false before any menu has been assigned.
        /// </summary>
        internal bool PopupIsOpen()
        {
            if (menu == null) return false;
            return menu.IsOpen;
        }

        internal void ChangePreviewMode(bool bPreview = true)
        {
            if (bPreview)
            {// Enter preview mode
                DisplayFullScreenPreview();
            }
            else
            {// Return from preview mode.
                MWVM.CloseFullScreen();
            }
        }

        /// <summary>
        /// Shift held alone with more than one file also enters preview when bPreview is false. For
        /// example, bPreview false, Shift and 3 files shows the preview. Shift together with Ctrl
        /// fails the equality test and closes it.
        /// </summary>
        internal void ChangePreviewMode(List<ImageFile> ifiles, bool bPreview = true)
        {
            if (bPreview || (Keyboard.Modifiers == ModifierKeys.Shift && ifiles.Count() > 1))
            {// Enter preview mode
                DisplayFullScreenPreview(ifiles);
            }
            else
            {// Return from preview mode.
                MWVM.CloseFullScreen();
            }
        }

        /// <summary>
        /// bRunningMove2PrevAsync blocks re-entry while a call is pending. BeginInvoke queues the
        /// switch, so the current input handler finishes first, and the flag is cleared only after
        /// the queued call has run.
        /// </summary>
        async void MoveToPreviewModeAsync(LrdAssetID id)
        {
            if (bRunningMove2PrevAsync) return;
            bRunningMove2PrevAsync = true;
            if (id == null)
            {
                return;
            }

            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MoveToPreviewMode(id.id);
            }));
            bRunningMove2PrevAsync = false;
        }

        /// <summary>
        /// Toggles the preview: it leaves full screen if already there, and enters it otherwise.
        /// The id's value only matters as a zero check, because the preview works from the current
        /// selection.
        /// </summary>
        private void MoveToPreviewMode(ulong id)
        {
            if (id != 0)
            {  //migging cursor,image,selectmode
                ClearMouseDownItem();
                ChangePreviewMode(!MWVM.IsFullScreenMode());
            }
        }

        /// <summary>
        /// Only the path's emptiness is checked. A non-empty path clears GD.PL and asks for the
        /// current list through a "GetCurrentList" message with an empty argument.
        /// </summary>
        private void MoveToPreviewMode(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                GD.PL.Clear();
                MWVM.msgService.sendMessageService("GetCurrentList", "");
                ClearMouseDownItem();
            }
        }

        /// <summary>
        /// Records the press state used by the move and release handlers: the modifiers, the
        /// pressed element, the start point relative to it, and its item as _lastItem. A mouse
        /// press without Ctrl on an item already in a multi-selection is marked handled, so the
        /// list keeps every selected item for a possible drag. The release handler later collapses
        /// the selection if no drag started.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.InputEventArgs e)
        {
            postFullScreenOperation = false;
            MouseDownModifiers = Keyboard.Modifiers;
            _mouseDownItem = sender as FrameworkElement;
            if (_mouseDownItem == null) return;

            dragStartPos = Days.LrdUtility.Extension.GetPostionFromArgs(e, _mouseDownItem);
            var items = GetCurrentSelectionItems();
            if (items == null) return;

            Days.LrdImageItem.ImageFile ifile = _mouseDownItem.DataContext as Days.LrdImageItem.ImageFile;
            if (ifile == null) return;
            _lastItem = ifile;

            var ts = e as TouchEventArgs;
            if (items.Contains(ifile) && (items.OfType<ImageFile>().Count() > 1))
            {
                // This applies only to mouse presses, and only while no touch is counted.
                if (ts == null && nTouchDown == 0)
                {
                    if ((MouseDownModifiers & ModifierKeys.Control) != ModifierKeys.Control)
                        //keep selected items
                        e.Handled = true;
                }
            }
            else
            {//clear selected items and select _mouseDownItem
                // A touch on an unselected item turns selection mode off when nothing is selected.
                if (ts != null)
                {
                    if (items.Count == 0)
                        SetSelectionMode(false);
                }
            }

            // The touch count is reset whenever the selection is empty.
            if (items.Count == 0) nTouchDown = 0;

            if (ts != null)
            {
                // The count is incremented and then clamped, so after any touch it is exactly 1.
                if (++nTouchDown >= 1) nTouchDown = 1;

                if (ifile != null && ifile.Guid != null)
                {
                    // Double-tap detection uses millisecond timestamps. Taps on the same item at
                    // t=1000 and t=1250 differ by 250, which is under 300, so the preview opens.
                    // At t=1350 the difference is 350 and nothing happens. A quick tap on a
                    // different item does not open it either.
                    if (Math.Abs(ts.Timestamp - _tmTouchDown) < 300)
                    {
                        if (preClickedItem == ifile.Guid.id)
                        {
                            e.Handled = true;
                            MoveToPreviewModeAsync(ifile.Guid);
                        }
                    }
                    // The item and time are updated on every tap, so a third tap is compared with
                    // the second.
                    preClickedItem = ifile.Guid.id;
                    _tmTouchDown = ts.Timestamp;
                }
            }
        }

        private void ClearMouseDownItem()
        {
            _mouseDownItem = null;
        }

        /// <summary>
        /// A drag starts once the pointer has moved the system minimum drag distance along either
        /// axis from the press point. Every early exit after that resets bDragStarted, so a later
        /// move can try again.
        /// </summary>
        private async void ListBoxItem_PreviewMouseMove(object sender, System.Windows.Input.InputEventArgs e)
        {
            //for Basic Drag Drop
            if (this.bDragStarted != false || _mouseDownItem == null)
                return;

            // The point is taken relative to the same element as dragStartPos, so the difference
            // is pure pointer movement.
            Point pos = Days.LrdUtility.Extension.GetPostionFromArgs(e, _mouseDownItem);

            if ((Math.Abs(pos.X - dragStartPos.X) >= SystemParameters.MinimumHorizontalDragDistance) ||
                (Math.Abs(pos.Y - dragStartPos.Y) >= SystemParameters.MinimumVerticalDragDistance))
            {

                this.bDragStarted = true;
                var items = GetCurrentSelectionItems();
                if (items == null)
                {
                    this.bDragStarted = false;
                    return;
                }

                // 2018.05.10 Keyboard.Modifiers判定追加
                ModifierKeys fMouseDownModifyer = MouseDownModifiers;
                var operationCtrl = IsCtrlKeyDown(fMouseDownModifyer);
                // Without Ctrl held at press time, a drag proceeds only when the pressed element
                // still shows the item recorded at press time. Otherwise the selection is cleared
                // and the drag is dropped.
                if (!operationCtrl && _mouseDownItem.DataContext != _lastItem)
                {
                    //The selected item that doesn't focus.
                    items.Clear();
                    this.bDragStarted = false;
                    return;
                }

                Days.LrdImageItem.ImageFile ifile = _mouseDownItem.DataContext as Days.LrdImageItem.ImageFile;
                if (ifile == null)
                {
                    this.bDragStarted = false;
                    return;
                }


                // Only items with a Guid are dragged, and a selection containing any video cancels
                // the drag.
                var selectedItems = items.OfType<Days.LrdImageItem.ImageFile>().Where(p=>p.Guid != null).ToList();
                if (IsContainMediaType(selectedItems.ToList(), MediaType.VIDEO) == true)
                {//Not supported Yet
                    this.bDragStarted = false;
                    return;
                }

                string dragFormat = Days.Controls.LrdControlConstant.LRD_FORMAT;

                // 2018.05.10 Keyboard.Modifiers判定追加
                MouseDownModifiers = fMouseDownModifyer;

                // The drag runs for a single item (or none) without Ctrl, or for two or more items
                // whatever the modifiers.
                if ((selectedItems.Count < 2 && !operationCtrl)
                    || (selectedItems.Count >= 2 && ifile.Guid != null))
                {
                    //180222 R3.6SR4 radio button error
                    switch (( (Keyboard.Modifiers & ModifierKeys.Alt)== ModifierKeys.Alt ?ModifierKeys.Alt: MouseDownModifiers))
                    {
                        case ModifierKeys.Alt:
                        case ModifierKeys.Control | ModifierKeys.Alt:
                            selectedItems.ForEach(item =>
                            {
                                if (item is Days.LrdImageItem.ManualImportImageFile)
                                {
                                    Days.LrdImageItem.ManualImportImageFile manualItem = item as Days.LrdImageItem.ManualImportImageFile;
                                    manualItem.IsDragging = true;
                                }
                            });
                            e.Handled = true;
                            break;
                        default:
                            dragFormat = Days.Controls.LrdControlConstant.OUTER_FORMAT;
                            break;
                    }

                    // The ghost shows the pressed Image's own source when there is one. Otherwise
                    // CreateDragIconImage builds an icon from the selection and the pressed item.
                    var _image = _mouseDownItem as Image;
                    DragAdorner drag = null;
                    if (_image?.Source != null)
                    {
                        //set drag item.
                        drag = new ImageDragAdorner(_image.Source);
                    }
                    else
                    {
                        drag = CreateDragIconImage(selectedItems, ifile);
                        
                    }
                    if (drag != null)
                    {
                        // A ghost left from an earlier drag is removed from its owner's adorner
                        // layer, so only one ghost is shown.
                        if (dragGhost != null)
                        {
                            AdornerLayer.GetAdornerLayer(dragGhost.Owner).Remove(dragGhost);
                        }

                        dragGhost = drag;
                        // For example, with dragStartPos (10,20), an element at (100,200) in the
                        // window (so TranslatePoint gives (110,220)) and a size of 80×60: X = 10 −
                        // 110 − 40 = −140 and Y = 20 − 220 − 30 = −230.
                        drag.ArrangeOffset = new Point(dragStartPos.X - _mouseDownItem.TranslatePoint(dragStartPos, this).X - (_mouseDownItem.ActualWidth * 0.5), dragStartPos.Y - _mouseDownItem.TranslatePoint(dragStartPos, this).Y - (_mouseDownItem.ActualHeight * 0.5));
                        drag.LeftOffset = dragStartPos.X;
                        drag.TopOffset = dragStartPos.Y;
                        AdornerLayer.GetAdornerLayer(dragGhost.Owner).Add(dragGhost);
                        // This handler moves the ghost to the cursor while DoDragDrop runs.
                        this.QueryContinueDrag += ListBoxItem_QueryContinueDrag;

                        //drag.ShadowDepth: -15~15
                        await Task.Factory.StartNew(() =>
                        {
                            int _shadowDepth = 15;
                            while (_shadowDepth > -15)
                            {
                                _shadowDepth--;
                                Thread.Sleep(25);
                                if (drag != null) drag.ShadowDepth = _shadowDepth;
                            }
                        });
                    }

                    // The list collects the IDs of every entry in the selection list, in list
                    // order, and is evaluated at once by ToList.
                    IEnumerable<ulong> allIDList = GetDragIDList(items).ToList();

                    LrdCurrentSideBar sidebarMode = (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem];
                    // The flag records whether the drag started from the trash view, for the
                    // drag-over and drop handling.
                    if (sidebarMode == LrdCurrentSideBar.Trash)
                    {
                        GD[LrdGlobalConst.TRASH_BOX_MODE_FLAG] = true;
                    }
                    else
                    {
                        GD[LrdGlobalConst.TRASH_BOX_MODE_FLAG] = false;
                    }
                    this.DragEnter += LRDDragEnter;
                    this.DragOver += LRDDragOver;

                    DataObject dragData;
                    // The copy/move format is used only when Ctrl was held at press and the Alt
                    // path kept LRD_FORMAT. All other cases package the same LDragData under
                    // LRD_FORMAT.
                    if (operationCtrl && dragFormat == Days.Controls.LrdControlConstant.LRD_FORMAT && ifile.Guid != null)
                    {
                        dragData = new DataObject(Controls.LrdControlConstant.LRD_COPY_MOVE_FROM_PIC, new LDragData(ifile.Guid.id, selectedItems.Select(p => p.Guid.id), null));
                    }
                    else
                    {
                        dragData = new DataObject(Controls.LrdControlConstant.LRD_FORMAT, new LDragData(ifile.Guid.id, selectedItems.Select(p => p.Guid.id), null));
                    }

                    DragDropEffects dragMode;

                    // DoDragDrop returns only when the drag ends. With Alt held now only Copy is
                    // offered. Otherwise Ctrl at press time offers Copy, and no Ctrl offers Move.
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
                        dragMode = DragDrop.DoDragDrop(_mouseDownItem, dragData, operationCtrl ? DragDropEffects.Copy : DragDropEffects.Move);
                    else
                        dragMode = DragDrop.DoDragDrop(_mouseDownItem, dragData, DragDropEffects.Copy);

                    // After any completed drop, the dragged item is moved to the front of the
                    // selection list.
                    if (dragMode != DragDropEffects.None)
                    {
                        if (_mouseDownItem != null && _mouseDownItem.DataContext is ImageFile)
                        {
                            ImageFile ifileItem = ifile;
                            if (ifileItem != null)
                            {
                                if (items.Contains(ifileItem))
                                {
                                    items.Remove(ifileItem);
                                    items.Insert(0, ifileItem);
                                }
                            }
                        }
                    }
                    if (drag != null && dragGhost != null) AdornerLayer.GetAdornerLayer(dragGhost.Owner).Remove(dragGhost);
                    // DoDragDrop takes the button's release: the flag and the pressed item, which the
                    // mouse-up handlers would reset, are reset here so the next press can drag.
                    this.bDragStarted = false;
                    ClearMouseDownItem();
                }
            }
            // Until the drag distance is passed the move stays with the item: the list's MouseMove
            // (LrdThumbnailView.ListBox_MouseMove), which runs after this preview handler and sets
            // bDragStarted, does not see it.
            else e.Handled = true;
        }

        /// <summary>
        /// Yields lazily, in list order, the id of each entry that has a Guid, and skips entries
        /// without one.
        /// </summary>
        internal IEnumerable<ulong> GetDragIDList(System.Collections.IList list)
        {
            foreach (var n in list)
            {
                var item = n as Days.LrdImageItem.ImageFile;
                if (item.Guid != null)
                    yield return item.Guid.id;
            }
        }

        /// <summary>
        /// Null whenever the current page is not an LrdThumbnailDetailView.
        /// </summary>
        LrdThumbnailDetailView detailViewPage
        {
            get
            {
                return uPage as LrdThumbnailDetailView;
            }
        }


        /// <summary>
        /// Returns true when any item has the given media type. A null list, or one of the caught
        /// exceptions during the search, returns false.
        /// </summary>
        internal static bool IsContainMediaType(IEnumerable<Days.LrdImageItem.ImageFile> list, MediaType type)
        {
            if (list != null)
            {
                try
                {
                    var item = list.OfType<ImageFile>().FirstOrDefault(p => p.mediaType == type);
                    return item != null;
                }
                catch (System.ArgumentNullException)
                {
                }
                catch (System.InvalidCastException)
                {
                }
                catch (System.NullReferenceException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the ListBox-based view first and then the ListView-based one. A view implementing
        /// neither is left unchanged.
        /// </summary>
        internal void SwitchOnOffSelectionChanged(bool bOnOff)
        {// add for importfile selection 151228
            var current = GetCurrentViewObject();
            var lbimp = current as ISelectedAssetList<ListBoxItem, ListBox>;
            if (lbimp != null)
            {
                lbimp.SwitchSelectionChangedHandler(bOnOff);
            }
            else
            {
                var lvimp = current as ISelectedAssetList<ListViewItem, ListView>;
                if (lvimp != null)
                {
                    lvimp.SwitchSelectionChangedHandler(bOnOff);
                }
            }
        }

        /// <summary>
        /// Imitates a click by raising a synthetic MouseLeftButtonDown on the item's container,
        /// with timestamp 0. It returns false when either argument is null or the container has not
        /// been generated, as with an item scrolled out of a virtualized list.
        /// </summary>
        internal bool SetFocusItem(ItemsControl control, Days.LrdImageItem.ImageFile img)
        {
            if (control == null || img == null) return false;

            UIElement listViewItem = control.ItemContainerGenerator.ContainerFromItem(img) as UIElement;
            if (listViewItem != null)
            {
                var data = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                data.RoutedEvent = MouseLeftButtonDownEvent;
                listViewItem.RaiseEvent(data);
                return true;
            }
            return false;
        }

        internal void SetSelectionItem(ImageFile ifile)
        {
            SetSelectionItem(ifile, false);
        }
        /// <summary>
        /// Tries the current list box first, then the page's "DetailView" list. When neither
        /// exists, it asks for the selection by message with the item's AssetId, and only when that
        /// is non-empty. An item without a Guid clears the selection, but focus is still attempted.
        /// </summary>
        internal void SetSelectionItem(ImageFile ifile, bool bScroll)
        {
            if (uPage == null) return;

            var listView = GetCurrentListBox();
            if (listView != null)
            {
                //set index，DateTimeでHeaderがUpdateされる
                listView.SelectedItem = ifile?.Guid == null ? null : ifile;
                if (bScroll)
                {
                    // Scrolling is done only for thumbnail and timeline pages. Other page types
                    // select the item without scrolling.
                    var thumbView = uPage as LrdThumbnailView;
                    if (thumbView != null)
                        thumbView.ScrollIntoView(ifile, true);
                    else
                        (uPage as LrdTimelineView)?.ScrollIntoView(ifile, true);
                }
                SetFocusItem(listView, ifile);
            }
            else
            {
                var detailview = uPage.FindName("DetailView") as ListView;
                if (detailview != null)
                {
                    // A null ifile clears the selection, as in the list branch.
                    detailview.SelectedItem = ifile?.Guid == null ? null : ifile;
                    if (bScroll) detailview.ScrollIntoView(ifile);
                    SetFocusItem(detailview, ifile);
                }
                else if (!string.IsNullOrEmpty(ifile.AssetId))
                {
                    //Find Item By Lansadex SCCetxt
                    MWVM.msgService.sendMessageService("SelectedItemByLansadex", ifile.AssetId);
                }
            }
        }

        /// <summary>
        /// Passes the mode to the current view. When statusBarGrid exists, it shows the touch
        /// selection-mode text while on, and hides the grid and clears the text while off.
        /// </summary>
        internal void SetSelectionMode(bool mode)
        {
            var currentView = GetCurrentViewObject();
            if (currentView is ISelectedAssetList<ListBoxItem, ListBox>)
            {
                (currentView as ISelectedAssetList<ListBoxItem, ListBox>).SetSelectionMode(mode);
            }
            else
            {
                var lv = currentView as ISelectedAssetList<ListViewItem, ListView>;
                if (lv != null)
                    lv.SetSelectionMode(mode);
            }

            if (statusBarGrid == null) return;
            if (mode)
            {
                statusBarGrid.Visibility = Visibility.Visible;
                statusBarLabel.Text = Days.Properties.Resources.RES_v03_strSelectionModeForTouch;
            }
            else
            {
                statusBarGrid.Visibility = Visibility.Collapsed;
                statusBarLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// False for a view that implements neither selection interface.
        /// </summary>
        internal bool IsMultiSelection
        {
            get
            {
                var currentView = GetCurrentViewObject();
                if (currentView is ISelectedAssetList<ListBoxItem, ListBox>)
                {
                    return (currentView as ISelectedAssetList<ListBoxItem, ListBox>).IsMultiSelectionMode();
                }
                else
                {
                    var lv = currentView as ISelectedAssetList<ListViewItem, ListView>;
                    if (lv != null) return lv.IsMultiSelectionMode();
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the cursor in screen pixels, converts it into the list's coordinates, and moves
        /// the ghost there. The list box is used when it exists, otherwise the page's DetailView.
        /// With neither, the method returns before setting Action.
        /// </summary>
        private void ListBoxItem_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (dragGhost != null)
            {
                System.Drawing.Point pos = System.Windows.Forms.Cursor.Position;

                var list = GetCurrentListBox();
                if (list == null)
                {
                    list = uPage.FindName("DetailView") as ListView;
                    if (list == null) return;
                }

                Point p = list.PointFromScreen(new Point(pos.X, pos.Y));

                dragGhost.LeftOffset = p.X;
                dragGhost.TopOffset = p.Y;
            }
            e.Action = DragAction.Continue;
        }

        /// <summary>
        /// One release is consumed when postFullScreenOperation is set, and a touch release only
        /// resets the count. For a mouse release without Shift or Ctrl alone at press time, the
        /// selection collapses to the released item when no drag started. For example, 3 selected,
        /// a press on one, then a release without dragging leaves only that item. Exceptions are
        /// swallowed.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (postFullScreenOperation)
                {
                    postFullScreenOperation = false;
                    return;
                }
                ClearMouseDownItem();
                if (nTouchDown > 0)
                {
                    nTouchDown = 0;
                    return;
                }
                // The modifiers are compared by equality, so Shift+Ctrl held together counts as a
                // plain click here.
                if (MouseDownModifiers != ModifierKeys.Shift && MouseDownModifiers != ModifierKeys.Control)
                {
                    var image = sender as Image;
                    if (image == null) return;
                    var ifile = image.DataContext as ImageFile;
                    if (ifile == null) return;
                    var listBox = GetCurrentListBox();
                    if (listBox == null) return;
                    if (!bDragStarted && listBox.SelectedItems.Count >= 2)
                    {
                        listBox.SelectedItems.Clear();
                        listBox.SelectedItem = ifile;
                    }
                    SetSelectionMode(false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Works on the DetailView list and uses the live Keyboard.Modifiers rather than the
        /// press-time ones. A touch release decrements the count. Otherwise two or more items with
        /// a Guid collapse to the given item, by switching the list briefly to Single mode and back
        /// to Extended.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftUpSub(ImageFile ifile)
        {
            ClearMouseDownItem();
            if (Keyboard.Modifiers != ModifierKeys.Shift && Keyboard.Modifiers != ModifierKeys.Control)
            {
                if (nTouchDown > 0)
                {
                    nTouchDown--;
                }
                else
                {
                    var detailView = uPage.FindName("DetailView") as ListView;
                    if (detailView == null) return;
                    if (!bDragStarted && detailView.SelectedItems.OfType<ImageFile>().Where(p => p.Guid != null).Count() >= 2)
                    {
                        detailView.SelectedIndex = -1;
                        detailView.SelectionMode = SelectionMode.Single;
                        Days.LrdUtility.Extension.SetSelectedItems(detailView, new ImageFile[] { ifile });
                        detailView.SelectionMode = SelectionMode.Extended;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles preview mode for the list view's selected item. The id is only checked to be
        /// non-zero.
        /// </summary>
        private void DoubleClickedListView(object sender, MouseButtonEventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                var ifile = listView.SelectedItem as ImageFile;
                if (ifile != null && ifile.Guid != null)
                {
                    MoveToPreviewMode(ifile.Guid.id);
                }
            }
        }

        /// <summary>
        /// The same toggle for a list box's selected item.
        /// </summary>
        private void DoubleClickedImage(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                var ifile = listBox.SelectedItem as ImageFile;
                if (ifile != null && ifile.Guid != null)
                {
                    MoveToPreviewMode(ifile.Guid.id);
                }
            }
        }

        /// <summary>
        /// Passes null as the second argument to the two-argument overload.
        /// </summary>
        internal void DoubleClickPreview(object sender)
        {
            DoubleClickPreview(sender, null);
        }
    }
}
