/*
 * Draws a video scrubber: a main seek slider shaded by clip boundaries and BGM segment bands, an
 * in/out selection, and one or two overlay sliders per marker placed on markerGrid. Its seek scale
 * is the total frame count of all clips, which SetClipsFrames stores in Maximum. Marker and in/out
 * positions in vm.MWVM are held in the player scale (inOut.duration) and pass through
 * ConvertPlayerScale in both directions. Marker redraws are requested through
 * vm.MWVM.updateSlider, which is throttled and answered by SetMarkerFrame. The async rebuilds
 * compare generation counters so that results from a superseded call are dropped. _markerSliderMap
 * links each marker id to the sliders currently on screen for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Tools;
using Newtonsoft.Json.Linq;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdMultiRangePreviewSlider.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdMultiRangePreviewSlider : UserControl
    {
        /// <summary>
        /// Subscription to the redraw signal; it is created in multiSlider_Loaded and disposed in
        /// multiSlider_Unloaded.
        /// </summary>
        private IDisposable disps;

        /// <summary>
        /// Called by Slider_ValueChange with the index of the clip under the main slider and the
        /// frame offset inside that clip.
        /// </summary>
        public ClipCurrentPosChangeForSliderChange posChnaged = null;
        /// <summary>
        /// Invoked with true before and false after SetClipsFrames changes Maximum and
        /// SelectionEnd, bracketing that update.
        /// </summary>
        public SetPositionUpdateFlagHander SetPositionUpdateFlag = null;
        /// <summary>
        /// Receives every value change of the main slider, before any clip lookup is done.
        /// </summary>
        public ValueChnagedHandler ValueChanged = null;
        public LrdMultiRangePreviewSliderVm vm = null;
        /// <summary>
        /// Frame count of each clip, in timeline order; their sum becomes Maximum, and
        /// Slider_ValueChange walks them in this order.
        /// </summary>
        private List<ulong> Frames = null;
        /// <summary>
        /// BGM segments as (type, start frame, length in frames), all in the same frame units as
        /// Frames.
        /// </summary>
        private List<Tuple<LrdStoryboardBGMSegmentType, ulong, ulong>> bgmFrames = null;
        /// <summary>
        /// Marker id to its sliders: first the start slider, then the paired end slider if one
        /// exists.
        /// </summary>
        private readonly Dictionary<string, List<Slider>> _markerSliderMap = new Dictionary<string, List<Slider>>();
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private SolidColorBrush bgmseg_color = new SolidColorBrush(Colors.Yellow);
        private SolidColorBrush seg_color = new SolidColorBrush(Color.FromRgb(127, 251, 255));

        /// <summary>
        /// DataContext must already hold a LrdMultiRangePreviewSliderVm once InitializeComponent
        /// returns, because vm is dereferenced immediately after.
        /// </summary>
        public LrdMultiRangePreviewSlider()
        {
            this.InitializeComponent();
            vm = DataContext as LrdMultiRangePreviewSliderVm;
            vm.View = this;
            try
            {
                // If the main window is not a MainWindow, the conditional access leaves MWVM null.
                vm.MWVM = (Application.Current.MainWindow as MainWindow)?.MWVM;
            }
            catch { }
            // A RefreshMarkerSlider notification carries a bool that shows or hides marker
            // positions; an argument of any other type throws on the cast and is ignored.
            NotificationMessage.Instance.addRegister(NotifyMessageEnum.RefreshMarkerSlider.ToString(), (arg) =>
            {
                try
                {
                    bool print = (bool)arg;
                    if (vm != null)
                    {
                        vm.IsPosVisible = print;
                    }
                }
                catch { }
            });
        }

        ~LrdMultiRangePreviewSlider()
        {
            NotificationMessage.Instance.UnRegister(NotifyMessageEnum.RefreshMarkerSlider.ToString());
        }


        /// <summary>
        /// Captures the UI SynchronizationContext at load time so that SetMarkerFrame, which
        /// rebuilds UI elements, runs on the UI thread. Throttle collapses a burst of signals into
        /// one redraw, emitted after 100 ms of quiet. Values of 1 or more request a redraw and are
        /// reset to 0 first; a 0 that passes the throttle is ignored.
        /// </summary>
        private void multiSlider_Loaded(object sender, RoutedEventArgs e)
        {
            var uiThread = System.Threading.SynchronizationContext.Current;
            disps = vm.MWVM?.updateSlider
                        .Throttle(TimeSpan.FromMilliseconds(100))
                        .ObserveOn(uiThread)
                        .Subscribe(p =>
                        {
                            if (p >= 1)
                            {
                                vm.MWVM.updateSlider.Value = 0;
                                SetMarkerFrame();
                            }
                        });
        }

        private void multiSlider_Unloaded(object sender, RoutedEventArgs e)
        {
            disps?.Dispose();
        }

        /// <summary>
        /// Upper bound of the seek scale: the total clip frame count, as set by SetClipsFrames.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(LrdMultiRangePreviewSlider), new UIPropertyMetadata(1.0));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(LrdMultiRangePreviewSlider), new UIPropertyMetadata(1.0));

        /// <summary>
        /// Current position of the main slider, in seek-scale frames.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(LrdMultiRangePreviewSlider), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Slider used for marker overlays. SuppressValueChanged lets code move the slider without
        /// its ValueChanged handlers writing the new value back into the marker.
        /// </summary>
        public class markerSlider : Slider
        {
            public bool SuppressValueChanged { get; set; } = false;

            private LrdMultiRangePreviewSliderVm vm;
            /// <summary>
            /// Static, so it is shared by every marker slider: it is true between the start and the
            /// end of any thumb drag.
            /// </summary>
            public static bool draggingThumb = false;

            public markerSlider(LrdMultiRangePreviewSliderVm _vm)
            {
                vm = _vm;
            }

            /// <summary>
            /// While a drag is in progress the ValueChanged handlers report updates with updatedb
            /// false. Only the final update on drag completion sets it to true.
            /// </summary>
            protected override void OnThumbDragCompleted(DragCompletedEventArgs args)
            {
                draggingThumb = false;
                if (DataContext is markerInfo info)
                {
                    info.updatedb = true;
                    vm.MarkerUpdate?.Invoke(ChangeType.Update, info);
                }
            }

            protected override void OnThumbDragStarted(DragStartedEventArgs e)
            {
                draggingThumb = true;
            }
        }

        /// <summary>
        /// Removes both sliders of the marker from the grid and from the map. Unknown ids do
        /// nothing.
        /// </summary>
        public void RemoveMarkerSliders(string markerId)
        {
            if (_markerSliderMap.TryGetValue(markerId, out var sliders))
            {
                foreach (var slider in sliders)
                    markerGrid.Children.Remove(slider);
                _markerSliderMap.Remove(markerId);
                vm.MWVM.updateSlider.Value = 0;
            }
        }

        /// <summary>
        /// マーカー情報を更新
        /// </summary>
        public void UpdateMarkerSlider(markerInfo p)
        {
            // When no slider exists for the marker, it takes the add path; otherwise the existing
            // sliders are moved in place. A range that ends beyond Maximum is left unchanged.
            if (!_markerSliderMap.TryGetValue(p.id, out var sliders) || sliders.Count == 0)
            {
                AddMarkerSlider(p);
            }
            else
            {
                var inout = vm.MWVM.inOut;
                if (inout == null) return;
                // Player to seek scale, e.g. Maximum 3000, inout.duration 6000, inPoint 1500 gives
                // ceil(1500 / 6000 × 3000) = 750.
                var inPoint = LrdMultiRangePreviewSlider.ConvertPlayerScale((ulong)Maximum, inout.duration, p.range.inPoint, p.range.inPoint) ?? p.range.inPoint;
                var duration = LrdMultiRangePreviewSlider.ConvertPlayerScale((ulong)Maximum, inout.duration, p.range.duration, p.range.duration) ?? p.range.duration;

                var markerslider = sliders.OfType<markerSlider>().FirstOrDefault();
                if (markerslider == null) return;
                if ((ulong)Maximum < inPoint || (ulong)Maximum < inPoint + duration)
                    return;

                // The start slider's Tag holds its paired end slider, if any.
                var endslider = markerslider.Tag as markerSlider;
                // Suppression stops the ValueChanged handlers from converting these rounded seek
                // values back into the marker's range.
                markerslider.SuppressValueChanged = true;
                if (endslider != null) endslider.SuppressValueChanged = true;
                try
                {
                    markerslider.SelectionStart = inPoint;//シークバー上の開始位置
                    markerslider.SelectionEnd = inPoint + duration;//シークバー上の終了位置
                    // The start slider's thumb sits at the range end, and the end slider's thumb
                    // sits at inPoint.
                    markerslider.Value = inPoint + duration; //現在地
                    markerslider.DataContext = p;
                    markerslider.IsEnabled = !(p.redFlag || p.original || p.isClip);
                    if (endslider != null) endslider.Value = inPoint;
                }
                finally
                {
                    markerslider.SuppressValueChanged = false;
                    if (endslider != null) endslider.SuppressValueChanged = false;
                }
                vm.MWVM.updateSlider.Value = 0;
            }
        }

        /// <summary>
        /// マーカー情報を追加
        /// </summary>
        /// <param name="p"></param>
        public void AddMarkerSlider(markerInfo p)
        {
            // Sliders are gathered first and then added to markerGrid. A marker that lies outside
            // the scale adds nothing.
            var markerStyle = this.TryFindResource("VideoScrubberSliderMarker") as Style;
            var newElems = new List<UIElement>();
            CreateSlidersForMarker(p, newElems, markerStyle);
            foreach (var elem in newElems)
                markerGrid.Children.Add(elem);
            vm.MWVM.updateSlider.Value = 0;
        }

        /// <summary>
        /// マーカーの範囲をシークバーの尺度に換算してスライダーを生成
        /// </summary>
        private void CreateSlidersForMarker(markerInfo p, IList<UIElement> dest, Style markerStyle)
        {
            // Without in/out information there is no player scale, so no slider is created.
            var inout = vm.MWVM.inOut;
            if (inout == null) return;

            var inPoint = LrdMultiRangePreviewSlider.ConvertPlayerScale(
                (ulong)Maximum, inout.duration, p.range.inPoint, p.range.inPoint) ?? p.range.inPoint;
            var duration = LrdMultiRangePreviewSlider.ConvertPlayerScale(
                (ulong)Maximum, inout.duration, p.range.duration, p.range.duration) ?? p.range.duration;

            CreateSlidersForMarkerCore(p, dest, markerStyle, inPoint, duration);
        }

        /// <summary>
        /// マーカー用スライダーを生成
        /// </summary>
        private void CreateSlidersForMarkerCore(markerInfo p, IList<UIElement> dest, Style markerStyle,
            ulong inPoint, ulong duration)
        {
            // Builds the start slider at the given seek-scale position. When the marker has a
            // nonzero duration, it also builds the end slider. Both are registered in
            // _markerSliderMap.
            try
            {
                // スライダーにドラッグイベントを紐づけてマーカーの状態をリアルタイムに変更
                var markerslider = new markerSlider(vm);
                markerslider.Maximum = Maximum;
                markerslider.Minimum = 0;

                // A marker beyond the scale returns before anything is added to dest or the map.
                if (markerslider.Maximum < inPoint) return;
                markerslider.SelectionStart = inPoint;                 // シークバー上の開始位置
                markerslider.SelectionEnd = inPoint + duration;   // シークバー上の終了位置
                if (markerslider.Maximum < markerslider.SelectionEnd) return;
                markerslider.Value = markerslider.SelectionEnd;       // 現在地
                // Snapping to ticks of 1 keeps every thumb position a whole frame.
                markerslider.TickFrequency = 1;
                markerslider.IsSnapToTickEnabled = true;
                markerslider.DataContext = p;
                // Red-flagged, original and clip markers are displayed but cannot be dragged.
                markerslider.IsEnabled = !(p.redFlag || p.original || p.isClip);
                // Handles three cases: a Shift drag extends the range from SelectionStart; a drag
                // of a paired slider changes only the duration; a drag of an unpaired slider moves
                // the point and resets the duration to 0.
                markerslider.ValueChanged += (e, args) =>
                {
                    var info = markerslider.DataContext as markerInfo;
                    if (info == null) return;
                    if ((e as markerSlider)?.SuppressValueChanged == true)
                    {
                        return;
                    }

                    // Shiftキーを押しながらドラッグの場合、スライダーの範囲指定がされる
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        // 最初のドラッグ時に終点用スライダーを追加
                        if ((ulong)markerslider.SelectionStart == (ulong)(args.OldValue))
                        {
                            var slider = CreateEndSideSlider(e as Slider, markerStyle);
                            if (slider != null)
                            {
                                markerGrid.Children.Add(slider);
                                if (_markerSliderMap.TryGetValue(p.id, out var list)) list.Add(slider);
                            }
                        }
                        // E.g. SelectionStart 100 dragged to 140 gives duration 40 and
                        // SelectionEnd 140. Dragged to 90, it gives -10: the stored duration
                        // becomes 0 and the thumb is put back at 100.
                        var duration = (long)args.NewValue - (long)markerslider.SelectionStart;
                        info.range.duration = ToPlayerScale(Math.Max(0, duration));
                        if (duration < 0)
                        {
                            markerslider.Value = markerslider.SelectionStart;
                            markerslider.SelectionEnd = (ulong)(markerslider.SelectionStart);
                        }
                        else
                            markerslider.SelectionEnd = (ulong)args.NewValue;
                    }
                    else
                    {
                        // 終点用スライダー時
                        if ((e as Slider).Tag != null)
                        {
                            var duration = (long)(args.NewValue - markerslider.SelectionStart);
                            info.range.duration = ToPlayerScale(Math.Max(0, duration));
                            if (duration < 0)
                            {
                                markerslider.Value = markerslider.SelectionStart;
                                markerslider.SelectionEnd = markerslider.SelectionStart;
                            }
                            else
                                markerslider.SelectionEnd = (ulong)args.NewValue;
                        }
                        else
                        {
                            // Moving an unpaired point collapses the range to zero length at the
                            // new position.
                            info.range.inPoint = ToPlayerScale(args.NewValue);
                            info.range.duration = 0;
                            markerslider.SelectionStart = markerslider.SelectionEnd = (ulong)args.NewValue;
                        }
                    }
                    // Writes the edited marker back into markerList under its id. An id that is
                    // not found leaves the list unchanged.
                    var idx = vm.MWVM.markerList.FindIndex(pp => pp.id == info.id);
                    if (idx >= 0) vm.MWVM.markerList[idx] = info;
                    // Live drag updates are flagged updatedb false; OnThumbDragCompleted sends the
                    // final one with true.
                    info.updatedb = false;
                    vm.MarkerUpdate?.Invoke(ChangeType.Update, info);
                };
                markerslider.Style = markerStyle;
                dest.Add(markerslider);
                if (!_markerSliderMap.ContainsKey(p.id)) _markerSliderMap[p.id] = new List<Slider>();
                _markerSliderMap[p.id].Add(markerslider);

                // A marker loaded with an existing duration gets its end slider at once, instead
                // of waiting for a Shift drag.
                if (p.range.duration != 0)
                {
                    var slider = CreateEndSideSlider(markerslider, markerStyle);
                    if (slider != null)
                    {
                        dest.Add(slider);
                        _markerSliderMap[p.id].Add(slider);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// クリップとBGMの境界位置を整理
        /// </summary>
        /// <param name="_frames"></param>
        /// <param name="_bgmframes"></param>
        private int _clipsFramesGeneration = 0;
        public async void SetClipsFrames(List<ulong> _frames, List<Tuple<LrdStoryboardBGMSegmentType, ulong, ulong>> _bgmframes)
        {
            // Each call takes a new generation. A call that finishes after a later one has started
            // returns without touching the UI.
            int generation = ++_clipsFramesGeneration;
            try
            {
                // Both lists are stored before the early returns, so that showClipSegment can
                // redraw with them after a resize.
                Frames = _frames;
                bgmFrames = _bgmframes;
                var master = MultiSlider.Template.FindName("PART_Scrubber", MultiSlider) as CustomSlider;
                // Without the applied scrubber template or a laid-out width, nothing can be
                // positioned yet.
                if (master == null || MultiSlider.ActualWidth == 0) return;
                // The drawing width is ActualWidth less 16 px.
                var width = MultiSlider.ActualWidth - 16d;
                decimal total = 0;

                // Computes pixel offsets off the UI thread. Each clip's width is proportional to
                // its frame count, e.g. width 600 and Frames [100, 200, 300] give (0, 100), (100,
                // 200) and (300, 300).
                var clipPos = await Task.Factory.StartNew(() =>
                {
                    double tstt = 0.0f;
                    total = Frames.Sum(x => (decimal)x);
                    if (generation != _clipsFramesGeneration) return null;
                    var result = new List<Tuple<double, double>>();
                    foreach (var frame in Frames)
                    {
                        double wid = (width * frame) / (ulong)total;
                        result.Add(new Tuple<double, double>(tstt, wid));
                        tstt += wid;
                    }

                    var bgmresult = new List<Tuple<LrdStoryboardBGMSegmentType, double, double>>();
                    // BGM bands are mapped only when the total frame count is nonzero.
                    if (total != 0)
                    {
                        foreach (var param in bgmFrames)
                        {
                            double startpos = (width * param.Item2) / (ulong)total;
                            double wid = (width * param.Item3) / (ulong)total;
                            bgmresult.Add(new Tuple<LrdStoryboardBGMSegmentType, double, double>(param.Item1, startpos, wid));
                        }
                    }

                    return new Tuple<List<Tuple<double, double>>, List<Tuple<LrdStoryboardBGMSegmentType, double, double>>>(result, bgmresult);
                });

                // A newer call or a stale background result drops this one before any UI change.
                if (generation != _clipsFramesGeneration || clipPos == null) return;
                SetPositionUpdateFlag?.Invoke(true);
                // Maximum becomes the total frame count; this is the seek scale that every
                // conversion in this class uses.
                Maximum = (double)total;
                vm.SelectionEnd.Value = (double)total;
                SetPositionUpdateFlag?.Invoke(false);
                var InsertGrid = master.Template.FindName("PART_secGrid", master) as Grid;
                InsertGrid.Children.Clear();
                var InsertBGMGrid = master.Template.FindName("PART_secBGMGrid", master) as Grid;
                InsertBGMGrid.Children.Clear();
                var ii = 0;
                List<Rectangle> vec = new List<Rectangle>();
                foreach (var clip in clipPos.Item1)
                {
                    // Only clips with odd indices (1, 3, 5, …) are shaded, and only when at least
                    // 1 px wide, so shading alternates across clip boundaries.
                    if (ii++ % 2 == 0 || clip.Item2 < 1) continue;
                    var rec = new Rectangle
                    {
                        Margin = new Thickness(clip.Item1, 0, 0, 0),
                        Width = clip.Item2,
                        Fill = seg_color,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Opacity = 0.3
                    };
                    InsertGrid.Children.Add(rec);
                }

                foreach (var bgm in clipPos.Item2)
                {
                    var col = bgmseg_color;
                    // Empty BGM segments are drawn transparent, so they occupy their span without
                    // showing colour.
                    if (bgm.Item1 == LrdStoryboardBGMSegmentType.LrdStoryboardBGMSegmentType_Empty)
                        col = new SolidColorBrush(Colors.Transparent);

                    var rec = new Rectangle
                    {
                        Margin = new Thickness(Math.Floor(bgm.Item2), 0, 0, 0),
                        Width = Math.Ceiling(bgm.Item3),
                        Fill = col,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Opacity = 1
                    };
                    InsertBGMGrid.Children.Add(rec);
                }
            }
            catch { }
        }

        /// <summary>
        /// 選択範囲指定の終点用スライダー追加
        /// 開始側スライダーに既に終点用スライダーがある場合は null を返す
        /// </summary>
        private markerSlider CreateEndSideSlider(Slider startSlider, Style style = null)
        {
            // A start slider that already has a pair gets no second end slider.
            if (startSlider.Tag != null) return null;
            var slider = new markerSlider(vm);
            slider.Maximum = Maximum;
            slider.Minimum = 0;
            slider.TickFrequency = 1;
            slider.IsSnapToTickEnabled = true;
            // The end slider starts at SelectionStart. The two sliders then point at each other
            // through Tag.
            slider.Value = startSlider.SelectionStart;
            slider.Tag = startSlider;
            startSlider.Tag = slider;
            slider.DataContext = startSlider.DataContext;
            slider.Style = style ?? this.TryFindResource("VideoScrubberSliderMarker") as Style;
            var tag = (startSlider.DataContext as markerInfo);
            if ((tag?.original == true || tag?.isClip == true || tag?.redFlag == true))
                slider.IsEnabled = false;
            slider.ValueChanged += (e, args) =>
            {
                if ((e as markerSlider)?.SuppressValueChanged == true)
                {
                    return;
                }
                var target = (e as Slider).Tag as Slider;
                var info = slider.DataContext as markerInfo;
                // E.g. SelectionEnd 200 dragged to 150 gives inPoint 150 and duration 50. Dragged
                // to 230, it gives -30: the start and the thumb are pinned to 200 and the duration
                // becomes 0.
                var duration = (long)target.SelectionEnd - (long)args.NewValue;
                info.range.duration = ToPlayerScale(Math.Max(0, duration));
                if (duration < 0)
                {
                    target.SelectionStart = (ulong)target.SelectionEnd;
                    slider.Value = (ulong)target.SelectionEnd;
                    info.range.inPoint = ToPlayerScale(target.SelectionEnd);
                }
                else
                {
                    target.SelectionStart = (ulong)args.NewValue;
                    info.range.inPoint = ToPlayerScale(args.NewValue);
                }
                info.updatedb = false;
                vm.MarkerUpdate?.Invoke(ChangeType.Update, info);
            };
            return slider;
        }

        /// <summary>
        /// Maps positionOfDuration2 from a scale of length duration2 onto a scale of length
        /// duration1. Equal lengths return the position unchanged, which may be null. Otherwise
        /// both lengths must be positive and the position present, or fallbackValue is returned.
        /// </summary>
        public static UInt64? ConvertPlayerScale(UInt64? duration1, UInt64? duration2, UInt64? positionOfDuration2, UInt64? fallbackValue)
        {
            if (duration1.HasValue && duration2.HasValue && duration1.Value == duration2.Value)
            {
                // 一致なら、そのままポジションを返す
                return positionOfDuration2;
            }
            else if ((duration1.HasValue && duration1.Value > 0) && (duration2.HasValue && duration2.Value > 0) && positionOfDuration2.HasValue)
            {
                // 比率計算をして返す
                // duration1 = positionOfDuration2 / duration2 * X
                // X = positionOfDuration2 / duration2 * duration1
                return (UInt64)Math.Ceiling((double)positionOfDuration2.Value / (double)duration2.Value * (double)duration1.Value);
            }
            else
            {
                // 計算不能
                return fallbackValue;
            }
        }

        /// <summary>
        /// Seek to player scale, e.g. Maximum 750, inout.duration 1500, value 100 gives 200.
        /// Without in/out data the value passes through unchanged.
        /// </summary>
        private ulong ToPlayerScale(double value)
        {
            return ConvertPlayerScale(vm.MWVM.inOut?.duration, (ulong)Maximum, (ulong)value, (ulong)value) ?? (ulong)value;
        }

        /// <summary>
        /// Player to seek scale, the inverse of ToPlayerScale.
        /// </summary>
        private ulong ToSeekScale(ulong value)
        {
            return ConvertPlayerScale((ulong)Maximum, vm.MWVM.inOut?.duration, value, value) ?? value;
        }

        /// <summary>
        /// 編集範囲遷移
        /// </summary>
        private void SetInOutPointFrame(LrdViewTabMode mode)
        {
            // Places the in and out thumbs from the player-scale in/out points. An out point that
            // cannot be converted falls back to Maximum, the end of the bar. In editor mode,
            // canChange decides whether the range can be edited.
            var inout = vm.MWVM.inOut;
            if (inout == null) return;
            try
            {
                if (inout.inPoint.HasValue)
                {
                    vm.SelectionStart.Value = (double)LrdMultiRangePreviewSlider.ConvertPlayerScale((ulong)Maximum, inout.duration, inout.inPoint, inout.inPoint);
                    vm.ValueIn.Value = vm.SelectionStart.Value;
                }
                if (inout.outPoint.HasValue)
                {
                    vm.SelectionEnd.Value = (double)LrdMultiRangePreviewSlider.ConvertPlayerScale((ulong)Maximum, inout.duration, inout.outPoint, (ulong)Maximum);
                    vm.ValueOut.Value = vm.SelectionEnd.Value;
                }

                if (mode == LrdViewTabMode.Editor)
                {
                    Border b = VirtualTreeTools.FindVisualChild<Border>(MultiSlider, "ShadowBorder");
                    vm.IsEnableValueInOut.Value = inout.canChange.GetValueOrDefault();
                    b.IsEnabled = inout.canChange.GetValueOrDefault();
                }
            }
            catch { }
        }

        /// <summary>
        /// マーカー状態から配置遷移
        /// </summary>
        private int _setMarkerFrameGeneration = 0;
        /// <summary>
        /// Rebuilds every marker slider from markerList. Positions are computed on a worker thread,
        /// and the sliders are created on the UI thread.
        /// </summary>
        public async void SetMarkerFrame()
        {
            // Each call takes a new generation. After the await, and between markers, a newer call
            // makes this one stop.
            int generation;
            try
            {
                generation = ++_setMarkerFrameGeneration;
                var mode = (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode];
                // In/out editing and the keyboard shortcuts in Slider_PreviewKeyDown are enabled
                // only in editor mode.
                vm.IsEnableValueInOut.Value = (mode == LrdViewTabMode.Editor);
                SetInOutPointFrame(mode);

                var inout = vm.MWVM.inOut;

                var markerStyle = this.TryFindResource("VideoScrubberSliderMarker") as Style;
                // The map is emptied here and refilled by CreateSlidersForMarkerCore as each
                // slider is created.
                _markerSliderMap.Clear();
                if (inout != null)
                {
                    // BG thread で座標計算。ConvertPlayerScale は純関数なので
                    // 副作用なしに並列実行 safe。
                    var markerSnapshot = vm.MWVM.markerList.ToList();
                    var maximum = Maximum;
                    var preCalc = await Task.Run(() =>
                    {
                        var lst = new List<(markerInfo P, ulong InPoint, ulong Duration)>(markerSnapshot.Count);
                        foreach (var p in markerSnapshot)
                        {
                            var inPoint = LrdMultiRangePreviewSlider.ConvertPlayerScale(
                                (ulong)maximum, inout.duration, p.range.inPoint, p.range.inPoint) ?? p.range.inPoint;
                            var duration = LrdMultiRangePreviewSlider.ConvertPlayerScale(
                                (ulong)maximum, inout.duration, p.range.duration, p.range.duration) ?? p.range.duration;
                            // Markers whose start or end lies beyond the scale are dropped, so no
                            // slider is created for them.
                            if ((ulong)maximum < inPoint || (ulong)maximum < inPoint + duration) continue;
                            lst.Add((p, inPoint, duration));
                        }
                        return lst;
                    });

                    if (generation != _setMarkerFrameGeneration) return;

                    markerGrid.Children.Clear();
                    for (int i = 0; i < preCalc.Count; i++)
                    {
                        if (generation != _setMarkerFrameGeneration) return;
                        var (p, inPoint, duration) = preCalc[i];

                        var newSliders = new List<UIElement>(2);
                        CreateSlidersForMarkerCore(p, newSliders, markerStyle, inPoint, duration);
                        foreach (var s in newSliders)
                            markerGrid.Children.Add(s);

                        // 100 マーカー毎に UI に譲る
                        if ((i + 1) % 100 == 0)
                            await Dispatcher.Yield(DispatcherPriority.Background);
                    }
                }
                else
                    markerGrid.Children.Clear();
            }
            catch (Exception e)
            {
                try { }
                catch { }
            }
        }

        /// <summary>
        /// Timestamp of the last accepted V key press, used to ignore repeats within 300 ms.
        /// </summary>
        private static int timest = 0;
        /// <summary>
        /// Finds the clip containing Value by accumulating clip lengths, e.g. Frames [100, 200] and
        /// Value 150 give clip index 1 at offset 50. The comparisons are strict, so a Value exactly
        /// at 0 or on a clip boundary matches no clip and posChnaged is not called.
        /// </summary>
        private void Slider_ValueChange(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ulong cnt = 0;
            ValueChanged?.Invoke(sender, e);
            if (Frames == null || Frames.Count == 0) return;

            var pos = Frames.Select((p, index) => new { index, p }).FirstOrDefault(item =>
            {
                if (cnt < Value && Value < cnt + item.p)
                    return true;
                cnt += item.p;
                return false;
            });
            if (pos == null) return;
            posChnaged?.Invoke((ulong)pos.index, (ulong)(Frames[pos.index] - ((pos.p + cnt) - Value)));
        }

        /// <summary>
        /// Commits the in point only when the drag ends. While dragging, Slider_ValueChangeIn only
        /// moves the selection.
        /// </summary>
        private void Slider_ValueChangeInEnd(object sender, DragCompletedEventArgs e)
        {
            if (sender is Slider slider)
            {
                PointUpdate(ChangeType.InPoint, (ulong)slider.Value);
            }
        }

        private void Slider_ValueChangeIn(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            vm.SelectionStart.Value = (ulong)e.NewValue;
        }

        private void Slider_ValueChangeOutEnd(object sender, DragCompletedEventArgs e)
        {
            if (sender is Slider slider)
            {
                PointUpdate(ChangeType.OutPoint, (ulong)slider.Value);
            }
        }

        /// <summary>
        /// Sends only the changed point, converted to the player scale when a duration is known.
        /// E.g. Maximum 750, duration 1500, value 100 gives 200.
        /// </summary>
        private void PointUpdate(ChangeType point, ulong value)
        {
            inOutInfo result = new();
            var original = vm.MWVM.inOut;
            if (point == ChangeType.InPoint)
            {
                vm.SelectionStart.Value = (double)value;
                if (original != null && original.duration != null)
                {
                    result.inPoint = ConvertPlayerScale(original.duration, (ulong)Maximum, value, value);
                }
                else
                {
                    result.inPoint = value;
                }
            }
            else if (point == ChangeType.OutPoint)
            {
                vm.SelectionEnd.Value = (double)value;
                if (original != null && original.duration != null)
                {
                    result.outPoint = ConvertPlayerScale(original.duration, (ulong)Maximum, value, value);
                }
                else
                {
                    result.outPoint = value;
                }
            }

            vm.InOutUpdate?.Invoke(point, result);
        }

        private void Slider_ValueChangeOut(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            vm.SelectionEnd.Value = (ulong)e.NewValue;
        }

        /// <summary>
        /// A width change means the clip and BGM pixel positions must be recomputed.
        /// </summary>
        private void Slider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            showClipSegment();
        }

        public void showClipSegment()
        {
            if (Frames == null || bgmFrames == null) return;
            SetClipsFrames(Frames, bgmFrames);
        }

        private void MultiSliderIn_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            // カーソルを左右の矢印に変更
            e.Cursor = Cursors.ScrollWE;
            e.Handled = true;
        }

        internal void Slider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!vm.IsEnableValueInOut.Value) return;
            switch (e.Key)
            {
                case Key.I:
                    (sender as LrdMultiRangePreviewSlider)?.vm.nullSub(p =>
                    {
                        p.SelectionStart.Value = Value;
                        p.ValueIn.Value = Value;
                    });
                    PointUpdate(ChangeType.InPoint, (ulong)Value);
                    break;

                case Key.O:
                    (sender as LrdMultiRangePreviewSlider)?.vm.nullSub(p =>
                    {
                        p.SelectionEnd.Value = Value;
                        p.ValueOut.Value = Value;
                    });
                    PointUpdate(ChangeType.OutPoint, (ulong)Value);
                    break;

                case Key.V:
                    // Key timestamps are in milliseconds, so a second V press within 300 ms is
                    // dropped.
                    if (e.Timestamp != 0 && e.Timestamp - timest < 300) return;
                    timest = e.Timestamp;
                    var vm = (sender as LrdMultiRangePreviewSlider)?.vm;
                    vm?.SetMarkerPosition((ulong)Value, "");
                    break;

                case Key.S:
                    NextMarkerJump(true);
                    break;

                case Key.A:
                    NextMarkerJump(false);
                    break;
            }
        }

        /// <summary>
        /// Collects each marker's start and, for ranged markers, its end in seek scale, then moves
        /// to the neighbouring point with wrap-around. E.g. with points 100 and 300 and the
        /// position at 200, forward goes to 300 and backward to 100. Forward from 300 wraps to 100.
        /// </summary>
        private void NextMarkerJump(bool forward)
        {
            var currentPos = (ulong)MultiSlider.Value;
            List<(string id, ulong pos)> markers = new List<(string id, ulong pos)>();
            vm.MWVM.markerList.ForEach(p =>
            {
                markers.Add((p.id, ToSeekScale(p.range.inPoint)));
                if (p.range.duration != 0) markers.Add((p.id, ToSeekScale(p.range.inPoint) + ToSeekScale(p.range.duration)));
                markers.Sort((a, b) => { return a.Item2 < b.Item2 ? -1 : 1; });
            });
            int index = markers.FindIndex(p => p.pos == currentPos);
            // When the current position is not a marker point, a placeholder is inserted at it so
            // that its sorted neighbours can be found.
            if (index == -1)
            {
                markers.Add(("_CurrentPoint_", currentPos));
                markers.Sort((a, b) => { return a.Item2 < b.Item2 ? -1 : 1; });
                index = markers.FindIndex(p => p.id == "_CurrentPoint_");
            }
            if (forward)
                if (index + 1 < markers.Count())
                    index++;
                else
                    index = 0;
            else
                if (index - 1 < 0)
                index = markers.Count() - 1;
            else
                index--;

            MultiSlider.Value = (double)markers[index].pos;
            // The marker owning the reached point is selected and announced with a FocusUpdate.
            vm.MWVM.markerList.FirstOrDefault(p => p.id == markers[index].id)?.nullSub(p => p.selected = true);
            vm?.MarkerUpdate?.Invoke(ChangeType.FocusUpdate, vm.MWVM.markerList.FirstOrDefault(p => p.id == markers[index].id));
        }
    }
}
