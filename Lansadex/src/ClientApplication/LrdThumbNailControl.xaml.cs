/*
 * A WPF control shows a horizontal strip of thumbnails bound to the view model's ImageLists2,
 * padded at both ends with empty ImageFile entries so that the first and last real images can
 * scroll to the middle. UpdateListBox rebuilds that collection from the global photo list, sizes
 * the padding from the list box and item widths, and reselects the image reported by
 * GetCurrentImage. Selection changes go through checkIndex, which uses the real-item range cached
 * by GetSideImageIndex to pull selection back off the padding. SetItemPositionToCenter then
 * scrolls the chosen item to the window's horizontal center, and its result goes to vm.setImage.
 * While the left button is held, the cursor is clipped to the control and SelectionChanged does
 * nothing, so MouseUp finishes the selection instead.
 */
using Days.ClientApplication;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net.WebSockets;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using System.Windows.Threading;
using System.Xaml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdThumbNailControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdThumbNailControl : UserControl
    {
        /// <summary>
        /// Duration in milliseconds passed to AnimationScrollToOffset when a scroll is animated.
        /// </summary>
        const double SCROLL_ANIMATION_DURATION = 500; // [ms]

        /// <summary>
        /// Either assigned by the host or taken from DataContext in UserControl_Loaded; the
        /// handlers below dereference it after that point.
        /// </summary>
        public LrdFullScreenWindowVM? vm { get; set; }
        /// <summary>
        /// Host-supplied callback returning the image currently previewed; UpdateListBox calls it
        /// to restore selection after a rebuild, and with no callback the selection is cleared.
        /// </summary>
        internal GetCurrentPreviewImage? GetCurrentImage = null;
        internal delegate LrdImageItem.ImageFile GetCurrentPreviewImage();

        /// <summary>
        /// Singleton whose PL photo list is the source UpdateListBox copies from.
        /// </summary>
        private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

        // so/RXeP\\[xUϐ
        List<IDisposable> disposableList = new List<IDisposable>();
        /// <summary>
        /// Looked up once in the list box's visual tree by GetScrollViewer and then reused.
        /// </summary>
        private ScrollViewer? _scrollViewer = null;
        private Window? _parentWnd = null;
        /// <summary>
        /// Raised by ScrollChanging with the list box's own scroll arguments.
        /// </summary>
        public event ScrollChangedEventHandler ScrollChange_ListBox;

        /// <summary>
        /// Host key hook consulted first in PreviewKeyDown; returning true marks the key handled.
        /// </summary>
        internal ProcessingKeyEventWithExternal? ProcessingKeyEvent = null;

        public LrdThumbNailControl()
        {
            InitializeComponent();
            // Left unbound until UserControl_Loaded binds it to vm.thumVM.ImageLists2.
            ThumbnailListBox.DataContext = null;


            // o^音
            this.PreviewKeyDown += LrdThumbNailControl_PreviewKeyDown;

            //---導ウ---//

            // TreeView̑Iߑ̑I𔽉f
            var src = Observable.FromEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                        h => new SelectionChangedEventHandler((s, e) => h(e)),
                        h => ThumbnailListBox.SelectionChanged += h,
                        h => ThumbnailListBox.SelectionChanged -= h
            );
            // Every selection that adds an ImageFile, including a padding entry, is written to
            // vm.SelectedItemOfFullScreenList.
            src.Subscribe(p =>
            {
                if (p.AddedItems.Count > 0 && (p.AddedItems[0] as LrdImageItem.ImageFile) != null)
                {
		    vm!.SelectedItemOfFullScreenList = (p.AddedItems[0] as LrdImageItem.ImageFile)!;
                }
            });

            // LrdResponsorŐL[͓œ鏈KpKvɂȂ̂łACvbg
            // Application.CurrentłʂƎ擾ł̂ŋꂳꂩߊiŃLXg
            MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;
            // The main window's key and command bindings are copied only when the application's
            // main window is a MainWindow, so its shortcuts still fire while focus is inside this
            // control.
            if (mainWindow != null)
            {
                // MainWindowݒ肳Ă̏Bݒ肳ĂȂƂ
                // BɃAvbgOɃCXgݍݎƂAŏ邩H
                this.InputBindings.AddRange(mainWindow.InputBindings);
                this.CommandBindings.AddRange(mainWindow.CommandBindings);
            }
        }
        /// <summary>
        /// Disposes whatever was put in disposableList when the control is finalized.
        /// </summary>
        ~LrdThumbNailControl()
        {
            // p^ÉpULĂIuWFNgfB[gI
            foreach (var u in disposableList)
            {
                u.Dispose();
            }
        }

        /// <summary>
        /// The host hook gets the key first; otherwise Up and Down are swallowed so the list box
        /// never acts on them, while other keys pass through.
        /// </summary>
        private void LrdThumbNailControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 上下キーはこのリストでは処理しないようにする
            if (ProcessingKeyEvent != null && ProcessingKeyEvent(sender, e))
                e.Handled = true;
            else
                if (e.Key == Key.Down || e.Key == Key.Up)
                e.Handled = true;
        }

        /// <summary>
        /// ページ遷移でアンロードされる際のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases any cursor clip left from a mouse-down so it does not outlive the control.
            LimitCursorClip(false, 0);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext is read only when vm has not already been assigned.
            vm ??= this.DataContext as LrdFullScreenWindowVM;

            ThumbnailListBox.DataContext = vm!.thumVM.ImageLists2;
        }

        /// <summary>
        /// 画像リストボックスがロードされたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Box_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher so the rebuild runs after loading finishes and item
            // containers exist for UpdateListBox to measure.
            Application.Current?.Dispatcher.BeginInvoke(() =>
            {
                UpdateListBox();
            });
        }

        /// <summary>
        /// 前プレビュー画像リスト(リストボックス)から画像を削除する
        /// </summary>
        /// <param name="files"></param>
        internal void RemoveImageFileFromListBox(List<LrdImageItem.ImageFile> files)
        {
            if (vm?.thumVM?.ImageLists2 == null)
                return;

            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // If the selected item is about to be removed, selection first moves to a
                // neighbour inside the real range: the previous item when it is the last real one,
                // else the next. For example, with real items 3 to 7, selected 7 becomes 6 and
                // selected 5 becomes 6.
                if (files.Contains<object>(ThumbnailListBox.SelectedItem))
		{
                    int index = ThumbnailListBox.SelectedIndex;
                    if (index != -1)
                    {
                        if (GetSideImageIndex(out int tempIdx1, out int tempIdx2))
                        {
                            int reselectIndex = index;
                            if (index == tempIdx2)
                                reselectIndex = Math.Max(tempIdx1, (reselectIndex - 1));
                            else
                                reselectIndex = Math.Min(tempIdx2, (reselectIndex + 1));

                            ThumbnailListBox.SelectedIndex = reselectIndex;
                        }

                    }
                }

                foreach (var v in files)
                {
                    vm.thumVM.ImageLists2.Remove(v);
                }
                UpdateLayout();
                // After removal the current selection is re-centred with animation and the result
                // passed to vm.setImage.
                var temp = SetItemPositionToCenter(true);
		            vm?.setImage(temp!);
            });
        }

        /// <summary>
        /// 画像リストを変更したとき、プレビュー画像リスト(リストボックス)の更新
        /// </summary>
        internal void UpdateListBoxByChangeList()
        {
            // Resetting to a single placeholder and forcing layout leaves one item container,
            // whose width UpdateListBox measures to size the padding.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // NIʑJ
                if (vm == null)
                    return;

                vm.thumVM.ImageLists2.Clear();
                LrdImageItem.ImageFile empty = new LrdImageItem.ImageFile();
                vm.thumVM.ImageLists2.Add(empty);
                UpdateLayout();

                UpdateListBox();
            });
        }


        /// <summary>
        /// プレビュー画像リスト(リストボックス)を更新する
        /// </summary>
        private void UpdateListBox()
        {
            try
            {
                // Padding count is half the list box width divided by one item's width, rounded
                // up. For example, a width of 1000 and an item width of 120 give ceil(4.17) = 5
                // empty entries at each end. It stays 0 if no item container or parent window is
                // found.
                int margeImgCnt = 0;

                var currentImg = GetCurrentImage?.Invoke();

                // Is小`F(Xg{bNXŉ)pÉF1{bNX̉(溂++)
                ListBoxItem? smallItem = VirtualTreeTools.FindVisualChild<ListBoxItem>(ThumbnailListBox);
                if (smallItem != null && ParentWindow!=null)
                    margeImgCnt = (int)Math.Ceiling((ThumbnailListBox.ActualWidth / 2) / smallItem.ActualWidth);

                // Unbound during the rebuild and rebound after the trailing padding is added.
                ThumbnailListBox.DataContext = null;
                vm.thumVM.ImageLists2.Clear();

                for (int k=0; k<margeImgCnt; k++)
                    vm.thumVM.ImageLists2.Add(new LrdImageItem.ImageFile());    // 󂫃f[^쐬

                // X gŉ
                PhotoList? photoList = GD.PL;   // Is摜XgɒŊ񂵁A_u\݂v̂͒lL
                // Without a photo list the method returns with only the leading padding added.
                if (photoList == null)
                    return;

                // Held while enumerating so the filter reads the list under the same addlock used
                // elsewhere.
                lock (photoList.addlock)
                {
                    // _u\݂v̂͏Oy̗pɒln摜̂ݎ󂯎ؽĂ
                    var filelist = photoList.Where(p => (p.Guid != null && p.Guid.id != 0) ||
                                            (!string.IsNullOrEmpty(p.AssetId) && !string.IsNullOrEmpty(p.FilePath)));
                    foreach (var value in filelist)
                        vm.thumVM.ImageLists2.Add(value);
                }

                // Sؽ
                for (int k = 0; k < margeImgCnt; k++)
                    vm.thumVM.ImageLists2.Add(new LrdImageItem.ImageFile());    // 󂫃f[^쐬

                ThumbnailListBox.DataContext = vm.thumVM.ImageLists2;
                ThumbnailListBox.UpdateLayout();

                // \̐擪̉摜Iԏ
                var currentImage = GetCurrentImage?.Invoke();
                SelectItem(currentImage);
            }
            catch { }
        }

        // Xg{bNX̃CxgoCh
        private ScrollViewer? GetScrollViewer()
        {
            // Found in the visual tree on first use and then cached.
            if (_scrollViewer == null)
                _scrollViewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(ThumbnailListBox);
            return _scrollViewer;
        }

        // ܂Ă񂾉摜Ledk
        private async void ScrollToCenterAsync(LrdImageItem.ImageFile img, double offset, bool bAnimation)
        {
            // Items not in the list box, or a null image, are ignored.
            if (img == null || !ThumbnailListBox.Items.Contains(img))
                return;

            ScrollViewer? sview = GetScrollViewer();
            if (sview == null) return;

            ListBoxItem? boxItem = null;
            // ScrollIntoView makes the list box create the item's container, and awaiting a
            // dispatcher call lets that happen before ContainerFromItem is asked for it.
            ThumbnailListBox.ScrollIntoView(img);

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                boxItem = ThumbnailListBox.ItemContainerGenerator.ContainerFromItem(img) as ListBoxItem;
            });
            if (boxItem == null) return;

            // Centre of the item in scroll viewer coordinates.
            Point pt = boxItem.TranslatePoint(new Point(boxItem.ActualWidth / 2.0, boxItem.ActualHeight / 2.0), sview);

            // ٌ̂offsetƂ͗aʂɕ\̉摜ԂłȂ𖡂
            double horzOffset = sview.HorizontalOffset + pt.X - (sview.ViewportWidth / 2.0) - offset;
            if (horzOffset != sview.HorizontalOffset)
            {
                // Animates only when requested and the scroll viewer is an AnimationScrollViewer;
                // otherwise it jumps.
                AnimationScrollViewer? ani = bAnimation ? sview as AnimationScrollViewer : null;
                if(ani != null)
                    ani.AnimationScrollToOffset(horzOffset, 0, SCROLL_ANIMATION_DURATION);
                else
                    sview.ScrollToHorizontalOffset(horzOffset);
            }
        }

        // eE `h̎擾
        private Window? ParentWindow
        {
            get
            {
                // Found among the visual ancestors once, then cached.
                if (_parentWnd == null)
                    _parentWnd = VirtualTreeTools.FindVisualParent<Window>(this);

                return _parentWnd;
            }
        }

        // I̎̂
        private bool IsJumpFirstItem = false;

        /// <summary>
        /// ListBox̃Abvۂɐ摜񒆉ɔzuB
        /// </summary>
        private Tuple<LrdImageItem.ImageFile?, bool>? SetItemPositionToCenter(bool bAnimation)
        {
            bool bEmptyImage = false;
            LrdImageItem.ImageFile? img = null;

            try
            {
                img = ThumbnailListBox.SelectedItem as LrdImageItem.ImageFile;
                if (img == null)
                {
                    // IĂȂB󂫉摜Ȃ̂ōŏ̗վ̉摜񒆉ɔzu
                    if (ThumbnailListBox.Items.Count > 0)
                    {
                        bEmptyImage = true;
                        img = ThumbnailListBox.Items.OfType<LrdImageItem.ImageFile>().FirstOrDefault(p => p.Guid != null && p.Guid.id != 0);
                    }
                    else
                    {
                        return Tuple.Create(img, bEmptyImage);
                    }
                }

                // Window̒񂩂̃ItZbgoԂɉgĐS񂹂
                double offset = 0;
                if (ParentWindow != null)
                {
                    // Xg{bNX̒
                    double halfImgWindow = ParentWindow.ActualWidth / 2.0;

                    // Xg{bNX̃|Wg(o[Jg)ݒ̕W
                    Point pos = ThumbnailListBox.TransformToAncestor(ParentWindow).Transform(new Point(ThumbnailListBox.ActualWidth / 2.0, 0));

                    // Window̒񂩂̃ItZbg
                    offset = halfImgWindow - pos.X;
                }

                ScrollToCenterAsync(img!, offset, bAnimation);

            }
            catch (InvalidOperationException) { }

            return Tuple.Create(img, bEmptyImage);
        }

        /// <summary>
        /// @SrchChInprgbN̏ɂƁA vŔjĂ邱Ƃɂæ̈͋
        /// PreviewImageWindoŵƂ͉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clips the cursor to the control with a 1-pixel margin while the left button is down.
            // SelectionChanged skips its work during this clip, leaving it to ListBox_MouseUp.
            if (e.ChangedButton == MouseButton.Left)
            {
                // ̃X gɃ}EXۑ邽߂ɁA}EẌꎞЁBVXƃ̃CxgT
                // ʁAقNbvĂȂůړ͂ȂBێꎞԒ߂Ɩړ͂Ă܂A邽
                // UpĂB
                LimitCursorClip(true, 1);
            }
        }


        /// <summary>
        /// Xg{bÑCÑABuSON AbvꂽƂɍ폜ꂽƔʂꂽێ̑Iڕύ_ܐ΍
        /// </summary>
        /// <param name="box">XgRg[</param>
        /// <param name="ctrl">LrdThumbNailControl</param>
        /// <returns>falsê͍폜邽߁AYWPσCxg̓X^bv</returns>
        private bool checkIndex(ListBox box, LrdThumbNailControl ctrl)
        {
            var items = box.Items.OfType<LrdImageItem.ImageFile>();

            // PfI[^Ȃjf[^͂ɓȂ̂ŁAA[̃`FbN͍sȂ@
            int count = items.Count();
            if (count == 0)
                return true;

            int selectedIndex = box.SelectedIndex;
            if (ctrl.GetSideImageIndex(out int first, out int last) == false)
                return false;       // f[^쐬ꂽA͑IĂȂA͒߂

            int reselectIndex = 0;
            if (selectedIndex < first)
            {
                reselectIndex = first;
            }
            else if (last < selectedIndex)
            {
                reselectIndex = last;
            }
            else
            {
                // Ԃ̒łOKB͕ύKv 
                return true;
            }

            // The queued reselection is bracketed by IsJumpFirstItem so SelectionChanged centres
            // it without animation.
            if (reselectIndex >= 0 && reselectIndex < count)
            {
                Application.Current.Dispatcher.BeginInvoke((int _reselectIndex) =>
                {
                    IsJumpFirstItem = true;
                    box.SelectedIndex = _reselectIndex;
                    IsJumpFirstItem = false;
                    }, reselectIndex
                );
            }
            return false;       // ύKvAƒƂIԕύNull
        }

        /// <summary>
        /// CxgNB
        /// Xg{bNX̒́A-1̒lƌΏ悳Ă邽߁A𒲐
        /// SrchIŃ}EXN{bNȊOœ͖KvȂ̂ŁA-1̃(ҁA̒ԉِ)Ώ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // }EXׂύXgݗĂ
                // l}EX[NȂ𖞂ĂΗLȂ̂
                // ܂͂̎悤ɏĂ
                LimitCursorClip(false, 0);

                if (checkIndex(ThumbnailListBox, this) == false)
                    return;

                // vC[ē̗̎鎖܂ȂIԉh~
                var temp = SetItemPositionToCenter(true);
                vm?.setImage(temp!);
            }
        }

        /// <summary>
        /// Xg{bN̑Iڕύ̃CxgNB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            // A programmatic jump moves keyboard focus to the item's container and centres it
            // without animation.
            if (IsJumpFirstItem)
            {
                ListBox? box = sender as ListBox;

                if (box!.ItemContainerGenerator.ContainerFromIndex(box.SelectedIndex) is ListBoxItem container)
		Keyboard.Focus(container);

                var temp = SetItemPositionToCenter(false);
                vm?.setImage(temp!);
            }
            // }EXvXCŞ傭Axos舫ۂ̓J[҂
            else if (!IsLimitCursorClip())
            {

                // This branch is reached only when no mouse clip is active. An out-of-range
                // selection stops here, because checkIndex has already queued the correction.
                if (checkIndex(ThumbnailListBox, this) == false)
                    return;

                var temp = SetItemPositionToCenter(_bInitializedPosition);
                vm?.setImage(temp!);
                _bInitializedPosition = true;
            }
        }

        /// <summary>
        /// Xgɕ\ꂽAǂ̃ACe(摜)IAƂ̃CxgT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedThumbnailItem(object sender, RoutedEventArgs e)
        {
            // Any list item whose content has mediaType MediaType.Null is deselected as soon as it
            // is selected.
            ListBoxItem? lbi = e.Source as ListBoxItem;

            // قȂ摜IƂ̓AeCݒ͍sȂ
            if (lbi != null)
            {
                LrdImageItem.ImageFile? img = lbi.Content as LrdImageItem.ImageFile;
                // vf[^sȂo悤ɂ邽߂ɋłȂZbgB
                // csĂ悢\Ăˑ
                if (img != null && img.mediaType == MediaType.Null)
                    lbi.IsSelected = false;
            }
        }

        /// <summary>
        /// ̉摜Iԏ
        /// </summary>
        /// <param name="img"></param>
        public void SelectItem(LrdImageItem.ImageFile? img)
        {
            // Without an AssetId the image is selected by reference, and null clears the
            // selection. With one, the first item having the same AssetId is selected, and no
            // match clears the selection.
            if (string.IsNullOrEmpty(img?.AssetId))
                ThumbnailListBox.SelectedItem = img;
            else
            {
                // snashpicMbhŕ\ȂɖAssetIdݒoĂȂ
                // AssetId݂Đ肷悤ɁB
                var target = ThumbnailListBox.Items.Cast<LrdImageItem.ImageFile>().FirstOrDefault(p => p.AssetId == img.AssetId);
                ThumbnailListBox.SelectedItem = target;
            }
        }

        /// <summary>
        /// ܂ȂăCfbNXI(-2̘AΉۉ)
        /// </summary>
        /// <param name="index"></param>
        public void SelectItem(int index)
        {
            LrdImageItem.ImageFile? img = null;
            // An out-of-range index passes null on, which clears the selection.
            if (index >= 0 && index <= ThumbnailListBox.Items.Count - 1)
                img = ThumbnailListBox.Items.GetItemAt(index) as LrdImageItem.ImageFile;
            SelectItem(img);
        }

        /// <summary>
        /// i łmThumbnailControlݗĂ񕪂̉摜C@
        /// </summary>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <returns></returns>
        private bool GetSideImageIndex(out int first, out int last)
        {
            // First and last indexes of items having a non-null Guid or a non-empty AssetId. For
            // example, if items 0–4 and 15–19 match neither test, the range is 5 to 14. The result
            // is cached and reused while the item count still equals _totalClipCount.
            first = 0;
            last = ThumbnailListBox.Items.Count - 1;

            if (_totalClipCount == ThumbnailListBox.Items.Count)
            {
                first = _firstClip;
                last = _lastClip;
            }
            else
            {
                //f[^III
                _totalClipCount = -1;
                _firstClip = -1;
                _lastClip = -1;

                try
                {
                    // IfqwǂݍƁA󂫂͂~XAassetIDdioꍇ͋񂵂ȂB
                    // ܂̕sMǂςڏƂȂꍇ
                    var firstData = ThumbnailListBox.Items.Cast<LrdImageItem.ImageFile>().First(p => p.Guid != null || !string.IsNullOrEmpty(p.AssetId));
                    if (firstData != null)
                        first = ThumbnailListBox.Items.IndexOf(firstData);

                    var lastData = ThumbnailListBox.Items.Cast<LrdImageItem.ImageFile>().Last(p => p.Guid != null || !string.IsNullOrEmpty(p.AssetId));
                    if (lastData != null)
                        last = ThumbnailListBox.Items.IndexOf(lastData);

                    _totalClipCount = ThumbnailListBox.Items.Count;
                    _firstClip = first;
                    _lastClip = last;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }

            // An inverted range also counts as failure.
            return last < first ? false : true;
        }

        // }EXΈ͗^̍lGA`η̏Ԃŗ^(νμ)
        // 摜񂪌₩NbvOzݒȂƂIvɓꍇ͍邱ƁɕςȂB
        // ߑ@\ŏ邱Ƃɂ
        // - QcTOł̏񂪕K蕞XΏۂƂCĂ邱ƁBႦ@ɑ̂ꍇsQƂ
        //   ܂錟Ŋmʑ͊ȗꍇĂ
        private bool _bLimitCursorClip = false;

        /// <summary>
        /// Uses the WinForms Cursor.Clip in screen coordinates, where an empty rectangle releases
        /// the clip. The clip spans local points (margin, margin) to (width − 2·margin, height −
        /// 2·margin); for example, an 800×120 control with margin 1 is clipped from (1,1) to
        /// (798,118).
        /// </summary>
        private void LimitCursorClip(bool bLimit, int margin)
        {
            _bLimitCursorClip = bLimit;
            if (_bLimitCursorClip == false)
                System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle();
            else
            { 
                Point pt1 = this.PointToScreen(new Point(margin, margin));
                Point pt2 = this.PointToScreen(new Point(this.RenderSize.Width - margin * 2, this.RenderSize.Height - margin * 2));
                System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle((int)pt1.X, (int)pt1.Y, (int)(pt2.X - pt1.X), (int)(pt2.Y - pt1.Y));
            }
        }
        /// <summary>
        /// Reports the last state requested through LimitCursorClip, not the operating system's
        /// current clip.
        /// </summary>
        private bool IsLimitCursorClip()
        {
            return _bLimitCursorClip;
        }

        // AñXg{bNXNĂ邯ɃCxg
        private void ScrollChanging(object sender, ScrollChangedEventArgs e)
        {
            // Forwards the list box's scroll changes to ScrollChange_ListBox subscribers, if any.
            if (ScrollChange_ListBox != null)
                ScrollChange_ListBox(sender, e);
        }

        // Ș̉摜Iɂ肪̉摜݂g݂i摜̂Ȃ͖j
        private int _totalClipCount = -1;
        private int _firstClip = -1;
        private int _lastClip = -1;

        /// <summary>
        /// Xg{bN̏ -> 
        /// </summary>
        private bool _bInitializedPosition = true;
    }
}
