//***************************************************************************************
//
//     制御
//
//***************************************************************************************
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Days.GetFunction;
using Days.Properties;
using Days.Tools;

namespace Days.ClientApplication
{
    /// <summary>
    /// A Slider that tracks drags in IsDragging and raises its own drag start and end events. It
    /// refreshes the slider's built-in auto tooltip while the thumb moves. It also changes how
    /// mouse input is handled depending on its Name, for "Drag", "HiSlider", "LowSlider" and
    /// "ClipVolumeSlider".
    /// </summary>
    public class ThumbnailSlider : System.Windows.Controls.Slider
    {
        /// <summary>
        /// つまみのドラッグ開始通知
        /// </summary>
        public event DragStartEndHandler thumbDragStart;

        /// <summary>
        /// つまみのドラッグ終了通知
        /// </summary>
        public event DragStartEndHandler thumbDragEnd;
        /// <summary>
        /// Set true on thumb drag start and in MouseMouseEvent; set false on drag completion and on
        /// a mouse move with the left button up.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(Boolean), typeof(ThumbnailSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty PosSliderProperty = DependencyProperty.Register("PosSlider", typeof(ThumbnailSlider), typeof(ThumbnailSlider), new UIPropertyMetadata(null));

        public Boolean IsDragging
        {
            get { return (Boolean)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }
        public ThumbnailSlider PosSlider
        {
            get { return (ThumbnailSlider)GetValue(PosSliderProperty); }
            set { SetValue(PosSliderProperty, value); }
        }

        /// <summary>
        /// Read only by AutoToolTipContent; while it is null, the HiSlider and LowSlider tooltips
        /// keep their previous text.
        /// </summary>
        internal ThumbnailTrimSlider parent;
        /// <summary>
        /// can't get AutoTooltip of slider. therefore use reflection to get _autoToolTip field
        /// </summary>
        private ToolTip _autoToolTip;
        private MainWindow main;

        /// <summary>
        /// can't get AutoTooltip of slider. therefore use reflection to get _autoToolTip field
        /// </summary>
        private ToolTip AutoToolTip
        {
            get
            {
                if (_autoToolTip == null)
                {
                    // The lookup is retried on every access while the cached value is null.
                    // Callers reach it inside AutoToolTipContent's try block, so any failure here
                    // is swallowed.
                    FieldInfo fieldInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
                    _autoToolTip = fieldInfo.GetValue(this) as ToolTip;
                }
                return _autoToolTip;
            }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // Set before the base call so IsDragging is already true while the base handling and
            // the tooltip refresh run.
            IsDragging = true;
            base.OnThumbDragStarted(e);
            // Runs after the base so the slider's own tooltip handling has finished before its
            // content is replaced.
            AutoToolTipContent();
            if (thumbDragStart != null)
            {
                thumbDragStart();
            }
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            // The base moves Value first, so the tooltip text reflects the thumb's new position.
            base.OnThumbDragDelta(e);
            AutoToolTipContent();
        }

        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            IsDragging = false;
            base.OnThumbDragCompleted(e);
            // Raised only after the base has finished completing the drag and IsDragging is
            // already false.
            if (thumbDragEnd != null)
            {
                thumbDragEnd();
            }
        }

        /// <summary>
        /// ぼたんを放したときにはtrackが捕まれてるのでこれを開放する。 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Releases the capture taken in MouseMouseEvent.
            this.ReleaseMouseCapture();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// ドラッグ中はスライダー移動をキーキャンセル（ALT等
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Modifiers must match exactly: Alt alone blocks a press on "Drag", and Shift alone
            // blocks a press on "HiSlider" or "LowSlider". Alt+Ctrl blocks neither.
            if ((Keyboard.Modifiers == ModifierKeys.Alt && this.Name == "Drag") || (Keyboard.Modifiers == ModifierKeys.Shift && (this.Name == "HiSlider" || this.Name == "LowSlider")))
            {
                e.Handled = true;
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // On "Drag", every move with the left button held replays a press; holding Shift skips
            // the replay.
            if (e.LeftButton == MouseButtonState.Pressed && this.Name == "Drag")
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    return;
                }
                // カスタムイベントの実行
                MouseMouseEvent(e);
            }
            else if (e.LeftButton != MouseButtonState.Pressed)
            {
                // mouseup イベントは拾えない (disable だと拾えない)
                // 左クリックを離したかの判定をmouseup イベントで拾いたいので、 mousemove 時に左クリックをしてなければ終了するイベントをここに入れました。
                IsDragging = false;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// マウスエベントの独自実装
        /// </summary>
        /// <param name="e"></param>
        internal void MouseMouseEvent(MouseEventArgs e)
        {
            // Builds a synthetic left-button press from the move's device and timestamp. It is
            // routed as PreviewMouseLeftButtonDown and handed straight to the slider's own press
            // handling, so each move acts like a fresh press at the pointer.
            MouseButtonEventArgs arg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left );
            arg.RoutedEvent = ThumbnailSlider.PreviewMouseLeftButtonDownEvent;
            arg.Source = e.Source;
            IsDragging = true;
            OnPreviewMouseLeftButtonDown(arg);

            // Capture keeps later moves arriving here even outside the slider, until OnMouseUp or
            // a move with the left button up releases it.
            this.CaptureMouse();
        }

        /// <summary>
        /// ドラッグ中のツールチップ表示内容を更新
        /// </summary>
        private async void AutoToolTipContent()
        {
            try
            {
                if (main == null)
                    main = await GetFuction.getMainWindow();

                if (this.Name == "ClipVolumeSlider") //AUDIOクリップのオーディオ調整用スライダだったら
                {
                    // At the lower gain limit the tooltip shows "-∞ dB" instead of a number.
                    // Otherwise Value is rounded to a whole number, so -6.4 shows "-6dB".
                    if (this.Value == DaysCore.LrdAudioGainLowerLimitDays)
                    {
                        AutoToolTip.Content = Properties.Resources.RES_v09_strClipVolume + ": -∞ dB";
                        return;
                    }
                    else
                    {
                        AutoToolTip.Content = Properties.Resources.RES_v09_strClipVolume + ": " + this.Value.ToString("0") + "dB";
                    }
                }
                else
                {
                    if (this.Name == "HiSlider")   // 赤スライダだったら
                    {
                        if (parent != null && parent.LrdClip != null)
                        {
                            // Both invoke calls on parent.LrdClip happen under parent.clock.
                            lock (parent.clock)
                            {
                                // The text comes from invoking a method by name; a result that is
                                // not a string sets the content to null.
                                AutoToolTip.Content = parent.LrdClip.invoke("GetClipActualOutString", null) as string;
                            }
                        }
                    }
                    else if (this.Name == "LowSlider")  // 青スライダーだったら
                    {
                        if (parent != null && parent.LrdClip != null)   // ビデオクリップ以外はnullのはず・・・
                        {
                            lock (parent.clock)
                            {
                                AutoToolTip.Content = parent.LrdClip.invoke("GetClipActualInString", null) as string;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// スライダー ビューから Thumb パーツを取得
        /// </summary>
        /// <returns></returns>
        public Thumb GetThumb()
        {
            // Searches this slider's visual tree for a Thumb.
            return VirtualTreeTools.FindVisualChild<System.Windows.Controls.Primitives.Thumb>(this);
        }
    }
}
