/*
 * Opens a popup that fades itself out after a set time. ShowPopup cancels any running fade, resets
 * the child's opacity, opens the popup and starts the timer. Each tick postpones the fade while
 * the mouse is over the popup; otherwise it stops the timer and runs a half-second opacity
 * animation down to zero. GetPopupSize walks up the visual tree from the child.
 */
using Days.Tools;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Days.JalveRio {
    public class GarsavelPopup : Popup {
        private DispatcherTimer popupTimer;
        public GarsavelPopup() {
            this.popupTimer = new DispatcherTimer(DispatcherPriority.Normal) {
            };
            popupTimer.Tick += popupTimer_Tick;
        }
        public void Close() {
            if(popupTimer.IsEnabled) {
                popupTimer.Stop();
            }
            IsOpen = false;
        }
        public void ShowPopup(int msec = 2000, double opacity = 1) {
            if(popupTimer.IsEnabled) {
                popupTimer.Stop();
            }
            // Passing a null animation removes the earlier fade, so the opacity set next takes
            // effect instead of the animated value.
            if(Child.HasAnimatedProperties) {
                Child.BeginAnimation(UIElement.OpacityProperty, null);
            }
            Child.Opacity = opacity;
            IsOpen = true;
            // A msec of zero or less leaves the popup open with no timed fade.
            if(msec > 0) {
                popupTimer.Interval = new TimeSpan(0, 0, 0, 0, msec);
                popupTimer.Start();
            }
        }
        DoubleAnimationUsingKeyFrames anim = null;
        void popupTimer_Tick(object sender, EventArgs e) {
            if(this.IsMouseOver) {
                return;
            }
            this.popupTimer.Stop();
            // The animation is built once and reused; its first keyframe holds the child's opacity
            // read at that first fade.
            if(anim == null) {
                const double seconds = 0.5;
                this.anim = new DoubleAnimationUsingKeyFrames {
                    Duration = TimeSpan.FromSeconds(seconds)
                };
                this.anim.KeyFrames.Add(new DiscreteDoubleKeyFrame(this.Child.Opacity, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                this.anim.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(seconds))));
            }
            this.Child.BeginAnimation(UIElement.OpacityProperty, this.anim);
        }

        /// <summary>
        /// popup實際佔用的大小
        /// </summary>
        public Size GetPopupSize() {
            Size size = new Size(0, 0);
            DependencyObject dependencyObject = this.Child;
            // Loops until FindVisualParent returns null, keeping the largest ActualWidth and
            // ActualHeight seen on the way up.
            while(dependencyObject != null) {
                FrameworkElement frameworkElement = VirtualTreeTools.FindVisualParent<FrameworkElement>(dependencyObject);
                if(frameworkElement == null) {
                    break;
                }
                // 向上找到,获取当前选项的高度和宽度
                size.Width = Math.Max(size.Width, frameworkElement.ActualWidth);
                size.Height = Math.Max(size.Height, frameworkElement.ActualHeight);
                dependencyObject = frameworkElement;
            }
            return size;
        }
    }
}
