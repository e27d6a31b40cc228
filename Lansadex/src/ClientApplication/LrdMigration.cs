/// LrdMigration.cs
///
///    LrdMigrationウィンドウダイアログのModelクラスです。
///    マイグレーション実行ダイアログからの呼出しがあったときに表示されます。
/// 
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Reactive.Bindings;

using Days.LrdGlobalDataName;

using Days.JalveRio;

using Microsoft.WindowsAPICodePack.Dialogs;

using System.Reactive.Disposables;
using Microsoft.Win32;
using static System.Collections.Specialized.BitVector32;
using System.Reflection.PortableExecutable;

namespace Days.ClientApplication
{
    /// <summary>
    /// マイグレーションダイアログViewModel
    /// </summary>
    public class LrdMigration : ILrdRegisterNotifier
    {
        /// <summary>
        /// マイグレーションキーチェック
        /// </summary>
        public static bool IsMigrationRegistry()
        {
            try
            {
                LrdMessgeService _LrdMessgeService = new LrdMessgeService(false);
                // Registry.GetValue returns null when the key is absent and the default 0 when
                // only the value is absent. Only a stored integer equal to 1 counts as set. Any
                // exception, such as a failed cast of a non-integer value, is swallowed and gives
                // false.
                object value = Registry.GetValue(_LrdMessgeService.REG_KEY_MYNCNAME, "Migration", 0);
                if(value != null )
                {
                    int _Value = (int)value;
                    if(_Value == 1)
                    {
                        return true;
                    }
                }


            }
            catch(Exception)
            { }
            return false;
        }

        /// <summary>
        /// マイグレーションキーセット
        /// </summary>
        public static void SetMigrationKey(int setValue = 1)
        {
            // The key sits under HKEY_CURRENT_USER. CreateSubKey opens it if it exists and creates
            // it otherwise, in both cases writable, so SetValue can store the int setValue.
            string _strRegKeyLansadexName = "SOFTWARE\\IxmeZo\\Lansadex";
            string valuename = "Migration";
            try
            {
                RegistryKey _hRegLansadexInfo = Registry.CurrentUser.CreateSubKey(_strRegKeyLansadexName);

                //※開く際に書き込みアクセス権限で開く必要がある
                if (_hRegLansadexInfo != null)
                {
                    _hRegLansadexInfo.SetValue(valuename, setValue);

                    _hRegLansadexInfo.Close();
                }
            }
            catch (Exception _e)
            {
                //書込み出来ない
            }


        }



        /// <summary>
        /// 進捗テキスト
        /// </summary>
        public ReactiveProperty<string> progressText
        {
            // Bound text in the form "processed / total", for example "30 / 120".
            get; private set;
        } = new ReactiveProperty<string>();

        /// <summary>
        /// 進捗率
        /// </summary>
        public ReactiveProperty<double> progress
        {
            // Fraction from 0 to 1, written by Update.
            get; private set;
        } = new ReactiveProperty<double>();

        /// <summary>
        /// マイグレーション中の表示状態
        /// </summary>
        public ReactiveProperty<Visibility> migratingView
        {
            // Do flips this and notMigratingView together, so only one of the two panels is
            // visible at a time.
            get; private set;
        } = new ReactiveProperty<Visibility>(Visibility.Collapsed);


        /// <summary>
        /// マイグレーション開始前の表示状態
        /// </summary>
        public ReactiveProperty<Visibility> notMigratingView
        {
            get; private set;
        } = new ReactiveProperty<Visibility>(Visibility.Visible);


        /// <summary>
        /// ウィンドウを閉じる通知
        /// </summary>
        public ReactiveProperty<bool> closeWindow
        {
            // Set to true on the worker task when the migration ends or fails. LrdMigrationWindow
            // subscribes to it and closes itself.
            get; private set;
        } = new ReactiveProperty<bool>(false);


        //コンテンツデータベース
        private ILrdContentDB db = null;
        //マイグレーション実行クラス
        private IGarsavelLansadexDBtoAssetStoreMigrationExecutor? migration = null;
        /// <summary>
        /// preMigration is created in Do on the calling thread. migration is obtained from it on
        /// the background task, so it stays null until that task reaches it.
        /// </summary>
        private IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor? preMigration = null;


        private bool disposed = false;
        /// <summary>
        /// Written by Cancel from the UI and read by the worker task, both before execution starts
        /// and when an exception arrives.
        /// </summary>
        private bool IsCancel = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LrdMigration(ILrdContentDB _db)
        {
            // The database is kept for creating the pre-executor and is disposed in Dispose(bool).
            db = _db;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~LrdMigration()
        {
            // Goes through the public Dispose, which also suppresses further finalization.
            Dispose();
        }

        /// <summary>
        /// Do処理
        /// </summary>
        public void Do()
        {

            LrdGlobalData _LrdGlobalData = LrdGlobalData.GetInstance();

            // Switch from the pre-start panel to the progress panel before any work begins.
            migratingView.Value = Visibility.Visible;
            notMigratingView.Value = Visibility.Collapsed;

            preMigration = DaysCore.GetLansadexDBtoAssetStoreMigrationPreExecutor(db);

            // The file total is not known yet, so the text starts as "0 / 0".
            progressText.Value = (0 + " / " + 0);
            progress.Value = 0;
            // The migration runs as a thread-pool task handed to LrdGlobalData.TaskStart, so Do
            // returns to the UI at once.
            _LrdGlobalData.TaskStart(System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    try
                    {

                        migration = preMigration.GetLansadexDBtoAssetStoreMigrationExecutor();

                        //必ずMigrationがNULLでない前に実施すること
                        if (IsCancel == true)
                            return;

                        // Registers this object as the progress target, whose Update reads the
                        // processed and total counts from migration.
                        migration.SetProgressUpdater(this);

                        // Now the total is known; for 120 files the text becomes "0 / 120".
                        progressText.Value = (0 + " / " + migration.GetNumberOfFile());

                        // Blocks this task until the migration finishes, stops on cancel, or
                        // throws.
                        migration.Execute();


                        closeWindow.Value = true;
                    }
                    catch (Exception e0)
                    {
                        // After a cancel, the resulting exception is not shown to the user; the
                        // window closes either way.
                        if (IsCancel == false)
                            MessageBox.Show(e0.Message);
                        closeWindow.Value = true;
                    }
                }
                finally
                {

                }

            }), "");
        }


        /// <summary>
        /// 破棄処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // The disposed flag turns repeated calls into no-ops.
                if (!disposed)
                {
                    if (disposing)
                    {


                        /* call dispose to other object here */
                        migration?.Dispose();
                        // Resources are released in order: executor, then pre-executor, then
                        // database.
                        preMigration?.Dispose();
                        db?.Dispose();

                        base.Dispose();
                    }
                    disposed = true;
                }
            }
            catch (Exception e)
            {
            }

        }



        public void Cancel()
        {
            // If the executor does not exist yet, only the flag is set. The task checks the flag
            // after obtaining the executor and returns before Execute.
            migration?.Cancel();
            IsCancel = true;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // With 30 of 120 files done, the text is "30 / 120" and progress is 0.25. With a total
            // of 0, the double division 0.0/0.0 yields NaN.
            progressText.Value = (migration.GetNumberOfProcessedFile() + " / " + migration.GetNumberOfFile());
            progress.Value = (double)migration.GetNumberOfProcessedFile() / (double)migration.GetNumberOfFile();
        }

    };
    /// <summary>
    /// Interaction logic for LrdMigrationWindow.xaml
    /// </summary>
    public partial class LrdMigrationWindow : Window, IDisposable
    {

        public LrdMigration vm;

        //コンテンツデータベース
        private ILrdContentDB db = null;

        public LrdMigrationWindow(ILrdContentDB _db)
        {
            db = _db;
            vm = new LrdMigration(db);
            // closeWindow changes on the worker thread, so Close is posted to the application
            // dispatcher instead of being called directly.
            _ = vm.closeWindow.Subscribe(p =>
            {
                if (p == true)
                {

                    _ = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Close();
                    }));
                }

            });

            // DataContext is assigned before InitializeComponent, so the XAML bindings resolve
            // against vm from the start.
            DataContext = vm;

            InitializeComponent();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~LrdMigrationWindow()
        {
            // false means managed members are left alone on the finalizer thread.
            Dispose(false);
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        /* call dispose to other object here */
                        vm?.Dispose();
                        // Disposes the view model, then the database passed to the constructor.
                        db?.Dispose();
                    }
                    disposed = true;
                }
            }
            catch (Exception e)
            {
            }


        }

        /// <summary>
        /// ウィンドウロード処理
        /// </summary>
        private void LoadedWindow(object sender, RoutedEventArgs e)
        {
            // Pressing the left button on the title element starts a window drag.
            DescriptionTitle.MouseLeftButtonDown += (a, ee) => DragMove();
        }



        /// <summary>
        /// OKボタンが押されたときに発生する。
        /// </summary>
        void OK_Button_Click(object sernder, EventArgs arg)
        {
            vm.Do();
        }

        /// <summary>
        /// Cancelが押されたときに発生する。
        /// </summary>
        void Cancel_Button_Click(object sernder, EventArgs arg)
        {
            // Only a migration that has started needs cancelling; before that, the button just
            // closes the dialog.
            if (vm.migratingView.Value == Visibility.Visible)
            {
                vm.Cancel();
            }
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // The language is the part before '-' in the resource culture name, for example
                // "ja-JP" gives "ja", sent as "JA". Names with no hyphen or more than one keep
                // "EN".
                string language = "EN";
                System.Globalization.CultureInfo culture = Days.Properties.Resources.Culture;
                string[] tmp = culture.Name.Split('-');
                if (tmp.Count() == 2)
                {
                    language = tmp[0];
                }


                var DaysHelpXMLReader = new LrdSerialize.DaysHelpXMLReader();


                string strUrl = DaysHelpXMLReader.GetMigrationURL(Days.Properties.Resources.RES_strHttpHelp, language.ToUpper());
                if (String.IsNullOrEmpty(strUrl))
                {
                    // Falls back to the English URL when none exists for the language.
                    strUrl = DaysHelpXMLReader.GetMigrationURL(Days.Properties.Resources.RES_strHttpHelp, "EN");
                }


                if (!String.IsNullOrEmpty(strUrl))
                {
                    // The URL is passed to explorer as a single argument. Any failure in this
                    // handler is ignored.
                    var startInfo = new System.Diagnostics.ProcessStartInfo("explorer");
                    startInfo.ArgumentList.Add(strUrl);
                    System.Diagnostics.Process.Start(startInfo);
                }
            }
            catch (Exception)
            { 
            }
        }


    }


}
