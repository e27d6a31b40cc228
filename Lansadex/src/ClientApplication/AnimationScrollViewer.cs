using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Days.ClientApplication
{
    /// <summary>
    /// A ScrollViewer that can glide to an offset: ScrollViewer's offsets cannot be animated, so
    /// two animatable properties are animated instead and each step scrolls to their value.
    /// </summary>
    public class AnimationScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty AnimatedHorizontalOffsetProperty =
            DependencyProperty.Register(nameof(AnimatedHorizontalOffset), typeof(double), typeof(AnimationScrollViewer),
                new PropertyMetadata(0.0, (d, e) => ((AnimationScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue)));

        public static readonly DependencyProperty AnimatedVerticalOffsetProperty =
            DependencyProperty.Register(nameof(AnimatedVerticalOffset), typeof(double), typeof(AnimationScrollViewer),
                new PropertyMetadata(0.0, (d, e) => ((AnimationScrollViewer)d).ScrollToVerticalOffset((double)e.NewValue)));

        public double AnimatedHorizontalOffset
        {
            get => (double)GetValue(AnimatedHorizontalOffsetProperty);
            set => SetValue(AnimatedHorizontalOffsetProperty, value);
        }

        public double AnimatedVerticalOffset
        {
            get => (double)GetValue(AnimatedVerticalOffsetProperty);
            set => SetValue(AnimatedVerticalOffsetProperty, value);
        }

        /// <summary>
        /// Scrolls from the current offsets to the given ones in duration milliseconds.
        /// </summary>
        public void AnimationScrollToOffset(double horizontalOffset, double verticalOffset, double duration)
        {
            var time = new Duration(TimeSpan.FromMilliseconds(duration));
            BeginAnimation(AnimatedHorizontalOffsetProperty,
                new DoubleAnimation(HorizontalOffset, horizontalOffset, time));
            BeginAnimation(AnimatedVerticalOffsetProperty,
                new DoubleAnimation(VerticalOffset, verticalOffset, time));
        }
    }
}
