/*
 * Manages the system tray icon for MainWindow. Attach creates the icon from an embedded resource,
 * hooks up its click handlers and builds a dark two-item context menu. Detach and Dispose release
 * the icon and the menu. Attach calls Detach first and then clears the disposed flag, so one
 * instance can be attached again after it has been disposed. The click handlers do not show the
 * window themselves: they set reactive values on its MWVM. Only the close item acts on the window
 * directly.
 */
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using JobMonitorExeWithHTML.Properties;
using Application = System.Windows.Application;


namespace JobMonitorExeWithHTML
{
    /// <summary>
    /// System Tray の通知アイコンを管理します。
    /// </summary>
    public class EHTaskIcon : System.IDisposable
    {
        /// <summary>
        /// Created by CreateContextMenu and released in Dispose(bool).
        /// </summary>
        private ContextMenuStrip menuStrip;

        /// <summary>
        /// 管理対象のウィンドウです。
        /// </summary>
        MainWindow myWindow = null;

        /// <summary>
        /// NotifyIcon のインスタンスです。
        /// </summary>
        NotifyIcon myNotifyIcon = null;

        /// <summary>
        /// Cleared again by Attach, so dispose-then-attach cycles work.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~EHTaskIcon()
        {
            // Passes false so that managed objects, which may already be finalized, are left
            // alone.
            Dispose(false);
        }

        /// <summary>
        /// 指定した MyTaskIcon が管理するウィンドウを、通知アイコン時動作モードに移行させます。
        /// </summary>
        /// <param name="window"></param>
        public void Attach(MainWindow window)
        {
            try
            {
                // Removes any previous tray icon first; otherwise a second Attach would leave the
                // old icon visible.
                Detach();
                // Has to come after Detach, which sets the flag; without this reset, a later
                // Dispose would skip the cleanup.
                disposed = false;
                myWindow = window;
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                myNotifyIcon = new NotifyIcon()
                {
                    Text = "CYLAREX Job Monitor"
                };

                // If the resource stream cannot be loaded, the exception is swallowed below and
                // the rest of the setup, handlers and menu included, is skipped.
                myNotifyIcon.Icon = new System.Drawing.Icon(myAssembly?.GetManifestResourceStream("JobMonitorExeWithHTML.bmp.XREMonitor.ico"));
                // タスクトレイアイコンのクリック時の動作を設定
                myNotifyIcon.Visible = true;
                myNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonClickHandle);
                myNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MouseClick);
                // A double-click opens the window, the same as the first menu item.
                myNotifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OpenWindowClick);

                // Has to run after the icon exists, because it assigns the menu to it.
                CreateContextMenu();
            }
            catch
            {  
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Replaces the hover text; it needs a prior Attach.
        /// </summary>
        internal void ToolTipText(string str)
        {
            myNotifyIcon.Text = str;
        }
        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    myNotifyIcon?.Dispose();
                    // Nulling the icon makes the later ShowBalloonTip calls no-ops.
                    myNotifyIcon = null;
                    menuStrip?.Dispose();
                    menuStrip = null;

                }

                disposed = true;
            }
        }

        /// <summary>
        /// 指定した MyTaskIcon が管理するウィンドウを、通知アイコン時動作モードを解除します。
        /// </summary>
        public void Detach()
        {
            // Detach is the same as Dispose; the next Attach undoes the disposed state.
            Dispose();
        }
        private void CreateContextMenu()
        {

            // The margins are turned off because the items have no images or checks.
            menuStrip = new ContextMenuStrip {
                ShowCheckMargin = false,
                ShowImageMargin = false
            };
            // Dark background; the text is white with alpha 128, so it is semi-transparent.
            menuStrip.BackColor = System.Drawing.Color.FromArgb(255, 25, 25, 25);
            menuStrip.ForeColor = System.Drawing.Color.FromArgb(128, 255, 255, 255);
            

            // The custom color table changes only the highlight colour of the hovered item.
            menuStrip.Renderer = new ToolStripProfessionalRenderer(new MyColors());

            // One menu item is built for each entry, in this order.
            List<MenuItemContent> items = new List<MenuItemContent>
            {
                new MenuItemContent
                {
                    text = Resources.RES_v1020_sOpenWindow,
                    handler = new System.EventHandler(this.OpenWindowClick)
                },
                new MenuItemContent
                {
                    text = Resources.RES_v1020_sCloseJobMonitor,//"XREモニターを閉じる",
                    handler = new System.EventHandler(this.CloseJobMonitorClick)
                }
            };
            items.ForEach((MenuItemContent conent) =>
            {
                var item = new ToolStripMenuItem { Text = conent.text };
                item.Click += conent.handler;
                menuStrip.Items.Add(item);
            });
            myNotifyIcon.ContextMenuStrip = menuStrip;

        }
        /// <summary>
        /// An empty title or text suppresses the tip; so does a missing icon, before Attach or
        /// after Dispose.
        /// </summary>
        public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
        {
            if (string.IsNullOrEmpty(tipTitle) || string.IsNullOrEmpty(tipText)) return;

            if (myNotifyIcon != null)
                myNotifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);

        }
        /// <summary>
        /// Shows an Info tip for 5000 ms.
        /// </summary>
        public void ShowBalloonTip( string tipTitle, string tipText)
        {
            if (string.IsNullOrEmpty(tipTitle) || string.IsNullOrEmpty(tipText)) return;

            if (myNotifyIcon != null)
                myNotifyIcon.ShowBalloonTip(5000, tipTitle, tipText, ToolTipIcon.Info);

        }
        private class MyColors : ProfessionalColorTable
        {
            public override System.Drawing.Color MenuItemSelected
            {
                get { return System.Drawing.ColorTranslator.FromHtml("#4C4A48"); }
            }

        }
        private void BallonClickHandle(object sener, System.EventArgs e)
        {
        }
        private void MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (menuStrip != null)
            {
                // Both the left and the right button open the same menu.
                if (e.Button == System.Windows.Forms.MouseButtons.Right || e.Button == MouseButtons.Left)
                {
                    // Reflection is used to call the non-public ShowContextMenu of NotifyIcon, so
                    // a left click also opens the menu.
                    var methodInfo = typeof(System.Windows.Forms.NotifyIcon).GetMethod(
                                           "ShowContextMenu",
                                           BindingFlags.NonPublic | BindingFlags.Instance);
                    methodInfo.Invoke(myNotifyIcon, null);
                }
            }

        }
        private void OpenWindowClick(object sender, System.EventArgs e)
        {
            // Unhides the window, then raises it through the topmost pulse.
            myWindow.MWVM.HideWindow.Value = false;
            myWindow.MWVM.MWTopmost.Value = true;
        }
        private void CloseJobMonitorClick(object sender, System.EventArgs e)
        {
            // Used by the second menu item.
            myWindow.Close();
        }
    }


}
