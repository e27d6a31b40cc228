using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Days.ClientApplication
{
    /// <summary>
    /// Animates a GridLength (a column width or row height) from From, or the current value when
    /// From is not set, to To. The value moves linearly and takes the unit of To.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register(nameof(From), typeof(GridLength?), typeof(GridLengthAnimation));

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register(nameof(To), typeof(GridLength?), typeof(GridLengthAnimation));

        public GridLength? From
        {
            get => (GridLength?)GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public GridLength? To
        {
            get => (GridLength?)GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public override Type TargetPropertyType => typeof(GridLength);

        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            GridLength from = From ?? (GridLength)defaultOriginValue;
            GridLength to = To ?? (GridLength)defaultDestinationValue;
            double progress = animationClock.CurrentProgress ?? 0.0;
            return new GridLength(from.Value + (to.Value - from.Value) * progress, to.GridUnitType);
        }
    }
}
