/*
 * Runs a WPF trim control for one storyboard clip: a strip of thumbnails with an in handle
 * (LowSlider), an out handle (HiSlider) and a playhead (Drag), whose values live in dependency
 * properties in the same units as Minimum and Maximum. Loading resolves the clip from SBID and
 * ClipID on a worker task. It then sets range, in, out and playhead on the UI dispatcher and
 * rebuilds the strip by decoding frames through a shared pixel provider. The semaphore eventFlag
 * serializes loading, value refresh and rolling drags. LoadedFlag is switched off around
 * programmatic changes so the ValueChanged handlers neither clamp nor raise events. An Alt-press
 * or a one-second touch hold enters a zoom mode that narrows the range around an anchor and splits
 * the strip into two stacks with their own providers; releasing the mouse leaves it, and a
 * Shift-drag moves in and out together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.LrdConstant;
using Days.Tools;
using System.Collections.Generic;
using System.Threading.Tasks;
using Days.LrdImageItem;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Days.ClientApplication {
    /// <summary>
    /// lrdsliderfortrim.xaml の相互作用ロジック
    /// </summary>
    public partial class ThumbnailTrimSlider : UserControl {

        #region memberValues
        /// <summary>
        /// View model looked up from the "SVM" resource in the constructor, so it can be null. Its
        /// dragStartCurrentPosition holds the playhead saved when a handle or rolling drag starts,
        /// with -1 meaning no saved position. Its IsPosVisible hides the playhead while that drag
        /// runs.
        /// </summary>
        private LrdSliderForTrimVm vm = null;
        /// <summary>
        /// Global singleton that supplies the task runner (TaskStart), the playlist (PL) and the
        /// media controller used to resolve storyboards.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Static, so every slider instance shares it: all full-strip and zoom decodes queued
        /// through thumbInitFactory run one at a time across the whole application.
        /// </summary>
        static private LimitedConcurrencyLevelTaskScheduler thumbInit = new LimitedConcurrencyLevelTaskScheduler(1);
        internal static TaskFactory thumbInitFactory = new TaskFactory(thumbInit);

        /// <summary>
        /// Second shared scheduler, allowing two tasks at once, used only for fetching the single
        /// still picture in Thumbnails.
        /// </summary>
        static private LimitedConcurrencyLevelTaskScheduler thumbsche2 = new LimitedConcurrencyLevelTaskScheduler(2);
        internal static TaskFactory thumbschefactory2 = new TaskFactory(thumbsche2);

        /// <summary>
        /// Static across all instances: it holds the last zoom slider value seen by
        /// SizeChange_Event, so only the first slider to notice a new zoom value asks the detail
        /// view to refresh.
        /// </summary>
        static private double zoomSizeVal = 1;

        /// <summary>
        /// Anchor of a zoom session: InPos zooms around the in handle, OutPos around the out
        /// handle, Non around the mouse position on the playhead track.
        /// </summary>
        internal enum ZoomEnum { ValuePos, InPos, OutPos, Non };
        /// <summary>
        /// Still picture for the clip, set from a worker task after being frozen so the UI thread
        /// can read it; cleared whenever a new clip is loaded.
        /// </summary>
        public BitmapSource FirstBitmap;
        /// <summary>
        /// When true, the Hi and Low ValueChanged handlers still correct values and redraw the
        /// shaded rectangles but do not raise HiValueChanged or LowValueChanged.
        /// </summary>
        public bool bCallback = false;
        /// <summary>
        /// When true, the Hi and Low handlers skip pulling the playhead back inside the in/out
        /// range.
        /// </summary>
        internal bool IsThroughValueCheck = false;
        /// <summary>
        /// Item source of ThumbnailStack (bound in the constructor); guarded by sourObj because a
        /// worker task walks it while the UI thread rebuilds it.
        /// </summary>
        TrimSliderList SourceList = new TrimSliderList();
        /// <summary>
        /// Item sources of the two zoom halves: LowSourceList feeds ZoomThumbnailStack1 (left of
        /// the anchor), HiSourceList feeds ZoomThumbnailStack2 (right of it).
        /// </summary>
        TrimSliderList LowSourceList = new TrimSliderList();
        TrimSliderList HiSourceList = new TrimSliderList();

        private double _width = 0;
        /// <summary>
        /// Width used for thumbnail counts and shaded-rectangle sizes: an explicitly set non-zero
        /// value wins, otherwise SliderGrid's actual width, and 1 before the grid exists. Setting
        /// it back to 0 returns to following the grid.
        /// </summary>
        internal double width {
            get {
                if (_width == 0) {
                    if (SliderGrid != null) {
                        return SliderGrid.ActualWidth;
                    }
                    return 1;
                }
                else {
                    return _width;
                }
            }
            set { _width = value; }
        }

        /// <summary>
        /// Usable thumbnail height: the grid height minus DefMargin at top and bottom, so a 66 px
        /// grid gives 60. Returns 1 before the grid exists.
        /// </summary>
        private double height {
            get {
                if (SliderGrid != null) {
                    return SliderGrid.ActualHeight - (DefMargin * 2);
                }
                return 1;
            }
        }

        /// <summary>
        /// Number of frames the slider spans. For a subclip (GetSubClipIn not int.MinValue) it is
        /// out minus in, e.g. in 100 and out 250 give 150. Otherwise it is the asset duration minus
        /// one. Zero, negative results, a released clip, a null reference or an ILrdCoreException
        /// all give 0.
        /// </summary>
        private long TotalFrameCount {
            get {
                try {
                    if (LrdClip == null || LrdClip.ref_count == 0) return 0;
                    int In = (int)LrdClip.invoke("GetSubClipIn");
                    long count = 0;
                    if (In != int.MinValue) {
                        count = (int)LrdClip.invoke("GetSubClipOut") - In;
                    }
                    else {
                        count = (int)LrdClip.invoke("GetAssetDuration") - 1;
                    }
                    if (count > 0) return count;
                    return 0;
                }
                catch (NullReferenceException) {
                }
                catch (ILrdCoreException) {
                }
                return 0;
            }
        }
        /// <summary>
        /// Size of one thumbnail cell: a 16:9 box at the usable height, e.g. height 60 gives about
        /// 106.67 by 60. A negative height yields a 1 by 1 cell.
        /// </summary>
        private Size NeedThumbnailFrameSize {
            get {
                double width = (16.0 / 9.0) * height;
                if (width < 0) return new Size(1, 1);
                return new Size(width, height);
            }
        }
        /// <summary>
        /// Fractional number of cells needed to cover the width; callers round it up. Example:
        /// width 800 with 106.67 px cells gives 7.5, so eight containers are built. A zero-width
        /// cell (usable height exactly 0) yields 1.
        /// </summary>
        private double NeedThumbnailCount {
            get {
                if (NeedThumbnailFrameSize.Width == 0) {
                    return 1;
                }
                else {
                    return width / NeedThumbnailFrameSize.Width;
                }
            }
        }

        /// <summary>
        /// Same count for the left zoom half, using the width ZoomModeSlider assigns to
        /// ZoomThumbnailStack1.
        /// </summary>
        private double LowNeedThumbnailCount {
            get {
                if (NeedThumbnailFrameSize.Width == 0) {
                    return 1;
                }
                else {
                    return (ZoomThumbnailStack1.Width / NeedThumbnailFrameSize.Width);
                }
            }
        }
        /// <summary>
        /// Same count for the right zoom half, using the width assigned to ZoomThumbnailStack2.
        /// </summary>
        private double HiNeedThumbnailCount {
            get {
                if (NeedThumbnailFrameSize.Width == 0) {
                    return 1;
                }
                else {
                    return (ZoomThumbnailStack2.Width / NeedThumbnailFrameSize.Width);
                }
            }
        }

        /// <summary>
        /// Lock guarding SourceList between the UI-thread rebuild and the still-picture worker that
        /// notifies its containers.
        /// </summary>
        private object sourObj = new object();
        /// <summary>
        /// False from the start of a rebuild until the full decode task ends (successfully or not);
        /// while false, the still-picture worker pushes a "thumbnail" change to every container.
        /// </summary>
        private bool bSetThumbanil = false;
        /// <summary>
        /// Rebuilds the normal strip. It cancels and drops the old containers, releases the old
        /// provider in the background and fetches a still picture on the two-slot scheduler. It
        /// then creates a fresh provider, queues a decode of ceil(NeedThumbnailCount) frames on the
        /// one-slot scheduler, and adds one container per cell that shares that provider. Any
        /// exception ends the rebuild quietly.
        /// </summary>
        private void Thumbnails() {
            try {
                lock (sourObj) {
                    // Containers are cancelled before the list is cleared so their pending picture
                    // work stops.
                    SourceList.ForEach(p => p.Cancel());
                    SourceList.Clear();
                }
                bSetThumbanil = false;
                // Captured before the field is replaced at 284, so the cancel task gets the old
                // provider and not the new one. The field is cleared, so an early return below
                // never releases the same reference twice.
                var tcancel = provider;
                provider = null;
                // Cancel and Dispose run off the UI thread; a null previous provider is accepted
                // by CancelProvider and skipped by the null-conditional Dispose.
                GD.TaskStart(Task.Factory.StartNew(arg => {
                    var object_real = arg as shared_ref<ILrdPixProvider>;
                    CancelProvider(object_real);
                    object_real?.Dispose();
                }, tcancel));

                //一枚絵の設定
                if (LrdClip == null || LrdClip.ref_count == 0) return;
                // The task receives its own copy of the clip reference, disposed by the using
                // block, so the clip stays alive while the task asks it for a provider.
                GD.TaskStart(thumbschefactory2.StartNew(arg1 => {
                    using (var temp = arg1 as shared_ref<ILrdClip>) {
                        try {
                            if (temp != null && LrdClip.ref_count != 0) {
                                using (var tprovider = LrdClip.invoke("GetPixProvider") as ILrdPixProvider) {
                                    if (tprovider == null) return;
                                    BitmapSource first = tprovider.GetThumbnailPix();
                                    // Freezing lets a bitmap made on a worker thread be shown on
                                    // the UI thread; the shared default still is frozen only if it
                                    // is not already.
                                    if (first != null) first.Freeze();
                                    else {
                                        first = ThumbNailContainerForEdit.defstill;
                                        if (!first.IsFrozen) first.Freeze();
                                    }
                                    this.FirstBitmap = first;

                                    // Once the full decode has finished, the containers are no
                                    // longer told to refresh from the still picture.
                                    if (!bSetThumbanil && SourceList != null) {
                                        lock (sourObj) {
                                            foreach (var v in SourceList) {
                                                v.NotifyChanged("thumbnail");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch {
                        }
                    }
                }, LrdClip.shared_copy()));

                //provider
                ILrdPixProvider buff = LrdClip.invoke("GetPixProvider") as ILrdPixProvider;
                // A clip without a provider leaves the strip empty and the provider field null.
                if (buff == null) return;
                // The field owns this reference; it is released by the next rebuild or by
                // ProviderCancel.
                provider = shared_ref<ILrdPixProvider>.make_shared(buff);

                // The decode task takes its own copy so the field can be replaced by a later
                // rebuild mid-decode. The copy is disposed and bSetThumbanil set in finally, so a
                // failing decode still ends the still-picture notifications.
                GD.TaskStart(thumbInitFactory.StartNew(arg => {
                    var object_real = arg as shared_ref<ILrdPixProvider>;
                    if (object_real != null && object_real.ref_count != 0) {
                        var obj_temp = object_real.shared_copy();
                        try {
                            obj_temp.get.Decode((uint)Math.Ceiling(NeedThumbnailCount));
                        }
                        catch {
                        }
                        finally {
                            obj_temp.Dispose();
                            bSetThumbanil = true;
                        }
                    }
                }, provider));

                // Containers are added after the decode is queued; each gets its cell index and
                // the same provider, and a failure on one cell is swallowed so the remaining cells
                // are still added.
                lock (sourObj) {
                    for (uint i = 0; i < Math.Ceiling(NeedThumbnailCount); i++) {
                        try {
                            SourceList.Add(new ThumbNailContainerForEdit(ClipID, i, provider, this, ThumbnailStack));
                        }
                        catch {
                        }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Prepares the zoom halves: hi holds frame numbers for the right stack, low those for the
        /// left. It cancels and clears both zoom lists, releases both zoom providers in the
        /// background, builds two fresh providers and queues one decode task for both lists. If the
        /// second provider cannot be made, HiProvider is left set and LowProvider null, which
        /// ZoomModeSlider checks before using them.
        /// </summary>
        private void ZoomThumbnails(List<int> hi, List<int> low) {
            try {
                //削除
                LowSourceList.ForEach(p => p.Cancel());
                HiSourceList.ForEach(p => p.Cancel());
                LowSourceList.Clear();
                HiSourceList.Clear();

                //プロバイダーの削除
                List<shared_ref<ILrdPixProvider>> canList = new List<shared_ref<ILrdPixProvider>>();
                // Either provider may be null here; the background task tolerates that through
                // CancelProvider's null check and the null-conditional Dispose.
                canList.Add(HiProvider);
                canList.Add(LowProvider);
                foreach (var cancelProvider in canList) {
                    GD.TaskStart(Task.Factory.StartNew(arg => {
                        var object_real = arg as shared_ref<ILrdPixProvider>;
                        CancelProvider(object_real);
                        object_real?.Dispose();
                    }, cancelProvider));
                }
                // Fields are cleared right away so any early return below leaves them null rather
                // than pointing at released providers.
                HiProvider = null;
                LowProvider = null;

                //プロバイダーの生成
                if (LrdClip == null || LrdClip.ref_count == 0) return;
                ILrdPixProvider buff = LrdClip.invoke("GetPixProvider") as ILrdPixProvider;
                if (buff == null) return;
                HiProvider = shared_ref<ILrdPixProvider>.make_shared(buff);

                ILrdPixProvider buff2 = LrdClip.invoke("GetPixProvider") as ILrdPixProvider;
                if (buff2 == null) return;
                LowProvider = shared_ref<ILrdPixProvider>.make_shared(buff2);

                //デコード
                GD.TaskStart(thumbInitFactory.StartNew(arg => {
                    // Tuple items are the hi list, the low list and a copy of each provider. The
                    // copies are disposed in finally whatever the decode does, while the fields
                    // keep their own references.
                    var objsets = arg as Tuple<List<int>, List<int>, shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>>;
                    try {
                        // Each frame list is wrapped in a disposable vector that the provider's
                        // Decode overload takes.
                        using (var lowFrames = new ILrdCtsFrameVector(objsets.Item2)) {
                            using (var hiFrames = new ILrdCtsFrameVector(objsets.Item1)) {
                                objsets.Item3.get.Decode(hiFrames);
                                objsets.Item4.get.Decode(lowFrames);
                            }
                        }
                    }
                    catch {
                    }
                    finally {
                        objsets.Item3?.Dispose();
                        objsets.Item4?.Dispose();
                    }
                }, new Tuple<List<int>, List<int>, shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>>(hi, low, HiProvider.shared_copy(), LowProvider.shared_copy())));
            }
            catch {
            }
        }

        /// <summary>
        /// Rebuilds the strip and records the rounded-up cell count it was built for, which
        /// SizeChange_Event compares against.
        /// </summary>
        internal void SetThumbnail() {
            Thumbnails();//count変わったら再取得し直す
            PreNeedThubnailCount = (ulong)Math.Ceiling(NeedThumbnailCount);
        }

        /// <summary>
        /// Loaded handler: a zero SBID means there is no storyboard to read, so nothing is built.
        /// The cell count is recorded before the build starts.
        /// </summary>
        async private void Loaded_Container(object sender, RoutedEventArgs e) {
            try {
                if (SBID == 0) return;
                PreNeedThubnailCount = (ulong)Math.Ceiling(NeedThumbnailCount);
                await ConstuructSliderContent();
            }
            catch (NullReferenceException) {
            }
            catch (ILrdCoreException) {
            }
            catch {
            }
        }

        /// <summary>
        /// Token source of the most recent ConstuructSliderContent call; a newer call cancels it so
        /// the older call's dispatcher step skips the thumbnail and range set-up.
        /// </summary>
        internal CancellationTokenSource cts = null;

        /// <summary>
        /// Loads the clip named by SBID and ClipID and sets up the control; both must be non-zero.
        /// Work runs on a background task that holds eventFlag, keeping it from overlapping
        /// UpdateClipSliderValue and rolling drags. LoadedFlag stays false until the finally block
        /// so the property changes made below do not run the ValueChanged handlers.
        /// </summary>
        internal async Task ConstuructSliderContent() {
            if (SBID == 0 || ClipID == 0) return;
            if (cts != null) cts.Cancel();
            var newCTS = new CancellationTokenSource();
            cts = newCTS;
            // SBID, ClipID and the DataContext are read here on the UI thread and handed in as a
            // tuple, because dependency properties cannot be read from the worker thread.
            await GD.TaskStart(Task.Factory.StartNew(async arg => {
                try {
                    //コントロール更新
                    await eventFlag.WaitAsync();
                    // Turned off under the semaphore; the finally block turns it back on on every
                    // exit path.
                    LoadedFlag = false;
                    var objsets = arg as Tuple<ulong, ulong, EditImageFile, bool>;
                    var tmpSBID = objsets.Item1;
                    var tmpClipID = objsets.Item2;
                    var edit = objsets.Item3;
                    // The media controller is fetched from the global data by its constant key.
                    var data = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;

                    // A zero storyboard ID ends the task; finally still releases the semaphore.
                    if (tmpSBID == 0) return;
                    using (var sid = new GarsavelStoryboardID(tmpSBID)) {
                        var rstrg = data.GetStoryboard(sid);
                        if (rstrg == null) return;

                        // The storyboard is disposed at the end of this block, while the clip
                        // taken from it is wrapped in its own shared reference and outlives it.
                        using (var Board = rstrg) {
                            using (var cid = new LrdClipID(tmpClipID)) {
                                // The previous clip reference is released before it is replaced.
                                LrdClip?.Dispose();
                                if (Board != null)
                                    LrdClip = shared_ref<ILrdClip>.make_shared(Board.GetClip(cid));
                                // Cleared so the previous clip's still picture is not shown for
                                // the new one.
                                FirstBitmap = null;
                                if (LrdClip == null) return;

                                #region ILrdClip以下のプロパティ
                                try {
                                    // Taken from the current source; if a finished call has
                                    // already reset cts to null, no cancellation is possible.
                                    var token = cts?.Token ?? CancellationToken.None;
                                    // Dependency properties and the strip must be touched on the
                                    // UI thread, so the rest runs through the dispatcher. Awaiting
                                    // it keeps the semaphore held and LoadedFlag off until those
                                    // updates are done.
                                    await Application.Current.Dispatcher.BeginInvoke(
                                        new Action<EditImageFile, shared_ref<ILrdClip>>((_edit, __clip) => {
                                            // A copy of the clip is held for the callback's
                                            // duration, so the clip stays alive even if the field
                                            // is replaced meanwhile.
                                            using (var tmpclip = __clip.shared_copy()) {
                                                if (tmpclip == null) return;

                                                #region クリップの時間を更新
                                                //クリップ編集のタイミングのみ必要なメソッド
                                                try {
                                                    // For an edit item that is not in setting mode, the
                                                    // three duration strings are read from the clip. A
                                                    // setting item instead gets empty strings and skips
                                                    // thumbnails and range set-up.
                                                    if (_edit != null
                                                        && !_edit.IsSettingItem) {
                                                        _edit.ClipDuration = tmpclip.invoke("GetDurationString") as string;
                                                        _edit.ClipTotalDuration = tmpclip.invoke("GetAssetDurationString") as string;
                                                        _edit.SubclipDuration = tmpclip.invoke("GetSubClipDurationString") as string;
                                                    }
                                                    else {
                                                        _edit.ClipDuration = string.Empty;
                                                        _edit.ClipTotalDuration = string.Empty;
                                                        _edit.SubclipDuration = string.Empty;
                                                        return;
                                                    }
                                                    // A newer load has cancelled this one, so the strip
                                                    // and range are left for that load to set.
                                                    if (token.IsCancellationRequested) return;
                                                    SetThumbnail();

                                                    // int.MinValue from GetSubClipIn means the clip has
                                                    // no subclip in point.
                                                    int tClipIn = (int)tmpclip.invoke("GetSubClipIn");
                                                    // Range starts at the subclip in point or 0. With in
                                                    // 100 and out 250 the range becomes 100 to 250; a
                                                    // 301-frame asset with no subclip gives 0 to 300.
                                                    Minimum = (tClipIn == int.MinValue) ? 0 : tClipIn;
                                                    IsSubClip = false;
                                                    _edit.IsSubClip = false;
                                                    if (tClipIn != int.MinValue) {
                                                        IsSubClip = true;
                                                        _edit.IsSubClip = true;
                                                    }
                                                    Maximum = (TotalFrameCount == -1) ? 500 : TotalFrameCount + Minimum;

                                                    // Out is set before in, then the playhead moves to
                                                    // the in point when that is above 0; at 0 the
                                                    // playhead keeps its current value.
                                                    HiValue = (int)tmpclip.invoke("GetClipActualOut");
                                                    LowValue = (int)tmpclip.invoke("GetClipActualIn");
                                                    if (LowValue > 0) PosValue = LowValue;
                                                    // clip 生成後
                                                    HiRageRectWidth = HiRengeLeft;
                                                    LowRageRectWidth = LowRengeRight;
                                                    // Gives both handle sliders a reference back to this
                                                    // control.
                                                    LowSlider.parent = this;
                                                    HiSlider.parent = this;
                                                }
                                                catch {

                                                }
                                                #endregion
                                            }
                                        }), new object[] { edit, LrdClip });
                                }
                                catch {
                                }
                                #endregion
                            }
                        }
                    }
                }
                catch (NullReferenceException) {
                    return;
                }
                catch (ILrdCoreException) {
                    return;
                }
                catch {
                    return;
                }
                finally {
                    LoadedFlag = true;
                    eventFlag.Release();
                }
            }, new Tuple<ulong, ulong, EditImageFile, bool>(SBID, ClipID, this.DataContext as EditImageFile, (this.DataContext as EditImageFile).IsSettingItem),
                cts.Token));
            // Clears the field only if no newer call has replaced it while this one ran.
            if (cts == newCTS) cts = null;
        }
        /// <summary>
        /// Stops the ValueChanged handlers from reacting while the control is unloaded.
        /// </summary>
        void Unloaded_Container(object sender, RoutedEventArgs e) {
            LoadedFlag = false;
        }

        /// <summary>
        /// Re-reads range, subclip flag, in and out from the current clip without rebuilding
        /// thumbnails, under the same semaphore and LoadedFlag protocol as loading. bZoomUpdate
        /// true (used when zoom ends) leaves the playhead where it is. Any exception ends the
        /// refresh quietly.
        /// </summary>
        async public void UpdateClipSliderValue(bool bZoomUpdate = false)// ラベルの値を更新
        {
            try {
                //コントロール更新
                await eventFlag.WaitAsync();
                LoadedFlag = false;

                int tClipIn = (int)LrdClip.invoke("GetSubClipIn");
                Minimum = (tClipIn == int.MinValue) ? 0 : tClipIn;
                Maximum = TotalFrameCount + Minimum;
                IsSubClip = false;
                // The playlist item holding this clip gets the same IsSubClip flag as the control.
                var p = GD.PL.FindClip(new List<LrdClipID> { LrdClip.get.GetClipID() }).FirstObject();
                p.editItem.IsSubClip = false;
                if (tClipIn != int.MinValue) {
                    IsSubClip = true;
                    p.editItem.IsSubClip = true;
                }
                // clip 生成後
                if (LrdClip != null && LrdClip.ref_count != 0) {
                    HiValue = (int)LrdClip.invoke("GetClipActualOut");
                    LowValue = (int)LrdClip.invoke("GetClipActualIn");
                    // Outside a zoom refresh the playhead jumps to the in point when it is above
                    // 0.
                    if (LowValue > 0 && !bZoomUpdate) PosValue = LowValue;
                    HiRageRectWidth = HiRengeLeft;
                    LowRageRectWidth = LowRengeRight;
                }
            }
            catch {
            }
            finally {
                LoadedFlag = true;
                eventFlag.Release();
            }
        }

        //サイズチェンジイベント
        internal void SizeChange_Event() {
            // Rebuilds the strip only when the rounded-up cell count differs from the last build
            // or from the number of items shown. For example, widening from 800 to 900 px with
            // 106.67 px cells moves the count from 8 to 9 and triggers a rebuild.
            if (!LoadedFlag) return;
            if (PreNeedThubnailCount != (ulong)Math.Ceiling(NeedThumbnailCount)) {
                SetThumbnail();
            }
            else if (Math.Ceiling(NeedThumbnailCount) != (ulong)ThumbnailStack.Items.Count) {
                SetThumbnail();
            }

        }

        /// <summary>
        /// Size-change handler. With a real event argument it always runs: it resizes the shaded
        /// areas, then asks the detail view to refresh its edit thumbnails. That happens either
        /// when this slider belongs to the first item currently viewed there, or when the detail
        /// view's zoom slider value differs from the last value any instance saw.
        /// </summary>
        internal void SizeChange_Event(object sender, SizeChangedEventArgs e) {
            try {
                if (!LoadedFlag || e != null) {
                    HiRageRectWidth = HiRengeLeft;
                    LowRageRectWidth = LowRengeRight;
                    MainWindow tmain = Application.Current.MainWindow as MainWindow;
                    if (tmain == null) return;
                    bool flg = false;

                    var tSlider = sender as ThumbnailTrimSlider;
                    if (tSlider != null) {
                        LrdThumbnailDetailView detail = tmain.uPage as LrdThumbnailDetailView;
                        if (detail == null) return;
                        var ViewList = detail.GetViewedList();
                        var t = ViewList.FirstObject();
                        if (t == null) return;
                        var im = t.DataContext as ImageFile;
                        var t2 = tSlider.DataContext as EditImageFile;
                        if (im != null) {
                            // Items are matched by IntID_anythread, which can be read from this
                            // handler without a dispatcher hop.
                            if (im.editItem.IntID_anythread == t2.IntID_anythread) {
                                flg = true;
                            }
                        }
                    }

                    if (tmain != null) {
                        LrdThumbnailDetailView tview = tmain.uPage as LrdThumbnailDetailView;
                        Slider zoomSlider = tview.FindName("zoomSlider") as Slider;
                        if (flg) {
                            tview.EditThumbnailUpdate();
                        }
                        else if (zoomSlider != null) {
                            // An unchanged zoom value stops here; the static field means only the
                            // first slider to see a new value triggers the refresh.
                            if (zoomSizeVal == zoomSlider.Value) return;
                            zoomSizeVal = zoomSlider.Value;
                            tview.EditThumbnailUpdate();
                        }
                    }
                }
            }
            catch {
            }
        }
        #endregion

        #region dependencyProperty
        /// <summary>
        /// Range and handle values share one unit; Minimum and Maximum come from frame counts read
        /// from the clip, and LowValue, HiValue and PosValue are the in point, out point and
        /// playhead.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(1.0));
        public static readonly DependencyProperty LowValueProperty = DependencyProperty.Register("LowValue", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty HiValueProperty = DependencyProperty.Register("HiValue", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty PosValueProperty = DependencyProperty.Register("PosValue", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty LowRageRectWidthProperty = DependencyProperty.Register("LowRageRectWidth", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty HiRageRectWidthProperty = DependencyProperty.Register("HiRageRectWidth", typeof(double), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register("IsPlaying", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false)); //リストビューで選択中かどうか

        /// <summary>
        /// Registered with a change callback and no explicit default, so it starts at 0; a change
        /// to a non-zero ID reloads the control.
        /// </summary>
        public static readonly DependencyProperty ClipIDProperty =
            DependencyProperty.Register("ClipID", typeof(ulong), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(OnCurrentClipIDChangedCallback));
        /// <summary>
        /// Storyboard ID, default 0; a zero value blocks loading.
        /// </summary>
        public static readonly DependencyProperty SBIDProperty =
            DependencyProperty.Register("SBID", typeof(ulong), typeof(ThumbnailTrimSlider));

        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty clipMediaTypeProperty = DependencyProperty.Register("clipMediaType", typeof(MediaType), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(MediaType.VIDEO));
        public static readonly DependencyProperty IsCurrentClipProperty = DependencyProperty.Register("IsCurrentClip", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsSubClipProperty = DependencyProperty.Register("IsSubClip", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false));
        /// <summary>
        /// Any change of this flag reloads the control through OnCurrentTypeChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsClipSettingProperty =
            DependencyProperty.Register("IsClipSetting", typeof(bool), typeof(ThumbnailTrimSlider), new UIPropertyMetadata(false, new PropertyChangedCallback(OnCurrentTypeChangedCallback)));

        public double Minimum {
            get { return (double)this.GetValue(ThumbnailTrimSlider.MinimumProperty); }
            set { this.SetValue(ThumbnailTrimSlider.MinimumProperty, value); }
        }
        public double Maximum {
            get { return (double)this.GetValue(ThumbnailTrimSlider.MaximumProperty); }
            set { this.SetValue(ThumbnailTrimSlider.MaximumProperty, value); }
        }
        public double LowValue {
            get { return (double)this.GetValue(ThumbnailTrimSlider.LowValueProperty); }
            set { this.SetValue(ThumbnailTrimSlider.LowValueProperty, value); }
        }
        public double HiValue {
            get { return (double)this.GetValue(ThumbnailTrimSlider.HiValueProperty); }
            set { this.SetValue(ThumbnailTrimSlider.HiValueProperty, value); }
        }
        public double PosValue {
            get { return (double)this.GetValue(ThumbnailTrimSlider.PosValueProperty); }
            set { this.SetValue(ThumbnailTrimSlider.PosValueProperty, value); }
        }
        public double LowRageRectWidth {
            get { return (double)this.GetValue(ThumbnailTrimSlider.LowRageRectWidthProperty); }
            set { this.SetValue(ThumbnailTrimSlider.LowRageRectWidthProperty, value); }
        }
        public double HiRageRectWidth {
            get { return (double)this.GetValue(ThumbnailTrimSlider.HiRageRectWidthProperty); }
            set { this.SetValue(ThumbnailTrimSlider.HiRageRectWidthProperty, value); }
        }
        public bool IsPlaying {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsPlayingProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsPlayingProperty, value); }
        }
        public bool IsSelected {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsSelectedProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsSelectedProperty, value); }
        }

        public ulong ClipID {
            get { return (ulong)this.GetValue(ThumbnailTrimSlider.ClipIDProperty); }
            set { this.SetValue(ThumbnailTrimSlider.ClipIDProperty, value); }
        }
        public ulong SBID {
            get { return (ulong)this.GetValue(ThumbnailTrimSlider.SBIDProperty); }
            set { this.SetValue(ThumbnailTrimSlider.SBIDProperty, value); }
        }

        public bool IsDragging {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsDraggingProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsDraggingProperty, value); }
        }
        public MediaType clipMediaType {
            get { return (MediaType)this.GetValue(ThumbnailTrimSlider.clipMediaTypeProperty); }
            set { this.SetValue(ThumbnailTrimSlider.clipMediaTypeProperty, value); }
        }
        public bool IsCurrentClip {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsCurrentClipProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsCurrentClipProperty, value); }
        }
        public bool IsSubClip {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsSubClipProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsSubClipProperty, value); }
        }
        public bool IsClipSetting {
            get { return (bool)this.GetValue(ThumbnailTrimSlider.IsClipSettingProperty); }
            set { this.SetValue(ThumbnailTrimSlider.IsClipSettingProperty, value); }
        }
        #endregion

        /// <summary>
        /// Reloads when the clip ID changes to a non-zero value. Writing the same value back does
        /// not raise another change in WPF, so this does not recurse.
        /// </summary>
        static async void OnCurrentClipIDChangedCallback(DependencyObject d,
                                                    DependencyPropertyChangedEventArgs e) {
            if ((ulong)e.NewValue != 0) {
                var thumb = d as ThumbnailTrimSlider;
                if (thumb == null) return;
                thumb.ClipID = (ulong)e.NewValue;
                await thumb.ConstuructSliderContent();
            }
        }

        /// <summary>
        /// Reloads whenever the clip-setting flag changes, in either direction.
        /// </summary>
        static async void OnCurrentTypeChangedCallback(DependencyObject d,
                                                    DependencyPropertyChangedEventArgs e) {
            var thumb = d as ThumbnailTrimSlider;
            if (thumb == null) return;
            await thumb.ConstuructSliderContent();
        }

        #region イベント

        /// <summary>
        /// Hold and zoom tracker: Enable() is true from the moment a zoom session starts until
        /// ThumbanilCloseAnimation clears it.
        /// </summary>
        private ThumbnailTrimSlider.mouseDownClass mouseDown = new mouseDownClass();
        /// <summary>
        /// A mouse press on the slider while the main player reports the stopped state calls Pause
        /// on it.
        /// </summary>
        private void MouseDown_ThumbnailTrimSlider(object sender, MouseEventArgs e) {
            {
                MainWindow tmain = Application.Current.MainWindow as MainWindow;
                if (tmain != null) {
                    var mp = tmain.MWVM.GetPlayerInstance();
                    if (mp.GetState() == LrdMediaPlayerState.LrdMediaPlayerStateStop) {
                        mp.Pause();
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag that hid the playhead: the saved position is restored, clamped into the
        /// in/out range. For example, saved 50 with a range of 60 to 200 puts the playhead at 60.
        /// InOutEvent makes the position event arrive as poschangeEventArg.
        /// </summary>
        private void MouseUp_ThumbnailTrimSlider(object sender, MouseEventArgs e) {
            if (!vm.IsPosVisible) {
                InOutEvent = true;
                if (LowValue <= vm.dragStartCurrentPosition && vm.dragStartCurrentPosition <= HiValue) {
                    PosValue = vm.dragStartCurrentPosition;
                }
                else if (LowValue > vm.dragStartCurrentPosition) {
                    PosValue = LowValue;
                }
                else if (HiValue < vm.dragStartCurrentPosition) {
                    PosValue = HiValue;
                }
                InOutEvent = false;
                vm.dragStartCurrentPosition = -1;
            }
            vm.IsPosVisible = true;
            (sender as UIElement).ReleaseMouseCapture();
        }

        /// <summary>
        /// Plain Up and Down are handed to the detail list view and marked handled so the slider
        /// does not consume them. An Alt key event with the left button held that is not a repeat,
        /// while zoom is not active, is treated as the missing mouse press so zoom mode can still
        /// start.
        /// </summary>
        private void Slider_KeyDown(object sender, KeyEventArgs e) {

            if (e.Key == Key.Up || e.Key == Key.Down) {
                if (Keyboard.Modifiers == ModifierKeys.None) {
                    MainWindow tmain = Application.Current.MainWindow as MainWindow;
                    if (tmain != null) {
                        (tmain.uPage as LrdThumbnailDetailView).DetailView.RaiseEvent(e);
                    }
                    e.Handled = true;
                    return;
                }
            }

            else {
                /// MarkのALT押下中にフォーカスを失うと変になるので、なんとか
                if (e.Key == Key.System) {
                    if ((Keyboard.Modifiers == ModifierKeys.Alt)
                    && Mouse.LeftButton == MouseButtonState.Pressed
                    && !e.IsRepeat) {
                        if (!mouseDown.Enable()) {
                            //マウスダウンイベントが発火していない。たぶんALT+TABで呼ばれてる
                            PreviewMouseDown_ThumbnailTrimSlider(sender, null);
                        }
                    }
                }
            }
        }


        #region フォーカス移動時にリストビューのフォーカスを奪取する
        /// <summary>
        /// フォーカスを取得した際にアイテムが非選択であれば選択状態にする
        /// （非選択でもコントロールは使用可能なため、キーイベントを若干キャッチしてうまく動作しないことを回避するため）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_GetFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // Keyboard focus on the slider selects its list row when that row is not selected yet,
            // using the row item's index in the playlist.
            ListViewItem tItem = this.FindVisualParent<ListViewItem>();
            if (tItem != null) {
                if (!(tItem.IsSelected)) {
                    var tlistView = tItem.FindVisualParent<ListView>();
                    if (tlistView != null)
                        tlistView.SelectedIndex = GD.PL.IndexOf(tItem.DataContext as ImageFile);
                }
            }
        }

        //親のリストビューを返す
        private ListView GetListView() {
            // Returns the list view that contains this slider's row, or null when the control is
            // not inside a ListViewItem.
            ListViewItem tItem = this.FindVisualParent<ListViewItem>();
            if (tItem != null) {
                return tItem.FindVisualParent<ListView>();
            }
            return null;
        }
        #endregion

        //ズームモードへの条件
        internal bool ZoomCondition() {
            // True while a zoom session is active.
            return (mouseDown.Enable());
        }

        /// <summary>
        /// Presses with exactly Ctrl or exactly Shift held are left to the rolling-trim path. Other
        /// presses select the row, and Alt alone starts zoom and captures the mouse to this subtree
        /// so moves outside still arrive. The event argument may be null when called from the key
        /// handler.
        /// </summary>
        private void PreviewMouseDown_ThumbnailTrimSlider(object sender, MouseButtonEventArgs e) {
            if ((ModifierKeys.Control == Keyboard.Modifiers) || (ModifierKeys.Shift == Keyboard.Modifiers)) return;

            Slider_GetFocus(sender, null);
            if (ModifierKeys.Alt == Keyboard.Modifiers) {
                ZoomMode(sender);
                Mouse.Capture(sender as UIElement, CaptureMode.SubTree);
            }
        }
        /// <summary>
        /// A press on the grid moves keyboard focus to the thumb of its child slider named "Drag",
        /// so arrow keys act on the playhead.
        /// </summary>
        private void PreviewMouseDown_ThumbnailTrimSlider_drag(object sender, MouseButtonEventArgs e) {
            var tSlider = (sender as Grid).FindVisualChild<ThumbnailSlider>();
            if (tSlider != null) {
                if (tSlider.Name == "Drag") {
                    Keyboard.Focus(tSlider.FindVisualChild<Thumb>());
                }
            }
        }

        /// <summary>
        /// Chooses the zoom anchor: the out handle under the mouse gives OutPos and the in handle
        /// gives InPos. Otherwise the cursor must hit the playhead track while missing both shaded
        /// ranges, or no zoom starts. The cursor is read in screen coordinates and converted into
        /// each element's space for the hit tests.
        /// </summary>
        private void ZoomMode(object sender) {
            ZoomEnum zoomType = ZoomEnum.Non;
            if (HiSlider.IsMouseOver) {
                zoomType = ZoomEnum.OutPos;
            }
            else if (LowSlider.IsMouseOver) {
                zoomType = ZoomEnum.InPos;
            }
            else {
                POINT Mpos = new POINT();
                NativeMethods.GetCursorPos(out Mpos);

                Point pos = new Point(Mpos.X, Mpos.Y);
                pos = Drag.PointFromScreen(pos);
                if (VisualTreeHelper.HitTest(Drag, pos) == null) return;

                pos = new Point(Mpos.X, Mpos.Y);
                pos = LowRange.PointFromScreen(pos);
                if (VisualTreeHelper.HitTest(LowRange, pos) != null) return;

                pos = new Point(Mpos.X, Mpos.Y);
                pos = HiRange.PointFromScreen(pos);
                if (VisualTreeHelper.HitTest(HiRange, pos) != null) return;
            }
            mouseDown.SetEnable();
            ZoomModeSlider(zoomType);
        }

        /// <summary>
        /// Gate for the ValueChanged handlers: while false they return at once, so the code clears
        /// it around every value it sets itself.
        /// </summary>
        bool LoadedFlag = false;

        /// <summary>
        /// Out handle changed. If it went below the in value it is pushed up to it, and the event
        /// argument is rebuilt with the corrected value. Otherwise a playhead past it is pulled
        /// back. Failing both, during a left-button drag without Ctrl the out value snaps to the
        /// saved playhead when within 15 px. Example: width 600 over a range of 300 gives 2 px per
        /// unit, so 15 px is 7.5 units; saved 100 and out 95 becomes 100.
        /// </summary>
        private void HiSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {

            if (!LoadedFlag) return;
            if (LowSlider.Value > HiValue) {
                LoadedFlag = false;
                HiValue = LowSlider.Value;
                LoadedFlag = true;
                e = new RoutedPropertyChangedEventArgs<double>(e.OldValue, HiValue);
            }
            else if (PosValue > HiValue && !IsThroughValueCheck) { // 堅牢性向上
                InOutEvent = true;
                PosValue = HiValue;
                InOutEvent = false;
            }
            else {
                // Hiのつかみより左側にある場合の試行錯誤
                // サムネイルの表示領域当たりの秒数(画素/秒)
                double durationOnWidth = (ActualWidth / (LowSlider.Maximum - LowSlider.Minimum));
                // 15pixel領域を秒数に換算
                double onPixelDurationValue = 15.0 / durationOnWidth;
                if (vm.dragStartCurrentPosition != -1
                && HiValue > vm.dragStartCurrentPosition - onPixelDurationValue
                && HiValue < vm.dragStartCurrentPosition + onPixelDurationValue
                && Mouse.LeftButton == MouseButtonState.Pressed
                && (Keyboard.Modifiers & ModifierKeys.Control) == 0
                ) {
                    LoadedFlag = false;
                    HiValue = vm.dragStartCurrentPosition;
                    LoadedFlag = true;
                    e = new RoutedPropertyChangedEventArgs<double>(e.OldValue, HiValue);
                }
            }

            // The shaded area is redrawn before bCallback can suppress the event; the event also
            // needs a loaded clip.
            HiRageRectWidth = HiRengeLeft;
            if (bCallback) return;
            if (HiValueChanged != null && LrdClip != null) {
                HiValueChanged(this, e);
            }
        }
        /// <summary>
        /// In handle changed, mirroring the out handler. An in value above the out handle is pulled
        /// down to it. Otherwise a playhead left of it is pulled forward, and the same 15 px snap
        /// to the saved playhead applies during a left-button drag without Ctrl.
        /// </summary>
        private void LowSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!LoadedFlag) return;
            if (LowValue > HiSlider.Value) {
                LoadedFlag = false;
                LowValue = HiSlider.Value;
                LoadedFlag = true;
                e = new RoutedPropertyChangedEventArgs<double>(e.OldValue, LowValue);
            }
            else {
                if (PosValue < LowValue && !IsThroughValueCheck) { // 堅牢性向上
                    InOutEvent = true;
                    PosValue = LowValue;
                    InOutEvent = false;
                }
                // Lowのつかみより右側にある場合の試行錯誤
                // サムネイルの表示領域当たりの秒数(画素/秒)
                double durationOnWidth = (ActualWidth / (LowSlider.Maximum - LowSlider.Minimum));
                // 15pixel領域を秒数に換算
                double onPixelDurationValue = 15.0 / durationOnWidth;
                if (vm.dragStartCurrentPosition != -1
                && vm.dragStartCurrentPosition - onPixelDurationValue < LowValue
                && LowValue < vm.dragStartCurrentPosition + onPixelDurationValue
                && Mouse.LeftButton == MouseButtonState.Pressed
                && (Keyboard.Modifiers & ModifierKeys.Control) == 0
                ) {
                    LoadedFlag = false;
                    LowValue = vm.dragStartCurrentPosition;
                    LoadedFlag = true;
                    e = new RoutedPropertyChangedEventArgs<double>(e.OldValue, LowValue);
                }
            }

            LowRageRectWidth = LowRengeRight;
            if (bCallback) return;
            if (LowValueChanged != null && LrdClip != null) {
                LowValueChanged(this, e);
            }
        }
        /// <summary>
        /// Position change argument used when InOutEvent is set, letting listeners tell playhead
        /// moves caused by in/out edits apart from ordinary ones by type.
        /// </summary>
        internal class poschangeEventArg : RoutedPropertyChangedEventArgs<double> {
            public poschangeEventArg(RoutedPropertyChangedEventArgs<double> e) : base(e.OldValue, e.NewValue) {
            }
        }
        /// <summary>
        /// Keeps the playhead inside the in/out range and ignores changes while playing or
        /// unloaded. From an old value of 0 an out-of-range value jumps to the in point. A value
        /// that was and stays beyond one edge is set to that edge. A value crossing out of range is
        /// clamped while the slider is dragged and reverted otherwise; e.g. in 10, out 100, old 50,
        /// new 120 without dragging returns to 50. Each correction returns without raising the
        /// event.
        /// </summary>
        private void PosSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (!LoadedFlag || IsPlaying) return;
            if (PosValue < LowValue || PosValue > HiValue) {
                if (e.OldValue == 0) {
                    PosValue = LowValue;
                    return;
                }
            }

            if (PosValue > HiValue && e.OldValue > HiValue) {
                PosValue = HiValue;
                return;
            }


            if (PosValue < LowValue && e.OldValue < LowValue) {
                PosValue = LowValue;
                return;
            }

            ThumbnailSlider tsl = sender as ThumbnailSlider;
            if (PosValue < LowValue) {
                if (tsl.IsDragging) {
                    PosValue = LowValue;
                    return;
                }
                PosValue = e.OldValue;
                return;
            }

            if (PosValue > HiValue) {
                if (tsl.IsDragging) {
                    PosValue = HiValue;
                    return;
                }
                PosValue = e.OldValue;
                return;
            }

            // Only an in-range change reaches listeners, and only when a live clip is loaded and
            // playback is off.
            if (PositionValueChanged != null && LrdClip != null
                && LrdClip.ref_count != 0 && !IsPlaying) {
                PositionValueChanged(LrdClip, InOutEvent ? new poschangeEventArg(e) : e);
            }
        }
        /// <summary>
        /// Raised by the out handler with the possibly corrected old and new out values.
        /// </summary>
        public event ValueChnagedHandler HiValueChanged; //epsiode内でHLの値変化
        public event ValueChnagedHandler LowValueChanged;//episode内でHLの値変化
        public event ValueChnagedHandler PositionValueChanged;//ポジションの値変化
        /// <summary>
        /// Raised once per rolling trim with the old and new in value.
        /// </summary>
        public event ValueChnagedHandler InOutValueChanged; //epsiode内でHLの値変化(wipe、不透明度のプロパティ用)

        /// <summary>
        /// Single-slot semaphore shared by ConstuructSliderContent, UpdateClipSliderValue and
        /// rolling drags; each holder releases it in a finally block.
        /// </summary>
        internal SemaphoreSlim eventFlag = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Provider for the normal strip, owned by this field; the zoom halves use HiProvider and
        /// LowProvider.
        /// </summary>
        private shared_ref<ILrdPixProvider> provider = null;//Thumbnail用
        private shared_ref<ILrdPixProvider> HiProvider = null;
        private shared_ref<ILrdPixProvider> LowProvider = null;


        /// <summary>
        /// Shared reference to the loaded clip, replaced (old reference disposed first) on each
        /// load.
        /// </summary>
        internal shared_ref<ILrdClip> LrdClip = null;

        internal object clock = new object();

        /// <summary>
        /// While true, position events are sent as poschangeEventArg.
        /// </summary>
        internal bool InOutEvent = false;

        /// <summary>
        /// Margin in pixels removed from both top and bottom of the grid height.
        /// </summary>
        private double DefMargin = 3;

        /// <summary>
        /// Rounded-up cell count the strip was last built for.
        /// </summary>
        private ulong PreNeedThubnailCount = 0;

        /// <summary>
        /// Width of the shaded area right of the out handle: width times the share of the range
        /// above it. Example: width 600, range 0 to 300, out at 240 gives 600 * 60 / 300 = 120. At
        /// or past the maximum it is 0.
        /// </summary>
        private double HiRengeLeft {
            get {
                if (HiSlider.Value >= HiSlider.Maximum) {
                    return 0;
                }
                return width * (HiSlider.Maximum - HiSlider.Value) / (HiSlider.Maximum - HiSlider.Minimum);
            }
        }
        /// <summary>
        /// Width of the shaded area left of the in handle: width 600, range 0 to 300 and in at 30
        /// give 600 * 30 / 300 = 60. At or below the minimum it is 0.
        /// </summary>
        private double LowRengeRight {
            get {
                if (LowSlider.Value <= LowSlider.Minimum) {
                    return 0;
                }
                return width * (LowSlider.Value - LowSlider.Minimum) / (LowSlider.Maximum - LowSlider.Minimum);
            }
        }

        /// <summary>
        /// Arrow keys for the focused thumb. Ctrl+Shift with Left or Right moves the playhead by
        /// 10, stopping at the in or out point. Shift alone moves the in or out handle by 10,
        /// leaving range checks to the ValueChanged handlers. Both blocks run, but their modifier
        /// tests exclude each other.
        /// </summary>
        internal void ThumbanilSlider_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Left || e.Key == Key.Right) {
                    if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                        var el = FocusManager.GetFocusedElement(Application.Current.MainWindow);
                        if (el != null && el is Thumb) {
                            var thumbSlider = (el as UIElement).FindVisualParent<ThumbnailSlider>();
                            if (thumbSlider == null) return;
                            if (thumbSlider.Name == "Drag") {
                                if (e.Key == Key.Left) {
                                    if (PosValue - 10 <= LowValue) {
                                        PosValue = LowValue;
                                    }
                                    else {
                                        PosValue -= 10;
                                    }
                                }
                                else if (PosValue + 10 >= HiValue) {
                                    PosValue = HiValue;
                                }
                                else {
                                    PosValue += 10;
                                }

                            }
                        }
                    }
                    if (ModifierKeys.Shift == Keyboard.Modifiers) {
                        var el = FocusManager.GetFocusedElement(Application.Current.MainWindow);
                        if (el != null && el is Thumb) {
                            var thumbSlider = (el as UIElement).FindVisualParent<ThumbnailSlider>();
                            if (thumbSlider == null) return;
                            if (thumbSlider.Name == "LowSlider") {
                                if (e.Key == Key.Left) {
                                    LowValue -= 10;
                                }
                                else {
                                    LowValue += 10;
                                }
                            }
                            else if (thumbSlider.Name == "HiSlider") {
                                if (e.Key == Key.Left) {
                                    HiValue -= 10;
                                }
                                else {
                                    HiValue += 10;
                                }
                            }
                        }
                    }
                }
            }
            catch {
            }
        }

        private void PreviewKeyDown_ThumbnailTrimSlider(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// A touch records its position and starts the one-second hold timer used to enter zoom.
        /// </summary>
        private void ThumbanilSlider_TouchDown(object sender, TouchEventArgs e) {
            //タッチ位置を取得
            mouseDown.mouseSet(e.GetTouchPoint(this).Position);
        }

        /// <summary>
        /// With b false, leaves zoom: the normal strip is shown again and both zoom lists are
        /// emptied. With b true, hides the normal strip and narrows the range to one unit per 24 px
        /// on each side of the anchor. It queues zoom decodes and fills the two zoom stacks,
        /// splitting the centre picture at the anchor. Exceptions end it quietly.
        /// </summary>
        internal async void ZoomModeSlider(ZoomEnum zoom, bool b = true) {
            try {
                #region 表示
                if (b) {
                    ThumbnailStack.Visibility = Visibility.Hidden;
                }
                else {
                    ThumbnailStack.Visibility = Visibility.Visible;
                    LowSourceList.Clear();
                    HiSourceList.Clear();
                    return;
                }
                #endregion

                #region 基準位置
                double value = 0;
                // Anchored on a handle, the playhead track is disabled so only that handle moves;
                // ThumbanilCloseAnimation enables it again.
                if (zoom == ZoomEnum.InPos || zoom == ZoomEnum.OutPos) Drag.IsEnabled = false;
                ThumbnailSlider sl = null;
                if (zoom == ZoomEnum.InPos) {
                    value = LowValue;
                    sl = LowSlider;
                }
                else if (zoom == ZoomEnum.OutPos) {
                    value = HiValue;
                    sl = HiSlider;
                }
                else {
                    // Maps the mouse x on the track to a value: a 600 px track over a range of 300
                    // is 2 px per unit, so x 250 gives 125.
                    double pos = Mouse.GetPosition(Drag).X;
                    var durationSize = Drag.ActualWidth / (Drag.Maximum - Drag.Minimum);
                    value = Drag.Minimum + pos / durationSize;
                }

                #endregion

                #region 領域の分割
                // Splits the control at the anchor. Range 0 to 300, width 600 and anchor 150 give
                // r 0.5, a boundary at 300 px and 12 units each side, so the range becomes 138 to
                // 162.
                var r = (value - Minimum) / (Maximum - Minimum);
                var currentFramePic = (int)(r * NeedThumbnailCount);
                var boundary = r * this.ActualWidth;
                ZoomThumbnailStack1.Width = boundary;
                ZoomThumbnailStack2.Width = this.ActualWidth - boundary;
                //まあてきとう
                var lowFramesCountTmp = (int)(boundary / 24);
                var hiFramesCountTmp = (int)((this.ActualWidth - boundary) / 24);

                // Range and shaded areas change with the handlers gated off so nothing clamps or
                // fires meanwhile.
                LoadedFlag = false;
                Minimum = value - lowFramesCountTmp;
                Maximum = value + hiFramesCountTmp;
                HiRageRectWidth = HiRengeLeft;
                LowRageRectWidth = LowRengeRight;
                LoadedFlag = true;
                #endregion

                //コントロールの長さ = サムネイルの数
                if (zoom == ZoomEnum.Non) PosValue = value;
                #region 仮想化リスト
                // The centre picture is taken from the normal strip, so with no containers the
                // zoom stays empty.
                if (SourceList.Count() == 0) return;
                // A cell index past the last container falls back to the first.
                if (currentFramePic > SourceList.Count() - 1) {
                    currentFramePic = 0;
                }
                var currentThumbnail = SourceList.ElementAt(currentFramePic).thumbnail;
                // Slot count per side is the larger half's rounded-up cell count.
                int maxi = (int)Math.Max(Math.Ceiling(LowNeedThumbnailCount), Math.Ceiling(HiNeedThumbnailCount));
                // Frame numbers step by 4: right of the anchor from the anchor upward, left from 4
                // below it downward. Anchor 150 with three slots gives 150, 154, 158 and 146, 142,
                // 138.
                int hcp = (int)value;
                int lcp = (int)value - 4;
                List<int> temphcp = new List<int>();
                List<int> templcp = new List<int>();
                for (int i = 0; i < maxi; i++) {
                    temphcp.Add(hcp);
                    hcp += 4;
                    templcp.Add(lcp);
                    lcp -= 4;
                }
                ZoomThumbnails(temphcp, templcp);

                // All three providers must be alive; otherwise the zoom stacks keep only what was
                // cleared.
                if (provider == null || provider.ref_count == 0) return;
                if (LowProvider == null || LowProvider.ref_count == 0) return;
                if (HiProvider == null || HiProvider.ref_count == 0) return;

                //表示秒単位の境 = NeedThumbanilFrameSize.Width(342.22) / 24 = ~14..
                //nfsw:boundary = n*cow:cowtmp
                //cowtmp = boundary % nfsw。セグメント幅/nfswの余りをセグメント幅に適用するとセグメント幅に対応する絵がなかったため。
                //cow=320/nfsw*cowtmp。この部分を本来のセグメント間隔から切り出すことで当該の秒数単位の表示を可能にする
                int cow = (int)(boundary / NeedThumbnailFrameSize.Width % 1.0 * 320);
                cow = (cow == 0) ? 1 : cow;

                // The picture is fetched off the UI thread; the awaited result carries the bitmap
                // in Item2.
                var centerPix = await GD.TaskStart(Task.Factory.StartNew(() => {
                    return GetPixFromProvider(provider, (uint)currentFramePic);
                }), "");
                if (centerPix == null) return;
                //小数点以下算出（currentFramePic変数はsession＊４秒のためゼロにならず）
                CroppedBitmap c1 = new CroppedBitmap(centerPix.Item2, new Int32Rect(0, 0, cow, 180));
                LowSourceList.Add(new ThumbNailContainerForEdit(ClipID, 0, LowProvider, this, ZoomThumbnailStack1, c1, true));
                CroppedBitmap c2 = new CroppedBitmap(centerPix.Item2, new Int32Rect(cow, 0, 320 - cow, 180));
                HiSourceList.Add(new ThumbNailContainerForEdit(ClipID, 0, HiProvider, this, ZoomThumbnailStack2, c2, true));

                // Stops if the zoom session ended while the centre picture was fetched.
                if (!mouseDown.Enable()) return;
                // Cell indexes in the normal strip walk outward one per slot: leftward stopping at
                // 0, rightward stopping at NeedThumbnailCount.
                int hcp2 = (currentFramePic > NeedThumbnailCount) ? (int)NeedThumbnailCount : currentFramePic;
                int lcp2 = (currentFramePic < 0) ? 0 : currentFramePic;
                for (int i = 1; i < maxi; i++) {
                    try {
                        lcp2 = ((lcp2 - 1) < 0) ? 0 : lcp2 - 1;
                        var lowpix = await GD.TaskStart(Task.Factory.StartNew(() => {
                            return GetPixFromProvider(provider, (uint)lcp2);
                        }), "");
                        if (lowpix == null) return;
                        LowSourceList.Add(new ThumbNailContainerForEdit(ClipID, (uint)i, LowProvider, this, ZoomThumbnailStack1, lowpix.Item2, true));

                        hcp2 = ((hcp2 + 1) > NeedThumbnailCount) ? (int)NeedThumbnailCount : hcp2 + 1;
                        var hipix = await GD.TaskStart(Task.Factory.StartNew(() => {
                            return GetPixFromProvider(provider, (uint)hcp2);
                        }), "");
                        if (hipix == null) return;
                        HiSourceList.Add(new ThumbNailContainerForEdit(ClipID, (uint)i, HiProvider, this, ZoomThumbnailStack2, hipix.Item2, true));
                    }
                    catch {
                    }
                }

                // Each side then gets further containers, one per slot index, holding the zoom
                // provider and no preset picture.
                for (int i = 0; i < maxi; i++) {
                    try {
                        LowSourceList.Add(new ThumbNailContainerForEdit(ClipID, (uint)i, LowProvider, this, ZoomThumbnailStack1, null, true));
                        HiSourceList.Add(new ThumbNailContainerForEdit(ClipID, (uint)i, HiProvider, this, ZoomThumbnailStack2, null, true));
                    }
                    catch {
                    }
                }
                #endregion
                //ズームモードスタート時点ではPosition=Valueでつかみはドラッグ状態ではできる。
                if (sl != null) {
                    // Focuses the anchored handle's thumb so the drag and keys continue on it.
                    sl.FindVisualChild<Thumb>().Focus();
                }
            }
            catch {
            }
        }

        //リストビューのスライダーの移動でデータを計算する
        //余りをTrimの位置+移動分の和に適用するとInとOutでProviderが違う場合に値(OutValue-InValue)に
        //対して画像(provider.MaxKeyFrame-1)が合わないことがおきる。
        public double RollingTrim(object sender, double diff) {
            // Moves in and out together by diff (in range units) and returns the amount applied.
            // Moves that would cross Minimum or Maximum are cut to reach it, e.g. in 10, minimum 0
            // and diff -15 apply -10. During a left drag without Ctrl, an edge landing within 15
            // px of the saved playhead is moved exactly onto it: in 95 with diff 3 near a saved
            // 100 applies 5. Zero returns without changes.
            if (LowSlider.ActualWidth == 0) return 0;

            double subdiff = Math.Round(diff);
            var durationSize = (ActualWidth / (LowSlider.Maximum - LowSlider.Minimum));
            double onPixelDurationValue = 15.0 / durationSize;

            //MINMAXよりも移動後の`Valueが小さい場合はMIN以下にならないように合わせる
            if ((LowValue + diff) < Minimum) {
                subdiff = Minimum - LowValue;
            }
            else if (HiValue + diff > Maximum) {
                subdiff = Maximum - HiValue;
                //つかんでいる最中かどうか
            }
            else if ((Mouse.LeftButton == MouseButtonState.Pressed)
                && (Keyboard.Modifiers & ModifierKeys.Control) == 0) {
                int v = (vm.dragStartCurrentPosition == -1) ? 0 : vm.dragStartCurrentPosition;
                //マーカ位置と IN/OUT 位置が重なる
                if (LowValue + subdiff > v - onPixelDurationValue
                    && LowValue + subdiff < v + onPixelDurationValue) {
                    var t = (v - subdiff) - LowValue;
                    subdiff += t;
                }
                else if (HiValue + subdiff < (v + onPixelDurationValue)
                    && HiValue + subdiff > (v - onPixelDurationValue)) {
                    var t = (v - subdiff) - HiValue;
                    subdiff += t;
                }
                else {
                    // The drag origin advances to the current pointer only in this branch;
                    // clamped, snapped or non-drag moves leave it unchanged.
                    SliderStartPos = TmpSliderStartPos;
                }
            }

            if (subdiff == 0)
                return 0;
            try {
                // Handlers are gated off so the two edge changes are neither clamped nor reported
                // individually; one InOutValueChanged reports the old and new in value instead.
                LoadedFlag = false;
                var tmp = LowValue;
                LowValue += subdiff;
                // After each edge moves, the playhead is pulled back inside if that edge passed
                // it.
                if (PosValue < LowSlider.Value) {
                    PosValue = LowSlider.Value;
                }

                HiValue += subdiff;
                if (PosValue > HiSlider.Value) {
                    PosValue = HiSlider.Value;
                }
                HiRageRectWidth = HiRengeLeft;
                LowRageRectWidth = LowRengeRight;
                if (InOutValueChanged != null) {
                    InOutValueChanged(sender, new RoutedPropertyChangedEventArgs<double>(tmp, LowValue));
                }
            }
            catch {
            }
            finally {
                LoadedFlag = true;
            }
            return subdiff;
        }

        /// <summary>
        /// Drag origin on the playhead track; an empty point means no rolling drag is in progress.
        /// </summary>
        private Point SliderStartPos = new Point();

        /// <summary>
        /// Rolling trim driver. It needs Shift held with the left button, and exactly one selected
        /// item in normal mode or exactly two in setting mode. The first move records the origin,
        /// captures the mouse, saves the playhead and hides it. Later moves turn the pixel offset
        /// into range units and pass it to RollingTrim; a range of 300 over 600 px gives 0.5 per
        /// px, so 20 px is 10.
        /// </summary>
        private async void MouseMove_ThumbnailTrimSlider(object sender, MouseEventArgs e) {
            if (
                ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                    != (ModifierKeys.Control | ModifierKeys.Shift))
                || (e.LeftButton != MouseButtonState.Pressed)
            ) {
                SliderStartPos = new Point();
                return;
            }

            MainWindow tmain = Application.Current.MainWindow as MainWindow;
            if (tmain == null) return;
            LrdThumbnailDetailView detail = tmain.uPage as LrdThumbnailDetailView;
            if (detail != null) {
                var sel = detail.DetailView.SelectedItems;
                if (sel != null) {
                    if (sel.Count != 1 && !detail.GetSettingMode() || sel.Count != 2 && detail.GetSettingMode()) {
                        SliderStartPos = new Point();
                        return;
                    }
                }
            }

            if (SliderStartPos == new Point()) {//マウス座標の始点定義
                SliderStartPos = e.GetPosition(Drag);
                (sender as UIElement).CaptureMouse();
                vm.dragStartCurrentPosition = (int)PosValue;
                vm.IsPosVisible = false;
                return;
            }
            try {
                // Held so a drag step never overlaps a load or value refresh.
                await eventFlag.WaitAsync();
                if (LowSlider.ActualWidth == 0) return;
                Point pos = e.GetPosition(Drag);
                Point tmp = pos;
                var durationSize = (Maximum - Minimum) / LowSlider.ActualWidth;
                var dragsize = (pos.X - SliderStartPos.X) * durationSize;

                // Current pointer, adopted as the new origin by RollingTrim when no clamp or snap
                // applies.
                TmpSliderStartPos = tmp;
                RollingTrim(sender, dragsize);
            }
            catch {
            }
            finally {
                eventFlag.Release();
            }
        }
        /// <summary>
        /// Enters zoom once the hold detector reports a touch held for a second within the drag
        /// distance, capturing the touch to this subtree.
        /// </summary>
        private void ThumbanilSlider_TouchMove(object sender, TouchEventArgs e) {
            if (!mouseDown.Enable()) {
                if (mouseDown.condition(e.GetTouchPoint(sender as UIElement).Position)) {
                    ZoomMode(sender);
                    e.TouchDevice.Capture(sender as UIElement, CaptureMode.SubTree);
                    return;
                }
            }
        }
        private Point TmpSliderStartPos = new Point();

        /// <summary>
        /// Cancels every container, then in the background cancels and disposes copies of the three
        /// providers. The cancel step runs only the first time for this instance, while the copies
        /// are disposed on every call.
        /// </summary>
        internal void ProviderCancel() {
            if (LowSourceList != null) {
                LowSourceList.ForEach(p => p.Cancel());
            }
            if (HiSourceList != null) {
                HiSourceList.ForEach(p => p.Cancel());
            }
            if (SourceList != null) {
                SourceList.ForEach(p => p.Cancel());
            }
            GD.TaskStart(Task.Factory.StartNew(arg => {
                var object_real = arg as Tuple<shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>, bool>;
                try {
                    if (!bPorvider_dipose) {
                        bPorvider_dipose = true;
                        CancelProvider(object_real.Item1);
                        CancelProvider(object_real.Item2);
                        CancelProvider(object_real.Item3);
                        object_real.Item1?.Dispose();
                        object_real.Item2?.Dispose();
                        object_real.Item3?.Dispose();
                    }
                    return;
                }
                catch {
                    return;
                }
                finally {
                    object_real.Item1?.Dispose();
                    object_real.Item2?.Dispose();
                    object_real.Item3?.Dispose();
                }

            }, new Tuple<shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>, shared_ref<ILrdPixProvider>, bool>(provider == null ? null : provider.shared_copy()
                , HiProvider == null ? null : HiProvider.shared_copy(), LowProvider == null ? null : LowProvider.shared_copy(), bPorvider_dipose)));
        }

        private bool bPorvider_dipose = false;

        /// <summary>
        /// When the left button is up, ends any rolling drag and zoom session, shows the playhead
        /// again and releases capture.
        /// </summary>
        private void PreviewMouseUp_ThumbnailTrimSlider(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                return;
            }
            SliderStartPos = new Point();
            ThumbanilCloseAnimation();
            vm.IsPosVisible = true;
            (sender as UIElement).ReleaseMouseCapture();
        }

        private void ThumbanilSlider_TouchUp(object sender, TouchEventArgs e) {
            (sender as UIElement).ReleaseTouchCapture(e.TouchDevice);
        }

        /// <summary>
        /// Asks a live provider to stop decoding through its own copy. Null or released references
        /// are ignored and ILrdCoreException is swallowed, while other exceptions reach the caller.
        /// </summary>
        private void CancelProvider(shared_ref<ILrdPixProvider> provider) {
            if (provider != null && provider.ref_count != 0) {
                var temp = provider.shared_copy();
                try {
                    temp.invoke("Cancel");
                    return;
                }
                catch (ILrdCoreException) {
                    return;
                }
                finally {
                    if (temp != null && temp.ref_count != 0) temp.Dispose();
                }
            }
        }

        /// <summary>
        /// Fetches picture number from a live provider through its own copy and freezes it for use
        /// on the UI thread; any failure, a null reference or a released one gives null.
        /// </summary>
        private BitmapSource GetPixFromProvider(shared_ref<ILrdPixProvider> provider, uint number) {
            if (provider != null && provider.ref_count != 0) {
                var temp = provider.shared_copy();
                try {
                    var ret = temp.invoke("GetPix", new object[] { number }) as BitmapSource;
                    if (ret != null) ret.Freeze();
                    return ret;
                }
                catch {
                    return null;
                }
                finally {
                    if (temp != null) temp.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Ends a zoom session. It clears the tracker, cancels the zoom containers and providers
        /// (without disposing them) and re-enables the playhead track. It then either exits zoom at
        /// once when a side is empty, or plays close animations from the highest slot down to 1. In
        /// every case it re-reads the clip values, which restores the range narrowed by zoom.
        /// </summary>
        private void ThumbanilCloseAnimation() {
            if (mouseDown.Enable()) {
                try {
                    mouseDown.clear();
                    if (LowSourceList != null) {
                        LowSourceList.ForEach(p => p.Cancel());
                    }
                    if (HiSourceList != null) {
                        HiSourceList.ForEach(p => p.Cancel());
                    }
                    List<shared_ref<ILrdPixProvider>> canList = new List<shared_ref<ILrdPixProvider>>();
                    canList.Add(HiProvider);
                    canList.Add(LowProvider);
                    foreach (var cancelProvider in canList) {
                        GD.TaskStart(Task.Factory.StartNew(arg => {
                            var object_real = arg as shared_ref<ILrdPixProvider>;
                            CancelProvider(object_real);
                        }, cancelProvider));
                    }
                    #region 1枚絵点数計算
                    Drag.IsEnabled = true;
                    // With one side empty the stacks are dropped immediately rather than animated.
                    if (LowSourceList.Count == 0 || HiSourceList.Count == 0) {//空でなければIsEnabledが絵が再生されなくなる
                        ZoomModeSlider(ZoomEnum.Non, false);
                    }
                    else {
                        for (int i = Math.Min(Math.Min((int)Math.Max(Math.Ceiling(LowNeedThumbnailCount), Math.Ceiling(HiNeedThumbnailCount)), ZoomThumbnailStack1.Items.Count), ZoomThumbnailStack2.Items.Count); i > 0; i--) {
                            try {
                                (ZoomThumbnailStack1.Items[i] as ThumbNailContainerForEdit).CloseAnimiation();
                                (ZoomThumbnailStack2.Items[i] as ThumbNailContainerForEdit).CloseAnimiation((i == 1));
                            }
                            catch {
                            }
                        }
                    }
                    #endregion
                    return;
                }
                catch {
                    return;
                }
                finally {
                    UpdateClipSliderValue(true);
                }
            }
            // Outside zoom only the hold tracker is reset.
            mouseDown.clear();
        }
        #endregion

        /// <summary>
        /// Binds the three lists to their stacks and, if the shared container settings are not set
        /// yet, takes them from the main window; the view model comes from the "SVM" resource.
        /// </summary>
        public ThumbnailTrimSlider() {
            this.InitializeComponent();
            ThumbnailStack.ItemsSource = this.SourceList;
            ZoomThumbnailStack1.ItemsSource = this.LowSourceList;
            ZoomThumbnailStack2.ItemsSource = this.HiSourceList;
            if (ThumbNailContainerForEdit.settings == null) {
                MainWindow tmain = Application.Current.MainWindow as MainWindow;
                if (tmain != null) {
                    ThumbNailContainerForEdit.settings = tmain.MediaApplicationSettings;
                }
            }
            vm = this.TryFindResource("SVM") as LrdSliderForTrimVm;
        }
        /// <summary>
        /// DataContext change: when switching from one EditImageFile to another with a different
        /// IntID, ClipID follows, which reloads the control. Changes to or from other values are
        /// ignored.
        /// </summary>
        private void DataChange(object sender, DependencyPropertyChangedEventArgs e) {
            if ((e.NewValue is EditImageFile) && (e.OldValue is EditImageFile)) {
                if (((EditImageFile)e.NewValue).IntID != ((EditImageFile)e.OldValue).IntID) {
                    ClipID = ((EditImageFile)e.NewValue).IntID;
                }
            }
        }

        #region modeChange
        /// <summary>
        /// Entering a thumb with the left button down and that thumb not dragging hands the event
        /// to the playhead track, except while Shift drives a rolling trim.
        /// </summary>
        private void SliderThumb_MouseEnter(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                if (Keyboard.Modifiers == ModifierKeys.Shift) return;
                var name = sender as Thumb;
                if (name != null) {
                    if (!name.IsDragging) {
                        Drag.MouseMouseEvent(e);
                    }
                }
            }
        }

        /// <summary>
        /// Double clicks are marked handled so they go no further.
        /// </summary>
        private void Slider_DoubleClick(object sender, MouseEventArgs e) {
            e.Handled = true;
        }

        //thumbが枠外に描写されるのでその対策
        private Point ThumbMovePoint = new Point();
        //何故かViewが色々書き換わる時があるのでViewのスライダーのサムネイルの長さで確認
        private void SliderThum_MouseMove(object sender, MouseEventArgs e) {
            // While the left button is down without Shift, the first move records an origin. After
            // that, only moves of 1 or 2 px nudge the playhead by the truncated value distance and
            // advance the origin; 2 px at 2 px per unit adds 1. Larger jumps are ignored, and
            // releasing the button or an error resets the origin.
            if (e.LeftButton == MouseButtonState.Pressed) {
                try {
                    if (Keyboard.Modifiers == ModifierKeys.Shift) return;
                    if (ThumbMovePoint == new Point()) {
                        ThumbMovePoint = e.GetPosition(Drag);
                        return;
                    }
                    else {
                        Point thumbpos = e.GetPosition(Drag);
                        var movex = thumbpos.X - ThumbMovePoint.X;
                        var zoomsizex = Drag.ActualWidth / (Drag.Maximum - Drag.Minimum);

                        if (Math.Abs(movex) <= 2 && movex != 0) {
                            Drag.Value += (int)(movex / zoomsizex);
                            ThumbMovePoint = e.GetPosition(Drag);
                        }
                    }
                }
                catch {
                    ThumbMovePoint = new Point();
                }
            }
            else {
                ThumbMovePoint = new Point();
            }
        }

        /// <summary>
        /// Hold detector for touch zoom: mouseSet starts a one-shot one-second timer, and its
        /// Elapsed handler runs on a thread-pool thread and sets bElapsed.
        /// </summary>
        private class mouseDownClass {
            Point pos;
            bool bEnable;
            System.Timers.Timer timer;
            bool bElapsed;
            internal mouseDownClass() {
                pos = new Point();
            }
            internal void clear() {
                pos = new Point();
                if (timer != null)
                    timer.Stop();
                bElapsed = false;
                bEnable = false;
            }
            internal void mouseSet(Point p) {
                pos = p;
                bElapsed = false;
                bEnable = false;
                if (timer != null) {
                    timer.Stop();
                    timer = null;
                }

                if (timer == null) {
                    timer = new System.Timers.Timer(1000);
                    timer.AutoReset = false;
                    timer.Elapsed += Elapsed_Timer;
                }
                timer.Start();
            }
            internal bool Enable() {
                return bEnable;
            }
            internal void SetEnable() {
                bEnable = true;
            }
            /// <summary>
            /// True once the hold time has passed with the pointer within the system horizontal
            /// drag distance and zoom not yet active. A larger move restarts the timer from the new
            /// point, so the hold must begin again.
            /// </summary>
            internal bool condition(Point e) {
                if (bElapsed && Math.Abs(pos.X - e.X) < SystemParameters.MinimumHorizontalDragDistance) {
                    if (bEnable) return false;
                    return true;
                }
                if (bElapsed || ((timer != null) && (Math.Abs(pos.X - e.X) > SystemParameters.MinimumHorizontalDragDistance))) {
                    timer.Stop();
                    timer.Start();
                    bElapsed = false;
                    pos = e;
                }
                return false;
            }

            void Elapsed_Timer(object sender, System.Timers.ElapsedEventArgs e) {
                bElapsed = true;
            }
        }
        #endregion modeChange

        /// <summary>
        /// Saves the playhead and hides it while the out handle is dragged.
        /// </summary>
        public void HiThumbDragStart() {
            if (vm != null)
                vm.dragStartCurrentPosition = (int)PosValue;
            if (vm != null)
                vm.IsPosVisible = false;
        }

        /// <summary>
        /// After an out-handle drag, the saved playhead comes back if it is not past the out point,
        /// otherwise it sits at the out point; only the out side is compared. The saved value is
        /// then reset to -1.
        /// </summary>
        public void HiThumbDragEnd() {
            //アウトの位置
            if (vm == null) return;
            InOutEvent = true;

            if (vm.dragStartCurrentPosition <= HiValue) {
                PosValue = vm.dragStartCurrentPosition;
            }
            else {//反対側はカーソール場所に寄らず
                PosValue = HiValue;
            }
            InOutEvent = false;
            vm.dragStartCurrentPosition = -1;
            if (vm != null)
                vm.IsPosVisible = true;
        }

        /// <summary>
        /// Saves the playhead and hides it while the in handle is dragged.
        /// </summary>
        public void LowThumbDragStart() {
            vm.dragStartCurrentPosition = (int)PosValue;
            if (vm != null)
                vm.IsPosVisible = false;
        }

        /// <summary>
        /// After an in-handle drag, the saved playhead returns if it is not before the in point,
        /// otherwise it sits at the in point; only the in side is compared.
        /// </summary>
        public void LowThumbDragEnd() {
            InOutEvent = true;
            if (vm.dragStartCurrentPosition >= LowValue) {
                PosValue = vm.dragStartCurrentPosition;
            }
            else {
                PosValue = LowValue;
            }
            InOutEvent = false;
            vm.dragStartCurrentPosition = -1;
            if (vm != null) vm.IsPosVisible = true;
        }
    }
}
