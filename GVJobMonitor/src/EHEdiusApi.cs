using System.Windows;

namespace JobMonitorExeWithHTML
{
    /// <summary>
    /// Web-page requests meant for EDIUS: the "edius" command's value is passed on to EDIUS through
    /// the message service (MainWindowVM.sendToMsgService, subject com.gv.edius.from). Other
    /// commands are left to the other request handlers.
    /// </summary>
    public class EHEdiusApi
    {
        public static void EdiusCommand(string cmd, string value)
        {
            if (cmd != "edius" || string.IsNullOrEmpty(value))
                return;
            Application.Current?.Dispatcher.Invoke(() => (Application.Current.MainWindow as MainWindow)?.MWVM)
                ?.sendToMsgService(cmd, value);
        }
    }
}
