using System.Windows;

namespace DaysCoreDotNet
{
    /// <summary>
    /// A window message of the native player view, raised as GarsavelMediaPlayerView's routed event.
    /// </summary>
    public class LrdPlayerEventArgs : RoutedEventArgs
    {
        public int msg;
        public ulong wParam;
        public ulong lParam;

        public LrdPlayerEventArgs(RoutedEvent routedEvent, int msg, ulong wParam, ulong lParam)
            : base(routedEvent)
        {
            this.msg = msg;
            this.wParam = wParam;
            this.lParam = lParam;
        }
    }
}
