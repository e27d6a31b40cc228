using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using EdiusHubCli.AssetStore;
using EHServiceUtility;
using Newtonsoft.Json.Linq;
using Reactive.Bindings;

namespace Days.ClientApplication
{
    /// <summary>
    /// Called after a clip list was rebuilt, so the list bar re-reads it.
    /// </summary>
    public delegate void ListBarUpdateHander();

    /// <summary>
    /// View model of the main window: the paging and sort state of the asset view, the result
    /// counts, the preview/player and full-screen state, the web pages' addresses and the flags the
    /// window's controls bind to. Registered in LrdGlobalData so that other windows reach it.
    /// </summary>
    public class MainWindow_VM : ViewModelsBase
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        #region sort order
        /// <summary>
        /// The core's descending flag (LrdAssetOrderSettingDescending); an order value is a sort key
        /// with this bit for descending.
        /// </summary>
        private const int DescendingFlag = (int)LrdAssetOrderSetting.LrdAssetOrderSettingDescending;

        /// <summary>
        /// Detail column and the core's sort key it sorts by.
        /// </summary>
        private static readonly Dictionary<LrdDetailColumnID, LrdAssetOrderSetting> OrderKeys = new Dictionary<LrdDetailColumnID, LrdAssetOrderSetting>
        {
            [LrdDetailColumnID.ThumbNail] = LrdAssetOrderSetting.LrdAssetOrderSettingID,
            [LrdDetailColumnID.FileName] = LrdAssetOrderSetting.LrdAssetOrderSettingName,
            [LrdDetailColumnID.FileType] = LrdAssetOrderSetting.LrdAssetOrderSettingType,
            [LrdDetailColumnID.TakenDate] = LrdAssetOrderSetting.LrdAssetOrderSettingShootDate,
            [LrdDetailColumnID.Duration] = LrdAssetOrderSetting.LrdAssetOrderSettingDuration,
            [LrdDetailColumnID.Comment] = LrdAssetOrderSetting.LrdAssetOrderSettingComment,
            [LrdDetailColumnID.Favorite] = LrdAssetOrderSetting.LrdAssetOrderSettingFavorite,
            [LrdDetailColumnID.FilePath] = LrdAssetOrderSetting.LrdAssetOrderSettingURI,
            [LrdDetailColumnID.RegsisterDate] = LrdAssetOrderSetting.LrdAssetOrderSettingRegisteredDate,
            [LrdDetailColumnID.FileSize] = LrdAssetOrderSetting.LrdAssetOrderSettingDataSize,
            [LrdDetailColumnID.FrameSize] = LrdAssetOrderSetting.LrdAssetOrderSettingFrameSize,
            [LrdDetailColumnID.Creator] = LrdAssetOrderSetting.LrdAssetOrderSettingCreator,
            [LrdDetailColumnID.Maker] = LrdAssetOrderSetting.LrdAssetOrderSettingDeviceMakerName,
            [LrdDetailColumnID.Model] = LrdAssetOrderSetting.LrdAssetOrderSettingDeviceModelName,
            [LrdDetailColumnID.Extension] = LrdAssetOrderSetting.LrdAssetOrderSettingExt,
            [LrdDetailColumnID.RemovedDate] = LrdAssetOrderSetting.LrdAssetOrderSettingRemoveDate,
            [LrdDetailColumnID.gps] = LrdAssetOrderSetting.LrdAssetOrderSettingHaveGpsLocation,
            [LrdDetailColumnID.FrameRate] = LrdAssetOrderSetting.LrdAssetOrderSettingFrameRate,
            [LrdDetailColumnID.CheckBox] = LrdAssetOrderSetting.LrdAssetOrderSettingCheckState,
            [LrdDetailColumnID.ImportedDate] = LrdAssetOrderSetting.LrdAssetOrderSettingImportDate,
            [LrdDetailColumnID.ImportedName] = LrdAssetOrderSetting.LrdAssetOrderSettingImportName,
            [LrdDetailColumnID.DeletedDate] = LrdAssetOrderSetting.LrdAssetOrderSettingDeleteDate,
            [LrdDetailColumnID.SamplingRate] = LrdAssetOrderSetting.LrdAssetOrderSettingSamplingRate,
            [LrdDetailColumnID.Channel] = LrdAssetOrderSetting.LrdAssetOrderSettingChannel,
            [LrdDetailColumnID.StartTimecode] = LrdAssetOrderSetting.LrdAssetOrderSettingTimeCode,
            [LrdDetailColumnID.DupGroupID] = LrdAssetOrderSetting.LrdAssetOrderSettingGroupID,
            [LrdDetailColumnID.HiddenClip] = LrdAssetOrderSetting.LrdAssetOrderSettingDisplay,
            [LrdDetailColumnID.Fnumber] = LrdAssetOrderSetting.LrdAssetOrderSettingFNumber,
            [LrdDetailColumnID.ISOSpeed] = LrdAssetOrderSetting.LrdAssetOrderSettingISOSpeed,
            [LrdDetailColumnID.ShutterSpeed] = LrdAssetOrderSetting.LrdAssetOrderSettingShutterSpeed,
            [LrdDetailColumnID.WhiteBalance] = LrdAssetOrderSetting.LrdAssetOrderSettingWhiteBalance,
            [LrdDetailColumnID.FocalLength] = LrdAssetOrderSetting.LrdAssetOrderSettingFocalLength,
            [LrdDetailColumnID.LensModel] = LrdAssetOrderSetting.LrdAssetOrderSettingLensModel,
            [LrdDetailColumnID.ExposureBias] = LrdAssetOrderSetting.LrdAssetOrderSettingExposureBiasValue,
            [LrdDetailColumnID.ColorSpace] = LrdAssetOrderSetting.LrdAssetOrderSettingColorSpace,
        };

        private int _Order;
        private int _Asset_Order;

        /// <summary>
        /// Order of the native asset view (a LrdAssetOrderSetting value).
        /// </summary>
        public int Order
        {
            get { return _Order; }
            set { _Order = value; OnPropertyChanged("Order"); }
        }

        /// <summary>
        /// Order of the web asset browser (Media tab), as the page last reported it.
        /// </summary>
        public int Asset_Order
        {
            get { return _Asset_Order; }
            set { _Asset_Order = value; OnPropertyChanged("Asset_Order"); }
        }

        /// <summary>
        /// The detail column an order sorts by; Null when no column sorts by its key.
        /// </summary>
        internal LrdDetailColumnID CheckOrderParameter(int order)
        {
            var key = (LrdAssetOrderSetting)(order & ~DescendingFlag);
            foreach (var pair in OrderKeys)
            {
                if (pair.Value == key) return pair.Key;
            }
            return LrdDetailColumnID.Null;
        }

        /// <summary>
        /// Sorts by a column keeping the direction; with update a click on the column already sorted
        /// by reverses it, and the view is refreshed.
        /// </summary>
        internal void CheckOrderParameter(LrdDetailColumnID id, bool update = true)
        {
            CheckOrderParameter(id, update, (Order & DescendingFlag) != 0, !update);
        }

        /// <summary>
        /// Sorts by a column. bPreserveCurrent keeps the current direction; otherwise an update on the
        /// column already sorted by reverses the direction and any other call takes bDescending. With
        /// update the view is refreshed from its first page. A column without a sort key changes
        /// nothing.
        /// </summary>
        internal void CheckOrderParameter(LrdDetailColumnID id, bool update, bool bDescending, bool bPreserveCurrent = false)
        {
            if (!OrderKeys.TryGetValue(id, out LrdAssetOrderSetting key)) return;

            bool currentDescending = (Order & DescendingFlag) != 0;
            bool sameColumn = (Order & ~DescendingFlag) == (int)key;
            bool descending;
            if (bPreserveCurrent) descending = currentDescending;
            else if (update && sameColumn) descending = !currentDescending;
            else descending = bDescending;

            Order = (int)key | (descending ? DescendingFlag : 0);

            if (update) up.UpdateThumbnailViewAddSearch();
        }

        /// <summary>
        /// Reads a sort number (a LrdAssetOrderSetting value, as text or number) into the column it
        /// sorts by and the order value.
        /// </summary>
        internal Tuple<LrdDetailColumnID, int> CheckIDFromNumber(object number)
        {
            int order = Convert.ToInt32(number, CultureInfo.InvariantCulture);
            return new Tuple<LrdDetailColumnID, int>(CheckOrderParameter(order), order);
        }

        /// <summary>
        /// The number an order is saved under in the layout: the order itself when a column sorts by
        /// its key, else the layout's default (ID, descending).
        /// </summary>
        internal int GetNumberFromID(int order)
        {
            if (CheckOrderParameter(order) == LrdDetailColumnID.Null)
                return (int)LrdAssetOrderSetting.LrdAssetOrderSettingID_Descending;
            return order;
        }
        #endregion

        #region paging and result counts
        private uint _CurrentPage = 0;
        private uint _pagenum = 1;
        private uint _TotalCount = 0;
        private uint _AssetCountOf1Page = 10000;
        private string _HitCountText = "0";
        private string _PageString = string.Empty;
        private int[] _PageNumbers = new int[] { 0 };

        /// <summary>
        /// The thumbnail view's loader; it pages through the assets of AssetCriteria.
        /// </summary>
        public ThumbanilViewUpdateClass up { get; private set; }

        /// <summary>
        /// Zero-based page shown.
        /// </summary>
        public uint CurrentPage
        {
            get { return _CurrentPage; }
            set { _CurrentPage = value; OnPropertyChanged("CurrentPage"); }
        }

        /// <summary>
        /// One-based page number shown on the page bar.
        /// </summary>
        public uint pagenum
        {
            get { return _pagenum; }
            set { _pagenum = value; OnPropertyChanged("pagenum"); }
        }

        /// <summary>
        /// Assets the current criteria find.
        /// </summary>
        public uint TotalCount
        {
            get { return _TotalCount; }
            set { _TotalCount = value; OnPropertyChanged("TotalCount"); }
        }

        /// <summary>
        /// Assets on one page (the page size the main window sets).
        /// </summary>
        public uint AssetCountOf1Page
        {
            get { return _AssetCountOf1Page; }
            set { _AssetCountOf1Page = value; OnPropertyChanged("AssetCountOf1Page"); }
        }

        /// <summary>
        /// Result count shown beside the view.
        /// </summary>
        public string HitCountText
        {
            get { return _HitCountText; }
            set { _HitCountText = value; OnPropertyChanged("HitCountText"); }
        }

        /// <summary>
        /// Range of the page shown and the total, e.g. "101 - 200 / 250".
        /// </summary>
        public string PageString
        {
            get { return _PageString; }
            private set { _PageString = value; OnPropertyChanged("PageString"); }
        }

        /// <summary>
        /// Zero-based page indexes of the page bar (each button's Tag).
        /// </summary>
        public int[] PageNumbers
        {
            get { return _PageNumbers; }
            private set { _PageNumbers = value; OnPropertyChanged("PageNumbers"); }
        }

        /// <summary>
        /// A copy of the criteria of the view shown (null: all assets), so that the loader can
        /// release its own copy while it reloads.
        /// </summary>
        public ILrdAssetCriteria AssetCriteria
        {
            get
            {
                ILrdAssetCriteria current = up.getCurrentCriteria();
                if (current == null) return null;
                try
                {
                    return current.CreateCopy();
                }
                finally
                {
                    up.releaseCurrentCriteria();
                }
            }
        }

        /// <summary>
        /// Rebuilds the page bar for a total; with bUpdateString the range text too.
        /// </summary>
        internal void UpdatePageNumber(uint total, bool bUpdateString)
        {
            uint pages = (AssetCountOf1Page == 0) ? 1 : (uint)Math.Ceiling((double)total / AssetCountOf1Page);
            if (pages == 0) pages = 1;
            PageNumbers = Enumerable.Range(0, (int)pages).ToArray();
            pagenum = CurrentPage + 1;
            if (bUpdateString) PageStrinUpdate();
        }

        /// <summary>
        /// Range of the current page and the total, from the current counts.
        /// </summary>
        internal void PageStrinUpdate()
        {
            ulong first = (TotalCount == 0) ? 0 : (ulong)CurrentPage * AssetCountOf1Page + 1;
            ulong last = Math.Min(TotalCount, ((ulong)CurrentPage + 1) * AssetCountOf1Page);
            PageString = string.Format(CultureInfo.CurrentCulture, "{0} - {1} / {2}", first, last, TotalCount);
        }

        /// <summary>
        /// Result text for the items shown (e.g. after imported items were hidden).
        /// </summary>
        internal void SetResultTextDetail(int count)
        {
            HitCountText = count.ToString(CultureInfo.CurrentCulture);
            PageStrinUpdate();
        }

        /// <summary>
        /// Items hidden from the list with their former index, while imported items are hidden.
        /// </summary>
        public List<Tuple<int, ImageFile>> NonDisplayList { get; set; } = null;

        /// <summary>
        /// Forgets the hidden imported items.
        /// </summary>
        internal void ClearDisplayImportedItem()
        {
            NonDisplayList = null;
        }

        /// <summary>
        /// Rebuilds the list bar after a clip list changed.
        /// </summary>
        public ListBarUpdateHander ListBarUpDate;

        /// <summary>
        /// The view's thumbnail view model (the detail view's).
        /// </summary>
        public IThumbnailView IThumbView { get; set; }

        public ReactiveProperty<bool> RegisteredCheckBoxFlag { get; private set; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// The import tick of the thumbnail items (MediaThumbanil): shown where the detail view has
        /// its check column (the file-system and duplicate side bars, not under FramelightX).
        /// </summary>
        public ReactiveProperty<Visibility> ImportCheckVisible { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Collapsed);
        #endregion

        #region preview and player
        private ImageFile previewImage = null;
        private ILrdMediaPlayer player = null;
        private readonly object playerLock = new object();

        /// <summary>
        /// Image in the preview, null when none.
        /// </summary>
        public ImageFile GetPreviewImage()
        {
            return previewImage;
        }

        internal void SetPreviewImage(ImageFile image)
        {
            previewImage = image;
        }

        /// <summary>
        /// Clears the preview; bClosePlayer also closes the media the player holds.
        /// </summary>
        internal void ReleasePreviewImage(bool bClosePlayer)
        {
            previewImage = null;
            if (bClosePlayer)
            {
                lock (playerLock)
                {
                    player?.Close();
                }
            }
        }

        /// <summary>
        /// The one media player of the window, made on first use.
        /// </summary>
        public ILrdMediaPlayer GetPlayerInstance()
        {
            lock (playerLock)
            {
                if (player == null) player = DaysCore.LrdCreateMediaPlayer();
                return player;
            }
        }

        /// <summary>
        /// The player, made on the window's thread.
        /// </summary>
        public async Task<ILrdMediaPlayer> GetPlayerInstanceAsync()
        {
            return await Dispatcher.InvokeAsync(() => GetPlayerInstance());
        }

        /// <summary>
        /// The pin state of the player saved in the player setting, for the normal or the full
        /// screen view.
        /// </summary>
        internal bool LoadPinSetting(bool bFullScreen)
        {
            PlayerSetting setting = GD[LrdGlobalConst.PlayerSetting] as PlayerSetting;
            if (setting == null) setting = new PlayerSetting();
            return bFullScreen ? setting.IsPinFullScreen : setting.IsPin;
        }

        /// <summary>
        /// Hands the view settings' OSD, drop-frame and closed caption options to the player (the
        /// window's own when none is given).
        /// </summary>
        internal void UpdateOSDParam(ILrdMediaPlayer mediaPlayer = null)
        {
            ViewPageDlg view = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
            if (view == null) return;
            ILrdMediaPlayer target = mediaPlayer ?? GetPlayerInstance();
            target?.SetOSDParameter(view.bDisplayAudioLevelOSD, (uint)view.OSDPosition, (uint)view.OSDOption, view.bDropFrame,
                                    view.bShowTimecode ? 1u : 0u, view.ClosedCaption, view.ClosedCaptionType, view.ClosedCaptionStream);
        }

        /// <summary>
        /// Zebra setting of the players (LrdMediaPlayerView follows it).
        /// </summary>
        public ReactiveProperty<ZebraParameter> zebraParameter { get; private set; } = new ReactiveProperty<ZebraParameter>();

        /// <summary>
        /// Publishes the view settings' zebra values.
        /// </summary>
        internal void UpdateZebra()
        {
            ViewPageDlg view = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
            if (view == null) return;
            zebraParameter.Value = new ZebraParameter
            {
                bShowZebra = view.bShowZebra,
                nZebraUnder = view.nZebraUnder,
                nZebraOver = view.nZebraOver,
                clrZebraUnder = view.clrZebraUnder,
                clrZebraOver = view.clrZebraOver,
            };
        }

        /// <summary>
        /// Triggers for the video preview; each is set back to false once handled.
        /// </summary>
        public ReactiveProperty<bool> OpenPlayer { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> PlayerPopUpOpen { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> ColorChangeFlag { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> AudioPanelOpen { get; private set; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// True once the preview opened the player for an OpenPlayer trigger.
        /// </summary>
        public bool OpenPlayerOnceCalling = false;

        /// <summary>
        /// Rotation of the preview: -90 in the vertical layout.
        /// </summary>
        public ReactiveProperty<double> RoationPreview { get; private set; } = new ReactiveProperty<double>(0);

        /// <summary>
        /// Markers of the clip in the preview slider, the list the web page sent last and the clip's
        /// in/out points; updateSlider counts up to ask the slider to rebuild its markers.
        /// </summary>
        public List<markerInfo> markerList { get; private set; } = new List<markerInfo>();
        public markerInfos tempMarkerList { get; set; } = null;
        public inOutInfo inOut { get; set; } = null;
        public ReactiveProperty<int> updateSlider { get; private set; } = new ReactiveProperty<int>(0);
        #endregion

        #region full screen
        private bool _IsTopMostFullScreen = false;

        /// <summary>
        /// Opens (true) or closes the full-screen viewer (OpenFullScreenBehavior).
        /// </summary>
        public ReactiveProperty<bool> IsOpenFullScreen { get; private set; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// View model of the single-image viewer while it is open.
        /// </summary>
        public ReactiveProperty<LrdFullScreenWindowVM> fvm { get; private set; } = new ReactiveProperty<LrdFullScreenWindowVM>();

        /// <summary>
        /// Asset ids the viewer shows; more than one opens the multi-image viewer.
        /// </summary>
        public ReactiveProperty<List<ulong>> FullScreeenImages { get; private set; } = new ReactiveProperty<List<ulong>>();

        /// <summary>
        /// True while the multi-image viewer is open.
        /// </summary>
        public bool IsFullScreen2 { get; set; } = false;

        /// <summary>
        /// Topmost of the viewer windows (bound by OpenFullScreenBehavior).
        /// </summary>
        public bool IsTopMostFullScreen
        {
            get { return _IsTopMostFullScreen; }
            set { _IsTopMostFullScreen = value; OnPropertyChanged("IsTopMostFullScreen"); }
        }

        /// <summary>
        /// Asset under the pointer in the multi-image viewer.
        /// </summary>
        public ulong HoverItemForFull2 { get; set; } = 0;

        internal bool IsFullScreenMode()
        {
            return IsOpenFullScreen.Value;
        }

        internal void CloseFullScreen()
        {
            IsOpenFullScreen.Value = false;
        }
        #endregion

        #region window and layout
        private double _MainWindowLeft;
        private double _MainWindowTop;
        private double _MainWindowWidth;
        private double _MainWindowHeight;
        private double _SliderValue;
        private bool bClamshell = false;

        public double MainWindowLeft { get { return _MainWindowLeft; } set { _MainWindowLeft = value; OnPropertyChanged("MainWindowLeft"); } }
        public double MainWindowTop { get { return _MainWindowTop; } set { _MainWindowTop = value; OnPropertyChanged("MainWindowTop"); } }
        public double MainWindowWidth { get { return _MainWindowWidth; } set { _MainWindowWidth = value; OnPropertyChanged("MainWindowWidth"); } }
        public double MainWindowHeight { get { return _MainWindowHeight; } set { _MainWindowHeight = value; OnPropertyChanged("MainWindowHeight"); } }

        /// <summary>
        /// Thumbnail zoom.
        /// </summary>
        public double SliderValue { get { return _SliderValue; } set { _SliderValue = value; OnPropertyChanged("SliderValue"); } }

        /// <summary>
        /// Set while the window closes; loaders stop.
        /// </summary>
        public bool bClosing = false;

        internal void SetSlateClamshellType(bool bClamshell)
        {
            this.bClamshell = bClamshell;
        }

        internal bool IsClamshellMode()
        {
            return bClamshell;
        }

        /// <summary>
        /// Shortcuts of the edit commands (undo, redo), joined to the window's own table.
        /// </summary>
        public KeyBindingInfo[] KeyBindingTable { get; private set; } = new KeyBindingInfo[]
        {
            new KeyBindingInfo(MainWindow.cmdEditUndoCommand, Key.Z, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdEditRedoCommand, Key.Y, ModifierKeys.Control),
        };

        /// <summary>
        /// Tagging window's view model while it is open.
        /// </summary>
        public ReactiveProperty<TaggingKeyWindowVM> twvm { get; private set; } = new ReactiveProperty<TaggingKeyWindowVM>();

        /// <summary>
        /// Storyboard list of the storyboard search.
        /// </summary>
        public StroyBoardSearchVm stroyboardsearch { get; private set; }
        #endregion

        #region tabs, menus and buttons
        /// <summary>
        /// Tab mode of the main view (kept in LrdGlobalData).
        /// </summary>
        public LrdViewTabMode ViewTabMode
        {
            get
            {
                object mode = GD[LrdGlobalConst.CurrentTabMode];
                return mode == null ? LrdViewTabMode.asset : (LrdViewTabMode)mode;
            }
        }

        public bool IsJobMonitorTab => IsJobMonitorTabMode(ViewTabMode);

        internal static bool IsJobMonitorTabMode(LrdViewTabMode mode)
        {
            return mode == LrdViewTabMode.jobmonitor;
        }

        /// <summary>
        /// Tells the bindings that the tab mode in LrdGlobalData changed.
        /// </summary>
        internal void NotifyViewTabModeChanged()
        {
            OnPropertyChanged("ViewTabMode");
            OnPropertyChanged("IsJobMonitorTab");
        }

        /// <summary>
        /// Tabs of the folder pane, by index; the name is saved with the last open folder.
        /// </summary>
        public string[] TabInfo { get; private set; } = new string[] { "favorite", "folder" };
        public ReactiveProperty<int> TabSelectItemFromCode { get; private set; } = new ReactiveProperty<int>(0);

        public ReactiveProperty<string> currentImportTabMode { get; private set; } = new ReactiveProperty<string>(string.Empty);
        public ReactiveProperty<bool> RegisterFilesButtonIsEnabled { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> RestoreOfflineAssetEnabled { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> ChangeViewModeEnabled { get; private set; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> SortMenuEnalbed { get; private set; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> ProjectSortMenuEnable { get; private set; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> ShowTimeCodeThumbnail { get; private set; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// The FramelightX licence of the core.
        /// </summary>
        public ReactiveProperty<bool> FramelightXLicense { get; private set; }
        #endregion

        #region web pages and selection
        /// <summary>
        /// Web application root on the API Gateway, e.g. "http://localhost:1229" and "/edius/v1/".
        /// </summary>
        public string BaseHost { get; private set; }
        public string BaseUrl { get; private set; } = "/edius/v1/";

        /// <summary>
        /// Query the web pages get: environment, user, workspace, language, whether Asset Store sync
        /// is off, and this process (the message subjects carry it).
        /// </summary>
        public string queryParamsBase { get; private set; }

        /// <summary>
        /// Address of the property page.
        /// </summary>
        public ReactiveProperty<string> NaviUri { get; private set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Messages to and from the web pages.
        /// </summary>
        public LrdMessgeService msgService { get; private set; }

        /// <summary>
        /// Selection in the web view.
        /// </summary>
        public WebViewItems WebViewState { get; private set; } = new WebViewItems();

        /// <summary>
        /// Node selected in the web page's tree.
        /// </summary>
        public SelectedNodeType selectedNode;

        /// <summary>
        /// Selected asset ids sent to the web page ("a,b,"), null when none.
        /// </summary>
        public string sendAssetIds;

        /// <summary>
        /// Asset Store id of the bin that registered files go to (the page's RegisterToFolder);
        /// empty for none.
        /// </summary>
        public string TargetBinFolder { get; set; } = string.Empty;

        /// <summary>
        /// Reads the gateway's port again (it may have been moved).
        /// </summary>
        internal void updateBaseHost()
        {
            BaseHost = $"http://localhost:{EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway)}";
        }

        /// <summary>
        /// Asset Store id of the target bin; null when there is none.
        /// </summary>
        internal string findBinID() => string.IsNullOrEmpty(TargetBinFolder) ? null : TargetBinFolder;
        #endregion

        /// <summary>
        /// layout: the loaded layout setting (sort orders, zoom, window place); null uses the
        /// defaults.
        /// </summary>
        public MainWindow_VM(LayoutSetting layout)
        {
            if (layout == null) layout = new LayoutSetting();

            up = new ThumbanilViewUpdateClass(this);

            Order = GetNumberFromID(layout.Order_number_folder);
            Asset_Order = GetNumberFromID(layout.Order_number);
            SliderValue = layout.ZoomSlider;
            MainWindowLeft = layout.Window_Position_x;
            MainWindowTop = layout.Window_Position_y;
            MainWindowWidth = layout.Window_Size_Width;
            MainWindowHeight = layout.Window_Size_Height;

            FramelightXLicense = new ReactiveProperty<bool>(DaysCore.IsFramelightXLicense());

            stroyboardsearch = new StroyBoardSearchVm { tf = MainWindow.storyboardTaskFactory };

            updateBaseHost();
            string lang;
            var uiCulture = CultureInfo.CurrentUICulture.IsNeutralCulture ? CultureInfo.CurrentUICulture : CultureInfo.CurrentUICulture.Parent;
            if (uiCulture.Name == "zh-Hant") lang = "zht";
            else if (uiCulture.Name == "zh-Hans") lang = "zhs";
            else lang = uiCulture.Name;
            queryParamsBase = string.Format(CultureInfo.InvariantCulture, "env=Lansadex&userid={0}&workspace=LansadexX&lang={1}&disableSync={2}&process={3}",
                                            EHServiceUtil.GetUserSid(), lang, EHServiceUtil.IsEnableAssetStoreSync() ? 0 : 1, Environment.ProcessId);

            msgService = new LrdMessgeService();
            msgService.SelectedItems_RegisterFolder.Subscribe(p => TargetBinFolder = p?.projectId);
            msgService.Start();
        }
    }
}
