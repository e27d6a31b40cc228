/*
 * Backs an about window that binds to itself. The constructor reads the running executable's
 * creation year and file version information, builds the product and version strings, and sets two
 * visibility flags from DaysCore license checks. The values are exposed as dependency properties,
 * as a plain property and as two properties that raise PropertyChanged, and all are resolved
 * against DataContext = this. The handlers for dragging, closing and opening the license page are
 * wired from the XAML.
 */
using Days.LrdUtility;
using Days.Properties;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.SettingWindow
{
    /// <summary>
    /// AboutDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AboutDialog : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティ変更通知イベント
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// An empty name, the default, tells listeners that all properties changed; otherwise the
        /// string must match the bound property's name exactly.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = "") =>
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

    
        /// <summary>
        /// フローティングライセンス表示
        /// </summary>
        public Visibility floatingUse
        {
            get => _floatingUse;
            set
            {
                _floatingUse = value;
                // The literal must stay equal to the property name, or bindings on floatingUse
                // will not refresh.
                OnPropertyChanged("floatingUse");
            }
        }
        /// <summary>
        /// Starts collapsed, so the license line stays hidden until the constructor's check sets it
        /// visible.
        /// </summary>
        private Visibility _floatingUse = Visibility.Collapsed;

        /// <summary>
        /// Framelight X ライセンス表示
        /// </summary>
        public Visibility framelightXUse
        {
            get => _framelightXUse;
            set
            {
                _framelightXUse = value;
                OnPropertyChanged("framelightXUse");
            }
        }
        private Visibility _framelightXUse = Visibility.Collapsed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AboutDialog()
        {
            // Builds the executable's path from the base directory and the main module's file
            // name; CurrentYear becomes the UTC year of that file's creation time.
            string curYearFullPath = System.AppContext.BaseDirectory + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;

            System.IO.FileInfo curYearFileInfo = new System.IO.FileInfo(curYearFullPath);

            // CurrentYear is a plain property with no change notification, so it must be assigned
            // before InitializeComponent and the DataContext assignment, or its binding will not
            // see the value.
            CurrentYear = curYearFileInfo.CreationTimeUtc.Year.ToString();

            InitializeComponent();

            // Binding to the window itself lets the XAML reach Product, VersionInfo, CurrentYear
            // and the visibility properties directly.
            this.DataContext = this;

           // 自アセンブリ（バイナリプロジェクト一致）のファイルバージョン情報を取得
            this.FileVersionInfo = FileVersionInfo.GetVersionInfo(Environment.GetCommandLineArgs()[0]);

            // FileVersion must hold at least four dot-separated parts, or the indexing below
            // throws IndexOutOfRangeException; a null FileVersion throws at Split.
            string[] versioninfolist = this.FileVersionInfo.FileVersion.Split('.');

            // 製品名部分
            var tmp_str = new StringBuilder();
            tmp_str.Append(FileVersionInfo.ProductName);
            tmp_str.Append(" ");
            tmp_str.Append(versioninfolist[0]);
            Product = tmp_str.ToString();

            // バージョン番号部分
            var tmp_str2 = new StringBuilder();
            // The version text starts with the localized resource label, followed by a space and
            // then the version parts.
            tmp_str2.Append(Days.Properties.Resources.RES_strVersionNo);
            tmp_str2.Append(" ");
            tmp_str2.Append(versioninfolist[0]);
            tmp_str2.Append(".");
            tmp_str2.Append(versioninfolist[1]);
            tmp_str2.Append(versioninfolist[2]);
            tmp_str2.Append(".");
            tmp_str2.Append(versioninfolist[3]);
            VersionInfo = tmp_str2.ToString();

            // Floating Use License
            if (DaysCore.IsUsingFloatingLicense()) floatingUse = Visibility.Visible;
                                            else floatingUse = Visibility.Collapsed;

            // Framelight X Use License
            if (DaysCore.IsFramelightXLicense()) framelightXUse = Visibility.Visible;
                                            else framelightXUse = Visibility.Collapsed;

        }

        /// <summary>
        /// メンバ
        /// </summary>
        public static readonly DependencyProperty ProductProperty =
            DependencyProperty.Register(
                "Product", typeof(string), typeof(AboutDialog));

        /// <summary>
        /// Product, FileVersionInfo and VersionInfo are dependency properties registered without
        /// metadata, so each defaults to null and notifies its bindings through the WPF property
        /// system.
        /// </summary>
        public String Product
        {
            get { return (String)GetValue(ProductProperty); }
            set { SetValue(ProductProperty, value); }
        }

        public static readonly DependencyProperty FileVersionInfoProperty =
            DependencyProperty.Register(
                "FileVersionInfo", typeof(FileVersionInfo), typeof(AboutDialog));

        public FileVersionInfo FileVersionInfo
        {
            get { return (FileVersionInfo)GetValue(FileVersionInfoProperty); }
            set { SetValue(FileVersionInfoProperty, value); }
        }

        public static readonly DependencyProperty VersionInfoProperty =
            DependencyProperty.Register(
                "VersionInfo", typeof(String), typeof(AboutDialog));

        public String VersionInfo
        {
            get { return (String)GetValue(VersionInfoProperty); }
            set { SetValue(VersionInfoProperty, value); }
        }

        /// <summary>
        /// 親ウィンドウの移動
        /// </summary>
        private void mainBorder_MoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left mouse button is pressed, so this handler belongs
            // on a left-button-down event of the border.
            DragMove();
        }

        /// <summary>
        /// ウィンドウのクローズ処理
        /// </summary>
        private void CloseAbout(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 更新年表示
        /// </summary>
        public String CurrentYear { get; set; }

        /// <summary>
        /// ライセンス情報を表示する
        /// </summary>
        private void LIcence_Info_Click(object sender, EventArgs e)
        {
            try
            {
                // Topmost is cleared so the page opened through explorer can appear above the
                // dialog; it is not restored afterwards.
                Topmost = false;

                string installFolderPath = LrdFileOperation.GetApplicationPath();
                // The file name is appended with no separator, so the path is only well formed if
                // GetApplicationPath ends with a directory separator.
                string licenseInfoFilePath = installFolderPath + @"License Info.htm";

                if (!string.IsNullOrEmpty(licenseInfoFilePath))
                {
                    // Any exception from starting explorer is caught and ignored below, so the
                    // click then has no visible effect.
                    Process.Start("explorer", licenseInfoFilePath);
                }
            }
            catch { }

        }
    }
}
