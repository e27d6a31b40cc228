using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    /// <summary>
    /// What the player control tells its page about the player: one of the
    /// LrdPlayerControlEventListener.LRDPC_* codes and, for an open, the player's result (negative
    /// when the open failed).
    /// </summary>
    public delegate void LrdPlayerNotifyHandler(object sender, uint type, int hr);

    /// <summary>
    /// The listener the player control registers on the core's media player. The core calls it on
    /// its own thread: it passes each event to the control, and the open, play and stop events
    /// also to the page's notify callback. A stop is reported as LRDPC_CLOSE_SUCCEEDED: the player
    /// has no event of its own for closing.
    /// </summary>
    public class LrdPlayerControlEventListener : ILrdMediaPlayerEventListener
    {
        public const uint LRDPC_OPEN_SUCCEEDED = 1;
        public const uint LRDPC_CLOSE_SUCCEEDED = 2;
        public const uint LRDPC_PLAY_SUCCEEDED = 3;

        private readonly LrdPlayerControl control;
        private readonly LrdPlayerNotifyHandler notify;

        public LrdPlayerControlEventListener(LrdPlayerControl control, LrdPlayerNotifyHandler notify)
        {
            this.control = control;
            this.notify = notify;
        }

        public override void OnOpen(int hr)
        {
            control.PlayerOpened(hr);
            notify?.Invoke(this, LRDPC_OPEN_SUCCEEDED, hr);
        }

        public override void OnPlay()
        {
            control.PlayerStateChanged();
            notify?.Invoke(this, LRDPC_PLAY_SUCCEEDED, 0);
        }

        public override void OnShuttle(float rate)
        {
            control.PlayerStateChanged();
        }

        public override void OnPause()
        {
            control.PlayerStateChanged();
        }

        public override void OnStop()
        {
            control.PlayerStateChanged();
            notify?.Invoke(this, LRDPC_CLOSE_SUCCEEDED, 0);
        }

        public override void OnChangeCurrentFrame(int internal_pos)
        {
            control.PlayerPositionChanged(internal_pos);
        }
    }

    /// <summary>
    /// The video preview's player control, shown in the page's popup under the video: the seek bar
    /// with markers and in/out points (LrdMultiRangePreviewSlider), play/pause, stop, loop play,
    /// the time, and the audio, pin and menu buttons. It drives the core's media player that the
    /// page hands it with SetPlayer, and follows the player through its event listener. Written
    /// from its callers (LrdPreviewForVideo, MainWindow).
    /// </summary>
    public partial class LrdPlayerControl : UserControl, IDisposable
    {
        public delegate void OpenPopupMenuHandler(object sender);
        public delegate void StatusChangedHandler(bool bPin);

        /// <summary>
        /// The menu button was pressed; the sender is the button.
        /// </summary>
        public event OpenPopupMenuHandler OpenPopupMenu;

        /// <summary>
        /// The pin button was pressed; the argument is the new pin state.
        /// </summary>
        public event StatusChangedHandler StatusChanged;

        /// <summary>
        /// While pinned, the page keeps the control shown.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<bool> IsPin { get; private set; } = new Reactive.Bindings.ReactiveProperty<bool>(false);

        private ILrdMediaPlayer player = null;
        private LrdPlayerControlEventListener listener = null;
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Set while the seek bar is moved to the player's position, so that the move is not sent
        /// back to the player as a seek.
        /// </summary>
        private bool bPositionFromPlayer = false;

        /// <summary>
        /// Set by the seek bar while it changes its own range (SetPositionUpdateFlag).
        /// </summary>
        private bool bSliderUpdating = false;

        private bool disposed = false;

        public LrdPlayerControl()
        {
            InitializeComponent();

            MultiRangeSlider.ValueChanged = Slider_ValueChanged;
            MultiRangeSlider.SetPositionUpdateFlag = (b) => bSliderUpdating = b;

            ChangeColor();
        }

        private bool _IsFullscreen = false;

        /// <summary>
        /// True when the control is shown in the full-screen window, which is always dark.
        /// </summary>
        public bool IsFullscreen
        {
            get => _IsFullscreen;
            set
            {
                _IsFullscreen = value;
                ChangeColor();
            }
        }

        public Visibility selectAudioButtonVisibility
        {
            get => SelectAudioButton.Visibility;
            set => SelectAudioButton.Visibility = value;
        }

        /// <summary>
        /// The seek bar's view model (markers, in/out points).
        /// </summary>
        public LrdMultiRangePreviewSliderVm GetViewMode()
        {
            return MultiRangeSlider.vm;
        }

        /// <summary>
        /// Attaches the control to a player (null detaches it). The notify callback gets the open,
        /// play and stop events of the new player.
        /// </summary>
        public void SetPlayer(ILrdMediaPlayer _player, LrdPlayerNotifyHandler notify)
        {
            if (null != player && null != listener)
            {
                try
                {
                    player.UnregisterEventListener(listener);
                }
                catch (ILrdCoreException)
                {
                }
            }
            listener?.Dispose();
            listener = null;

            player = _player;
            if (null != player)
            {
                listener = new LrdPlayerControlEventListener(this, notify);
                player.RegisterEventListener(listener);
            }
        }

        /// <summary>
        /// Back to the empty state before the page opens the next clip: position 0, no times, and
        /// the markers wait for the new clip to open.
        /// </summary>
        public void ResetPlayer()
        {
            bPositionFromPlayer = true;
            MultiRangeSlider.Value = 0;
            bPositionFromPlayer = false;
            CurrentTimeText.Text = string.Empty;
            DurationText.Text = string.Empty;
            LoopButton.IsChecked = false;
            PlayButton.Content = PlayGlyph;
            MultiRangeSlider.vm.markerWpfInit.Value = null;
        }

        private const string PlayGlyph = "\uE768";
        private const string PauseGlyph = "\uE769";

        /// <summary>
        /// The play button shows pause while the player plays (or shuttles), play otherwise.
        /// </summary>
        public void UpdateButtonState(LrdMediaPlayerState state)
        {
            bool bPlaying = state == LrdMediaPlayerState.LrdMediaPlayerStatePlay || state == LrdMediaPlayerState.LrdMediaPlayerStateShuttle;
            PlayButton.Content = bPlaying ? PauseGlyph : PlayGlyph;
            LoopButton.IsChecked = bPlaying && null != player && player.IsLoopPlay();
        }

        /// <summary>
        /// The menu button is hidden for a media object and in the audio side bar.
        /// </summary>
        public void VisibleUnVisibleMenu(bool bVisible)
        {
            MenuButton.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Moves the player to a position given on the markers' scale (the clip's duration, when
        /// the main window's in/out info has one), converted to the seek bar's frames.
        /// </summary>
        public void SetCurrentPosition(ulong pos)
        {
            if (null == player) return;
            var inOut = MultiRangeSlider.vm.MWVM?.inOut;
            ulong frame = LrdMultiRangePreviewSlider.ConvertPlayerScale((ulong)MultiRangeSlider.Maximum, inOut?.duration, pos, pos) ?? pos;
            try
            {
                player.Seek((int)frame, 0);
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Whether a marker change from the web page may be applied to the seek bar now: not while
        /// a marker is dragged on the seek bar, nor while the seek bar changes its range. The answer
        /// is the same for every marker.
        /// </summary>
        public bool getCurrentSliderUpdateFlag(markerInfo info)
        {
            return !(LrdMultiRangePreviewSlider.markerSlider.draggingThumb || bSliderUpdating);
        }

        /// <summary>
        /// The seek bar's keys (I and O set the in and out points, V a marker, S and A jump to the
        /// next and previous marker) are passed to the seek bar. The other keys are left to the
        /// window's own shortcuts.
        /// </summary>
        public void PControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MultiRangeSlider.Slider_PreviewKeyDown(MultiRangeSlider, e);
        }

        /// <summary>
        /// Dark colours in the full-screen window or with the dark theme (GenericPageDlg.ThemeIndex
        /// 1), light ones otherwise; called again after the theme changes.
        /// </summary>
        public void ChangeColor()
        {
            var generic = GD[LrdGlobalConst.GenericPage] as GenericPageDlg;
            bool bDark = IsFullscreen || (generic != null && generic.ThemeIndex == (int)ThemeIndex.Dark);
            Background = bDark ? new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20)) : Brushes.White;
            Brush text = bDark ? Brushes.White : Brushes.Black;
            CurrentTimeText.Foreground = text;
            TimeSeparatorText.Foreground = text;
            DurationText.Foreground = text;
        }

        internal void PlayerOpened(int hr)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (null == player || hr < 0) return;
                try
                {
                    bPositionFromPlayer = true;
                    MultiRangeSlider.Maximum = player.GetDuration();
                    MultiRangeSlider.Value = player.GetCurrentFrame();
                    bPositionFromPlayer = false;
                    DurationText.Text = player.GetDurationTimeString(false);
                    CurrentTimeText.Text = player.GetCurrentTimeString(false);
                    UpdateButtonState(player.GetState());

                    // The clip is open and its position set: the markers the web page sent for this
                    // clip can be placed now (the page keys the control by the clip's id).
                    var vm = MultiRangeSlider.vm;
                    vm.markerWpfInit.Value = DataContext as string;
                    if (vm._pendingMarkerApply) vm.setMarkerList();
                }
                catch (ILrdCoreException)
                {
                }
                finally
                {
                    bPositionFromPlayer = false;
                }
            }));
        }

        internal void PlayerStateChanged()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (null == player) return;
                try
                {
                    UpdateButtonState(player.GetState());
                }
                catch (ILrdCoreException)
                {
                }
            }));
        }

        internal void PlayerPositionChanged(int pos)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (null == player) return;
                try
                {
                    bPositionFromPlayer = true;
                    MultiRangeSlider.Value = pos;
                    CurrentTimeText.Text = player.GetCurrentTimeString(false);
                }
                catch (ILrdCoreException)
                {
                }
                finally
                {
                    bPositionFromPlayer = false;
                }
            }));
        }

        /// <summary>
        /// A move of the seek bar by the user seeks the player.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bPositionFromPlayer || bSliderUpdating || null == player) return;
            try
            {
                player.Seek((int)e.NewValue, 0);
            }
            catch (ILrdCoreException)
            {
            }
        }

        private bool IsPlaying()
        {
            var state = player.GetState();
            return state == LrdMediaPlayerState.LrdMediaPlayerStatePlay || state == LrdMediaPlayerState.LrdMediaPlayerStateShuttle;
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == player) return;
            try
            {
                if (IsPlaying()) player.Pause();
                else player.Play();
            }
            catch (ILrdCoreException)
            {
            }
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == player) return;
            try
            {
                player.Stop();
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Starts loop play, or pauses while the player plays.
        /// </summary>
        private void LoopButton_Click(object sender, RoutedEventArgs e)
        {
            if (null == player) return;
            try
            {
                if (IsPlaying()) player.Pause();
                else player.LoopPlay();
                UpdateButtonState(player.GetState());
            }
            catch (ILrdCoreException)
            {
            }
        }

        /// <summary>
        /// Opens or closes the main window's audio panel.
        /// </summary>
        private void SelectAudioButton_Click(object sender, RoutedEventArgs e)
        {
            var mwvm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            if (null != mwvm)
                mwvm.AudioPanelOpen.Value = !mwvm.AudioPanelOpen.Value;
        }

        private void PinButton_Click(object sender, RoutedEventArgs e)
        {
            StatusChanged?.Invoke(IsPin.Value);
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            OpenPopupMenu?.Invoke(sender);
        }

        public void Dispose()
        {
            if (disposed) return;
            SetPlayer(null, null);
            IsPin.Dispose();
            disposed = true;
        }
    }
}
