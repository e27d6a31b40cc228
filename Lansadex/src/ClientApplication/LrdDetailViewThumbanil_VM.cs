/*
 * Keeps the column layout and the column-picker context menu for a thumbnail detail view, and
 * converts per-file values into display strings for its bindings. The visible columns live in
 * DetailViewColumnList, rebuilt from (column ID, width) pairs by ColumnHeaderSetting and looked up
 * in the dict table of header names and default widths. CustomizeOpenMenu and CustomizeClosedMenu
 * are meant to run as a pair: opening marks the shown columns as checked and appends temporary
 * entries, and closing removes them again. The "Others" path fills DisplayList and ExceptList for
 * a selection dialog, whose confirmed result rebuilds the columns through DialogCloseReturn. The
 * current screen is read from global data, and the sort order comes from the GetOrderSetting
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

using Days.LrdUtility;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using Days.Properties;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows;

namespace Days.ClientApplication
{
    /// <summary>
    /// The dict table is null at start and nothing in this class assigns it, so it must be set
    /// before OtherColumnClicked, Detail_InsertColumn, DialogCloseReturn or ColumnHeaderSetting
    /// run. All screen decisions here go through CurrentSidebar, which reads the shared global
    /// data.
    /// </summary>
    public class LrdDetailViewThumbanil_VM : ViewModelsBase, IThumbnailView
    {

        /// <summary>
        /// Shared global store; it supplies the current sidebar item, the selected node and the
        /// main window view model.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Ordered visible columns; the order of entries is the on-screen column order, and
        /// DisplayList and the insert position both depend on it.
        /// </summary>
        public ObservableCollection<KeyValuePair<LrdDetailColumnID, DetailViewColumn>> DetailViewColumnList { get; set; } = new ObservableCollection<KeyValuePair<LrdDetailColumnID, DetailViewColumn>>();

        /// <summary>
        /// Width of the hosting view; each new value triggers CalcThumbnailWidth through the
        /// subscription in the constructor.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<double> ViewActualWidth { get; private set; } = new Reactive.Bindings.ReactiveProperty<double>();


        public LrdViewMode ViewMode
        {
            get { return LrdViewMode.modeThumbnailDetail; }
        }

        public int SelectedIndex { get => _SelectedIndex; set { _SelectedIndex = value; OnPropertyChanged(nameof(SelectedIndex)); } }
        int _SelectedIndex;


        public bool IsActiveAnimation
        {
            get => _IsActiveAnimation;
            set
            {
                _IsActiveAnimation = value;
                OnPropertyChangedSync(nameof(IsActiveAnimation));
            }
        }
        private bool _IsActiveAnimation = false;

        /// <summary>
        /// Detail_InsertColumn places a newly checked column right after the column with this ID,
        /// or at the end when it is not found.
        /// </summary>
        internal LrdDetailColumnID OpenedColumnID = LrdDetailColumnID.Null; //列項目選択画面開いた時の項目保存用

        public string DetailButtonIschecked
        {
            //toggleボタンのbindに使用している。状態を変更したいときは、mainwindow_viewmodelを利用してください。
            get => _DetailButtonIschecked;
            set
            {
                _DetailButtonIschecked = value;
                OnPropertyChangedSync(nameof(DetailButtonIschecked));
            }
        }
        private string _DetailButtonIschecked = "false";

        /// <summary>
        /// Each read builds a new command object; execution always allowed.
        /// </summary>
        public ICommand CmdOtherColumnClicked
        {
            get { return new DelegateCommand() { ExecuteHandler = (obj) => OtherColumnClicked(), CanExecuteHandler = (obj) => true }; }
        }

        /// <summary>
        /// Fills the two lists the selection dialog binds to and then shows it. The list objects
        /// held by DisplayList and ExceptList are cleared and refilled in place; no new list is
        /// assigned to either property.
        /// </summary>
        internal void OtherColumnClicked()
        {
            // チェック済み表示用のリストをclear
            DisplayList.Value.Clear();

            foreach (var item in DetailViewColumnList)
            {
                if (String.IsNullOrEmpty(item.Value.headerVm.HeaderName)) // EHでリストにあるが表示はしないもの対応
                    continue;

                DisplayList.Value.Add(new KeyValuePair<LrdDetailColumnID, string>(item.Key, item.Value.headerVm.HeaderName));
            }

            //  未使用&固定リストクリア
            ExceptList.Value.Clear();

            // 全画面共通除外リスト
            foreach (var item in Except)
            {
                // 共通のものは除外リストに入れる
                string hName = dict.FirstOrDefault(p => p.Key == item).Value?.HeaderName;
                // A column ID missing from dict still goes into the exclusion list, with an empty
                // name.
                if (hName == null) hName = string.Empty;
                ExceptList.Value.Add(new KeyValuePair<LrdDetailColumnID, string>(item, hName));
            }

            // The screen-specific exclusions depend on the detail sidebar mapping, so System and
            // Duplicate screens fall to the last branch and use ExceptEDup.
            var detailSide = GetCurretnSidebarItemForDetail();

            // 除外リスト追加
            List<LrdDetailColumnID> IDsSporcificInEx = null;
            if (detailSide == LrdDetail_CurrentSideBar.Library)
                IDsSporcificInEx = ExceptLibrary;
            else if (detailSide == LrdDetail_CurrentSideBar.Trash)
                IDsSporcificInEx = ExceptTrash;
            else if (detailSide == LrdDetail_CurrentSideBar.Import)
                IDsSporcificInEx = ExceptImport;
            else if (detailSide == LrdDetail_CurrentSideBar.VideoEdit)
            {
                IDsSporcificInEx = ExceptEdit;
            }
            else
                IDsSporcificInEx = ExceptEDup;

            // The common exclusions are added first and the screen-specific ones after, so an ID
            // in both lists appears twice.
            foreach (var item in IDsSporcificInEx)
            {
                // 各画面除外リストに入れる
                string hName = dict.FirstOrDefault(p => p.Key == item).Value?.HeaderName;
                if (hName == null) hName = string.Empty;
                ExceptList.Value.Add(new KeyValuePair<LrdDetailColumnID, string>(item, hName));
            }

            // Visibility is raised to true and reset to false 100 ms later, so the binding sees a
            // short true-then-false pulse rather than a lasting state.
            DisplaySelectDialogVisible.Value = true;

            // ダイアログ確実に閉じる用
            Observable.Timer(TimeSpan.FromMilliseconds(100)).Subscribe(p => DisplaySelectDialogVisible.Value = false);
        }
        //// デリゲートで使用
        internal Dictionary<LrdDetailColumnID, DetailFunction> dict = null;

        /// <summary>
        /// Shown only briefly by OtherColumnClicked; the timer puts it back to false.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<bool> DisplaySelectDialogVisible { get; private set; } = new Reactive.Bindings.ReactiveProperty<bool>(false);

        /// <summary>
        /// Holds boxed KeyValuePair&lt;LrdDetailColumnID, string&gt; entries; DialogCloseReturn
        /// casts each element back to that exact type.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<List<object>> DisplayList { get; private set; } = new Reactive.Bindings.ReactiveProperty<List<object>>(new List<object>());

        public Reactive.Bindings.ReactiveProperty<List<object>> AllList { get; private set; } = new Reactive.Bindings.ReactiveProperty<List<object>>(new List<object>());

        /// <summary>
        /// Columns the dialog must not offer: common exclusions followed by the current screen's
        /// exclusions.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<List<object>> ExceptList { get; private set; } = new Reactive.Bindings.ReactiveProperty<List<object>>(new List<object>());

        /// <summary>
        /// Set to true when the dialog is confirmed; the constructor's subscription handles it and
        /// resets it to false.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<bool> result { get; private set; } = new Reactive.Bindings.ReactiveProperty<bool>();

        /// <summary>
        /// Created lazily in CustomizeOpenMenu; CreateContextMenu resets it to null so a rebuilt
        /// menu gets a fresh "Others" entry.
        /// </summary>
        private MenuItemContextSet otherMenuItem = null;
        private MenuItemContextSet separatorMenuItem = null;


        // サムネイルヘッダーで必要な項目
        internal List<LrdDetailColumnID> cIdDefault = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.ThumbNail,
            LrdDetailColumnID.FileName,
            LrdDetailColumnID.Favorite,
            LrdDetailColumnID.TakenDate,
            LrdDetailColumnID.Duration,
            LrdDetailColumnID.Model,
            LrdDetailColumnID.FilePath,
            LrdDetailColumnID.FileSize,
        };

        /// <summary>
        /// Column ID sets in display order for the device, duplicate and edit screens, alongside
        /// cIdDefault above.
        /// </summary>
        internal List<LrdDetailColumnID> cIDDevice = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.CheckBox,
            LrdDetailColumnID.ThumbNail,
            LrdDetailColumnID.FileName,
            LrdDetailColumnID.TakenDate,
            LrdDetailColumnID.LrdDetail_CMeta,
            LrdDetailColumnID.StartTimecode,
            LrdDetailColumnID.FilePath,
            LrdDetailColumnID.FrameRate,
            LrdDetailColumnID.Extension,
            LrdDetailColumnID.FileSize,
        };

        internal List<LrdDetailColumnID> cIDDuplicate = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.CheckBox,
            LrdDetailColumnID.DupGroupID,
            LrdDetailColumnID.ThumbNail,
            LrdDetailColumnID.MediaType,
            LrdDetailColumnID.FileName,
            LrdDetailColumnID.TakenDate,
            LrdDetailColumnID.StartTimecode,
            LrdDetailColumnID.FilePath,
            LrdDetailColumnID.FileSize,
        };

        internal List<LrdDetailColumnID> cIDEdit = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.EditThumbnail,
            LrdDetailColumnID.EditClipDuration,
            LrdDetailColumnID.LrdDetail_CLibraryListNo,
        };

        /// <summary>
        /// Built by CreateMenuList; each tuple becomes one fixed context menu entry in
        /// CreateContextMenu.
        /// </summary>
        private List<System.Tuple<LrdDetailColumnID, string>> MenuItemCollection = null;

        // サムネイルヘッダーで除外する共通項目
        private List<LrdDetailColumnID> Except = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.LrdDetail_CLibraryListNo,
            LrdDetailColumnID.LrdDetail_EEndCut,
            LrdDetailColumnID.LrdDetail_EAfterCut,
            LrdDetailColumnID.LrdDetail_EAfterDuration,
            LrdDetailColumnID.LrdDetail_EBeforeCut,
            LrdDetailColumnID.LrdDetail_EBeforeDuration,
            LrdDetailColumnID.Null,
            LrdDetailColumnID.LrdDetail_CModeDupe,
            LrdDetailColumnID.LrdDetail_CNameFlagDupe,
            LrdDetailColumnID.LrdDetail_COrigActualDuration,
            LrdDetailColumnID.LrdDetail_CDurationBeforeEdit,
            LrdDetailColumnID.ClipColor,
        };

        // サムネイルヘッダーライブラリ画面で除外する項目
        private List<LrdDetailColumnID> ExceptLibrary = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.EditThumbnail,
            LrdDetailColumnID.EditClipDuration,
            LrdDetailColumnID.LrdDetail_CAngleOFView,
            LrdDetailColumnID.HiddenClip,
            LrdDetailColumnID.DupGroupID,
        };

        // サムネイルヘッダー ゴミ箱画面で除外する項目
        private List<LrdDetailColumnID> ExceptTrash = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.EditThumbnail,
            LrdDetailColumnID.EditClipDuration,
            LrdDetailColumnID.HiddenClip,
            LrdDetailColumnID.DupGroupID,
        };

        // サムネイルヘッダー インポート画面で除外する項目
        private List<LrdDetailColumnID> ExceptImport = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.EditThumbnail,
            LrdDetailColumnID.EditClipDuration,
            LrdDetailColumnID.DupGroupID,
        };


        // サムネイルヘッダー 編集画面で除外する項目
        private List<LrdDetailColumnID> ExceptEdit = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.LrdDetail_CAngleOFView,
            LrdDetailColumnID.HiddenClip,
            LrdDetailColumnID.Duration,
            LrdDetailColumnID.DupGroupID,
            LrdDetailColumnID.ThumbNail,
        };

        /// <summary>
        /// Fixed menu entries plus, while the menu is open, the temporary ones listed in
        /// addedMenuItem.
        /// </summary>
        private ObservableCollection<MenuItemContextSet> _menuItem = new ObservableCollection<MenuItemContextSet>();
        public  ObservableCollection<MenuItemContextSet> menuItem { get {return _menuItem; } set { _menuItem = value; } }

        // 選択項目に存在しない場合の項目
        private List<LrdDetailColumnID> ExceptEDup = new List<LrdDetailColumnID>(){
            LrdDetailColumnID.EditThumbnail,
            LrdDetailColumnID.EditClipDuration,
            LrdDetailColumnID.LrdDetail_CAngleOFView,
            LrdDetailColumnID.HiddenClip,
        };

        /// <summary>
        /// Entries appended to menuItem by CustomizeOpenMenu, kept so CustomizeClosedMenu can
        /// remove exactly those.
        /// </summary>
        internal List<MenuItemContextSet> addedMenuItem = new List<MenuItemContextSet>();
        /// <summary>
        /// Wires the dialog result and view width to their handlers and builds the fixed menu once.
        /// </summary>
        public LrdDetailViewThumbanil_VM()
        {
            result.Subscribe(p =>
            {
                // DialogCloseReturn ignores false, so only a confirmed dialog rebuilds the
                // columns.
                DialogCloseReturn(p);
                // Putting the value back to false lets the next confirmation show up as a fresh
                // change to true.
                result.Value = false;
            });
            ViewActualWidth.Subscribe(pageContentVM => CalcThumbnailWidth());
            CreateContextMenu();
        }

        /// <summary>
        /// Rebuilds menuItem from scratch: the fixed entries only, in CreateMenuList order, each
        /// tagged with its column ID.
        /// </summary>
        internal void CreateContextMenu()
        {
            CreateMenuList();
            // separatorMenuItem is kept, but after the Clear below it is no longer in menuItem, so
            // CustomizeOpenMenu appends it again.
            otherMenuItem = null;

            menuItem.Clear();
            foreach (var item in MenuItemCollection.ToArray())
            {
                MenuItemContextSet set = new MenuItemContextSet();
                set.DisplayName.Value = item.Item2;
                set.Tag.Value = item.Item1;
                menuItem.Add(set);
            }
        }

        public ICommand CmdClickMenuItem {
            get { return new DelegateCommand() { ExecuteHandler = (obj) => Detail_InsertColumn(obj), CanExecuteHandler = (obj) => true }; }
        }

        /// <summary>
        /// Toggles one column from a context menu click: an unchecked entry inserts its column, a
        /// checked one removes it. Any exception is swallowed, so a null menu entry, a non-ID tag
        /// or a missing dict leaves the columns unchanged.
        /// </summary>
        private void Detail_InsertColumn(object e)
        {
            try
            {
                // The command parameter must be a boxed LrdDetailColumnID; anything else throws
                // InvalidCastException and is swallowed below.
                LrdDetailColumnID id = (LrdDetailColumnID)e;

                MenuItemContextSet menu = menuItem.FirstOrDefault(p => (LrdDetailColumnID)p.Tag.Value == id);
                if (!menu.IsChecked.Value)
                {

                    // 挿入する項目が追加されているか確認
                    var index1 = DetailViewColumnList.IndexOf(DetailViewColumnList.FirstOrDefault(p => p.Key == id));
                    // A column already present is not inserted a second time even if its menu
                    // entry was unchecked.
                    if (index1 != -1) return;

                    // サムネイルヘッダー選択クリック中にヘッダー確認して封印
                    var index = DetailViewColumnList.IndexOf(DetailViewColumnList.FirstOrDefault(p => p.Key == OpenedColumnID));
                    // Example: with columns [A, B, C] and OpenedColumnID = B, index is 1 and the
                    // new column goes to position 2, between B and C. If OpenedColumnID is absent,
                    // index is 2 and the column is appended at 3; with an empty list index is -1
                    // and insertion is at 0.
                    if (index == -1) index = DetailViewColumnList.Count - 1;


                    // The header name and default width come from dict; an ID missing there
                    // inserts nothing and leaves the entry unchecked.
                    var allInfo = dict.FirstOrDefault(p => p.Key == id);
                    if (allInfo.Value != null)
                    {
                        var item = allInfo.Value;
                        var str = new LrdHeaderString() { HeaderName = item.HeaderName };
                        var detail = GetCurretnSidebarItemForDetail();

                        // insertでアイテム追加
                        // index番目以前の要素に　戻りますか？　や、　ゴミ箱に移動　が追加されるバグ対応
                        DetailViewColumnList.Insert(index + 1, new KeyValuePair<LrdDetailColumnID, DetailViewColumn>(allInfo.Key,
                            new DetailViewColumn() { headerVm = str, current = detail, defautlSetting = item, actualWidth = item.DefaultWidth }));

                        //列切り替え（クリック、選択追加）でソートアイコンの状態を変更する
                        if (GetOrderSetting != null)
                        {
                            // Only when the inserted column is the current sort column does its
                            // new header get the up or down arrow.
                            if (GetDetailID == allInfo.Key)
                                ColumSortIconAdd(GetOrderSetting(), str);
                        }
                        menu.IsChecked.Value = true;
                    }
                    // Recomputed even when nothing was inserted; CalcThumbnailWidth itself returns
                    // early outside the edit screen.
                    CalcThumbnailWidth();
                }
                else
                {
                    // If the column is not present, FirstOrDefault yields a default pair, Remove
                    // finds nothing and only the check mark is cleared.
                    var str = DetailViewColumnList.FirstOrDefault(p => p.Key == id);
                    DetailViewColumnList.Remove(str);
                    menu.IsChecked.Value = false;
                    CalcThumbnailWidth();
                }
            }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidCastException) { }
            catch (InvalidOperationException) { }
            catch { }
        }

        /// <summary>
        /// Stretches the edit thumbnail column to fill the width left by all other columns, only on
        /// the edit screen. Passing a list lets ColumnHeaderSetting size columns before they are
        /// put into DetailViewColumnList.
        /// </summary>
        internal void CalcThumbnailWidth(List<KeyValuePair<LrdDetailColumnID, DetailViewColumn>> list = null)
        {
            // Other screens keep their thumbnail width as set; no column is resized here.
            if (CurrentSidebar != LrdCurrentSideBar.VideoEdit) return;
            var actualWidth = ViewActualWidth.Value;
            // コレクション表示無はサムネイル0を無視
            if (actualWidth == 0) return;

            // Sum of actualWidth over every column except EditThumbnail.
            double columnWidth = 0;

            if (list == null) list = DetailViewColumnList.ToList();
            DetailViewColumn thumbColumn = null;

            foreach (var item in list)
            {
                // The thumbnail column is remembered but its own width is left out of the sum.
                if (item.Key == LrdDetailColumnID.EditThumbnail)
                {
                    thumbColumn = item.Value;
                    continue;
                }
                else if (item.Key == LrdDetailColumnID.LrdDetail_CLibraryListNo)
                {
                    // Noは幅を計算に含めるのが不自然なため除外する。
                    // Noの幅が0である状態のため、この対応。
                    item.Value.ColumWidth.Value = 0;
                }

                columnWidth += item.Value.actualWidth; // ColumWidth.Valueは0以外の値切り替え時、リサイズした値となるためこのようにした。問題があるかも。
            }

            // Example: view 800 and other columns 500 give 800 - 500 - 15 = 285. With other
            // columns 780 the result is 5, below the floor, so 20 is used. When no EditThumbnail
            // column exists, nothing changes.
            if (thumbColumn != null) thumbColumn.ColumWidth.Value = ((actualWidth - columnWidth - 15) < 20) ? 20 : (actualWidth - columnWidth - 15);
        }

        // 並び順を考慮
        internal LrdHeaderString GetHeaderStrgin(LrdDetailColumnID id)
        {
            // Returns null when the ID is not a visible column, because the default pair has a
            // null Value.
            return DetailViewColumnList.FirstOrDefault(p => p.Key == id).Value?.headerVm;
        }


        // 列ソートアイコンをクリア
        internal void ColumnSortIconClear()
        {
            // Hidden keeps the down arrow's layout space while Collapsed drops the up arrow's, so
            // the header keeps its width with no icon shown.
            foreach (var item in DetailViewColumnList)
            {
                LrdHeaderString hs = item.Value?.headerVm;
                if (hs == null) continue;
                hs.DownVisible = System.Windows.Visibility.Hidden;
                hs.UpVisible = System.Windows.Visibility.Collapsed;
            }
        }

        // DetailID列のソートアイコンを表示
        internal void ColumSortIconAdd(int order, LrdHeaderString hs)
        {

            // The edit screen shows no sort arrows at all.
            if (CurrentSidebar == LrdCurrentSideBar.VideoEdit) return;
            // Example: order 0x10000003 masks to a nonzero value and shows the down arrow; order
            // 0x00000003 masks to 0 and shows the up arrow.
            int assentFlag = order & 0x10000000;
            if (assentFlag != 0)
            {
                // 昇順
                hs.DownVisible = System.Windows.Visibility.Visible;
                hs.UpVisible = System.Windows.Visibility.Collapsed;

            }
            else
            {
                //降順
                hs.DownVisible = System.Windows.Visibility.Collapsed;
                hs.UpVisible = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// Rebuilds the columns from the dialog's DisplayList order after a confirmed close. Kept
        /// columns keep their current ColumWidth, newly chosen ones start at the dict default, and
        /// dropped ones are left out.
        /// </summary>
        private void DialogCloseReturn(bool result)
        {
            if (result == false) return;

            // 選択リストを元に、新たにカラム追加リストを作成する (dictで対応できないから無理やり感ある)
            List<System.Tuple<LrdDetailColumnID, double>> IDs = new List<System.Tuple<LrdDetailColumnID, double>>();
            foreach (var item in DisplayList.Value)
            {
                System.Collections.Generic.KeyValuePair<LrdDetailColumnID, string> itemP = (System.Collections.Generic.KeyValuePair<LrdDetailColumnID, string>)item;
                var ind = DetailViewColumnList.FirstOrDefault(p => p.Key
                == itemP.Key);
                // A column that is not yet visible takes its default width from dict; an ID
                // unknown to dict is skipped.
                if (ind.Value == null)
                {
                    var detail = dict.FirstOrDefault(p => p.Key == itemP.Key);
                    if (detail.Value != null)
                    {
                        IDs.Add(new Tuple<LrdDetailColumnID, double>(itemP.Key, detail.Value.DefaultWidth));
                    }
                }
                else
                {
                    // ColumnHeaderSetting treats a width of 0 as "use default", so an existing
                    // column whose ColumWidth is 0 comes back at its default width.
                    IDs.Add(new Tuple<LrdDetailColumnID, double>(itemP.Key, ind.Value.ColumWidth.Value));
                }
            }
            // カラム追加　新しい選択カラムでサムネイルヘッダーを書き換える
            DetailViewColumnList.Clear();
            // Clearing first means ColumnHeaderSetting builds every header object anew, which
            // drops any sort arrow set earlier.
            ColumnHeaderSetting(IDs, GetCurretnSidebarItemForDetail());
            // Needed after the rebuild because the new header objects carry no sort arrow yet.
            SetCurrentSortColumnIcon();
        }

        /// <summary>
        /// Shows the sort arrow on the current sort column; nothing happens when that column is
        /// hidden, has no header or no order delegate is set.
        /// </summary>
        internal void SetCurrentSortColumnIcon()
        {
            var startupId = GetDetailID;
            var find = DetailViewColumnList.FirstOrDefault(p => p.Key == startupId);
            if (find.Value != null)
            {
                var header = find.Value.headerVm;
                if (header == null) return;

                if (GetOrderSetting != null)
                    ColumSortIconAdd(GetOrderSetting(), header);
            }
        }

        /// <summary>
        /// Replaces DetailViewColumnList with new columns in the given order, skipping IDs missing
        /// from dict. A width of 0 in a pair means the dict default; the edit screen's FileName
        /// column defaults to 100 instead.
        /// </summary>
        internal void ColumnHeaderSetting(List<Tuple<LrdDetailColumnID, double>> cId, LrdDetail_CurrentSideBar currentSidebar)
        {
            List<KeyValuePair<LrdDetailColumnID, DetailViewColumn>> columnList = new List<KeyValuePair<LrdDetailColumnID, DetailViewColumn>>();

            //originalオーダー配列（DeviceHierarchy選択時の初期化などで使用
            var cidArray = cId.ToArray();
            // Walks a copy so the caller's list can change without affecting this loop.
            for (int i = 0; i < cidArray.Length; i++)
            {
                var item = cidArray[i];
                var ii = dict.FirstOrDefault(p => p.Key == item.Item1);
                if (ii.Value != null)
                {
                    DetailFunction detail = ii.Value;
                    LrdHeaderString str = new LrdHeaderString() { HeaderName = detail.HeaderName };

                    // 列の幅は　既存で指定されているなら　その幅　指定がなければも指定するとき Noは1にする
                    double widthI = (item.Item2 == 0) ? detail.DefaultWidth : item.Item2;
                    // Example: on the edit screen a FileName pair with width 0 gets DefaultWidth,
                    // which then equals DefaultWidth and becomes 100; an explicit width different
                    // from the default is kept.
                    if (currentSidebar == LrdDetail_CurrentSideBar.VideoEdit &&
                        item.Item1 == LrdDetailColumnID.FileName)
                    {
                        if (widthI == detail.DefaultWidth) widthI = 100;
                    }
                    columnList.Add(new KeyValuePair<LrdDetailColumnID, DetailViewColumn>(ii.Key, new DetailViewColumn() { headerVm = str, current = currentSidebar, defautlSetting = detail, updatedWidth = widthI, actualWidth = widthI }));
                }
            }
            // Sizing runs on the new list before it is published, so the thumbnail column already
            // has its computed width when bound.
            CalcThumbnailWidth(columnList);
            DetailViewColumnList.Clear();
            foreach (var item in columnList)
            {
                // A nonzero ColumWidth, set here only by CalcThumbnailWidth, is moved into
                // updatedWidth and actualWidth and then reset to 0.
                if (item.Value.ColumWidth.Value != 0)
                {
                    item.Value.updatedWidth = item.Value.ColumWidth.Value;
                    item.Value.actualWidth = item.Value.ColumWidth.Value;
                    item.Value.ColumWidth.Value = 0;
                }
                DetailViewColumnList.Add(item);
            }

        }

        /// <summary>
        /// Snapshot of the visible columns as (ID, ColumWidth) pairs in display order, in the same
        /// form ColumnHeaderSetting accepts.
        /// </summary>
        internal List<Tuple<LrdDetailColumnID, double>> CurrentIDs
        {
            get
            {
                List<Tuple<LrdDetailColumnID, double>> cId = new List<Tuple<LrdDetailColumnID, double>>();
                foreach (var temp in DetailViewColumnList)
                {
                    try
                    {
                        // A column whose Value or ColumWidth is null throws here and is left out
                        // of the snapshot.
                        cId.Add(new Tuple<LrdDetailColumnID, double>(temp.Key, temp.Value.ColumWidth.Value));
                    }
                    catch { }
                }
                return cId;
            }
        }

        // 必要なDetailのサムネイルListを表示
        internal LrdDetail_CurrentSideBar GetCurretnSidebarItemForDetail()
        {
            // 画面を押さえて、必要なサムネイルオブジェクトリストを表示する
            LrdDetail_CurrentSideBar curretnSidebar = LrdDetail_CurrentSideBar.Library;

            // Checks run in this order: FileSystem with a selected node is System, FileSystem
            // without one is Import, and any screen not named here, including All, maps to
            // Library.
            if (CurrentSidebar == LrdCurrentSideBar.FileSystem && GD[LrdGlobalConst.SelectedNode] != null)
                curretnSidebar = LrdDetail_CurrentSideBar.System;
            else if (CurrentSidebar == LrdCurrentSideBar.Duplicate)
                curretnSidebar = LrdDetail_CurrentSideBar.Duplicate;
            else if (CurrentSidebar == LrdCurrentSideBar.VideoEdit)
                curretnSidebar = LrdDetail_CurrentSideBar.VideoEdit;
            else if (CurrentSidebar == LrdCurrentSideBar.FileSystem)
                curretnSidebar = LrdDetail_CurrentSideBar.Import;
            else if (CurrentSidebar == LrdCurrentSideBar.Trash)
                curretnSidebar = LrdDetail_CurrentSideBar.Trash;
            return curretnSidebar;


        }
        /// <summary>
        /// Current sidebar item from global data, or All when none has been stored.
        /// </summary>
        LrdCurrentSideBar CurrentSidebar
        {
            get
            {
                // The stored value must be a boxed LrdCurrentSideBar; another type makes the cast
                // throw.
                if (GD[LrdGlobalConst.CurrentSideBarItem] != null)
                {
                    return (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem];
                }
                // 仮
                else return LrdCurrentSideBar.All;
            }
        }

        /// <summary>
        /// Column ID of the current sort order, resolved by the main window view model; Null when
        /// the delegate or that view model is missing.
        /// </summary>
        internal LrdDetailColumnID GetDetailID
        {
            get
            {

                if (GetOrderSetting != null)
                {
                    var main = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                    if (main != null)
                        return main.CheckOrderParameter(GetOrderSetting());
                }
                return LrdDetailColumnID.Null;

            }
        }

        /// <summary>
        /// Undoes CustomizeOpenMenu by removing only the entries it appended, including the
        /// separator and "Others" entries when they were appended.
        /// </summary>
        internal void CustomizeClosedMenu()
        {
            /* メニューを閉じるときは、
             *  ①追加した項目を削除
             *  ②チェック
             *  の項目をクリア
             * */
            lock (menuItem)
            {
                // Iterates a copy because menuItem is modified inside the loop.
                foreach (var item in addedMenuItem.ToArray())
                    menuItem.Remove(item);
               
                addedMenuItem.Clear();
            }
        }
        /// <summary>
        /// Finds the menu entry tagged with the ID; null when none matches. A tag that is not a
        /// boxed LrdDetailColumnID throws InvalidCastException.
        /// </summary>
        private MenuItemContextSet GetMenuItemFind(LrdDetailColumnID tag)
        {
            return menuItem.FirstOrDefault(p => (LrdDetailColumnID)p.Tag.Value == tag);
        }

        /// <summary>
        /// Prepares the column menu each time it opens: resets checks, shows the entries that fit
        /// the current screen, checks the visible columns and appends temporary entries for visible
        /// columns lacking one, then the separator and "Others". CustomizeClosedMenu must follow to
        /// remove those temporary entries.
        /// </summary>
        internal void CustomizeOpenMenu()
        {
            /* メニュー項目を開くときは、サムネイルヘッダー表示して、サムネイルに入っているもののメニューにチェックを付与する
             * メニューの滞りをなくすために、項目の並びは　個別　→　共通　に定義する。
             * */

            foreach (var item in menuItem)
                item.IsChecked.Value = false;

            // 例外項目で最初から使用しない項目削除
            if (CurrentSidebar != LrdCurrentSideBar.VideoEdit)
            {
                // Outside the edit screen the plain Duration and ThumbNail entries show and their
                // edit counterparts are collapsed; the edit screen below does the reverse.
                var properlyMenu = GetMenuItemFind(LrdDetailColumnID.EditClipDuration);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Collapsed;

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.Duration);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Visible;

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.EditThumbnail);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Collapsed;

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.ThumbNail);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Visible;
            }
            else
            {
                // 編集画面
                var properlyMenu = GetMenuItemFind(LrdDetailColumnID.EditClipDuration);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Visible;

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.Duration);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Collapsed;

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.EditThumbnail);
                if (properlyMenu != null)
                {
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Visible;
                    // The edit thumbnail entry is shown but disabled, so it cannot be toggled off
                    // there.
                    properlyMenu.IsEnabled.Value = false;
                }

                properlyMenu = GetMenuItemFind(LrdDetailColumnID.ThumbNail);
                if (properlyMenu != null)
                    properlyMenu.Visibility.Value = System.Windows.Visibility.Collapsed;
            }
            // The duplicate group entry is only visible on the Duplicate screen, and even there it
            // is disabled.
            var properlyMenu2 = GetMenuItemFind(LrdDetailColumnID.DupGroupID);
            if (properlyMenu2 != null)
            {
                if (CurrentSidebar != LrdCurrentSideBar.Duplicate)
                {
                    properlyMenu2.Visibility.Value = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    properlyMenu2.Visibility.Value = System.Windows.Visibility.Visible;
                    properlyMenu2.IsEnabled.Value = false;
                }
            }

            // The same lock object is taken by CustomizeClosedMenu, so the two do not interleave
            // their changes to menuItem and addedMenuItem.
            lock (menuItem)
            {
                addedMenuItem.Clear();
                foreach (var item in DetailViewColumnList)
                {
                    // サムネイルに入っているもののチェックをつける
                    var find = GetMenuItemFind(item.Key);
                    if (find != null)
                    {
                        find.IsChecked.Value = true;
                    }
                    else
                    {
                        // サムネイルリストに無い場合は追加
                        if (CurrentSidebar == LrdCurrentSideBar.Trash || CurrentSidebar == LrdCurrentSideBar.FileSystem) { }
                        else if (item.Key == LrdDetailColumnID.LrdDetail_CAngleOFView)
                        {
                            continue;
                        }

                        // AngleOFView gets no extra entry except on Trash and FileSystem, and
                        // HiddenClip only on FileSystem.
                        if ((CurrentSidebar != LrdCurrentSideBar.FileSystem) && item.Key == LrdDetailColumnID.HiddenClip)
                        {
                            continue;
                        }
                        // A column with an empty header name is never offered in the menu.
                        if (String.IsNullOrEmpty(item.Value.headerVm.HeaderName)) // EHでリストにあるが表示はしないもの対応
                            continue;

                        MenuItemContextSet set = new MenuItemContextSet();
                        set.DisplayName.Value = item.Value.headerVm.HeaderName;
                        set.Tag.Value = item.Key;
                        set.IsChecked.Value = true;
                        // Like the fixed entries, an added EditThumbnail or DupGroupID entry is
                        // checked but cannot be toggled.
                        if (item.Key == LrdDetailColumnID.EditThumbnail || item.Key == LrdDetailColumnID.DupGroupID)
                            set.IsEnabled.Value = false; // disable 追加分
                        addedMenuItem.Add(set);
                    }
                }

                // The separator is made once and reused across openings, so Contains can tell
                // whether it is already in the menu.
                if (separatorMenuItem == null)
                {
                    separatorMenuItem = new MenuItemContextSet();
                    separatorMenuItem.IsSeparator.Value = true;
                    separatorMenuItem.Tag.Value = LrdDetailColumnID.Separator;
                }

                // Added only when absent, so repeated openings do not stack separators.
                if (!menuItem.Contains(separatorMenuItem))
                    addedMenuItem.Add(separatorMenuItem); // セパレーターの追加

                // Its tag is the Other ID, and the Others entry shows the resource string for that
                // label.
                if (otherMenuItem == null)
                {
                    otherMenuItem = new MenuItemContextSet();
                    otherMenuItem.DisplayName.Value = Resources.RES_v120_strOthers;
                    otherMenuItem.Tag.Value = LrdDetailColumnID.Other;
                }
                if (!menuItem.Contains(otherMenuItem))
                    addedMenuItem.Add(otherMenuItem); // その他の追加

                // The temporary entries go after the fixed ones, giving the order: fixed entries,
                // extra columns, separator, Others.
                foreach (var item in addedMenuItem.ToArray())
                    menuItem.Add(item);
            }
        }

        /// <summary>
        /// Fixed menu entries in display order; ThumbNail and EditThumbnail share one label, and
        /// CustomizeOpenMenu shows only one of the two per screen.
        /// </summary>
        private void CreateMenuList()
        {
            MenuItemCollection = new System.Collections.Generic.List<System.Tuple<LrdDetailColumnID, string>>() { 
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.DupGroupID,Resources.RES_v07_strDuplicateID),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.ThumbNail,Resources.RES_strThumbnail),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.EditThumbnail,Resources.RES_strThumbnail),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.EditClipDuration,Resources.RES_v09_strClipDuration),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.FileName,Resources.RES_v03_strClipName),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Favorite,Resources.RES_v03_strRating),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.TakenDate,Resources.RES_strShootDate),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Duration,Resources.RES_strDuration),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Maker,Resources.RES_strMaker),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Model,Resources.RES_strModel),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Creator,Resources.RES_v02_strArtist),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.FilePath,Resources.RES_strFilePath),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Extension,Resources.RES_v03_strExt),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.FileSize,Resources.RES_strSize),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.FrameRate,Resources.RES_v03_strFrameRate),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.FrameSize,Resources.RES_v03_strFrameSize),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.gps,Resources.RES_strGPSInfo),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Tags,Resources.RES_strTags),
                new Tuple<LrdDetailColumnID, string>(LrdDetailColumnID.Comment,Resources.RES_strComment),
            };
        }

        /// <summary>
        /// Value converter that blanks the text "0".
        /// </summary>
        public class ZeroToEmptyString : System.Windows.Data.IValueConverter
        {
            #region IValueConverter メンバ


            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";

                // The value must be a string; any other type throws InvalidCastException, which is
                // not caught here.
                if ((string)value == "0") return "";
                return (string)value;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }

            #endregion
        }

        /// <summary>
        /// Formats a byte count as human-readable size text, blank for zero.
        /// </summary>
        public class SizeString : System.Windows.Data.IValueConverter
        {
            #region IValueConverter メンバ


            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";
                // The value must be a boxed ulong; a boxed int or long throws on unboxing.
                if ((ulong)value == 0) return "";
                System.Text.StringBuilder sb = new System.Text.StringBuilder(64);

                // The native call writes into a 64-character buffer and is given that capacity as
                // the limit.
                LrdNative.StrFormatByteSizeEx((ulong)value, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, sb, (uint)sb.Capacity);

                return sb.ToString();
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }

            #endregion

        }

        //ePlayer追加によりサムネイル拡張
        public class MediaTypeString : System.Windows.Data.IValueConverter
        {
            #region IValueConverter メンバ


            /// <summary>
            /// Returns a localized label for photo, video or audio and empty text for any other
            /// media type.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";

                MediaType type = (MediaType)value;
                if (type == MediaType.STILL_IMAGE)
                {
                    return Resources.RES_v02_strPhoto;
                }
                else if (type == MediaType.VIDEO)
                {
                    return Resources.RES_v02_strMovie;
                }
                else if (type == MediaType.AUDIO)
                {
                    return Resources.RES_v03_strAudio;
                }
                else return "";
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }
            #endregion
        }

        /// <summary>
        /// Formats a float with a precision and unit picked by constructor arguments; the
        /// parameterless form uses two decimals and no unit.
        /// </summary>
        public class FloatToString : System.Windows.Data.IValueConverter
        {
            private string unit = string.Empty;
            /// <summary>
            /// Special values: 0 and 1 pick fixed decimals, -1 picks shutter speed format, any
            /// other value uses two decimals.
            /// </summary>
            private int length = 2;//デフォルト(2：小数第二位まで)

            public FloatToString()
            {
            }

            /// <summary>
            /// n is the precision code described at the length field and str the unit appended
            /// after a space.
            /// </summary>
            public FloatToString(int n, string str)
            {
                this.unit = str;
                this.length = n;
            }

            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";

                try
                {
                    // The value must be a boxed float; a boxed double throws InvalidCastException
                    // and gives empty text through the catch below.
                    if (float.IsNaN((float)value)) return "";

                    // Precision checks come before the EV checks, so an EV converter built with
                    // length 0 or 1 gets no sign.
                    if (length == 0)//（F線レーベル対応）
                    {
                        return ((float)value).ToString("0", culture) + " " + unit;
                    }
                    else if (length == 1)//（焦点距離対応）
                    {
                        return ((float)value).ToString("0.0", culture) + " " + unit;
                    }
                    else if (unit == "EV" && (float)value == 0.0f)//（プラスマイナスゼロ対応）
                    {
                        // With two decimals and unit EV: 0 gives "±0.00 EV", 0.5 gives "+0.50 EV"
                        // and -0.3 gives "-0.30 EV".
                        return "±" + ((float)value).ToString("0.00", culture) + " " + unit;
                    }
                    else if (unit == "EV" && (float)value > 0.0f)//（プラスマイナスゼロ対応）
                    {
                        return "+" + ((float)value).ToString("0.00", culture) + " " + unit;
                    }
                    else if (unit == "EV" && (float)value < 0.0f)//（プラスマイナスゼロ対応）
                    {
                        return ((float)value).ToString("0.00", culture) + " " + unit;
                    }
                    else if (length == -1)//（カメラ情報シャッタースピード対応）
                    {
                        // Example: 2.5 gives "2.50" with no unit; 0.004 gives 1 / 0.004 = 250, so
                        // "1 / 250"; exactly 1.0 gives "1 / 1".
                        if ((float)value > 1.0f) return ((float)value).ToString("0.00", culture);
                        return "1 / " + (1 / (float)value).ToString("0", culture);
                    }

                    // Example: 3.14159 with unit "mm" gives "3.14 mm"; with an empty unit the text
                    // ends in a space.
                    return ((float)value).ToString("#0.00", culture) + " " + unit;
                }
                catch (InvalidCastException)
                {
                    // Only a failed cast is caught here; other exceptions propagate.
                    return "";
                }
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }
        }


        /// <summary>
        /// Shows a numerator and denominator pair as "n / d", for example 1 and 60 as "1 / 60".
        /// </summary>
        public class FractionToString : System.Windows.Data.IValueConverter
        {
            #region IValueConverter メンバ


            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";
                try
                {
                    CtsFraction f = (CtsFraction)value;
                    // A zero denominator shows nothing rather than a division text; any failure,
                    // such as a wrong value type, also yields empty text.
                    if (f.nDenominator == 0) return string.Empty;
                    return f.nNumerator.ToString() + " / " + f.nDenominator.ToString();
                }
                catch
                {
                    return "";
                }
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }

            #endregion
        }

        /// <summary>
        /// Maps the white balance option to its localized text, empty for any option other than
        /// auto and manual.
        /// </summary>
        public class WhiteToString : System.Windows.Data.IValueConverter
        {
            #region IValueConverter メンバ


            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null) return "";
                // A boxed value of another type throws InvalidCastException, which is not caught.
                LrdWhiteBalanceOption option = (LrdWhiteBalanceOption)value;
                if (option == LrdWhiteBalanceOption.LrdWhiteBalanceOption_Auto)
                    return Properties.Resources.RES_v120_strWhiteBalanceAuto;
                else if (option == LrdWhiteBalanceOption.LrdWhiteBalanceOption_Manual)
                    return Properties.Resources.RES_v120_strWhiteBalanceManual;
                else
                    return "";
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }

            #endregion
        }

        /// <summary>
        /// Returns the current sort order as a flag word; ColumSortIconAdd tests its 0x10000000
        /// bit.
        /// </summary>
        internal delegate int GetOrderSettingHandler();
        /// <summary>
        /// While null, no sort arrow is set and GetDetailID returns Null.
        /// </summary>
        internal GetOrderSettingHandler GetOrderSetting = null; //外部から現在のオーダーセッティングを受け取るためのデリゲート
    }
}
