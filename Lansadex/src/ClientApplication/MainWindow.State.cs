using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Tools;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow の状態と、各部分ファイルが呼ぶが定義のないメンバー
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        #region 状態
        public MainWindow_VM MWVM;
        internal LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>The page shown in pageViewMode (thumbnail, detail or web view).</summary>
        internal UserControl uPage = null;
        internal LrdThumbnailWebView webPage = null;
        internal LrdThumbnailWebView jobPage = null;
        /// <summary>The context menu last opened over the thumbnails.</summary>
        private ContextMenu menu = null;

        internal SideBind Sidebinding = new SideBind();
        internal TaskManageClass tMange = null;
        internal ImportInfo importInfoParam = new ImportInfo();
        internal DupsizeInfo dupInfoParam = new DupsizeInfo();
        internal LrdOfflineRestore offlineRestore = new LrdOfflineRestore();
        internal LrdPropertiesMain pmain = null;
        internal ThumbnailLoader thumclass = new ThumbnailLoader();
        internal LrdFullScreenWindow FullScreenWindow = null;
        private ChangeListener changeListener = null;
        private LrdNotifyIcon notifyIcon = null;
        private AnchorItem commonAnchorItem = new AnchorItem();

        internal Dictionary<string, GridAnimationData> _dicGridAnimation = new Dictionary<string, GridAnimationData>();
        /// <summary>Width the search column opens to (distWidthOrig[4]) and the width it is going to.</summary>
        internal double distWidth = 0.0d;
        internal double[] distWidthOrig = new double[] { 0.0d, 0.0d, 0.0d, 0.0d, 300.0d };
        private RowDefinition rowtarget = null;
        private double distHegiht = 0.0d;

        // drag & drop and touch state of the thumbnail lists
        private FrameworkElement _mouseDownItem = null;
        private DragAdorner dragGhost = null;
        private Point dragStartPos;
        private int nTouchDown = 0;
        private ModifierKeys MouseDownModifiers = ModifierKeys.None;
        private ImageFile _lastItem = null;
        private int _tmTouchDown = 0;
        private ulong preClickedItem = 0;
        internal bool bDragStarted = false;
        private bool bRunningMove2PrevAsync = false;
        /// <summary>Set when a full-screen window closes; the next mouse-up on a list is swallowed.</summary>
        internal bool postFullScreenOperation = false;
        internal bool bBypassSetPreviewImage = false;
        internal bool TreeItemRefreshing = false;

        private bool bViewModeCheck = false;
        private bool bVerticalType = false;

        /// <summary>The handler that applies requested markers once the preview page has loaded.</summary>
        private System.Windows.Navigation.LoadCompletedEventHandler _pendingMarkerLoadHandler = null;

        /// <summary>Undo and redo of the storyboard edits; their state is re-queried on each storyboard change.</summary>
        public static readonly DelegateCommand cmdEditUndoCommand = new DelegateCommand();
        public static readonly DelegateCommand cmdEditRedoCommand = new DelegateCommand();

        internal static MainWindow GetMainWindow => Application.Current?.MainWindow as MainWindow;

        /// <summary>The media controller's application settings (poster frame and the like).</summary>
        internal ILrdMediaApplicationSettings MediaApplicationSettings
        {
            get
            {
                if (_mediaApplicationSettings == null)
                    _mediaApplicationSettings = (GD[LrdGlobalConst.MediaController] as IGarsavelMediaController)?.GetApplicationSettings();
                return _mediaApplicationSettings;
            }
        }
        private ILrdMediaApplicationSettings _mediaApplicationSettings = null;

        internal LrdCurrentSideBar CurrentSideBarItem
        {
            get => GD[LrdGlobalConst.CurrentSideBarItem] is LrdCurrentSideBar side ? side : default;
        }
        #endregion

        public MainWindow()
        {
            InitializeComponent();
            // The thumbnail context menus under the keys OpenOperationPopupProcess reads.
            foreach (var (key, menu) in new[] { ("LrdContentNormalR", "UIStackForFolder"), ("ThumbnailMenuForEdit", "UIStackForFolder"),
                ("LrdContentNormalRForFolder", "UIStackForFolder"), ("LrdContentNormalRForFolder_f", "UIStackForFolder2"),
                ("LrdContentNormalR_f2", "UIStack2"), ("LrdContextTrashboxR", "UITrashMenu"), ("LrdContextTrashboxR_f", "UITrashMenu2") })
                Resources[key] = Resources[menu];

            MWVM = new MainWindow_VM(GD[LrdGlobalConst.LayoutSetting] as LayoutSetting);
            GD[LrdGlobalConst.MainViewMode] = MWVM;
            DataContext = MWVM;

            tMange = new TaskManageClass();
            GD[LrdGlobalConst.ManageQueue] = tMange;
            pmain = new LrdPropertiesMain(Properties.Resources.Culture ?? CultureInfo.CurrentUICulture);
            OpenFullScreenBehavior.pmain = pmain;

            Sidebinding.treeview = FolderTreeView;
            InitializeSideBar();
            FolderTreeView.Tree.SelectedItemChanged += TreeView_SelectedChanged;
            // The folder tree: the top-level nodes, and the folder menu on each node (the favourite
            // and computer nodes get their own in MainWindow_Loaded).
            FolderTreeView.SetTreeContent();
            var treeItemStyle = new Style(typeof(TreeViewItem), FolderTreeView.Tree.ItemContainerStyle);
            treeItemStyle.Setters.Add(new Setter(ContextMenuProperty, Resources["folderStack"]));
            FolderTreeView.Tree.ItemContainerStyle = treeItemStyle;
            // The tagging keys' view model; ProcessingKeyEvent hands it Ctrl and the digit keys it binds.
            MWVM.twvm.Value = new TaggingKeyWindowVM();
            FunctionKeyItems = MWVM.twvm.Value.CanItem;
            importCheckTF = new TaskFactory(importCheck);
            LrdImportCheck.SetMainWindow(this);

            InitializeMenu();
            RegisterMessage();
            NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_KeyDown.ToString(),
                (arg) => Application.Current.Dispatcher.BeginInvoke(new Action(() => yb(arg as string))));

            notifyIcon = new LrdNotifyIcon();
            notifyIcon.Attach(this);
            GD[LrdGlobalConst.CF_I_STRING_NOTIFYICON] = notifyIcon;

            if (GD[LrdGlobalConst.MediaController] is IGarsavelMediaController mc)
            {
                changeListener = new ChangeListener(this);
                mc.SetChangeListener(changeListener);
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The first page: the stored view and tab modes, else thumbnails of the asset browser.
            GD[LrdGlobalConst.CurrentView] ??= LrdViewMode.modeThumbnail;
            GD[LrdGlobalConst.CurrentTabMode] ??= LrdViewTabMode.asset;
            GD[LrdGlobalConst.CurrentSideBarItem] ??= LrdCurrentSideBar.All;
            UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView],
                           (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode], true);
            Checked_ImportBarHeight();

            infomationWindow = new LrdInformationBoardWindow(false);
            infomationWindow.ShowWindow(MWVM);

            if (FolderTreeView.GetDeviceNode(LrdTreeNode.favorite) is TreeViewItem favorites)
                favorites.ContextMenu = Resources["folderStack2"] as ContextMenu;
            if (FolderTreeView.GetDeviceNode(LrdTreeNode.computer) is TreeViewItem computer)
                computer.ContextMenu = Resources["folderCoumputer"] as ContextMenu;
        }

        /// <summary>
        /// The loaders stop (bClosing), and the layout the start reads back (window place, pane
        /// widths, detail-view columns, sort orders, zoom) is saved. The save is awaited on a pool
        /// thread, as LoadXml reads at start, so it ends before the application exits.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            MWVM.bClosing = true;
            if (GD[LrdGlobalConst.LayoutSetting] is LayoutSetting layout)
            {
                layout.Window_Position_x = MWVM.MainWindowLeft;
                layout.Window_Position_y = MWVM.MainWindowTop;
                layout.Window_Size_Width = MWVM.MainWindowWidth;
                layout.Window_Size_Height = MWVM.MainWindowHeight;
            }
            LrdMainWindow_PreviewButton.SaveCurrentPaneWidths(this, false, true);
            detailViewPage?.DetailSeri();
            Task.Run(() => saveXML()).GetAwaiter().GetResult();
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }

        public void Dispose()
        {
            tMange?.SetCompoleter();
            thumclass.Cancel();
            webPage?.Dispose();
            jobPage?.Dispose();
            infomationWindow?.Dispose();
            MWVM?.msgService?.StopMessage();
            offlineRestore?.Dispose();
            pmain?.Dispose();
            notifyIcon?.Dispose();
            webPage = null;
            jobPage = null;
            infomationWindow = null;
        }

        #region 画面部品の操作
        internal LrdProgressBar GetLibraryProgressBar() => LibraryProgressBar;

        internal async void StartCircleAsync()
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                TreeItemRefreshing = true;
                LoadingMarker.Begin(70);
            }));
        }

        internal void EndCircle()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                TreeItemRefreshing = false;
                LoadingMarker.Finish();
            }));
        }

        internal AnchorItem GetCommonAnchorItem() => commonAnchorItem;
        internal void SetCommonAnchorItem(AnchorItem item) => commonAnchorItem = item;
        internal void ResetCommonAnchorItem() => commonAnchorItem = new AnchorItem();

        internal void SetNumberOfAsset(uint flag) => MWVM.up?.SetNumberOfAsset(flag);

        /// <summary>The preview could not be opened: the item is shown without an image.</summary>
        internal void SetNoImage(ulong id)
        {
            var item = GD.PL?.FirstOrDefault(p => p.Guid != null && p.Guid.id == id);
            if (item != null) item.UpdateUI = true;
            ClearPreview();
        }

        private void ImportTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the tab control's own changes; those of the controls inside bubble up too.
            if (e.OriginalSource == sender) wi(e);
        }

        private void ViewmodeChangeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (bViewModeCheck) return;
            var command = ViewmodeChangeCombo.SelectedIndex == 1 ? cmdShowDetailView : cmdShowThumbnailView;
            if (command.CanExecute(null, this)) command.Execute(null, this);
        }

        /// <summary>The import bar is shown on the import side bar only; the thumbnails' import tick where the detail view shows its check column.</summary>
        internal void Checked_ImportBarHeight()
        {
            if (CurrentSideBarItem == LrdCurrentSideBar.FileSystem) Checked_ImportBar();
            else UnChecked_ImportBar(null, null);
            MWVM.ImportCheckVisible.Value = (CurrentSideBarItem == LrdCurrentSideBar.FileSystem || CurrentSideBarItem == LrdCurrentSideBar.Duplicate)
                                            && !MWVM.FramelightXLicense.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        internal void Checked_ImportBar()
        {
            if (TransferProgressGrid.Visibility != Visibility.Visible)
                TransferGrid.Visibility = Visibility.Visible;
        }

        internal void UnChecked_ImportBar(object sender, RoutedEventArgs e)
        {
            TransferGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>The import tab changed: the register tab registers in place, the import tab copies first.</summary>
        private void TabChange(string tabName)
        {
            ImportCombo.IsEnabled = tabName != registerTab.Name;
            importInfoParam.ChangeDrive();
        }

        private void UpdateImportdestinationLabel()
        {
            importInfoParam.ChangeDrive();
        }

        private bool IsDropFrame()
        {
            return (GD[LrdGlobalConst.StoryboardSetting] as StoryboardSetting)?.lastDropFrame ?? true;
        }

        /// <summary>
        /// Stores where the full-screen viewer opens; no position (null) is stored as (10, 10),
        /// the value the viewer reads as unset.
        /// </summary>
        private void SetFullScreenPosition(object pos, bool b)
        {
            if (GD[LrdGlobalConst.LayoutSetting] is not LayoutSetting setting) return;
            Point p = pos is Point point ? point : new Point(10, 10);
            setting.FullScreenPositionX = (int)p.X;
            setting.FullScreenPositionY = (int)p.Y;
            if (b && FullScreenWindow != null)
            {
                FullScreenWindow.Left = p.X;
                FullScreenWindow.Top = p.Y;
            }
        }

        /// <summary>The margins of the thumbnail view follow the current layout: the page is laid out again.</summary>
        private void MarginSetting()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => uPage?.InvalidateMeasure()));
        }
        #endregion

        #region プレビュー
        internal void SetPreviewImage(ImageFile item)
        {
            SetPreviewImage(item, false, false);
        }

        /// <summary>
        /// Shows the item in the preview pane. bForce shows it even when it is already the preview;
        /// bSelect also selects it in the list.
        /// </summary>
        internal void SetPreviewImage(ImageFile item, bool bForce, bool bSelect)
        {
            if (item == null || bBypassSetPreviewImage) return;
            var current = MWVM.GetPreviewImage();
            if (!bForce && current != null && current.Guid == item.Guid) return;

            MWVM.ReleasePreviewImage(false);
            MWVM.SetPreviewImage(item);
            PreviewPane.DataContext = item;
            if (bSelect) SetSelectionItem(item);
            UpdatePreview();
        }

        /// <summary>
        /// Opens the preview page for the preview item (the view model's, which is the preview
        /// pane's DataContext): video and audio in the player page, a still in the still page;
        /// others leave the pane empty.
        /// </summary>
        private void UpdatePreview()
        {
            UpdateFullScreenPreview();
            var item = MWVM.GetPreviewImage();
            if (item?.mediaType == MediaType.STILL_IMAGE)
            {
                if (PreviewPane.Content is not LrdPreviewForStill still)
                    PreviewPane.Content = still = new LrdPreviewForStill();
                still.DataContext = item;
                return;
            }
            if (item == null || (item.mediaType != MediaType.VIDEO && item.mediaType != MediaType.AUDIO))
            {
                PreviewPane.Content = null;
                return;
            }
            var page = PreviewPane.Content as LrdPreviewForVideo;
            if (page == null)
            {
                page = new LrdPreviewForVideo();
                PreviewPane.Content = page;
            }
            // A Frame's page does not inherit the Frame's DataContext.
            page.DataContext = item;
            MWVM.OpenPlayerOnceCalling = false;
            MWVM.OpenPlayer.Value = true;
        }

        /// <summary>
        /// While the full-screen window is open, its frame shows the preview item as the preview
        /// pane does, in a preview page of its own.
        /// </summary>
        private void UpdateFullScreenPreview()
        {
            if (FullScreenWindow == null) return;
            var item = MWVM.GetPreviewImage();
            var frame = FullScreenWindow.FullScreenFrame;
            if (item?.mediaType == MediaType.STILL_IMAGE)
            {
                if (frame.Content is LrdPreviewForStill still)
                    still.DataContext = item;
                else
                    frame.Content = new LrdPreviewForStill() { DataContext = item };
            }
            else if (item == null || (item.mediaType != MediaType.VIDEO && item.mediaType != MediaType.AUDIO))
                frame.Content = null;
            else if (frame.Content is LrdPreviewForVideo page)
                page.DataContext = item;
            else
                frame.Content = new LrdPreviewForVideo() { DataContext = item };
        }

        private void DisplayFullScreenPreview()
        {
            var item = GetSelectedImageFile();
            if (item != null) SetPreviewImage(item, false, false);
            MWVM.IsOpenFullScreen.Value = true;
        }

        /// <summary>
        /// The items go to the full-screen behaviour through MWVM.FullScreeenImages (bound to its
        /// ImageFiles), which its window's close clears again.
        /// </summary>
        private void DisplayFullScreenPreview(List<ImageFile> files)
        {
            MWVM.FullScreeenImages.Value = files.Where(p => p.Guid != null).Select(p => p.Guid.id).ToList();
            MWVM.IsOpenFullScreen.Value = true;
        }

        internal void FullScreenLoaded(object sender, RoutedEventArgs e)
        {
            MWVM.IsTopMostFullScreen = true;
            UpdateFullScreenPreview();
            FullScreenWindow?.UpdateMinMaxValue();
        }

        private void SetSelectionItemToList(ImageFile item)
        {
            SetSelectionItem(item, true);
        }

        private void SetSelectionItemToList(ulong? id)
        {
            if (id is not ulong value) return;
            var item = GD.PL.FirstOrDefault(p => p.Guid != null && p.Guid.id == value);
            if (item != null) SetSelectionItem(item, true);
        }

        /// <summary>
        /// The property pane's page is loaded at start as the asset-browser page is: the WebView2 is
        /// set up first (a Source set before would start it in another environment), then NaviUri,
        /// which its Source binds, goes to the page's property view.
        /// </summary>
        private async void PropertyView_Loaded(object sender, RoutedEventArgs e)
        {
            propertyView.Loaded -= PropertyView_Loaded;
            await EHWebWindow.InitWeb(propertyView, "View");
            MWVM.NaviUri.Value = $"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&type=prop";
        }

        internal void ClickedThumbnailProp(object sender, SelectionChangedEventArgs e)
        {
            var items = GetCurrentSelectionItems()?.OfType<ImageFile>().ToArray();
            // No selection is sent as null (the handler then only forgets the ids it sent). An item
            // of the native views has no AssetId: it goes by its asset's id, as the player control's
            // marker id does (LrdPreviewForVideo).
            selectAssetItem[] selected = items == null || items.Length == 0 ? null
                : items.Select(p => new selectAssetItem() { id = p.AssetId ?? p.Guid?.id.ToString(), path = p.FilePath }).ToArray();
            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetPropertyID.ToString(), selected);
            MWVM.twvm.Value?.SetCurrentSelectedItems(items?.Where(p => p.Guid != null).Select(p => p.Guid.id).ToArray());
        }
        #endregion

        #region フォルダーツリー
        private void TreeView_SelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeNode node) TreeView_SelectedChanged_sub(node);
        }

        /// <summary>
        /// Shows the node's folder: the node becomes the current one and the view is filled from
        /// a memory DB of its files.
        /// </summary>
        internal void TreeView_SelectedChanged_sub(TreeNode node)
        {
            if (node == null) return;
            GD[LrdGlobalConst.SelectedNode] = node;
            GD[LrdGlobalConst.NowSelectedItemAlbumPane] = null;
            // A folder or device of the tree is the file-system side bar, which shows the import bar.
            GD[LrdGlobalConst.CurrentSideBarItem] = LrdCurrentSideBar.FileSystem;
            Checked_ImportBarHeight();
            clearDb();
            GD.PL?.Clear();
            var db = shared_ref<ILrdContentDB>.make_shared(DaysCore.LrdCreateContentDB());
            db.get.OpenInMemory();
            var register = new LrddbRegisterToMemoryDB(db, node);
            register.UIBegin += (o, a) => StartCircleAsync();
            register.UIEnd += (o, a) =>
            {
                EndCircle();
                if (o is Tuple<bool?, shared_ref<ILrdContentDB>> result && result.Item1 == true)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Shown only while the node is still the current one.
                        if (GD[LrdGlobalConst.SelectedNode] != node) return;
                        CurrentDataBase.SetCurrentDB(result.Item2);
                        MWVM.up.UpdateThumbnailView(MWVM.AssetCriteria);
                    }));
                }
            };
            node.AddRefNode();
            tMange[LrdGlobalConst.RegisterQueue]?.addOperation(register, node);
        }

        /// <summary>Releases the memory DB of the folder shown before.</summary>
        internal void clearDb()
        {
            thumclass.Cancel();
            CurrentDataBase.Dispose();
            CurrentDataBase.SetCurrentDB(null);
        }

        /// <summary>Waits for the thumbnail work on these items to end before their DB goes away.</summary>
        internal void WaitTask(ImageFile[] items, shared_ref<ILrdContentDB> db)
        {
            thumclass.Cancel();
            thumclass.Wait();
        }
        #endregion

        #region ストーリーボード
        internal bool GetStoryboardSettingMode()
        {
            return detailViewPage?.GetSettingMode() == true;
        }

        internal void UpdateStoryboardModifiedDate()
        {
            var item = MWVM.GetPreviewImage();
            if (item != null && item.StoryboardID != 0) item.UpdateUI = true;
        }
        #endregion

        #region 登録
        /// <summary>Registers one file (a path sent by the web page).</summary>
        private void Registered(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            RegisterFilePaths(new string[] { path });
        }

        private void RegisterFilePaths(string[] paths)
        {
            var dic = new Dictionary<LrdCopyParamType, object>();
            dic.Add(LrdCopyParamType.Files, paths);
            LrddbRegisterFile register = new LrddbRegisterFile(Days.Properties.Resources.RES_v03_strRegister, dic, null);
            register.UIBegin += new UIBeginHandler(ProgressbarStart);
            register.UIUpdate += new UIUpdateHandler(UpdateLibrary);
            register.UIEnd += new UIEndHander(ProgressbarEnd);
            tMange[LrdGlobalConst.RegisterQueue]?.addOperation(register);
        }

        /// <summary>
        /// The client ids of the web page's assets: each asset-store id with the id the asset gets
        /// when it is registered in the current database (UploadRelatedFunction.GetAssetStoreUri),
        /// 0 when it cannot be.
        /// </summary>
        private Task<Task<List<Tuple<string, ulong>>>> RegisteredTempMemoryDB(AssetIds module)
        {
            var function = new UploadRelatedFunction();
            return Task.FromResult(Task.Run(async () =>
            {
                var list = new List<Tuple<string, ulong>>();
                foreach (var a in module?.ids ?? new AssetId[0])
                {
                    var (id, assetId) = await function.GetAssetStoreUri(a);
                    list.Add(new Tuple<string, ulong>(id, assetId));
                }
                return list;
            }));
        }

        private void SetSpecifiedAsset(CancellationToken ct)
        {
            if (ct.IsCancellationRequested) return;
            if (GD[LrdGlobalConst.StartAssetID] is StartAssetIDInfo start && start.Select && start.ID != 0)
                Application.Current.Dispatcher.BeginInvoke(new Action(() => SetSelectionItemToList(start.ID)));
        }

        /// <summary>The system folder has been read: the loading marker goes and the first item is shown.</summary>
        private void SystemFolder_ThreadEnd(CancellationToken ct, bool bDuplicate)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingMarker.Finish();
                if (ct.IsCancellationRequested || bDuplicate) return;
                SetSpecifiedAsset(ct);
            }));
        }
        #endregion

        #region ドラッグ
        private static bool IsCtrlKeyDown(ModifierKeys modifiers)
        {
            return (modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        /// <summary>The drag ghost of items without an image: the item's thumbnail, else its file icon.</summary>
        private DragAdorner CreateDragIconImage(List<ImageFile> items, ImageFile focus)
        {
            var source = focus.GetBitmapThumbnail() as ImageSource;
            if (source == null) return null;
            return new ImageDragAdorner(source);
        }

        private void LRDDragEnter(object sender, DragEventArgs e)
        {
            LRDDragOver(sender, e);
        }

        /// <summary>Items dragged from the list are copied with Ctrl (or Alt), else moved.</summary>
        private void LRDDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(Days.Controls.LrdControlConstant.LRD_FORMAT) || e.Data.GetDataPresent(Days.Controls.LrdControlConstant.LRD_COPY_MOVE_FROM_PIC))
                e.Effects = (e.KeyStates & (DragDropKeyStates.ControlKey | DragDropKeyStates.AltKey)) != 0 ? DragDropEffects.Copy : DragDropEffects.Move;
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;
            e.Handled = true;
        }
        #endregion

        #region コマンド
        /// <summary>
        /// The item a command works on: from a thumbnail context menu, the clicked item (the
        /// menu's Tag holds the selection, "true" the clicked one); else the selected item.
        /// </summary>
        private Tuple<LrdCommandSource, ImageFile> GetCommandTargetImageFile(object sender, RoutedEventArgs e)
        {
            var source = LrdCommandSource.Key;
            DependencyObject element = e?.OriginalSource as DependencyObject;
            while (element != null && element is not System.Windows.Controls.ContextMenu)
                element = LogicalTreeHelper.GetParent(element);
            if ((element as System.Windows.Controls.ContextMenu)?.Tag is Tuple<bool, Dictionary<string, LrdAssetID>, bool> tag)
            {
                if (tag.Item3) source = LrdCommandSource.Touch;
                if (tag.Item2 != null && tag.Item2.TryGetValue("true", out LrdAssetID id))
                    return new Tuple<LrdCommandSource, ImageFile>(source, GD.PL.FindItem(id));
            }
            return new Tuple<LrdCommandSource, ImageFile>(source, GetSelectedImageFile());
        }

        private List<ImageFile> GetSelectedImageFiles() => GetValidImageFiles(GetCurrentSelectionItems());

        private void IsNormalScreen(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM != null && !MWVM.IsFullScreenMode();
        }

        private void CanRegisterFiles(object sender, CanExecuteRoutedEventArgs e)
        {
            IsNormalScreen(sender, e);
        }

        private void IsSelectedItems(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = GetSelectedImageFiles().Count > 0;
        }

        /// <summary>A selection, outside the multi-image full screen.</summary>
        private void IsSelectedItems_f2false(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !MWVM.IsFullScreen2 && GetSelectedImageFiles().Count > 0;
        }

        private void IsContainOnlineClip(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = GetSelectedImageFiles().Any(p => !p.Offline);
        }

        /// <summary>A selection whose items are all online (an offline item has no file to open).</summary>
        private void IsSelectedItemAndOffline(object sender, CanExecuteRoutedEventArgs e)
        {
            var files = GetSelectedImageFiles();
            e.CanExecute = files.Count > 0 && files.All(p => !p.Offline);
        }

        private void IsExecuteSortItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM.SortMenuEnalbed.Value;
        }

        private void CanChangeViewMode(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM.ChangeViewModeEnabled.Value;
        }

        private void CanChangePreviewMode(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM.IsFullScreenMode() || GetSelectedImageFile() != null;
        }

        private void IsSelectedItemVideoAudio(object sender, CanExecuteRoutedEventArgs e)
        {
            var type = MWVM.GetPreviewImage()?.mediaType;
            e.CanExecute = type == MediaType.VIDEO || type == MediaType.AUDIO;
        }

        private void CanPlayerControl(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM.GetPlayerInstance() != null;
        }

        private void CanSnapShot(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MWVM.GetPlayerInstance() != null && MWVM.GetPreviewImage()?.mediaType == MediaType.VIDEO;
        }

        private void CanAudioMonitorChannel(object sender, CanExecuteRoutedEventArgs e)
        {
            var player = MWVM.GetPlayerInstance();
            e.CanExecute = player != null && AudioMonitorChannelOf(e.Command) < player.GetAudioChannels();
        }

        /// <summary>The channel an audio monitor command selects: -1 all, else 0 to 7.</summary>
        private static int AudioMonitorChannelOf(ICommand command)
        {
            var channels = new ICommand[] { cmdAudioMonitor1ch, cmdAudioMonitor2ch, cmdAudioMonitor3ch, cmdAudioMonitor4ch,
                                            cmdAudioMonitor5ch, cmdAudioMonitor6ch, cmdAudioMonitor7ch, cmdAudioMonitor8ch };
            return Array.IndexOf(channels, command);
        }

        private void RegisterFiles(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog() { Multiselect = true };
            if (dialog.ShowDialog(this) == true) RegisterFilePaths(dialog.FileNames);
        }

        private void RegisterFolders(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog() { Multiselect = true };
            if (dialog.ShowDialog(this) == true) RegisterFilePaths(dialog.FolderNames);
        }

        private void CopyFileClick_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var ids = GetSelectedImageFiles().Where(p => !p.Offline && p.Guid != null).Select(p => new LrdAssetID(p.Guid.id)).ToList();
            if (ids.Count == 0) return;
            new LrdMenuCommand().CopyFiles(ids);
        }

        private void OpenFolderClick(object sender, ExecutedRoutedEventArgs e)
        {
            var item = GetCommandTargetImageFile(sender, e).Item2;
            if (item == null || string.IsNullOrEmpty(item.FilePath)) return;
            new LrdMenuCommand().OpenExplorer(DaysCore.ConvertFilePathToURI(System.IO.Path.GetDirectoryName(item.FilePath)));
        }

        private void GPX_reader_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog() { Multiselect = true, Filter = "GPX (*.gpx)|*.gpx" };
            if (dialog.ShowDialog(this) != true) return;
            var window = new LrdGPXResultWindow(dialog.FileNames, GetSelectedImageFiles()) { Owner = this };
            window.ShowDialogWindow(null);
        }

        /// <summary>
        /// Unlinks the selected items from the GPX logs read for them (the "GPX" tags GPX read
        /// creates) and clears the coordinates GPX read set on their assets.
        /// </summary>
        private void GPX_delete_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var files = GetSelectedImageFiles();
            var ids = files.Where(p => p.Guid != null).Select(p => p.Guid).ToArray();
            if (ids.Length == 0) return;
            using (var vec = new ILrdAssetIDVector(ids))
            using (var tagIds = GD.DB.GetTagIDs())
            {
                foreach (GarsavelTagID tid in tagIds)
                {
                    using (var tag = GD.DB.GetTag(tid))
                    {
                        if (tag?.GetCategoryName() == "GPX") tag.RemoveAssets(vec);
                    }
                }
            }
            foreach (var item in files)
            {
                using (var asset = item.GetAsset()) asset?.DeleteGpxLocation();
                item.UpdateUI = true;
            }
            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.GPXDataDelete);
        }

        private void ChangePreviewMode(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == cmdChangePreviewModeExchange)
                ChangePreviewMode(GetSelectedImageFiles(), !MWVM.IsFullScreenMode());
            else
                ChangePreviewMode(!MWVM.IsFullScreenMode());
        }

        /// <summary>
        /// Opens the item with the program the Open-with menu item names: a Win32 command, a
        /// packaged app, or the system's choose-a-program dialog.
        /// </summary>
        private void OpenWithApplication(object sender, ExecutedRoutedEventArgs e)
        {
            var item = GetCommandTargetImageFile(sender, e).Item2;
            if (item == null || string.IsNullOrEmpty(item.FilePath) || e.Parameter == null) return;
            dynamic parameter = e.Parameter;
            switch ((string)parameter.Item1)
            {
                case "win32":
                    LrdOpenWithCommand.StartWin32Process(((LrdOpenWithCommand.Win32CommandInfo)parameter.Item2).Command);
                    break;
                case "uwp":
                    var uwp = (LrdOpenWithCommand.UWPCommandInfo)parameter.Item2;
                    LrdOpenWithCommand.StartUWPProcess(uwp.PackageFamilyName, uwp.Path);
                    break;
                default:
                    LrdOpenWithCommand.StartWithDialogProcess(item.FilePath);
                    break;
            }
        }

        private void OpenThumbnailContextMenu(object sender, ExecutedRoutedEventArgs e)
        {
            var item = GetSelectedImageFile();
            if (item != null) OpenOperationPopupProcess(GetSelectedListBoxItem(), item);
        }

        private void ShowThumbnailView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeThumbnail);
        }

        private void ShowDetailView(object sender, RoutedEventArgs e)
        {
            UpdateViewMode(LrdViewMode.modeThumbnailDetail);
        }

        private void showWebViewInThumbanilView_Command(object sender, ExecutedRoutedEventArgs e)
        {
            UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView], LrdViewTabMode.Media, true);
        }

        private void ZoomUp(object sender, ExecutedRoutedEventArgs e)
        {
            zoomSlider.Value = Math.Min(zoomSlider.Maximum, zoomSlider.Value + zoomSlider.SmallChange);
        }

        private void ZoomDown(object sender, ExecutedRoutedEventArgs e)
        {
            zoomSlider.Value = Math.Max(zoomSlider.Minimum, zoomSlider.Value - zoomSlider.SmallChange);
        }

        private void PlayPause(object sender, ExecutedRoutedEventArgs e)
        {
            var player = MWVM.GetPlayerInstance();
            if (player == null) return;
            if (player.GetState() == LrdMediaPlayerState.LrdMediaPlayerStatePlay) player.Pause();
            else player.Play();
        }

        private void LoopPlay(object sender, ExecutedRoutedEventArgs e)
        {
            MWVM.GetPlayerInstance()?.LoopPlay();
        }

        /// <summary>Plays from three seconds before the current frame.</summary>
        private void PlayBefore3sec_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var player = MWVM.GetPlayerInstance();
            if (player == null) return;
            using (var rate = player.GetFrameRate())
            {
                int frames = rate.nDenominator == 0 ? 0 : (int)(3.0 * rate.nNumerator / rate.nDenominator);
                player.Seek(Math.Max(0, player.GetCurrentFrame() - frames), 0);
            }
            player.Play();
        }

        private void AddMarker_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var player = MWVM.GetPlayerInstance();
            if (player == null) return;
            (PreviewPane.Content as LrdPreviewForVideo)?.GetPlayerControlVm()?.SetMarkerPosition((ulong)player.GetCurrentFrame());
        }

        private void ChangeSlateClamshell(object sender, ExecutedRoutedEventArgs e)
        {
            SetSlateClamshellType(!MWVM.IsClamshellMode());
        }

        /// <summary>Saves the player's current frame as a still beside the clip (name_snapshotN.png).</summary>
        private void OnSnapShot(object sender, ExecutedRoutedEventArgs e)
        {
            var player = MWVM.GetPlayerInstance();
            var item = MWVM.GetPreviewImage();
            if (player == null || item == null || string.IsNullOrEmpty(item.FilePath)) return;
            var pix = player.GetCurrentPix(0);
            if (pix == null) return;
            var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(item.FilePath),
                System.IO.Path.GetFileNameWithoutExtension(item.FilePath) + "_snapshot" + (++_SnapShotCount).ToString(CultureInfo.InvariantCulture) + ".png");
            var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(pix));
            using (var stream = System.IO.File.Create(path)) encoder.Save(stream);
            RegisterFilePaths(new string[] { path });
        }

        private void OnAudioMonitorChannel(object sender, ExecutedRoutedEventArgs e)
        {
            MWVM.GetPlayerInstance()?.SetAudioMonitoringCh(AudioMonitorChannelOf(e.Command));
        }

        private void FontSize_Up(object sender, ExecutedRoutedEventArgs e)
        {
            FontSize += 1;
        }

        private void FontSize_Down(object sender, ExecutedRoutedEventArgs e)
        {
            if (FontSize > 1) FontSize -= 1;
        }

        private void FontFamilyChange(object sender, ExecutedRoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.FontDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    FontFamily = new FontFamily(dialog.Font.FontFamily.Name);
            }
        }

        /// <summary>
        /// Applies the theme of the general settings (ThemeIndex 2 light, else dark): swaps the
        /// application's colour dictionary and tells the colour listeners.
        /// </summary>
        private void ChangeColor_Command(object sender, ExecutedRoutedEventArgs e)
        {
            int theme = (GD[LrdGlobalConst.GenericPage] as GenericPageDlg)?.ThemeIndex ?? 0;
            string source = theme == 2 ? "/GalsaVia;component/GV_Colour_RD_light.xaml" : "/GalsaVia;component/GV_Colour_RD_dark.xaml";
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            var colours = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString.Contains("GV_Colour_RD"));
            if (colours != null) dictionaries[dictionaries.IndexOf(colours)] = new ResourceDictionary() { Source = new Uri(source, UriKind.Relative) };
            (GD[LrdGlobalConst.ColorChangeDelegate] as ColorChangeClass)?.ChangeColorDelegate?.Invoke(this);
            MWVM.ColorChangeFlag.Value = true;
        }

        /// <summary>The preview keys (I, O, V, S/A) go to the player control of the preview.</summary>
        private void cmdKeyDown_Command(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is Tuple<object, KeyEventArgs> key)
                (PreviewPane.Content as LrdPreviewForVideo)?.GetPlayerControl()?.PControl_PreviewKeyDown(key.Item1, key.Item2);
        }

        /// <summary>F2 goes to the property page (as Escape does), where the selected item's name is edited.</summary>
        private void cmdEditName_Command(object sender, ExecutedRoutedEventArgs e)
        {
            if (GetSelectedImageFile() == null) return;
            propertyView.CoreWebView2?.PostWebMessageAsString("F2");
        }

        /// <summary>
        /// The migration gets a content database of its own: LrdMigration disposes the one it is
        /// handed (Dispose, its finalizer), which must not be the client's GD.DB.
        /// </summary>
        private void MigrationWindow(bool bTopmost)
        {
            var window = new LrdMigrationWindow(DaysCore.LrdCreateContentDB()) { Owner = this, Topmost = bTopmost };
            window.ShowDialog();
        }
        #endregion

        #region 非同期コマンド (アップロード、回転)
        /// <summary>True when the selection changed since the last check (the upload and rotate states are then checked again).</summary>
        private static async Task<bool> NeedUpdateUpload(object arg)
        {
            var ids = await Application.Current.Dispatcher.InvokeAsync(() =>
                GetMainWindow?.GetCurrentSelectedAssetIDs()?.ToList() ?? new List<ulong>());
            lock (UploadList)
            {
                if (UploadList.SequenceEqual(ids)) return false;
                UploadList.Clear();
                UploadList.AddRange(ids);
                return true;
            }
        }

        private static async Task<bool> CanUploadVideo2(object arg, CancellationToken ct)
        {
            var files = await Application.Current.Dispatcher.InvokeAsync(() => GetMainWindow?.GetSelectedImageFiles() ?? new List<ImageFile>());
            return !ct.IsCancellationRequested && files.Count > 0 && files.All(p => !p.Offline);
        }

        private static async void UploadFileClick_Command2(object arg)
        {
            var main = GetMainWindow;
            if (main == null) return;
            var selected = await main.CreateSelectedItemDictironay(null);
            if (selected == null || selected.Count == 0) return;
            new LrdMenuCommand().UploadClicked(null, selected);
        }

        /// <summary>Only stills turn, and not while a turn is running.</summary>
        private static async Task<bool> CanRotation(object arg, CancellationToken ct)
        {
            var files = await Application.Current.Dispatcher.InvokeAsync(() => GetMainWindow?.GetSelectedImageFiles() ?? new List<ImageFile>());
            return !ct.IsCancellationRequested && !IsRotating && files.Count > 0 && files.All(p => p.mediaType == MediaType.STILL_IMAGE);
        }

        /// <summary>Turns the selected stills a quarter to the left.</summary>
        private static void RotationClick_Command(object arg)
        {
            var main = GetMainWindow;
            if (main == null || !CurrentDataBase.IsValidDB) return;
            var ids = main.GetSelectedImageFiles().Where(p => p.Guid != null).Select(p => p.Guid).ToArray();
            if (ids.Length == 0) return;
            IsRotating = true;
            try
            {
                using (var vec = new ILrdAssetIDVector(ids))
                    CurrentDataBase.GetCurrentDB().get.RotateLeft(vec);
                main.RotateUpdateFroPreview(new ILrdAssetIDVector(ids));
            }
            finally
            {
                IsRotating = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Loads the thumbnails of list items one at a time off the UI thread; a new list can drop
    /// the items still waiting (AddList(list, true)), Cancel drops them all.
    /// </summary>
    internal class ThumbnailLoader
    {
        private readonly TaskFactory factory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
        private CancellationTokenSource cancel = new CancellationTokenSource();
        private Task last = Task.CompletedTask;

        internal void AddList(List<ImageFile> items, bool bClear = false)
        {
            if (items == null || items.Count == 0) return;
            if (bClear) Cancel();
            var token = cancel.Token;
            last = factory.StartNew(() =>
            {
                foreach (var item in items)
                {
                    if (token.IsCancellationRequested) return;
                    if (item?.Guid == null) continue;
                    item.ThumbNailpathUpdate();
                    item.UpdateUI = true;
                }
            }, token);
        }

        internal void Cancel()
        {
            cancel.Cancel();
            cancel = new CancellationTokenSource();
        }

        internal void Wait()
        {
            try { last.Wait(); }
            catch (AggregateException) { }
        }
    }
}
