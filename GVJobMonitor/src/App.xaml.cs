using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Configuration;

namespace JobMonitorExeWithHTML
{
    /// <summary>
    /// The Job Monitor program. One instance per session: a second start brings the running one
    /// forward (ShowForeground) and ends. The command line ("--tray true", or a toast's protocol
    /// launch "galdevan.jobmonitor:&amp;action=...") is read into argConfig and, for a toast, handed
    /// to EHToast.OnActivated once the window exists.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Application id the toasts are shown under.
        /// </summary>
        public static string appName = "GVJobMonitor";

        public IConfiguration argConfig;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            argConfig = new ConfigurationBuilder().AddCommandLine(e.Args).Build();

            var current = Process.GetCurrentProcess();
            var running = Process.GetProcessesByName(current.ProcessName)
                .FirstOrDefault(p => p.Id != current.Id && p.SessionId == current.SessionId);
            if (running != null)
            {
                ShowForeground.show(running);
                Shutdown();
                return;
            }

            MainWindow = new MainWindow();
            MainWindow.Show();

            var toastArg = e.Args.FirstOrDefault(a => a.StartsWith(EHToast.urlProtocol + ":", StringComparison.OrdinalIgnoreCase));
            if (toastArg != null)
                EHToast.OnActivated(toastArg);
        }
    }
}
