using System;
using System.Globalization;
using System.Windows;
using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The start-up splash. It stays up until the main window has rendered; the information
        /// board closes it earlier when it shows itself at start-up.
        /// </summary>
        public static LrdSplash Splash = new LrdSplash("bmp/LansadexX_Small.png");

        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Splash.Show();

            // The native core, then the objects the client's files read from LrdGlobalData: the
            // content DB, the thumbnail manager, the media controller over both, the device
            // manager, and the settings read back from the Config Store (defaults for those it
            // does not hold).
            DaysCore.LrdCoreInitialize(CultureInfo.CurrentUICulture.Name);
            DaysCore.LrdStoryboardStartup();
            GD.DB = DaysCore.LrdCreateContentDB();
            GD.DB.Open(Days.LrdUtility.LrdFileOperation.GetDaysFolderPath() + "\\" + DaysCore.LrdContentDBName());
            var thumbnailManager = DaysCore.LrdCreateThumbnailManager();
            GD[LrdGlobalConst.ThumbmailManager] = thumbnailManager;
            GD[LrdGlobalConst.MediaController] = DaysCore.CreateMediaController(GD.DB, thumbnailManager);
            GD[LrdGlobalConst.DeviceManager] = DaysCore.GetMediaDeviceManager();
            new LrdSerialize().LoadXml();
            GD[LrdGlobalConst.LayoutSetting] ??= new LayoutSetting();
            GD[LrdGlobalConst.PlayerSetting] ??= new PlayerSetting();
            GD[LrdGlobalConst.GenericPage] ??= new GenericPageDlg();
            GD[LrdGlobalConst.ImportPage] ??= new ImportPageDlg();
            GD[LrdGlobalConst.SnsAlbumPage] ??= new SnsAlbumPageDlg();
            GD[LrdGlobalConst.ViewPage] ??= new ViewPageDlg();
            GD[LrdGlobalConst.PerformancePage] ??= new PerformanceDlg();
            new LrdSerializeMigration();
            // The general page's saved language; its saved theme is applied by the main window's
            // theme command once the window exists.
            var generic = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
            if (!string.IsNullOrEmpty(generic.strLanguage))
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo(generic.strLanguage));
            // The Plugin Manager creates the plug-ins (three are UserControls) and their icons on
            // the thread of its first use: here, the UI thread, before an upload's pool thread.
            LrdPlugIn.LrdPlugInManager.GetInstance();

            var main = new MainWindow();
            MainWindow = main;
            if (generic.ThemeIndex == 2) ClientApplication.MainWindow.cmdChangeTheme.Execute(null, main);
            main.ContentRendered += (s, a) => Splash.Close();
            main.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            DaysCore.LrdStoryboardShutdown();
            DaysCore.LrdCorePreUninitialize();
            DaysCore.LrdCoreUninitialize();
            base.OnExit(e);
        }
    }

    /// <summary>
    /// WPF's splash screen over an image of the assembly; Close may be called more than once
    /// (the information board and the start-up both close it).
    /// </summary>
    public sealed class LrdSplash
    {
        private readonly SplashScreen screen;
        private bool shown;

        public LrdSplash(string resourceName)
        {
            screen = new SplashScreen(resourceName);
        }

        public void Show()
        {
            screen.Show(false, true);
            shown = true;
        }

        public void Close()
        {
            if (!shown) return;
            shown = false;
            screen.Close(TimeSpan.Zero);
        }
    }
}
