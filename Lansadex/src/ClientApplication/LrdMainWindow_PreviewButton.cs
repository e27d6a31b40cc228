using System.Windows.Controls;
using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    /// <summary>
    /// Opens and closes the preview and property columns of the main window's browser grid
    /// (ABrowser columns 2 and 3). Their open widths are kept in distWidthOrig[2] and [3] and in
    /// the layout setting (Preview_Width, Properties_Width); the job monitor tab shows neither.
    /// </summary>
    internal static class LrdMainWindow_PreviewButton
    {
        private const int PreviewColumn = 2;
        private const int PropertyColumn = 3;

        /// <summary>
        /// Lays the two columns out for the tab mode in LrdGlobalData: closed in the job monitor,
        /// else open at their stored widths. bNotAnimation sets the widths without animation.
        /// </summary>
        internal static void ApplyPaneState(MainWindow main, bool bNotAnimation)
        {
            if (main == null || main.MWVM == null) return;

            LoadPaneWidths(main);
            bool bOpen = !main.MWVM.IsJobMonitorTab;
            SetColumnWidth(main, PreviewColumn, bOpen ? main.distWidthOrig[PreviewColumn] : 0.0d, bNotAnimation);
            SetColumnWidth(main, PropertyColumn, bOpen ? main.distWidthOrig[PropertyColumn] : 0.0d, bNotAnimation);
        }

        /// <summary>
        /// Stores the widths the open columns have now as their open widths (distWidthOrig and the
        /// layout setting). Nothing is stored before ApplyPaneState has read the stored widths, nor
        /// while the job monitor has the columns closed unless bForce. bSaveSetting also writes the
        /// settings file.
        /// </summary>
        internal static void SaveCurrentPaneWidths(MainWindow main, bool bSaveSetting, bool bForce)
        {
            if (main == null || main.MWVM == null) return;
            if (main.distWidthOrig[PreviewColumn] == 0.0d && main.distWidthOrig[PropertyColumn] == 0.0d) return;
            if (!bForce && main.MWVM.IsJobMonitorTab) return;

            LayoutSetting layout = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            double preview = main.ABrowser.ColumnDefinitions[PreviewColumn].ActualWidth;
            double property = main.ABrowser.ColumnDefinitions[PropertyColumn].ActualWidth;

            // A closed column keeps the width it last had open.
            if (preview > 0.0d)
            {
                main.distWidthOrig[PreviewColumn] = preview;
                if (layout != null) layout.Preview_Width = preview;
            }
            if (property > 0.0d)
            {
                main.distWidthOrig[PropertyColumn] = property;
                if (layout != null) layout.Properties_Width = property;
            }

            if (bSaveSetting) _ = new LrdSerialize().SaveXml(true);
        }

        /// <summary>
        /// First use: the open widths come from the layout setting, or where it holds none from the
        /// columns' widths in MainWindow.xaml.
        /// </summary>
        private static void LoadPaneWidths(MainWindow main)
        {
            LayoutSetting layout = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            if (main.distWidthOrig[PreviewColumn] == 0.0d)
            {
                main.distWidthOrig[PreviewColumn] = (layout != null && layout.Preview_Width > 0.0d)
                                                    ? layout.Preview_Width
                                                    : main.ABrowser.ColumnDefinitions[PreviewColumn].Width.Value;
            }
            if (main.distWidthOrig[PropertyColumn] == 0.0d)
            {
                main.distWidthOrig[PropertyColumn] = (layout != null && layout.Properties_Width > 0.0d)
                                                     ? layout.Properties_Width
                                                     : main.ABrowser.ColumnDefinitions[PropertyColumn].Width.Value;
            }
        }

        private static void SetColumnWidth(MainWindow main, int column, double width, bool bNotAnimation)
        {
            ColumnDefinition target = main.ABrowser.ColumnDefinitions[column];
            if (target.ActualWidth == width) return;
            main.ApplyGridLength(main.ABrowser, target.ActualWidth, width, column, !bNotAnimation);
        }
    }
}
