/*
 * Keys for values shared across the application. Every member has an explicit number, in separate
 * blocks starting at 0x1000, 0x2000 and 0x3000, plus a lone member at 0x5002. Because the numbers
 * are explicit, reordering members changes nothing. A new key needs a number not already taken, or
 * two keys would share one slot.
 */
namespace Days.LrdConstant
{
    public enum LrdGlobalConst
    {
        //  Library が利用しているグローバル定数
        CurrentSideBarItem = 0x1000,  //  LrdCurrentSideBar
        ShutDown = 0x1001,
        CurrentView = 0x1002,         //  0: グリッド&サムネイル 1: グリッド&リスト
        ThumbmailManager = 0x1003,
        ImportDrive = 0x1004,
        ImportingDrive = 0x1005,
		StartAssetID = 0x1007,
        
        /// <summary>
        /// 0x1006 and 0x1008 have no member, so StartAssetID is 0x1007 and ImageContains is 0x1009.
        /// </summary>
        ImageContains = 0x1009,
        ZoomSliderValue = 0x100A,
        mediaTaskFactory = 0x100B,
        DeviceExpander = 0x100C,
        PreviewStilProcessingCancel = 0x100D,
        PreviewStilProcessing = 0x100E,
        PreviewStilProcessingEvent = 0x100F,
        mediaTaskScheduler = 0x1010,
        DeviceItems = 0x1011,
        NowSelectedItemAlbumPane = 0x1012,
        /// <summary>
        /// 0x1013 is skipped between NowSelectedItemAlbumPane and LayOutAdditionalHeight.
        /// </summary>
        LayOutAdditionalHeight = 0x1014,
        LayOutThumbWidth = 0x1015,
        ImprtLogSelectedItem = 0x1016,
        DeviceManager = 0x1017,
        SelectedNode = 0x1018,
        /// <summary>
        /// RegisterQueue through BulkVerifyDelQueue run unbroken from 0x1019 to 0x1020, while
        /// ManageQueue sits apart at 0x1028.
        /// </summary>
        RegisterQueue = 0x1019,
        CopyQueue = 0x101A,
        UploadQueue = 0x101B,
        ScrollToStartAssetID = 0x101C,
        SetupRegisterFiles = 0x101D,
        RefreshQueue = 0x101E,
        PlayOpenQueue = 0x101F,
        BulkVerifyDelQueue = 0x1020,
        /// <summary>
        /// Resumes at 0x1022, because 0x1021 has no member.
        /// </summary>
        MediaApplicationSettings = 0x1022,
        MediaController = 0x1023,
        TestOption = 0x1024,
        ExportList = 0x1025,
        ColorChangeDelegate = 0x1026,
        CurrentPosTrim = 0x1027,
        ManageQueue = 0x1028,
        SelectedNodeString = 0x1029,
        /// <summary>
        /// Holds the main window's view model (MainWindow_VM); the tag settings page reads it by
        /// its number, 4138.
        /// </summary>
        MainViewMode = 0x102A,
        Fullscreen2Sidebar = 0x102B,
        Fullscreen2SidebarItem = 0x102C,
        CurrentTabMode = 0x102D,
        UploadList = 0x102E,
        AlwaysFavoriteFolder = 0x102F,
        /// <summary>
        /// From 0x1030 the names switch to prefixed upper-case styles, but the numbers continue
        /// without a gap up to LayoutMode_Full at 0x103B.
        /// </summary>
        CBD_PREVIEW_NOT_DISPLAY_VERTICAL_LIMIT_HEIGHT = 0x1030,
        CBD_RefreFolder_FlagID = 0x1031,
        CBD_SLIDE_SHOW_FIRST_AREA_SIZE = 0x1032,
        CF_I_STRING_NOTIFYICON = 0x1033,
        GD_LRD_STORYBOARD_ID = 0x1034,
        GD_XREMAP_SENDER = 0x1035,
        TRASH_BOX_MODE_FLAG = 0x1036,
        kGD_SystemBindList = 0x1037,
        kGD_BrowserJumpBinId = 0x1038,
        Logic_SubFlowType_ViewPage_Normal = 0x1039,
        LrdCurrentViewLayoutMode = 0x103A,
        LayoutMode_Full = 0x103B,

        //	HDog が利用しているグローバル定数
        GenericPage = 0x2000,
        WatchFolderPage = 0x2001,
        SnsAlbumPage = 0x2002,
        MenuSetting = 0x2003,
        LayoutSetting = 0x2004,
        ImportPage = 0x2005,
        ViewPage = 0x2006,
        PlayerSetting = 0x2007,
        PerformancePage = 0x2008,
        StoryboardSetting = 0x2009,
		/// <summary>
		/// storyboardTaskFactory takes 0x200B; 0x200A, 0x200D and 0x200E have no member.
		/// </summary>
		storyboardTaskFactory = 0x200B,
        VersionInfo = 0x200C,
        XREList = 0x200F,
        S3Folder = 0x2010,
        FirstCreateConfigStore = 0x2011,
        //	EDIUSが利用しているグローバル変数
        PipServerEDIUS = 0x3000,
        /// <summary>
        /// 0x5002 (20482) lies outside every other block.
        /// </summary>
        notify = 0x5002
    }
}
