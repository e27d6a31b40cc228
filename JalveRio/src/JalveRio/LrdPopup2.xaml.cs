/*
 * A borderless, transparent window that acts as a popup and fades out after a timeout without
 * taking focus. ShowPopup cancels any running fade, sets the opacity, shows the window and starts
 * popupTimer. On each tick the timer asks CanHide, which combines the host's CanHidePopup
 * delegate, the touch state and mouse-over. Once hiding is allowed, the tick sends Notify
 * "timeout" and, with AutoHide, calls HidePopup. A WndProc hook answers mouse activation with
 * MA_NOACTIVATE, and on load the window can be placed in z-order directly below TopWindow.
 */
using Days.LrdGlobalDataName;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Days.JalveRio
{
    // 通常のPopupを使用すると、ドラッグ状態のプレイリストがPopupを通過できないため
    public class LrdPopup2 : Window
    {
        /// <summary>
        /// Host check asked before the popup hides; returning false keeps it up.
        /// </summary>
        public delegate bool _CanHidePopup();
        /// <summary>
        /// Receives "timeout" when the timer allows hiding.
        /// </summary>
        public delegate void _Notify(object sender, string type);

        /// <summary>
        /// Fade-out animation, built on the first non-forced HidePopup and reused afterwards; its
        /// first key frame keeps the Opacity read at that time.
        /// </summary>
        private DoubleAnimationUsingKeyFrames anim = null ;
        public _Notify Notify;
        public _CanHidePopup CanHidePopup;
        /// <summary>
        /// Send priority makes its Tick run ahead of other queued dispatcher work.
        /// </summary>
        private DispatcherTimer popupTimer = new DispatcherTimer(DispatcherPriority.Send);
        private bool _AutoHide = true;
        public bool AutoHide {
            get
            {
                return _AutoHide;
            }
            set
            {
                _AutoHide = value;
            }
        }

        // ウィンドウのフォーカス抑制
        const int WM_MOUSEACTIVATE = 33;
        const int MA_NOACTIVATE = 3;

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;

            source?.AddHook(WndProc);
        }

        /// <summary>
        /// Answering WM_MOUSEACTIVATE with MA_NOACTIVATE lets a click reach the popup without
        /// activating it; every other message falls through unhandled.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_MOUSEACTIVATE)
            {
                handled = true;
                return new IntPtr(MA_NOACTIVATE);
            }

            return IntPtr.Zero;
        }


        // トップ

        public bool bCanShow = true;
        public IntPtr TopWindow = 0;
        /// <summary>
        /// Set when the last mouse move was promoted from a stylus or touch; CanHide then ignores
        /// IsMouseOver.
        /// </summary>
        private bool bTouched = false;
        private bool bTouching = false;

        /// <summary>
        /// Opacity given to the last ShowPopup; HidePopup fades only when the current Opacity has
        /// reached it.
        /// </summary>
        private double max_opacity = 1;

        public LrdPopup2()
        {
            ShowInTaskbar = false;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255)); ;
            popupTimer.Tick += new EventHandler(popupTimer_Tick);
            this.TouchDown += LrdPopup2_TouchDown;
            this.TouchUp += LrdPopup2_TouchUp;
            this.MouseMove += LrdPopup2_MouseMove;
            this.KeyDown += LrdPopup2_KeyDown;
            Loaded += LrdPopup2_loaded;
            Closed += LrdPopup2_Closed;
        }

        /// <summary>
        /// Detaches the handlers the constructor attached, including this one.
        /// </summary>
        private void LrdPopup2_Closed(object? sender, EventArgs e)
        {
            this.TouchDown -= LrdPopup2_TouchDown;
            this.TouchUp -= LrdPopup2_TouchUp;
            this.MouseMove -= LrdPopup2_MouseMove;
            this.KeyDown -= LrdPopup2_KeyDown;
            Loaded -= LrdPopup2_loaded;
            Closed -= LrdPopup2_Closed;
        }

        // ウィンドウを表示すると同時に、Ownerが最前面に行ってしまうのを防ぎたいが。
        private void LrdPopup2_loaded(object? sender, EventArgs e)
        {
            // Deferred with BeginInvoke so it runs after Loaded finishes; any failure is
            // swallowed.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    Window? wnd = Application.Current.MainWindow;
                    if ( Owner==wnd && TopWindow != 0)
                    {

                        IntPtr h = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                        // Passing TopWindow as the insert-after handle puts the popup just below
                        // it without moving, resizing or activating it.
                        LrdNative.SetWindowPos(h, TopWindow, 0, 0, 0, 0, SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOACTIVATE);
                    }
                }
                catch { }
            });
        }

        private void LrdPopup2_MouseMove(object sender, MouseEventArgs e)
        {
            bTouched = (e.StylusDevice!=null);
        }

        private void LrdPopup2_KeyDown(object sender, KeyEventArgs e)
        {
            // Forwards key presses to the owner window, so keys still reach it while the popup has
            // input.
            Owner?.RaiseEvent(e);
        }

        private void LrdPopup2_TouchUp(object? sender, TouchEventArgs e)
        {
            bTouching = false;
            // Restarts the countdown with the same interval, using the current opacity as the new
            // maximum. For example, after ShowPopup(1500), lifting a finger gives ShowPopup(1500,
            // Opacity). If no timer was ever started, the interval is zero and no timer starts.
            ShowPopup((int)popupTimer.Interval.TotalMilliseconds, Opacity);
        }

        private void LrdPopup2_TouchDown(object? sender, TouchEventArgs e)
        {
            bTouching = true;
        }

        public void HidePopup(bool bForce=false)
        {
            // Stopped first so a pending tick cannot run during or after hiding.
            if (popupTimer.IsEnabled) { popupTimer.Stop(); }
            if (bForce)
            {
                // Only the forced path calls Hide; the fade path only animates Opacity to 0, and
                // the window stays shown.
                Hide();
            }
            else
            {
                
                if ( anim==null){
                    double FadeoutTime = 0.5;
                    anim = new DoubleAnimationUsingKeyFrames();

                    //0.5秒かけて変更する
                    anim.Duration = TimeSpan.FromSeconds(FadeoutTime);
                    anim.KeyFrames.Add(new DiscreteDoubleKeyFrame(Opacity, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                    anim.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(FadeoutTime))));
                }
                // For example, after ShowPopup(1500, 0.8), max is 0.8 and the fade runs; an
                // IsOpacityZeroStart popup at 0 never fades.
                if ( Opacity>=max_opacity){
                    //Animationによって書き換えるプロパティを設定する
                    this.BeginAnimation(Window.OpacityProperty, anim );
                }
            }
        }

        public bool CanHide()
        {
            // A null delegate yields null, which is not false, so hiding proceeds to the next
            // checks.
            if (CanHidePopup?.Invoke() == false) { return false; }
            if (bTouching==false && bTouched) { return true; }
            return (IsMouseOver == false);
        }

        void popupTimer_Tick(object? sender, EventArgs e)
        {
            // Returning with the timer still running makes it retry on every interval until hiding
            // is allowed.
            if ( CanHide()==false) { return;  }
            Notify?.Invoke(this, "timeout");
            if (AutoHide)
            {
                HidePopup();
            }
            // HidePopup already stops the timer; this covers AutoHide being off.
            if (popupTimer.IsEnabled)
            {
                popupTimer.Stop();
            }
        }

        private bool _IsOpacityZeroStart = false;

        public bool IsOpacityZeroStart
        {
            get
            {
                return _IsOpacityZeroStart;
            }
            set
            {
                _IsOpacityZeroStart = value;
                if (value)
                {
                    // The popup then starts invisible: ShowPopup leaves Opacity at 0 but still
                    // records max_opacity.
                    Opacity = 0.0;

                }
            }
        }

        public void ShowPopup(int msec = 1500 , double opacity= 1.0)
        {
            // When bCanShow is false, ShowPopup does nothing: no show, no timer.
            if (bCanShow == false)
            { return; }

            try{
                if ( popupTimer.IsEnabled ){ popupTimer.Stop();}
                //実行中のアニメーションを解除する
                if (HasAnimatedProperties)
                {
                    // Clearing the animation lets the Opacity set below take effect instead of the
                    // animated value.
                    this.BeginAnimation(Window.OpacityProperty, null);
                }
                max_opacity = opacity;

                if ( IsOpacityZeroStart == false)
                {
                   Opacity = opacity;
                }
                Show();
                // A msec of zero or less shows the popup with no timeout, so it stays up until
                // HidePopup is called.
                if ( msec > 0){
                    popupTimer.Interval = new TimeSpan(0,0,0,0,msec);
                    popupTimer.Start();
                }
            }
            catch ( InvalidOperationException){}
        }
    }
}
