/*
 * Defines the user settings that get saved: player options, window and view layout, hardware
 * decode choices, and a version stamp with its table of known format numbers. Each settings class
 * is a data contract, and only members marked as data members take part in serialization. Each
 * parameterless constructor fills in the defaults a new instance carries, so a caller has usable
 * values before any stored copy is applied. VersionInfo records the format number a stored copy
 * was written with, and SerializeVersions supplies those numbers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Windows;


namespace Days.LrdGlobalDataName
{
    [DataContract]
    public class PlayerSetting
    {
        [DataMember]
        public float Volume;
        [DataMember]
        public bool IsPin;
        [DataMember]
        public bool IsPinFullScreen;
        [DataMember]
        public LrdOutputColorSpace ColorSpace;

        /// <summary>
        /// A new player starts at volume 1.0, pinned in a window but not in full screen, with
        /// BT.709 output color space.
        /// </summary>
        public PlayerSetting()
        {
            Volume = (float)1.0;
            IsPin = true;
            IsPinFullScreen = false;
            ColorSpace = LrdOutputColorSpace.LrdOutputColorSpace_BT709;
        }
    }
    // レイアウトの情報
    [DataContract]
    public class LayoutSetting
    {
        // サイドバー幅
        [DataMember]
        public double Sidebar_Width;
        // プロパティ幅
        [DataMember]
        public double Properties_Width;
        // プレビュー幅
        [DataMember]
        public double Preview_Width;
        // サムネイルビュー幅
        [DataMember]
        public double ThumbView_Width;
        // ウィンドウの位置(x)
        [DataMember]
        public double Window_Position_x;
        // ウィンドウの位置(y)
        [DataMember]
        public double Window_Position_y;
        // ウィンドウサイズ(w)
        [DataMember]
        public double Window_Size_Width;
        // ウィンドウサイズ(h)
        [DataMember]
        public double Window_Size_Height;
        // ウィンドウ位置状態
        [DataMember]
        public WindowState winState;
        // ズームスライダーバーの値
        [DataMember]
        public double ZoomSlider;
        // Calendarのズームスライダー
        [DataMember]
        public double CalendarSlider;
        // 現在表示中のビューモード Photo or Video
        [DataMember]
        public String CurrentView;
        // 現在選択中のサイドバー
        [DataMember]
        public String CurrentSelectedSideItem;
        // 現在開いているアルバムID
        [DataMember]
        public ulong CurrentSelectedAlbum;
        // 現在開いているフォルダ
        [DataMember]
        public string CurrentSelectedFolder;
        // プロパティの表示状態
        [DataMember]
        public String Properties_Opened;
        // サイドバーの表示状態
        [DataMember]
        public String Sideber_Opened;
        // プレビューの表示状態
        [DataMember]
        public String Preview_Opened;
        // フォルダーエクスプローラー表示中	0	日時フォルダー表示中	1	クイック再生表示中	2
        [DataMember]
        public int Photo_Video_flag;

        // Ascending or Descendingのみかわのはずしこのnumberをいじっている
        [DataMember]
        public int Order_number;
        /// <summary>
        /// A second sort value kept apart from Order_number; both start at the same number.
        /// </summary>
        [DataMember]
        public int Order_number_folder;

        // Uploader画面の位置x
        [DataMember]
        public double Uploader_Position_x;
        // Uploader画面の位置y
        [DataMember]
        public double uploader_Position_y;

        // 詳細Column
        [DataMember]
        public List<Tuple<LrdDetailColumnID, double>> DetailColumn;
        /// <summary>
        /// Same (column ID, width) shape as DetailColumn but a separate list; both start empty.
        /// </summary>
        [DataMember]
        public List<Tuple<LrdDetailColumnID, double>> DetailColumnDevice;

        // お気に入りフォルダ
        [DataMember]
        public List<Tuple<string, string>> FavoriteFolderItems;

        // LastOpenFolder
        [DataMember]
        public string LastOpenFolderId;
        /// <summary>
        /// A two-element array; its default is built in the constructor from the Videos folder.
        /// </summary>
        [DataMember]
        public string[] LastOpenFolder;

        // フルスクリーンの表示位置
        [DataMember]
        public int FullScreenPositionX;
        /// <summary>
        /// Both full-screen coordinates start at 10.
        /// </summary>
        [DataMember]
        public int FullScreenPositionY;
        // タブレットモード
        [DataMember]
        public bool? TabletMode;

        /// <summary>
        /// Offline_Width and Offline_Height both start at 0.
        /// </summary>
        [DataMember]
        public double Offline_Width;

        [DataMember]
        public double Offline_Height;

        // 1.3 add profesional option
        [DataMember]
        public int RotationPreview;

        // 生データが知りたいので、ここで定義しているものはあくまでInformationCheckの有無。
        [DataMember]
        public bool InformationCheck;
        /// <summary>
        /// Paired with InformationCheck; starts as an empty string.
        /// </summary>
        [DataMember]
        public string InformationHash;

        // エクスポート画質はここ
        [DataMember]
        public LrdExporterQuality ExportQuality;
        // エクスポートしたファイルをすぐに登録するか
        [DataMember]
        public bool RegisterAfterExport;
        // H264ハードウエアエンコード
        [DataMember]
        public bool H264HardwareEncode;
        // 立ち上げた時にタブレット関係なくfullscreenにするか
        [DataMember]
        public bool OpenFullscreen;
        // 名前はHTMLだけど、mediahookを含めて、ライブラリの公開情報機能
        [DataMember]
        public bool HtmlUpdate;
        // Duplicate-clip search: target (0 match search, 1 library), type bits, range bits
        [DataMember]
        public int[] DuplicateClips;
        // Tagging keys: the tag names each Ctrl+digit key adds (TaggingKeyWindowVM.GetTaggingKeyClassInfomation)
        [DataMember]
        public Dictionary<int, List<string>> TaggingKeys;

        /// <summary>
        /// The defaults describe a 1000 by 600 window in normal state at the origin, with the
        /// sidebar 172 wide, the properties pane 250 wide, the preview and thumbnail widths 0, and
        /// every panel open.
        /// </summary>
        public LayoutSetting()
        {
            Sidebar_Width = 172;
            Properties_Width = 250;
            Preview_Width = 0;
            ThumbView_Width = 0;
            Window_Position_x = 0;
            Window_Position_y = 0;
            Window_Size_Width = 1000;
            Window_Size_Height = 600;
            winState = WindowState.Normal;
            ZoomSlider = 1.0;
            CalendarSlider = 0.0;//カレンダービューはゼロ！
            CurrentSelectedSideItem = LrdCurrentSideBar.All.ToString();
            CurrentView = LrdViewMode.modeThumbnail.ToString();
            CurrentSelectedAlbum = 0;
            CurrentSelectedFolder = String.Empty;
            // These open/closed flags are stored as text, not bool, so code that reads them must
            // compare strings; each starts as "true".
            Properties_Opened = "true";
            Sideber_Opened = "true";
            Preview_Opened = "true";
            Photo_Video_flag = 0;
            Order_number = 0x10000001;
            Order_number_folder = 0x10000001;
            Uploader_Position_x = 0;
            uploader_Position_y = 0;
            DetailColumn = new List<Tuple<LrdDetailColumnID, double>>();
            DetailColumnDevice = new List<Tuple<LrdDetailColumnID, double>>();
            FavoriteFolderItems = new List<Tuple<string, string>>();
            LastOpenFolderId = "";
            LastOpenFolder = new string[] { "True::file:///" + LrdFileOperation.GetMyVideosPath().Replace("\\", "/"), "favorite" };
            FullScreenPositionX = 10;
            FullScreenPositionY = 10;
            // TabletMode is nullable yet starts false, so null appears only if it is set or loaded
            // that way.
            TabletMode = false;
            Offline_Width = 0;
            Offline_Height = 0;
            RotationPreview = 0;
            ExportQuality = LrdExporterQuality.LrdExporterQualityHigh;
            RegisterAfterExport = true;
            H264HardwareEncode = false;
            InformationCheck = false;
            InformationHash = string.Empty;
            OpenFullscreen = false;
            HtmlUpdate = true;
            // The duplicate-clips dialog's own defaults: match search, by file name, all clips.
            DuplicateClips = new int[] { 0, 1, 0 };
            // Starts empty, so no key adds tags until entries are put in.
            TaggingKeys = new Dictionary<int, List<string>>();
        }
    }

    /// <summary>
    /// Hardware decode options; a new instance turns both hardware flags on and selects
    /// RedGPUMode_CUDA.
    /// </summary>
    [DataContract]
    public class PerformanceDlg
    {
        [DataMember]
        public bool UseHardware;
        [DataMember]
        public bool UseVideoRawHardwareDecode;
        [DataMember]
        public RedGPUMode UseREDGPUModeDecode;
        public PerformanceDlg()
        {
            UseHardware = true;
            UseVideoRawHardwareDecode = true;
            UseREDGPUModeDecode = RedGPUMode.RedGPUMode_CUDA;
        }
    }

    /// <summary>
    /// The format numbers are static ints, not constants, so they can be reassigned at run time.
    /// They rise with each format, with the last two at 1030 and 1100.
    /// </summary>
    public class SerializeVersions
    {
        public static int VER_UNKNOWN = 0;
        public static int VER_DAYS_100 = 100;
        public static int VER_DAYS_111 = 111;
        public static int VER_DAYS_120 = 120;
        public static int VER_DAYS_130 = 130;
        public static int VER_DAYS_140 = 140;
        public static int VER_DAYS_151 = 151;
        public static int VER_DAYS_X3 = 1030;
        /// <summary>
        /// Static initializers run in textual order, so VER_CURRENT, declared below, reads 1100
        /// from this field. Moving VER_CURRENT above this line would leave it at 0.
        /// </summary>
        public static int VER_DAYS_X1_0 = 1100;
        // current version
        public static int VER_CURRENT = VER_DAYS_X1_0;
    }
    /// <summary>
    /// Holds the format number of stored data; a new instance reports VER_UNKNOWN (0) until a
    /// caller sets it.
    /// </summary>
    [DataContract]
    public class VersionInfo
    {
        [DataMember]
        public int version;

        public VersionInfo() { version = SerializeVersions.VER_UNKNOWN; }
    }

}
