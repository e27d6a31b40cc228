using System.Linq;
using System.Windows;
using Days.LrdConstant;

namespace Days.ClientApplication
{
    /// <summary>
    /// The main menu's entries that no command of the window sends: the tabs of the main view,
    /// the information board, and the thumbnail menu's Register.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>The native asset views (thumbnail or detail, as the view mode is).</summary>
        private void ShowAssetTab(object sender, RoutedEventArgs e)
        {
            UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView], LrdViewTabMode.asset, true);
        }

        private void ShowJobMonitorTab(object sender, RoutedEventArgs e)
        {
            UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView], LrdViewTabMode.jobmonitor, true);
        }

        /// <summary>The information board from the menu: shown even when "don't show again" is checked.</summary>
        private void MenuInformationBoard(object sender, RoutedEventArgs e)
        {
            infomationWindow = new LrdInformationBoardWindow(true);
            infomationWindow.ShowWindow(MWVM);
        }

        /// <summary>The selected files of the folder view, registered where they are.</summary>
        internal void RegisterSelectedFiles()
        {
            var paths = GetSelectedImageFiles().Where(p => !string.IsNullOrEmpty(p.FilePath)).Select(p => p.FilePath).ToArray();
            if (paths.Length > 0) RegisterFilePaths(paths);
        }
    }
}
