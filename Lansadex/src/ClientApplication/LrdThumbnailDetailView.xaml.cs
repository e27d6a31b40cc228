/*
 * Drives a WPF ListView that shows media items as rows whose columns depend on the selected
 * sidebar context, and passes its mouse, touch and drag input to delegates set by the owning code.
 * The constructor binds the list to ImageLists and builds the column definitions in DVVM.
 * DataContext changes call UpdateColumHeader, which saves the outgoing context's columns into the
 * LayoutSetting held in GD and then rebuilds cId from saved or default IDs for DVVM. Loaded adds
 * the culture-change handler and Unloaded removes it; outside Search, Unloaded also writes the
 * column widths back through DetailSeri. Other handlers add hover zoom adorners and release
 * thumbnails of rows scrolled out of view; when the current sidebar item is
 * LrdCurrentSideBar.Trash, they also pair duplicate rows in the selection and reorder items by
 * drag.
 */
#pragma warning disable CA1416

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using static System.FormattableString;

namespace Days.ClientApplication
{
    public partial class LrdThumbnailDetailView : ISelectedAssetList<ListViewItem, ListView>
    {
        /// <summary>
        /// Raised by Detail_Click with the clicked column ID, update true, bAscending false and
        /// bPreserveCurrent false; the handler set by the owner does the sorting.
        /// </summary>
        internal delegate void OrderChangeHandler(LrdDetailColumnID id, bool update, bool bAscending, bool bPreserveCurrent);

        internal delegate void DetailQueryContinueDragHandler(object sender, QueryContinueDragEventArgs e);

        #region Variable

        internal delegate void PreviewMouseLeftDownHandler(object sender, InputEventArgs e);

        internal delegate void PreviewMouseLeftUpHandler(ImageFile ifile);

        /// <summary>
        /// Handlers below forward item input through these delegates after their own checks. Each
        /// call site tests for null, so an unassigned delegate means the input goes no further.
        /// </summary>
        internal PreviewMouseLeftDownHandler PreviewMouseLeftDown;
        internal PreviewMouseLeftDownHandler PreviewMouseMoveD;
        internal PreviewMouseLeftUpHandler PreviewMouseLeftUp;
        internal DetailQueryContinueDragHandler DetailQueryContinueDrag;
        internal OrderChangeHandler OrderChange;

        /// <summary>
        ///     CurrentClickColumnIDはMainWindowクラスでトリガー処理されている。
        /// </summary>
        public static ReactiveProperty<LrdDetailColumnID> CurrentClickColumnID { get; private set; } =
            new ReactiveProperty<LrdDetailColumnID>();

        /// <summary>
        /// Shared LrdGlobalData instance; this view reads CurrentSideBarItem and LayoutSetting from
        /// it and writes StartAssetID to it.
        /// </summary>
        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Rows shown by DetailView, created over the global DB when the field is initialised. The
        /// constructor makes it both DataContext and ItemsSource, and this class locks addlock when
        /// it searches it.
        /// </summary>
        internal PhotoList ImageLists = new PhotoList(LrdGlobalData.GetInstance().DB);

        /// <summary>
        /// Column IDs with widths for the current sidebar context. UpdateColumHeader clears and
        /// refills it on each context change and hands it to DVVM.ColumnHeaderSetting; entries
        /// taken from the default ID lists carry a width of 0.
        /// </summary>
        private List<Tuple<LrdDetailColumnID, double>> cId = new List<Tuple<LrdDetailColumnID, double>>();

        /// <summary>
        /// Subscriptions made by the constructor and DictInitialize, disposed together by the
        /// finalizer.
        /// </summary>
        private List<IDisposable> disposeObj = new List<IDisposable>();

        public LrdDetailViewThumbanil_VM DVVM { get; set; } = null;
        /// <summary>
        /// The context the columns were last built for. It starts as unKnown, so the first
        /// UpdateColumHeader call with any other value rebuilds the columns.
        /// </summary>
        private LrdDetail_CurrentSideBar PreHeader = LrdDetail_CurrentSideBar.unKnown;
        /// <summary>
        /// Cleared by Select2Row just before it changes the selection, so the SelectionChanged that
        /// this change raises is skipped once; the handler then sets the flag back to true.
        /// </summary>
        private bool bRoop = true;
        /// <summary>
        /// Set on touch-down and cleared by mouse down, move, right-down and left-up, so
        /// OpenOperationPopup3 can tell the popup process whether the current press began as a
        /// touch.
        /// </summary>
        private bool bTouchDownEvent = false;
        /// <summary>
        /// Grow animations and their adorners per hovered element, keyed by the element's
        /// GetHashCode. Enter replaces an entry and leave takes it out to start the shrink.
        /// </summary>
        private Dictionary<int, Tuple<Storyboard, PicAdorner>> currentStoryboard = new();

        /// <summary>
        /// Default margin is 15 left, 0 top, 20 right and 0 bottom; Thickness takes its values in
        /// that order.
        /// </summary>
        public static readonly DependencyProperty EditThumbnailMarginProperty = DependencyProperty.Register(
            nameof(EditThumbnailMargin),
            typeof(Thickness),
            typeof(LrdThumbnailDetailView),
            new UIPropertyMetadata(new Thickness(15, 0, 20, 0)));

        /// <summary>
        /// Adorner layer above this control, looked up on the first hover and reused afterwards.
        /// </summary>
        private AdornerLayer? layer = null;
        /// <summary>
        /// Shrink animations that may still be running. ShrinkAnimation_Completed takes the
        /// finished ones out and removes their adorners from the layer.
        /// </summary>
        private List<Tuple<Storyboard, PicAdorner>> shrinkStoryboard = new();
        /// <summary>
        /// Static, so the tf3 of every instance queues onto this one scheduler.
        /// </summary>
        private static RemoveReentryTaskScheduler bts3 = new RemoveReentryTaskScheduler();
        private TaskFactory tf3 = new TaskFactory(bts3);

        /// <summary>
        /// Passed to DetailViewOpe.MoveSortClips and read by GetSettingMode, where null counts as
        /// false.
        /// </summary>
        private bool? IsSetteingDisplay = null;

        public bool bMoveItem = false;

        /// <summary>
        /// Last row entered during a drag reorder that was not itself one of the dragged items.
        /// </summary>
        private ImageFile? EnterImage = null;

        public static readonly DependencyProperty CAlignmentProperty = DependencyProperty.Register(
            nameof(CAlignment),
            typeof(HorizontalAlignment),
            typeof(LrdThumbnailDetailView),
            new UIPropertyMetadata(HorizontalAlignment.Left));

        #endregion

        #region Initialize

        /// <summary>
        /// The view model comes from the control's resources and must be found before
        /// DictInitialize, which writes into it.
        /// </summary>
        public LrdThumbnailDetailView()
        {
            InitializeComponent();
            DVVM = TryFindResource("DVVM") as LrdDetailViewThumbanil_VM;

            // A view model whose dict is already set keeps it, so the column table is built only
            // when it has none.
            if (DVVM!.dict == null)
            {
                DictInitialize();
            }

            DetailView.DataContext = ImageLists;
            DetailView.ItemsSource = ImageLists;
            // Lets ImageLists change on other threads: WPF takes addlock whenever it reads the
            // collection, and code that changes the collection elsewhere has to hold the same
            // lock. ScrollIntoView, SelectAsset and the scroll handler in this class also lock it
            // before they search it.
            BindingOperations.EnableCollectionSynchronization(ImageLists, ImageLists.addlock);

            // The column width and order changes LrdGridViewCoulumnAttach raises on the list (their
            // handler types are its own delegates, so they are added here rather than in XAML).
            DetailView.AddHandler(LrdGridViewCoulumnAttach.ChangeWidthEvent, new LrdGridViewCoulumnAttach.LrdColumnWidthChangedHandler(ColumnChangeEvent));
            DetailView.AddHandler(LrdGridViewCoulumnAttach.ChangeOrderEvent, new LrdGridViewCoulumnAttach.LrdColumnOrderChangedHandler(Column_ChangeOrder));

            // UI選択で更新されるProperty、CurrentClickColumnIDの変更購読処理。
            CurrentClickColumnID.Subscribe(p => DVVM?.nullSub(q => q.OpenedColumnID = p))
                .AddTo(disposeObj);
        }

        #endregion

        /// <summary>
        /// Stores the main window's common anchor item, when there is one, as the StartAssetID
        /// entry in global data. The SelectionChanged handler below keeps that anchor at the
        /// selected item's ID.
        /// </summary>
        private void setStartAssetID()
        {
            var mw = Application.Current.MainWindow as MainWindow;
            if (mw is not null)
            {
                var item = mw.GetCommonAnchorItem();
                // An empty anchor leaves any earlier StartAssetID entry in place.
                if (!item.IsEmpty())
                    GD[LrdGlobalConst.StartAssetID] = new StartAssetIDInfo(item.id, true, true);
            }
        }

        #region Destractor

        /// <summary>
        /// Disposes each collected subscription when the object is finalized; null entries are
        /// skipped.
        /// </summary>
        ~LrdThumbnailDetailView()
        {
            foreach (var obj in disposeObj)
            {
                obj?.Dispose();
            }
        }

        #endregion

        #region Column RightClick Event

        /// <summary>
        /// 列の幅が変わったときに、その列の幅を設定する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColumnChangeEvent(object sender, LrdGridViewCoulumnAttach.LrdColumnWidthChangedArgs e)
        {
            // Copies the width carried by the column-width event into actualWidth of the entry
            // with the same column ID in DetailViewColumnList.
            DVVM.DetailViewColumnList
                .FirstOrDefault(p => p.Key == e.columnID)
                .Value.actualWidth = e.width;
        }

        public Thickness EditThumbnailMargin
        {
            get => (Thickness)GetValue(EditThumbnailMarginProperty);
            set => SetValue(EditThumbnailMarginProperty, value);
        }

        /// <summary>
        /// Starts a sort on a header click and then marks the header with an icon built from
        /// GetOrderSetting's result. A click whose source is not a GridViewColumnHeader carrying a
        /// column ID ends at once.
        /// </summary>
        private void Detail_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null)
                return;
            // A Tag that is not a column ID (or no Tag) is ignored.
            if (header.Tag is not LrdDetailColumnID id)
                return;
            try
            {
                // Thumbnail, tags and already-imported headers do not sort.
                if ((LrdDetailColumnID)header.Tag == LrdDetailColumnID.ThumbNail ||
                    (LrdDetailColumnID)header.Tag == LrdDetailColumnID.Tags ||
                    (LrdDetailColumnID)header.Tag == LrdDetailColumnID.HiddenClip) return;
            }
            catch (InvalidCastException)
            {
            }


            // Clearing the icon of every column first means only the clicked column is marked once
            // the new icon is added.
            DVVM.ColumnSortIconClear();

            // GetOrderSetting is read after OrderChange returns, so the icon is built from
            // whatever order setting the sort handler left. A header whose Content is not an
            // LrdHeaderString gets no icon.
            OrderChange?.Invoke(id, true, false, false);
            if (DVVM.GetOrderSetting != null)
            {
                var j = DVVM.GetOrderSetting();
                if (header.Content is LrdHeaderString lt)
                {
                    DVVM.ColumSortIconAdd(j, lt);
                }
            }
        }

        /// <summary>
        /// 横長クリックメニューのクローズ処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            DVVM.CustomizeClosedMenu();
        }

        /// <summary>
        /// サムネイルに対して最初に発行されるイベント
        /// </summary>
        private void DContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu contentMenu = sender as ContextMenu;

            if (contentMenu == null) return;


            // 'as LrdDetailColumnID?' yields null when the menu was not opened on a header or the
            // header's Tag holds something else, and OpenedColumnID is then left alone.
            var columnID = (contentMenu.PlacementTarget as GridViewColumnHeader)?.Tag as LrdDetailColumnID?;

            // Writes only on a change, so opening the menu twice on the same column does not set
            // the property again.
            if (columnID.HasValue && DVVM?.OpenedColumnID != columnID.Value)
                DVVM.OpenedColumnID = columnID.Value;

            DVVM.CustomizeOpenMenu();
        }

        /// <summary>
        /// 横長クリックメニュー クリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void DContextMenu_Opening(object sender, ContextMenuEventArgs e)
        {
            // Static, so it can be wired without an instance; it reaches each live view through
            // CurrentClickColumnID, whose subscription in the constructor copies the value into
            // that view's DVVM.OpenedColumnID. A non-null Tag is cast directly, so headers wired
            // here must carry an LrdDetailColumnID Tag.
            GridViewColumnHeader header = sender as GridViewColumnHeader;
            if (header != null && header.Tag != null)
            {
                CurrentClickColumnID.Value = (LrdDetailColumnID)header.Tag;
            }
        }

        #endregion

        #region Columns InitializeComponent

        /// <summary>
        /// Builds the column table. Each entry gives the header text from resources, a default
        /// width, either a cell template from the control's resources or a binding on the row item,
        /// and the header context menu. The table goes into DVVM.dict, and its IDs with header
        /// names go into DVVM.AllList sorted by name.
        /// </summary>
        private void DictInitialize()
        {
            var detailContextMenu = Resources["DetailColumnContextMenu"] as ContextMenu;

            // Text columns bind with IsAsync, so WPF reads the property off the UI thread and
            // shows the empty FallbackValue until the value arrives; TargetNullValue shows an
            // empty string when the property is null.
            var dict = new Dictionary<LrdDetailColumnID, DetailFunction>
            {
                // header name width bindname clickmethod template
                { LrdDetailColumnID.ThumbNail, new(Properties.Resources.RES_strThumbnail, 100, TryFindResource("CellImage") as DataTemplate, null, detailContextMenu) },
                { LrdDetailColumnID.FileName, new(Properties.Resources.RES_v03_strClipName, 310, null,
                    new Binding("FileName")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu)
                },
                { LrdDetailColumnID.MediaType, new(Properties.Resources.RES_v03_strType, 70, null, new Binding("mediaType") { Converter = new MediaTypeString() }, detailContextMenu) },
                { LrdDetailColumnID.TakenDate, new(Properties.Resources.RES_strShootDate, 120, null, new Binding("DTime"){ Converter = new DateString(), IsAsync = true, FallbackValue = string.Empty, TargetNullValue = string.Empty }, detailContextMenu) },
                { LrdDetailColumnID.Duration, new(Properties.Resources.RES_strDuration, 110, null, new Binding("Duration"){IsAsync = true, FallbackValue = string.Empty, TargetNullValue = string.Empty}, detailContextMenu) },
                { LrdDetailColumnID.Comment, new(Properties.Resources.RES_strComment, 110, null, new Binding("Comment")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Creator, new(Properties.Resources.RES_v02_strArtist, 110, null, new Binding("Creator")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Maker, new(Properties.Resources.RES_strMaker, 110,  TryFindResource("CellMakerStringCheckNull") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.Model, new(Properties.Resources.RES_strModel, 110,  TryFindResource("CellModelStringCheckNull") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.FilePath, new(Properties.Resources.RES_strFilePath, 310, null,
                    new Binding("FilePath")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.FileSize, new(Properties.Resources.RES_strSize, 110, null,
                    new Binding("FileSizeDetail")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.SizeString(),
                        FallbackValue = string.Empty, IsAsync = true,
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.RegsisterDate, new(Properties.Resources.RES_v03_strResigterDate, 120, null,
                    new Binding("RegisteredDate")
                    {
                        Converter = new DateString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.FrameSize, new(Properties.Resources.RES_v03_strFrameSize, 110, null, new Binding("FrameSize")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Tags, new(Properties.Resources.RES_strTags, 110, null, new Binding("UserTags")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Extension, new(Properties.Resources.RES_v03_strExt, 70, null, new Binding("Ext")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Favorite, new(Properties.Resources.RES_v03_strRating, 140,  TryFindResource("CellFavorite") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.RemovedDate, new(Properties.Resources.RES_v03_strRemovedDate, 120, null,
                    new Binding("RemoveDate")
                    {
                        Converter = new DateString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.gps, new(Properties.Resources.RES_strGPSInfo, 35,  TryFindResource("CellCheck") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.FrameRate, new(Properties.Resources.RES_v03_strFrameRate, 100, null,
                    new Binding("FrameRate")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.CheckBox, new("", 35,  TryFindResource("CellCheckBox") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.HiddenClip, new(Properties.Resources.RES_v03_strAlreadyImported, 60,  TryFindResource("CellCheck2") as DataTemplate, null, detailContextMenu)},
                { LrdDetailColumnID.ImportedDate, new(Properties.Resources.RES_v03_strImportedDate, 120, null,
                    new Binding("ImportedDate")
                    {
                        Converter = new DateString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.ImportedName, new(Properties.Resources.RES_v03_strImportedName,100, null, new Binding("ImportedName")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.DeletedDate, new(Properties.Resources.RES_strMenuDeleteDate2, 120, null, new Binding("DeletedDate")
                    {
                        Converter = new DateString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.SamplingRate, new(Properties.Resources.RES_v03_strSampling, 120, null, new Binding("Sampling")
                    {
                        Converter = new ZeroToEmptyString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.Channel, new(Properties.Resources.RES_v03_strChannel, 100, null, new Binding("Channel")
                    {
                        Converter = new ZeroToEmptyString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.StartTimecode, new(Properties.Resources.RES_strStartTimeCode, 100, null, new Binding("StartTimecode")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
                { LrdDetailColumnID.DupGroupID, new(Properties.Resources.RES_v07_strDuplicateID, 70, null, new Binding("DupGroupID")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu) },
            };

            // Add throws ArgumentException for a key already present, so each column ID may appear
            // only once across the initializer and these calls.
            dict.Add(LrdDetailColumnID.Offline,
                new(Properties.Resources.RES_v04_strHiddenItem,
                    70,
                    TryFindResource("CellCheck3") as DataTemplate,
                    null,
                    detailContextMenu));


            dict.Add(LrdDetailColumnID.EditThumbnail,
                    new(Properties.Resources.RES_strThumbnail,
                    600,
                    TryFindResource("sliderKey") as DataTemplate,
                    null,
                    detailContextMenu));

            // The settings column has no header text, a width of 0 and no context menu.
            dict.Add(LrdDetailColumnID.EditSettings,
                new(string.Empty,
                    0,
                    TryFindResource("editClipSettings") as DataTemplate,
                    null,
                    null));

            dict.Add(LrdDetailColumnID.EditClipDuration,
                new(Properties.Resources.RES_v09_strClipDuration,
                    110,
                    TryFindResource("editClipDuration") as DataTemplate,
                    null,
                    detailContextMenu));

            dict.Add(LrdDetailColumnID.Fnumber,
                new(Properties.Resources.RES_v120_strFnumber,
                    70,
                    null,
                    new Binding("Fnumber")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.FloatToString(1, string.Empty),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.ISOSpeed,
                new(Properties.Resources.RES_v120_strISOSpeed,
                    70,
                    null,
                    new Binding("ISOSpped")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.FloatToString(0, string.Empty),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.LensModel,
                new(Properties.Resources.RES_v120_strLensModel,
                    100,
                    null,
                    new Binding("LensModel")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.FocalLength,
                new(Properties.Resources.RES_v120_strFocalLength,
                    100,
                    null,
                    new Binding("FocalLength")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.FloatToString(2, "mm"),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.ShutterSpeed,
                new(Properties.Resources.RES_v120_strShutterSpeed,
                    100,
                    null,
                    new Binding("ShutterSpeed")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.FloatToString(-1, string.Empty),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.ExposureBias,
                new(Properties.Resources.RES_v120_strExposureBias,
                    100,
                    null,
                    new Binding("ExposureBias")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.FloatToString(2, "EV"),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.WhiteBalance,
                new(Properties.Resources.RES_v120_strWhiteBalance,
                    100,
                    null,
                    new Binding("WhiteBalance")
                    {
                        Converter = new LrdDetailViewThumbanil_VM.WhiteToString(),
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            dict.Add(LrdDetailColumnID.ColorSpace,
                new(Properties.Resources.RES_v07_strColorSapceRaw,
                    200,
                    null,
                    new Binding("ColorSpace")
                    {
                        FallbackValue = string.Empty,
                        TargetNullValue = string.Empty,
                        IsAsync = true
                    }
                    , detailContextMenu));

            // From here on DVVM.dict is the table just built; the lines below read it, not the
            // local.
            DVVM!.dict = dict;

            var mwvm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            if (mwvm is not null)
            {
                // Whenever this observable delivers true, the CheckBox column is dropped from the
                // table. Each run of DictInitialize, including the one a culture change triggers,
                // adds another subscription to disposeObj.
                mwvm.FramelightXLicense.Subscribe(flag =>
                {
                    if (flag == true)
                    {
                        DVVM.dict.Remove(LrdDetailColumnID.CheckBox);
                    }
                }).AddTo(disposeObj);
            }

            // Entries are only appended to AllList here; ChangeCultureInfo clears it before it
            // refills it.
            List<KeyValuePair<LrdDetailColumnID, string>> list = new();

            foreach (var i in DVVM.dict)
            {
                list.Add(new(i.Key, i.Value.HeaderName));
            }

            // OrderBy uses the default string comparer, so the column picker lists header names
            // alphabetically for the current culture rather than in table order.
            var sorted = list.OrderBy(p => p.Value);

            foreach (var i in sorted)
            {
                DVVM.AllList.Value.Add(new KeyValuePair<LrdDetailColumnID, string>(i.Key, i.Value));
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Whenever the bound data changes, rebuilds the headers for the context DVVM reports. In
        /// the LrdCurrentSideBar.Trash context it also sets DetailButtonIschecked to "false".
        /// </summary>
        private void ThumbNailDetail_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LrdDetail_CurrentSideBar b = DVVM.GetCurretnSidebarItemForDetail();
            UpdateColumHeader(b);

            if (CurrentSidebar == LrdCurrentSideBar.Trash)
                DVVM.DetailButtonIschecked = "false";
        }

        /// <summary>
        /// Reports the context the columns were last built for, which may differ from the context
        /// now selected.
        /// </summary>
        public LrdDetail_CurrentSideBar DetailCurrentSidebar()
        {
            return PreHeader;
        }

        /// <summary>
        /// ディテール欄のヘッダー項目を更新する。
        /// </summary>
        internal void UpdateColumHeader(LrdDetail_CurrentSideBar b)
        {
            // The whole update sits in a catch for NullReferenceException. A missing
            // LayoutSetting, for example, ends it silently; when that happens before PreHeader is
            // assigned, a later call with the same context runs the update again instead of
            // returning early.
            try
            {
                // Leaving Search unchecks the detail button whatever the new context is, even when
                // the new context is Search again.
                if (PreHeader == LrdDetail_CurrentSideBar.Search)
                {
                    DVVM.DetailButtonIschecked = "false";
                }
                // Same context as last time: the columns and the saved layouts stay as they are.
                if (b == PreHeader) return;


                ChangeViewTemplete();

                // Looks up the CheckBox column's entry; the save below for library-group contexts
                // runs only while ilistsubs is null.
                var ilistsubs = DVVM.DetailViewColumnList.FirstOrDefault(p => p.Key == LrdDetailColumnID.CheckBox).Value;
                LayoutSetting? layou = GD[LrdGlobalConst.LayoutSetting] != null ? (LayoutSetting)GD[LrdGlobalConst.LayoutSetting] : null;


                // 今までの項目を保存しておく。
                if (DVVM.DetailViewColumnList.Count > 0)
                {
                    // The columns being replaced belong to PreHeader, so they are saved before the
                    // list is cleared: library-group contexts go to DetailColumn, and System or
                    // Import go to DetailColumnDevice. Other contexts, such as Duplicate and
                    // VideoEdit, are not saved here, so leaving them leaves both saved lists
                    // untouched.
                    if (ilistsubs == null && (PreHeader == LrdDetail_CurrentSideBar.ProjectForRelink || PreHeader == LrdDetail_CurrentSideBar.Project ||
                                                PreHeader == LrdDetail_CurrentSideBar.IndevelopmentArchive ||
                                                PreHeader == LrdDetail_CurrentSideBar.Library || PreHeader == LrdDetail_CurrentSideBar.Trash))
                        layou.DetailColumn = DVVM.CurrentIDs;
                    else if (PreHeader == LrdDetail_CurrentSideBar.System || PreHeader == LrdDetail_CurrentSideBar.Import)
                        layou.DetailColumnDevice = DVVM.CurrentIDs;
                }

                // Sort icons are cleared once the control is loaded or when switching to Search;
                // SetCurrentSortColumnIcon below marks the current sort again.
                if (IsLoaded ||
                    b == LrdDetail_CurrentSideBar.Search)
                    DVVM.ColumnSortIconClear();

                // cId is rebuilt from scratch for each sidebar.
                cId?.Clear();
                DVVM.DetailViewColumnList.Clear();

                // Any context without a case here leaves cId empty, because it was cleared above.
                switch (b)
                {
                    case LrdDetail_CurrentSideBar.System: // ビデオカメラ接続
                    case LrdDetail_CurrentSideBar.Import: // the file system without a device; saved with it in DetailColumnDevice
                        // Starts from the saved device layout when there is one; otherwise cId
                        // stays empty and the check below falls back to the defaults.
                        if (layou.DetailColumnDevice != null && layou.DetailColumnDevice.Count != 0)
                            cId = new List<Tuple<LrdDetailColumnID, double>>(layou.DetailColumnDevice);
                        // The saved list is used only when it holds exactly the IDs of cIDDevice;
                        // otherwise the defaults are restored with width 0. With five default IDs,
                        // a saved list of five where one ID differs intersects to four and is
                        // replaced, and a saved list of six is replaced on count alone. A saved
                        // list that passes keeps its own order.
                        if (cId.Count == 0 || (cId.Count != 0 &&
                                                cId.Select(p => p.Item1).ToList().Intersect(DVVM.cIDDevice)
                                                   .Count() != DVVM.cIDDevice.Count ||
                                                cId.Count != DVVM.cIDDevice.Count))
                        {
                            cId?.Clear();
                            DVVM.cIDDevice.ForEach(p => cId.Add(new Tuple<LrdDetailColumnID, double>(p, 0)));
                        }

                        break;
                    // The duplicate view always shows its fixed IDs and never reads a saved
                    // layout.
                    case LrdDetail_CurrentSideBar.Duplicate:
                        DVVM.cIDDuplicate.ForEach(p => cId.Add(new Tuple<LrdDetailColumnID, double>(p, 0)));
                        break;

                    case LrdDetail_CurrentSideBar.ProjectForRelink: // メディアリンク画面
                    case LrdDetail_CurrentSideBar.Project: // プロジェクト
                    case LrdDetail_CurrentSideBar.IndevelopmentArchive: // 開発中アーカイブ
                    case LrdDetail_CurrentSideBar.Library: // library and trash, saved in DetailColumn
                    case LrdDetail_CurrentSideBar.Trash:
                        // Saved library columns are reused without CheckBox and HiddenClip, which
                        // are never taken over from the saved layout.
                        if (layou.DetailColumn != null && layou.DetailColumn.Count != 0)
                        {
                            List<Tuple<LrdDetailColumnID, double>> dlist =
                                new List<Tuple<LrdDetailColumnID, double>>(layou.DetailColumn)
                                .Where(p =>
                                    p.Item1 !=
                                    LrdDetailColumnID.CheckBox && !(p.Item1 ==
                                                                                LrdDetailColumnID.HiddenClip))
                                .ToList();

                            // A saved list that contains any of the three edit columns is
                            // discarded whole, and the check below then loads cIdDefault.
                            var check = dlist.FirstOrDefault(p =>
                                p.Item1 == LrdDetailColumnID.EditThumbnail ||
                                p.Item1 == LrdDetailColumnID.EditClipDuration
                                || p.Item1 == LrdDetailColumnID.EditSettings);

                            if (check != null)
                            {
                                // 項目選択時直近のValueを保持しているため、もし欠落している場合は消してしている。
                                // リセットするためにCleaを呼んでいる。
                                dlist.Clear();
                            }

                            cId = dlist;
                        }

                        // Also reached when nothing was saved or when the saved list was emptied
                        // above.
                        if (cId.Count == 0)
                            DVVM.cIdDefault.ForEach(p => cId.Add(new Tuple<LrdDetailColumnID, double>(p, 0)));
                        break;
                    case LrdDetail_CurrentSideBar.VideoEdit:
                        // The edit screen's columns, the defaults its column reset
                        // (MyLrdDetailView_CustomColumn) restores.
                        DVVM.cIDEdit.ForEach(p => cId.Add(new Tuple<LrdDetailColumnID, double>(p, 0)));
                        break;
                }

                // Recorded only after cId is complete, so the early return at the top skips the
                // next call for this context.
                PreHeader = b;
                // DVVM receives the rebuilt list and the context here; the sort icon and the
                // thumbnail width are updated only after this, for the new columns.
                DVVM.ColumnHeaderSetting(this.cId, b);

                DVVM.SetCurrentSortColumnIcon();

                DVVM.CalcThumbnailWidth(null);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Passes the click on to the main window's import handler; nothing happens when the main
        /// window is not a MainWindow.
        /// </summary>
        private void DetailImport_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Application.Current != null)
            {
                var mWindow = System.Windows.Application.Current?.MainWindow as MainWindow;
                if (mWindow is not null) mWindow.ImportClick(sender, e);
            }
        }

        /// <summary>
        /// 選択中のサイドバーの機能によって、表示を切り替える。
        /// </summary>
        internal void ChangeViewTemplete()
        {
            // In the LrdCurrentSideBar.Trash context the horizontal scroll bar is disabled and
            // CAlignment becomes Stretch. In every other context the scroll bar is visible,
            // CAlignment is Left and the sort icon is refreshed.
            var visiblity = ScrollBarVisibility.Visible;


            if (CurrentSidebar == LrdCurrentSideBar.Trash)
            {
                visiblity = ScrollBarVisibility.Disabled;
                CAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                DVVM.SetCurrentSortColumnIcon();
                CAlignment = HorizontalAlignment.Left;
            }

            // The ScrollViewer exists only once DetailView's template is in the visual tree; until
            // then none is found and the scroll setting is skipped. Loaded calls this method as
            // well.
            ScrollViewer scrollv = VirtualTreeTools.FindVisualChild<ScrollViewer>(DetailView);
            if (scrollv != null)
                scrollv.HorizontalScrollBarVisibility = visiblity;
        }

        #endregion

        #region DependencyProperty
        public HorizontalAlignment CAlignment
        {
            get => (HorizontalAlignment)GetValue(CAlignmentProperty);
            set => SetValue(CAlignmentProperty, value);
        }
        /// <summary>
        /// Reads CurrentSideBarItem from global data and falls back to LrdCurrentSideBar.Null when
        /// it is unset.
        /// </summary>
        private LrdCurrentSideBar CurrentSidebar =>
            GD[LrdGlobalConst.CurrentSideBarItem] != null ?
                (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] : LrdCurrentSideBar.Null;

        #endregion
        #region EventMethod

        /// <summary>
        /// The culture handler added here is removed in Unloaded. Without that pairing each reload
        /// would add one more handler, and ChangeCultureInfo would run once per load.
        /// </summary>
        private void DetailView_Loaded(object sender, RoutedEventArgs e)
        {
            // 日時変更通知を発行しているところ。
            CultureResources.UpdateCultureInfo += ChangeCultureInfo;

            LoadedThumbNailWindow?.Invoke();
            // Reapplies the scroll bar and alignment now that the ScrollViewer can be found.
            ChangeViewTemplete();

            // 192->196 マウスを移動させず、ディテール画面に戻ったときに、カーソル下のをハイライト表示させる。
            setStartAssetID();
        }

        private void DetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Search contexts keep no layout, so their columns are not saved.
            if (CurrentSidebar != LrdCurrentSideBar.Search)
                DetailSeri();

            CultureResources.UpdateCultureInfo -= ChangeCultureInfo;

            // Announces the unload to NotificationMessage listeners under the DetailView_Unloaded
            // name.
            NotificationMessage.Instance.Send(NotifyMessageEnum.DetailView_Unloaded.ToString(), null);
        }

        /// <summary>
        /// カルチャー情報が変わったときの処理。
        /// </summary>
        /// <param name="info"></param>
        private void ChangeCultureInfo(System.Globalization.CultureInfo info)
        {
            // Rebuilds the column table in the new language, renames the headers of the columns
            // now shown, refills the column picker and recreates the context menu.
            if (DVVM.dict != null)
                DVVM.dict.Clear();

            DictInitialize();
            // A column whose ID is no longer in the table, such as CheckBox after the subscription
            // in DictInitialize removed it, keeps its old header text.
            foreach (var cols in DVVM.DetailViewColumnList)
            {
                if (DVVM.dict.ContainsKey(cols.Key))
                {
                    var df = DVVM.dict[cols.Key];
                    var tmp = cols.Value.headerVm;
                    tmp.HeaderName = df.HeaderName;
                }
            }


            if (DVVM.dict != null)
            {
                // DictInitialize has just appended a full set of entries to AllList. Clearing here
                // before refilling leaves a single entry per column ID.
                DVVM.AllList.Value.Clear();

                List<KeyValuePair<LrdDetailColumnID, string>> list = new List<KeyValuePair<LrdDetailColumnID, string>>();
                foreach (var i in DVVM.dict)
                {
                    list.Add(new KeyValuePair<LrdDetailColumnID, string>(i.Key, i.Value.HeaderName));
                }

                var sorted = list.OrderBy(p => p.Value);
                foreach (var k in sorted)
                {
                    DVVM.AllList.Value.Add(new KeyValuePair<LrdDetailColumnID, string>(k.Key, k.Value));
                }
            }

            DVVM.CreateContextMenu();
            UpdateThumbnail.UpdateDetailViewCount();
        }

        /// <summary>
        /// Saves the shown columns, in on-screen order and with their current widths, into the
        /// LayoutSetting held in global data. The FileSystem context saves to DetailColumnDevice
        /// and every other context except Search saves to DetailColumn; Search saves nothing.
        /// </summary>
        public void DetailSeri()
        {
            if (GD[LrdGlobalConst.LayoutSetting] != null && CurrentSidebar != LrdCurrentSideBar.Search)
            {
                try
                {
                    // A LayoutSetting entry of another type throws InvalidCastException here, and
                    // then nothing is saved.
                    LayoutSetting l = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                    List<Tuple<LrdDetailColumnID, double>> ll = new List<Tuple<LrdDetailColumnID, double>>();
                    // DetailViewColumnList follows header drags through Column_ChangeOrder, so
                    // this order matches the order on screen.
                    foreach (var kv in DVVM.DetailViewColumnList)
                    {
                        LrdDetailColumnID d = kv.Key;
                        // DupGroupID is left out of every saved layout.
                        if (d == LrdDetailColumnID.DupGroupID) continue;
                        ll.Add(new Tuple<LrdDetailColumnID, double>(d, kv.Value.ColumWidth.Value));
                    }
                    if (CurrentSidebar == LrdCurrentSideBar.FileSystem)
                    {
                        l.DetailColumnDevice = new List<Tuple<LrdDetailColumnID, double>>(ll);
                    }
                    else if (CurrentSidebar != LrdCurrentSideBar.Search)
                    {
                        l.DetailColumn =
                            new List<Tuple<LrdDetailColumnID, double>>(ll);
                    }
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        /// <summary>
        /// 複数選択の範囲選択処理。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool Select2Row(ulong id)
        {
            // Selects both rows of a clip that appears more than once in GD.PL. It returns false
            // without changing the selection when GetPreviewListViewItem2 finds no such pair with
            // containers.
            var g = GetPreviewListViewItem2(id);

            if (g != null)
            {
                var image1 = g.Item1.DataContext as ImageFile;
                var image2 = g.Item2.DataContext as ImageFile;

                List<ImageFile> selectedsource = new() { image1, image2, };
                // Cleared before SetSelectedItems so the SelectionChanged it raises returns early
                // instead of running the range logic again.
                bRoop = false;

                Extension.SetSelectedItems(DetailView, selectedsource);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 引数に相当するListBoxItemにKeyboardのFocusをあてる。
        /// </summary>
        /// <param name="ifile"></param>
        private void GetKeyboardFocus(ImageFile ifile)
        {
            // ContainerFromItem gives null for a row without a container, such as one virtualized
            // out of view, and focus then stays where it is.
            if (ifile != null)
            {
                if (DetailView.ItemContainerGenerator.ContainerFromItem(ifile) is ListBoxItem listBoxItem)
                    Keyboard.Focus(listBoxItem);
            }
        }

        /// <summary>
        /// SelectionChangedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LrdThumbnailDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A NullReferenceException anywhere in the handler ends it silently.
            try
            {
                base_SelectionChanged(sender, e);

                var mw = (System.Windows.Application.Current.MainWindow as MainWindow);
                if (mw != null)
                {
                    // The anchor follows the selected item, with top 0. When nothing is selected,
                    // or the selected item has no Guid, the anchor is reset; setStartAssetID reads
                    // this anchor on the next load.
                    var imgfile = DetailView.SelectedItem as ImageFile;
                    if (imgfile != null && imgfile.Guid != null)
                    {
                        AnchorItem item = new AnchorItem();
                        item.id = imgfile.Guid.id;
                        item.top = 0;

                        mw.SetCommonAnchorItem(item);
                    }
                    else
                        mw.ResetCommonAnchorItem();
                }

                // 編集モードは以下の処理は不要。
                if (CurrentSidebar == LrdCurrentSideBar.Trash)
                {
                    // Set to false by Select2Row: the change it caused is consumed here once, and
                    // the flag goes back to true.
                    if (!bRoop)
                    {
                        bRoop = true;
                        return;
                    }

                    // The Tab state comes from LrdNative.GetAsyncKeyState. The branch below needs
                    // its 0x8000 bit set and Shift held as the only modifier.
                    int state = LrdNative.GetAsyncKeyState(KeyInterop.VirtualKeyFromKey(Key.Tab));
                    var addList = DetailView.SelectedItems;

                    if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift && (state & 0x8000) > 0)
                    {
                        // When items were only added, or when two or more are selected, the first
                        // selected item's clip gets both of its rows. If it has no pair, the
                        // selection steps back one row, for example from index 3 to 2, and index 0
                        // stays 0.
                        if (addList is not null && (e.AddedItems.Count > 0 && e.RemovedItems.Count == 0 ||
                                                     addList.Count >= 2))
                        {
                            // 2021/08/31 変更：複数選択の範囲選択をするとした。
                            var item = addList[0] as ImageFile;
                            if (Select2Row(item.ClipID))
                                return;

                            var idx = DetailView.SelectedIndex - 1;
                            if (idx < 0)
                                idx = 0;

                            DetailView.SelectedIndex = idx;
                            return;
                        }
                        else if (addList is not null && (addList.Count > 0 && e.RemovedItems.Count == 1))
                        {
                            // When one item was removed while others stay selected, the removed
                            // item's clip has both of its rows reselected if it has a pair.
                            var item = e.RemovedItems[0] as ImageFile;
                            if (Select2Row(item.ClipID))
                                return;
                        }
                    }

                    // The pairing below runs only while GetSettingMode is true.
                    if (!GetSettingMode()) return;

                    // Queued on the dispatcher, so it runs after this SelectionChanged has
                    // returned; each IsSelected change inside it raises SelectionChanged again.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var lists = DetailView.SelectedItems.OfType<ImageFile>().ToList();
                        // Single mode allows only one selected row, which would rule out selecting
                        // both rows of a clip.
                        if (DetailView.SelectionMode == SelectionMode.Single)
                            DetailView.SelectionMode = SelectionMode.Extended;

                        // For each selected clip with a pair that has containers, the first row is
                        // selected if it is not yet, otherwise the second, so one pass adds at
                        // most one row per clip.
                        foreach (var item in lists)
                        {
                            var g = GetPreviewListViewItem2(item.ClipID);
                            if (g != null)
                            {
                                if (!g.Item1.IsSelected)
                                {
                                    g.Item1.IsSelected = true;
                                }
                                else if (!g.Item2.IsSelected)
                                {
                                    g.Item2.IsSelected = true;
                                }
                            }
                        }
                    });
                }
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// ListViewItemがタッチされた。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewItem_TouchDown(object sender, TouchEventArgs e)
        {
            // Marks the press as touch for OpenOperationPopup3. In the LrdCurrentSideBar.Trash
            // context, touches on the thumbnail parts named below return before anything is
            // forwarded.
            bTouchDownEvent = true;

            // 編集モードの場合の編集バーはイベント処理を特別に割り込ませる。
            if (CurrentSidebar == LrdCurrentSideBar.Trash)
            {
                var ele = e.OriginalSource as FrameworkElement;
                if (ele != null && ele.Name == "ThumbBackgroundText")
                    return;
                if (ele != null && ele.Name == "ThumbBackground")
                    return;
                if (ele != null && ele.Name == "ThumbBackgroundRect")
                    return;
                if (ele != null && ele.Name == "ThumbRect")
                    return;
            }


            ListViewItem item = sender as ListViewItem;
            if (item == null) return;

            // Turning off panning while a selected row is touched keeps the ScrollViewer from
            // taking the touch drag as a scroll; ThumbNailDetail_PreviewMouseMove sets
            // VerticalFirst again.
            if (item.IsSelected)
            {
                var v1 = VirtualTreeTools.FindVisualChild<ScrollViewer>(DetailView);
                if (v1 != null) v1.PanningMode = PanningMode.None;
            }

            if (PreviewMouseLeftDown != null)
                PreviewMouseLeftDown(item, e);
        }

        /// <summary>
        ///     ListViewのマウスダウン処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Outside the LrdCurrentSideBar.Trash context, a mouse-down that reaches the ListView
            // itself clears the selection by setting index -1. In every context the event is
            // marked handled.
            var item = sender as ListView;
            if (item != null && CurrentSidebar != LrdCurrentSideBar.Trash)
                (sender as ListView).SelectedIndex = -1;

            e.Handled = true;
        }


        /// <summary>
        /// コンテキストメニュー上にマウスが来たとき、「右クリックメニュー」処理のメソッド。
        /// </summary>
        /// <param name="sender">このvoidイベントが動作しているForm</param>
        /// <param name="e">着火した子あれば、e.OriginalSourceから取得する。</param>
        internal void OpenOperationPopup3(object sender, MouseButtonEventArgs e)
        {
            if (System.Windows.Application.Current != null)
            {
                var mwindow = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mwindow != null)
                {
                    var l = sender as System.Windows.Controls.ListBoxItem;
                    if (l == null) return;
                    var img = l.Content as ImageFile;
                    // bTouchDownEvent tells the popup process whether the press began as a touch.
                    // It is then reset, so a later popup opened by mouse is not taken for touch.
                    mwindow.OpenOperationPopupProcess(sender, img, bTouchDownEvent, false);
                    bTouchDownEvent = false;
                }
            }
        }

        /// <summary>
        /// マウスのリボタンを離されたとき。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThumbNailDetail_MouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            // 編集モードの場合の編集バーはイベント処理を特別に割り込ませる。
            if (CurrentSidebar == LrdCurrentSideBar.Trash)
            {
                // In the LrdCurrentSideBar.Trash context, a release over a Thumb returns at once
                // and leaves bTouchDownEvent as it was.
                if ((e.OriginalSource is System.Windows.Controls.Primitives.Thumb))
                    return;
            }
            // A release inside a CheckBox toggles import: each selected row that has a container
            // gets its check box flipped, then ImportClick runs with the CheckBox as sender.
            var b = VirtualTreeTools.FindVisualParent<System.Windows.Controls.CheckBox>(e.OriginalSource as DependencyObject);
            if (b != null && System.Windows.Application.Current != null)
            {
                var a = System.Windows.Application.Current.MainWindow as MainWindow;
                if (a == null) return;

                // The finally below ends the loading marker even when the toggling or ImportClick
                // throws.
                a.LoadingMarker.Begin(70);

                try
                {
                    var lists = DetailView.SelectedItems;

                    // クリックされたボタンを除く重複を除くための処理。
                    foreach (var list in lists)
                    {
                        var item = DetailView.ItemContainerGenerator.ContainerFromItem(list) as ListViewItem;
                        var c = VirtualTreeTools.FindVisualChild<CheckBox>(item);
                        if (c != null)
                            if (c.IsChecked.GetValueOrDefault()) c.IsChecked = false;
                            else c.IsChecked = true;
                    }

                    a.ImportClick(b, e);
                }
                finally
                {
                    a.LoadingMarker.Finish();
                }
            }
            else
            {
                // Any other release forwards the row's ImageFile, which is null when the
                // DataContext is of another type.
                var item = sender as ListViewItem;
                if (item == null) return;

                if (PreviewMouseLeftUp != null)
                    PreviewMouseLeftUp((item.DataContext as ImageFile));
            }

            // Cleared after every release that gets this far.
            bTouchDownEvent = false;
        }

        /// <summary>
        /// Thumbnail上でMouseを押した。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThumbnailDetail_MouseRightDown(object sender, MouseEventArgs e)
        {
            // A right press never counts as touch for the popup.
            bTouchDownEvent = false;
        }

        /// <summary>
        /// ListView上で左マウスボタンダウンのPreviewイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ThumbNailDetail_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            if (item == null) return;

            bTouchDownEvent = false;

            // In the LrdCurrentSideBar.Trash context, presses on the named thumbnail parts return
            // without forwarding. A press on any other named element pauses a playing player
            // unless the element is BorderOuter_Thumb or repeatRectangle; a source that is not a
            // FrameworkElement never pauses it.
            if (CurrentSidebar == LrdCurrentSideBar.Trash)
            {
                FrameworkElement ele = e.OriginalSource as FrameworkElement;
                if (ele != null && ele.Name == "ThumbBackgroundText")
                    return;
                if (ele != null && ele.Name == "ThumbBackground")
                    return;
                if (ele != null && ele.Name == "ThumbBackgroundRect")
                    return;
                if (ele != null && ele.Name == "ThumbRect")
                    return;

                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (main == null)
                    return;
                // The handler is async void. When this await does not finish at once,
                // PreviewMouseLeftDown below runs after the event has finished routing, so
                // e.Handled set there no longer affects the route.
                var player = await main.MWVM.GetPlayerInstanceAsync();
                if (player != null)
                {
                    if (ele != null && ele.Name != "BorderOuter_Thumb" && ele.Name != "repeatRectangle")
                    {
                        if (player.GetState() == LrdMediaPlayerState.LrdMediaPlayerStatePlay)
                            player.Pause();
                    }
                }
            }

            if (PreviewMouseLeftDown != null)
                PreviewMouseLeftDown(item, e);
        }

        /// <summary>
        /// ListView上でPreviewMouse処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThumbNailDetail_PreviewMouseMove(object sender, InputEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            if (item == null)
                return;
            // Restores the vertical panning that a touch on a selected row switched off, and ends
            // any touch marking for the popup.
            var v1 = VirtualTreeTools.FindVisualChild<ScrollViewer>(DetailView);

            if (v1 != null)
                v1.PanningMode = PanningMode.VerticalFirst;

            bTouchDownEvent = false;
        }

        /// <summary>
        /// マウスドラッグ終了処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThumbNailDetail_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Forwards with a null sender, so the owner gets only the drag arguments.
            if (DetailQueryContinueDrag != null)
                DetailQueryContinueDrag(null, e);
        }

        /// <summary>
        /// LrdThumbanilにマウスカーソルがEnterされた。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Detail_thumbanilEnter(object sender, RoutedEventArgs e)
        {
            // Hover zoom: a PicAdorner built on the hovered element goes onto the adorner layer,
            // and its child is scaled up over 200 ms. Any exception is swallowed, for example when
            // the sender is not a Grid with a ScaleTransform as its layout transform.
            try
            {
                var border = sender as UIElement;

                // A grow animation left from an earlier enter on the same element is stopped if it
                // is still running, and its entry is dropped before the new one starts.
                if (currentStoryboard.ContainsKey(border.GetHashCode()))
                {
                    var c = currentStoryboard[border.GetHashCode()];

                    var cl = c.Item1.GetCurrentState();

                    // クロックが始まっていたらStopする。
                    if (cl == ClockState.Active)
                        c.Item1.Stop();
                    currentStoryboard.Remove(border.GetHashCode());
                }

                if (layer == null)
                    layer = AdornerLayer.GetAdornerLayer(this);
                // Raises the layer above the sibling elements in its panel that have a lower
                // ZIndex.
                Panel.SetZIndex(layer, 100);
                PicAdorner pa = new PicAdorner(border, border);
                layer.Add(pa);
                var grid = pa.GetChild() as Grid;
                var scale = ((border as Grid).LayoutTransform as ScaleTransform);
                // Scales so that the grid's width times ratio times the element's own ScaleX comes
                // to 200. For grid.Width 100 and ScaleX 0.5, ratio is (200 / 100) / 0.5 = 4, and
                // 100 × 4 × 0.5 = 200.
                var ratio = (200.0 / grid.Width) / scale.ScaleX;
                var sb = new Storyboard();
                DoubleAnimation scaleXAnimation = new DoubleAnimation();
                DoubleAnimation scaleYAnimation = new DoubleAnimation();
                scaleXAnimation.To = ratio;
                scaleYAnimation.To = ratio;
                scaleXAnimation.Duration = new TimeSpan(0, 0, 0, 0, 200);
                scaleYAnimation.Duration = new TimeSpan(0, 0, 0, 0, 200);
                sb.Children.Add(scaleXAnimation);
                sb.Children.Add(scaleYAnimation);
                // The property path requires the adorner's child to carry a ScaleTransform as its
                // RenderTransform.
                Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("RenderTransform.ScaleX"));
                Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("RenderTransform.ScaleY"));
                Storyboard.SetTarget(sb, pa.GetChild());
                sb.Begin();
                // Stored so the leave handler can find this animation and its adorner.
                currentStoryboard.Add(border.GetHashCode(), new(sb, pa));
            }
            catch
            {
            }
        }

        private void Detail_thumbanilLeave(object sender, RoutedEventArgs e)
        {
            try
            {
                var border = sender as UIElement;
                PicAdorner pa = null;

                // Takes over the grow animation's adorner; an element with no stored entry gets no
                // shrink.
                if (currentStoryboard.ContainsKey(border.GetHashCode()))
                {
                    var c = currentStoryboard[border.GetHashCode()];

                    var cl = c.Item1.GetCurrentState();
                    pa = c.Item2;

                    // クロックが始まっていたらStopする。
                    if (cl == ClockState.Active)
                        c.Item1.Stop();

                    currentStoryboard.Remove(border.GetHashCode());
                }

                if (pa == null)
                    return;

                var isPart = border.HasAnimatedProperties;
                var sb = new Storyboard();
                DoubleAnimation scaleXAnimation = new DoubleAnimation();
                DoubleAnimation scaleYAnimation = new DoubleAnimation();
                // There is no From value. A grow that already completed is in the Filling state
                // and is not stopped, so the shrink starts at the enlarged scale; a grow stopped
                // midway drops back to the base value first.
                scaleXAnimation.To = 1;
                scaleYAnimation.To = 1;

                scaleXAnimation.Duration = new TimeSpan(0, 0, 0, 0, 200);
                scaleYAnimation.Duration = new TimeSpan(0, 0, 0, 0, 200);

                sb.Children.Add(scaleXAnimation);
                sb.Children.Add(scaleYAnimation);
                // The adorner stays on the layer until this completion handler removes it.
                sb.Completed += ShrinkAnimation_Completed;
                Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("RenderTransform.ScaleX"));
                Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("RenderTransform.ScaleY"));
                Storyboard.SetTarget(sb, pa.GetChild());
                sb.Begin();

                shrinkStoryboard.Add(new(sb, pa));
            }
            catch
            {
            }
        }

        private void ShrinkAnimation_Completed(object sender, EventArgs e)
        {
            try
            {
                if (layer == null)
                    return;

                // WPF raises Completed with the clock as sender; any other sender is ignored.
                if (!(sender is ClockGroup clockGroup))
                    return;

                // Every shrink whose storyboard is Stopped or Filling is cleaned up, not only the
                // one that raised Completed. For example, if two shrinks have finished by the time
                // one Completed fires, both are removed.
                var list = shrinkStoryboard.Where(p =>
                    p.Item1.GetCurrentState() == ClockState.Stopped ||
                    p.Item1.GetCurrentState() == ClockState.Filling).ToList();

                list.ForEach(p => layer.Remove(p.Item2));
                shrinkStoryboard.RemoveAll(list.Contains);
            }
            catch
            {
            }
        }

        private async void DetailView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            // Skipped in the LrdCurrentSideBar.Trash context.
            if (CurrentSidebar == LrdCurrentSideBar.Trash)
                return;

            MainWindow main = Application.Current.MainWindow as MainWindow;
            if (main == null)
                return;

            // Only rows that currently have containers count as visible here.
            var list = GetViewedList();
            if (list == null || list.Count == 0)
                return;

            var files = new List<ImageFile>();
            foreach (var l in list)
            {
                var img = l.Content as ImageFile;
                if (img != null)
                    files.Add(img);
            }

            // On the tf3 scheduler and under ImageLists.addlock, every item that is not among the
            // visible rows has its bitmap thumbnail reset; for 1000 items with 30 visible rows,
            // 970 are reset. Exceptions of the four listed types are swallowed.
            await tf3.StartNew(() =>
            {
                try
                {
                    lock (ImageLists.addlock)
                    {
                        ImageLists.Where(p => files.Contains(p) == false)
                            .ForEach(item => { item?.ResetBitmapThumbanil(false); });
                    }
                }
                catch (InvalidOperationException)
                {
                }
                catch (NullReferenceException)
                {
                }
                catch (AggregateException)
                {
                }
                catch (ArgumentException)
                {
                }
            });
            // Once the reset task has finished, main.thumclass gets Cancel and then AddList with
            // the visible items and true.
            if (main.thumclass != null)
                main.thumclass.Cancel();

            // 再描画
            if (files.Count > 0 && main.thumclass != null)
                main.thumclass.AddList(files, true);
        }
        #endregion

        #region Snaping
        // 選択が消えるかだけのチェックでうまくいかなかった。大本の原因は再表示をすると順序が保存される。ここを直すよりドラッグ回りを直す方が、スナップ処理は簡略にできる。
        private List<ulong> snap;
        /// <summary>
        /// Records the ClipID order of GD.PL under its addlock, for a later comparison by
        /// CheckViewOrderSnap.
        /// </summary>
        internal void ViewOrderSnap()
        {
            lock (GD.PL.addlock)
            {
                snap = GD.PL.Select(p => p.ClipID).ToList();
            }
        }
        internal bool CheckViewOrderSnap()
        {
            List<ulong> now = null;
            lock (GD.PL.addlock)
            {
                now = GD.PL.Select(p => p.ClipID).ToList();
            }
            // True only for the same IDs in the same order: [5, 7, 9] against [7, 5, 9] gives
            // false. ViewOrderSnap must have run first, since SequenceEqual throws
            // ArgumentNullException while snap is null.
            return now.SequenceEqual(snap);
        }
        #endregion
        /// <summary>
        /// assetIDに相当するListViewItemを返す。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal Tuple<ListViewItem, ListViewItem> GetPreviewListViewItem2(ulong id)
        {
            try
            {
                // ID 0 never maps to a row.
                if (id == 0)
                    return null;

                var selectedList = (GD.PL).Where(p => p.ClipID == id);
                // A pair exists only when the clip appears more than once. The containers of the
                // first and last matches are returned; one match, no match, a match without a
                // container, or any exception gives null.
                if (selectedList != null && selectedList.Count() > 1)
                {
                    // ピックアップ、判定確認。
                    ListViewItem item1 = this.DetailView.ItemContainerGenerator.ContainerFromItem(selectedList.FirstObject()) as ListViewItem;
                    ListViewItem item2 = this.DetailView.ItemContainerGenerator.ContainerFromItem(selectedList.LastObject()) as ListViewItem;

                    if (item1 == null || item2 == null)
                        return null;

                    return new Tuple<ListViewItem, ListViewItem>(item1, item2);
                }
            }
            catch
            {
            }

            return null;
        }

        private void LrdThumbnailDetail_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 滑らないように対応するための処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_GetFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ListViewItem item = VirtualTreeTools.FindVisualParent<ListViewItem>(sender as UIElement);
            if (item != null && !item.IsSelected)
            {
            }
        }
        /// <summary>
        /// Null and false both give false.
        /// </summary>
        public bool GetSettingMode()
        {
            if (IsSetteingDisplay == null) return false;
            else
                return IsSetteingDisplay.GetValueOrDefault();
        }

        /// <summary>
        /// The trim slider in the row of the given clip; null when the row has no container (it is
        /// out of view) or no slider.
        /// </summary>
        internal ThumbnailTrimSlider GetEditThumbanilSlider(ImageFile img)
        {
            if (img == null) return null;
            var item = DetailView.ItemContainerGenerator.ContainerFromItem(img) as ListViewItem;
            return VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(item);
        }

        /// <summary>
        /// Fetches the thumbnails of the trim sliders of the rows in view again (after the zoom or
        /// the row size changed).
        /// </summary>
        internal void EditThumbnailUpdate()
        {
            foreach (var item in GetViewedList())
                VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(item)?.SetThumbnail();
        }


        #region Implemention ISelectedAssetList
        /// <summary>
        /// Yields lazily, so the selection is read when the caller enumerates. The foreach casts
        /// each selected item to ImageFile, and items without a Guid are skipped.
        /// </summary>
        public IEnumerable<ulong> GetSelectedList()
        {
            foreach (ImageFile i in DetailView.SelectedItems)
            {
                if (i.Guid == null)
                    continue;

                yield return i.Guid.id;
            }
        }

        public PhotoList GetPhotoList()
        {
            return ImageLists;
        }

        /// <summary>
        /// Replaces only the field; DetailView's ItemsSource and DataContext, and the
        /// synchronization registration made in the constructor, stay with the earlier list.
        /// </summary>
        public void SetListData(PhotoList list)
        {
            this.ImageLists = list;
        }

        public bool ScrollIntoView(ulong assetID, bool bSelect)
        {
            // ID 0 scrolls to the first item of GD.PL rather than of ImageLists, and reports true
            // even when the list is empty and nothing scrolled.
            if (assetID == 0) // 先頭
            {
                if (GD.PL.Count > 0)
                    DetailView.ScrollIntoView(GD.PL.First());
                return true;
            }
            
            ImageFile obj = null;
            // Searched under addlock because ImageLists may change on other threads. A false
            // result means no item has that asset ID.
            lock (ImageLists.addlock)
            {
                obj = ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
            }

            if (obj is not null)
            {
                DetailView.ScrollIntoView(obj);
                if (bSelect)
                    DetailView.SelectedItem = obj;
                return true;
            }

            return false;
        }

        public void SelectAsset(ulong assetID)
        {
            // ID 0, or an ID that is not found, leaves the selection unchanged.
            if (assetID != 0)
            {
                ImageFile obj = null;
                lock (ImageLists.addlock)
                {
                    obj = ImageLists.FirstOrDefault(p => p.Guid != null && p.Guid.id == assetID);
                }
                if (obj != null)
                {
                    this.GetListControl().SelectedItem = obj;
                }
            }
        }
        /// <summary>
        /// 選択したアイテム
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<System.Windows.Controls.ListViewItem> GetViewedList()
        {
            // Collects every ListViewItem below DetailView in the visual tree, selected or not;
            // rows that have no container are not included.
            var ret = new List<ListViewItem>();
            VirtualTreeTools.FindVisualChild<ListViewItem>(DetailView, ret);
            return ret;
        }

        public ListView GetListControl()
        {
            return DetailView;
        }

        public void SetSelectionMode(bool mode)
        {
            // Multiple lets a plain click toggle a row, while Extended uses Shift and Ctrl for
            // range and added selection. The SelectionChanged handler switches Single to Extended
            // itself.
            if (mode) DetailView.SelectionMode = SelectionMode.Multiple;
            else DetailView.SelectionMode = SelectionMode.Extended;
        }

        public bool IsMultiSelectionMode()
        {
            return DetailView.SelectionMode == SelectionMode.Multiple;
        }

        /// <summary>
        /// Each true adds the handler and each false removes one. Two true calls in a row make it
        /// run twice per change, so calls must alternate.
        /// </summary>
        public void SwitchSelectionChangedHandler(bool bOnOff)
        {
            if (bOnOff)
                DetailView.SelectionChanged += LrdThumbnailDetail_SelectionChanged;
            else if (!bOnOff)
                DetailView.SelectionChanged -= LrdThumbnailDetail_SelectionChanged;
        }
        #endregion

        #region MyRegion
        /// <summary>
        /// Same test as CurrentSidebar == LrdCurrentSideBar.Trash, read directly from global data.
        /// </summary>
        internal bool IsEditingMode
        {
            get
            {
                if (GD[LrdGlobalConst.CurrentSideBarItem] != null && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Trash)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Last non-empty set of dragged items, used when the ListView selection is empty during a
        /// later drag-enter.
        /// </summary>
        ImageFile[] selectedItems = null;
        /// <summary>
        /// Last row entered during a drag, so repeated enter events over one row are ignored.
        /// </summary>
        private ImageFile? prefImage = null;

        /// <summary>
        /// Drag reordering in editing mode: entering a row gathers the dragged items into one block
        /// and moves them with DetailViewOpe.MoveSortClips.
        /// </summary>
        private void ListViewItem_Enter(object sender, DragEventArgs e)
        {
            if (!IsEditingMode) return;

            ListViewItem item = sender as ListViewItem;
            var image = item.DataContext as ImageFile;

            // Same row or same clip as the last enter: nothing to do.
            if (prefImage == image || (prefImage != null && image.ClipID == prefImage.ClipID)) return;
            prefImage = image;


            // Ordered by index in GD.PL, so the packing below keeps the items in list order.
            var onlylist = DetailView.SelectedItems.OfType<ImageFile>().OrderBy(p => GD.PL.IndexOf(p)).ToArray();
            if (onlylist.Count() == 0 && selectedItems != null) onlylist = selectedItems;


            // Returns while the last recorded target's clip is among the dragged items, and when
            // the entered row is itself one of them.
            if (EnterImage != null && (onlylist.Select(p => p.ClipID).Contains(EnterImage.ClipID))) return;

            if (onlylist.Select(p => p.ClipID).Contains(image.ClipID)) return;

            EnterImage = image;

            // Packs the dragged items directly after the first one. For indexes 2, 5 and 9,
            // checking starts at 2 and becomes 3; the item at 5 moves to 3 and checking becomes 4;
            // the item at 9 moves to 4, leaving the block at 2, 3 and 4. Each later item lies
            // beyond checking, so a move never shifts the items already packed.
            int checking = -1;
            foreach (var item2 in onlylist) // 重複処理
            {
                var b = GD.PL.IndexOf(item2);
                if (checking == -1) checking = b;
                else
                {
                    if (checking == b)
                        continue;

                    GD.PL.Move(b, checking);
                }

                checking++;
            }

            // 対象を移動させる。
            DetailViewOpe op = new DetailViewOpe();
            // The packed block is then moved relative to the entered row, with IsSetteingDisplay
            // passed through.
            op.MoveSortClips(onlylist.ToList(), image, IsSetteingDisplay);

            // Remembered only when there was a selection, so an empty one does not replace the
            // last block.
            if (onlylist.Count() != 0) selectedItems = onlylist;
        }

        private void ListViewItem_Leave(object sender, DragEventArgs e)
        {
            if (!IsEditingMode)
                return;
        }
        #endregion

        #region col move Event

        /// <summary>
        /// カラム追加、削除の管理を行っている。
        /// </summary>
        /// <param name="e"></param>
        private void Column_ChangeOrder(object sender, LrdGridViewCoulumnAttach.LrdColumnOrderChangedArgs _e)
        {
            // Mirrors a header drag in DetailViewColumnList, so DetailSeri saves the columns in
            // on-screen order; a column dragged from index 4 to 1 gives Move(4, 1). Null arguments
            // change nothing.
            var e = _e.e;
            if (e != null)
            {
                DVVM.DetailViewColumnList.Move(e.OldStartingIndex, e.NewStartingIndex);
            }
        }

        #endregion

        #region Nested Class

        #region Value Converters

        /// <summary>
        /// MediaType型 To string型
        /// </summary>
        public class MediaTypeString : System.Windows.Data.IValueConverter
        {
            /// <summary>
            /// Null gives an empty string. A non-null value must be a boxed MediaType, and any kind
            /// other than the three checked also gives an empty string.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null)
                    return "";

                MediaType i = (MediaType)value;
                if (i == MediaType.STILL_IMAGE)
                {
                    return Properties.Resources.RES_v02_strPhoto;
                }
                else if (i == MediaType.VIDEO)
                {
                    return Properties.Resources.RES_v02_strMovie;
                }
                else if (i == MediaType.AUDIO)
                {
                    return Properties.Resources.RES_v03_strAudio;
                }

                return "";
            }

            /// <summary>
            /// One-way only: writing a value back throws NotSupportedException.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// DateTime型 To string型
        /// </summary>
        public class DateString : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Sunday, August 24, 2025
                // 2025年8月24日 1:33

                if (value == null || (DateTime)value == default(DateTime))
                    return "";

                // Null and default(DateTime) give an empty string above, so unset dates show
                // blank. Other values are formatted with Properties.Resources.Culture, not with
                // the culture the binding passes.
                return ((DateTime)value).GetDateTimeDaysDefaultString(Properties.Resources.Culture);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        public class ZeroToEmptyString : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The value must be a string: "0" and null give an empty string, other text is
                // returned unchanged, and a value of any other type makes the cast throw
                // InvalidCastException.
                if (value == null || (string)value == "0")
                    return "";

                return (string)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        #endregion


        #endregion

    }
}
