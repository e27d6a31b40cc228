/*
 * Two classes that act on shared state when they are constructed. FFmpegImporterState turns the
 * FFmpeg importer on in the core's user setting. ImportPageVM takes its license visibility from
 * the main window's view model.
 */
using Days;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using System.Runtime.Intrinsics.Arm;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Linq;

namespace Days.ClientApplication
{
    public class FFmpegImporterState
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        public FFmpegImporterState()
        {
            GenericPageDlg generic = GD[LrdGlobalConst.GenericPage] as GenericPageDlg;

            using (global::ILrdUserSetting userSetting = global::DaysCore.GetUserSetting())
            {
                // With no user setting, nothing is changed.
                if (userSetting is null) return;
                userSetting.SetUseFFmpegImporter(true);
            }

        }
    }

    public class ImportPageVM : Days.LrdUtility.ViewModelsBase
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        // Collapsed when the FramelightX decoder license is available
        public Reactive.Bindings.ReactiveProperty<Visibility> FramelightXLicense { get; private set; } = new(Visibility.Visible);

        public ImportPageVM()
        {
            MainWindow_VM MWVM = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            // If no main view model is stored, or its flag is not true, the result is false and
            // the line stays Visible.
            bool IsUsedFramelightXdecoder = MWVM?.FramelightXLicense.Value == true;
            FramelightXLicense.Value = IsUsedFramelightXdecoder ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
