/*
 * Lists page transition kinds: normal, fade, four slides, grow, flip, spin, plus fade
 * combinations.
 */
using System.Windows;

namespace Days.LrdPageTransitions
{
    public enum PageTransitionType
    {
        Normal,
        Fade,
        SlideTop,
        SlideBottom,
        SlideLeft,
        SlideRight,
        SlideAndFade,
        Grow,
        GrowAndFade,
        Flip,
        FlipAndFade,
        Spin,
        SpinAndFade
    }
}
