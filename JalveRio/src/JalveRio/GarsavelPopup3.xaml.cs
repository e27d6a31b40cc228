/*
 * Runs a borderless, transparent window with no taskbar entry as a timed popup. ShowPopup sets the
 * opacity, shows the window and starts a DispatcherTimer. Each tick checks CanHide, sends
 * "timeout" through Notify, and, when AutoHide is set, fades the window out over half a second
 * through HidePopup. Touch and mouse handlers record whether the window is being touched, so a
 * tick leaves the popup up while it is in use. Key presses go to the owner window, and all
 * handlers are detached on Closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace Days.JalveRio
{
	/// <summary>
	/// GarsavelPopup3.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class GarsavelPopup3 : Window
    {
		/// <summary>
		/// ShowPopup sets the interval; the timer keeps ticking until a tick finds CanHide true or
		/// the popup is shown or hidden again.
		/// </summary>
		DispatcherTimer popupTimer = new DispatcherTimer(DispatcherPriority.Normal);
        /// <summary>
        /// Built once on the first fade and reused; its start keyframe holds the Opacity from that
        /// moment, so later fades start from that value.
        /// </summary>
        DoubleAnimationUsingKeyFrames anim;
        public bool AutoHide { get => _AutoHide; set => _AutoHide = value; }
        public delegate void _Notify(object sender, string type);
        public _Notify Notify;
        private bool _AutoHide = true;
        private bool bTouched = false;
        private bool bTouching = false;
        public bool bCanShow = true;
        /// <summary>
        /// Opacity passed to the last ShowPopup call; HidePopup fades only once the current Opacity
        /// has reached it.
        /// </summary>
        double max_opacity = 1;
        private bool _IsOpacityZeroStart = false;

        public GarsavelPopup3()
		{
			this.InitializeComponent();

			this.ShowInTaskbar = false;
			this.WindowStyle = System.Windows.WindowStyle.None;
			this.AllowsTransparency = true;
			this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));

			popupTimer.Tick += popupTimer_Tick;

            this.TouchDown += GarsavelPopup2_TouchDown;
            this.TouchUp += GarsavelPopup2_TouchUp;
            this.MouseMove += GarsavelPopup2_MouseMove;
            this.Closed += GarsavelPopup2_Closed;

            this.KeyDown += GarsavelPopup3_KeyDown;

        }

        private void GarsavelPopup2_Closed(object sender, EventArgs e)
        {
            this.TouchDown -= GarsavelPopup2_TouchDown;
            this.TouchUp -= GarsavelPopup2_TouchUp;
            this.MouseMove -= GarsavelPopup2_MouseMove;
            this.Closed -= GarsavelPopup2_Closed;
            this.KeyDown -= GarsavelPopup3_KeyDown;

        }

        private void GarsavelPopup2_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A non-null StylusDevice means this move was raised by touch or stylus rather than a
            // real mouse.
            bTouched = e.StylusDevice != null;
        }

        private void GarsavelPopup3_KeyDown(object sender, KeyEventArgs e)
        {
            var _owner = this.Owner;
            if (_owner != null)
            {
                Keyboard.Focus(_owner);
                // Re-raises the same key event on the owner, so keys typed while the popup has
                // focus still reach it.
                _owner.RaiseEvent(e);
            }
            return;
        }

        private void GarsavelPopup2_TouchUp(object? sender, System.Windows.Input.TouchEventArgs e)
        {
            bTouching = false;
            // Restarts the countdown when the finger lifts, reusing the current interval and
            // opacity; Show is called again.
            ShowPopup(true, (int)popupTimer.Interval.TotalMilliseconds, this.Opacity);
        }

        private void GarsavelPopup2_TouchDown(object? sender, System.Windows.Input.TouchEventArgs e)
        {
            bTouching = true;
        }

        public void HidePopup(bool bForce = false)
        {
            if (popupTimer.IsEnabled)
            {
                popupTimer.Stop();
            }
            if (bForce)
            {
                this.Hide();
                return;
            }
            if (anim == null)
            {
                double t = 0.5;
                anim = new DoubleAnimationUsingKeyFrames();
                anim.Duration = TimeSpan.FromSeconds(t);
                anim.KeyFrames.Add(new DiscreteDoubleKeyFrame(this.Opacity, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                anim.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(t))));
            }
            // Below max_opacity, for example during a fade-in started at zero, no fade begins and
            // the window stays as it is.
            if (this.Opacity >= max_opacity)
            {
                this.BeginAnimation(OpacityProperty, anim);
            }
        }

        public bool CanHide()
        {
            // After a touch, once the finger is up, hiding is allowed whatever IsMouseOver
            // reports.
            if (!bTouching && bTouched)
            {
                return true;
            }
            return !this.IsMouseOver;
        }

        private void popupTimer_Tick(object? sender, EventArgs e)
        {
            // The timer keeps running, so the check repeats on the next tick.
            if (!CanHide())
            {
                return;
            }

            if (Notify != null)
            {
                Notify?.Invoke(this, "timeout");
            }

            if (this.AutoHide)
            {
                HidePopup();
            }
            if (popupTimer.IsEnabled)
            {
                popupTimer.Stop();
            }
        }

        public bool IsOpacityZeroStart
        {
            get => _IsOpacityZeroStart;
            set
            {
                _IsOpacityZeroStart = value;
                if (value)
                {
                    // With this set, ShowPopup leaves Opacity alone, so the window shows at zero
                    // opacity until something else raises it.
                    this.Opacity = 0;
                }
            }
        }

        public void ShowPopup(bool bShow = true, int msec = 1500, double opacity = 1)
        {
            if (!bCanShow)
            {
                return;
            }
            try
            {


                if (popupTimer.IsEnabled)
                {
                    popupTimer.Stop();
                }
                // Removes a running fade, since the animated value would otherwise override the
                // local Opacity set below.
                if (this.HasAnimatedProperties)
                {
                    //관련 link: https://stackoverflow.com/questions/14739087/check-if-current-shows-opacity-animation
                    this.BeginAnimation(OpacityProperty, null);
                }
                this.max_opacity = opacity;
                if (!IsOpacityZeroStart) { this.Opacity = opacity; }


                if (bShow)
                {
                    this.Show();
                }
                if (msec > 0)
                {
                    // A msec of 1500 gives a 1.5-second timeout; zero or less shows the popup with
                    // no timeout.
                    popupTimer.Interval = new TimeSpan(0, 0, 0, 0, msec);
                    popupTimer.Start();
                }

            }
            catch (System.InvalidOperationException) { }
        }

    }
}
