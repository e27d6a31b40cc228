/*
 * Hosts a native media player view window inside a WPF layout. The constructor obtains the view
 * from DaysCore.LrdCreateMediaPlayerView, and the size stored there is used later when WPF calls
 * BuildWindowCore to create the child window under its parent handle. Player, zebra and visibility
 * calls are passed on to the view. Each message reaching WndProc is raised as a bubbling routed
 * event, and DestroyWindowCore destroys the window, disposes the view and clears the field.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DaysCoreDotNet
{
    public class GarsavelMediaPlayerView : HwndHost
    {
        public delegate void GarsavelPlayerMessageEventHandler(
            object sender,
            LrdPlayerEventArgs e);

        public static RoutedEvent GarsavelPlayerMessageEvent =
             EventManager.RegisterRoutedEvent(
            "GarsavelPlayerMessage",
            RoutingStrategy.Bubble,
            typeof(GarsavelPlayerMessageEventHandler),
            typeof(GarsavelMediaPlayerView));

        public event GarsavelPlayerMessageEventHandler GarsavelPlayerMessage
        {
            add { AddHandler(GarsavelPlayerMessageEvent, value); }
            remove { RemoveHandler(GarsavelPlayerMessageEvent, value); }
        }

        private ILrdMediaPlayerView m_View;
        private int m_Width;
        private int m_Height;

        #region Constructor

        public GarsavelMediaPlayerView()
        {
            m_View = DaysCore.LrdCreateMediaPlayerView();
        }

        /// <summary>
        /// The int casts truncate toward zero, so 320.9 becomes 320; the parameterless constructor
        /// leaves both sizes at 0.
        /// </summary>
        public GarsavelMediaPlayerView(double width, double height)
            : this()
        {
            m_Width = (int)width;
            m_Height = (int)height;
        }

        #endregion

        #region Public Virtual

        public void SetPlayer(ILrdMediaPlayer player)
        {
            if (m_View != null)
            {
                m_View.SetPlayer(player);
            }
        }

        /// <summary>
        /// Puts red in the low byte and drops alpha, so R=0x12, G=0x34, B=0x56 gives 0x563412.
        /// </summary>
        internal uint ColorToCOLORREF(Color color)
        {
            return color.R | ((uint)color.G) << 8 | ((uint)color.B) << 16;
        }

        public void SetZebraParam(bool bEnable, int under, int over, Color colunder, Color colover)
        {
            if (m_View != null)
            {
                m_View.SetZebraParam(bEnable, under, over, ColorToCOLORREF(colunder), ColorToCOLORREF(colover));
            }
        }

        /// <summary>
        /// These three call the view without a null check, so they need it to exist, which is no
        /// longer so after DestroyWindowCore.
        /// </summary>
        public bool IsShown()
        {
            return m_View.IsShown();
        }

        public void Show()
        {
            m_View.Show();
        }

        public void Hide()
        {
            m_View.Hide();
        }

        #endregion

        #region Protected Virtual

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            return new HandleRef(this, m_View.CreateWnd(hwndParent.Handle, 0, 0, m_Width, m_Height));
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // The window is destroyed before the view that owns it is disposed.
            m_View.DestroyWnd();
            m_View.Dispose();
            m_View = null;
        }

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            handled = false;
            // Going through long sign-extends the pointer-sized value before it becomes ulong, so
            // -1 becomes 0xFFFFFFFFFFFFFFFF.
            LrdPlayerEventArgs args = new LrdPlayerEventArgs(GarsavelPlayerMessageEvent, msg, (ulong)(long)wParam, (ulong)(long)lParam);
            // Only TargetInvocationException from handlers is swallowed here; other exceptions
            // still leave WndProc.
            try
            {
                RaiseEvent(args);
            }
            catch (System.Reflection.TargetInvocationException)
            {
            }

            return IntPtr.Zero;
        }

        #endregion
    }
}
