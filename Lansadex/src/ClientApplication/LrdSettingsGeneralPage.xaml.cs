/*
 * Backs the general settings page: display language, colour theme, a usage-telemetry opt-in and a
 * settings folder. Language and theme choices are written to the GenericPageDlg entry of the
 * shared LrdGlobalData store, and a language change is applied at once through CultureResources.
 * The telemetry state is a machine-wide registry value under a per-major-version key. Reading it
 * is direct, but writing goes through a generated .reg file that an elevated regedit imports,
 * after which the checkbox is re-synced from the registry. Initialize fills the controls before it
 * subscribes the telemetry handlers, so loading the page writes nothing to the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days;
using Days.Tools;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Days.Properties;
using System.Globalization;
using System.Threading;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSettingsGeneralPage.xaml の相互作用ロジック
    /// </summary>
    public partial class GeneralPage : UserControl
    {
        internal delegate void UpdateThumbnailView();
        internal delegate void UpdateCountHandler(uint flg);

        internal UpdateThumbnailView UpdateViewForChangeSetting2;
        internal UpdateCountHandler UpdateCount;

        /// <summary>
        /// Shared settings store; the pages read and write their entries by LrdGlobalConst keys.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Maps each language's display name, as shown in cbLanguage, to its culture name such as
        /// "en-US"; GetCultureName uses it to turn a selection back into a culture.
        /// </summary>
        private Dictionary<String, String> cbCultureName = new Dictionary<string, string>();
        /// <summary>
        /// Reentrancy counter for ckSQMTelemetry_ChangeChecked; being static, it is shared by every
        /// GeneralPage instance.
        /// </summary>
        private static int _ProcessindChecked = 0;
        /// <summary>
        /// Cache for REG_KEY_NAME; an empty string means it has not been computed yet.
        /// </summary>
        private string _regKeyName = String.Empty;
        private const string _regFilegHeader = "Windows Registry Editor Version 5.00";
        private const string _regKeyNameRoot = @"HKEY_LOCAL_MACHINE\SOFTWARE\IxmeZo\Lansadex";
        private const string _regValName = "Telemetry";

        private string strName = Days.Properties.Resources.RES_strApplication;

        public GeneralPage()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Casts the shared entry; if the store holds a type other than GenericPageDlg under that
        /// key, the cast throws.
        /// </summary>
        private GenericPageDlg GenericPage => (GenericPageDlg)GD[LrdGlobalConst.GenericPage];

        private void Initialize()
        {
            try
            {
                // The English entry is added first, keyed by its en-US display name, so English is
                // offered even without a matching folder.
                cbCultureName.Add(Days.Properties.Resources.ResourceManager.GetString("RES_v02_strDisplayLanguage", CultureInfo.GetCultureInfo("en-US")), "en-US");
                cbLanguage.Items.Clear();

                // Each application subfolder whose name fits the culture-style pattern is treated
                // as a candidate UI language, and its display name is read from the resources in
                // that culture.
                string[] directories = Directory.GetDirectories(LrdFileOperation.GetApplicationPath(), "??-????");
                foreach (var directory in directories)
                {
                    DirectoryInfo info = new DirectoryInfo(directory);
                    string strCultureName = info.Name;
                    try
                    {
                        String strLanguageName = Days.Properties.Resources.ResourceManager.GetString("RES_v02_strDisplayLanguage", CultureInfo.GetCultureInfo(strCultureName));
                        if (cbCultureName.ContainsKey(strCultureName))
                        {
                            continue;
                        }
                        // A display name already in the map, such as the one from an en-US folder
                        // that was added above, makes Add throw ArgumentException, which is caught
                        // so that the folder is skipped. An unknown culture name throws
                        // CultureNotFoundException, which is also an ArgumentException.
                        cbCultureName.Add(strLanguageName, strCultureName);
                    }
                    catch (ArgumentException)
                    {
                        // Get exception if stirng convert error...
                    }
                    catch (InvalidOperationException)
                    {
                        continue;
                    }
                    catch (System.Resources.MissingManifestResourceException)
                    {
                        continue;
                    }
                    catch(System.Resources.MissingSatelliteAssemblyException)
                    {
                        continue;
                    }
                }

                foreach (KeyValuePair<String, String> pair in cbCultureName)
                {
                    cbLanguage.Items.Add(pair.Key);
                }
                // The handler is attached before SelectedItem is set below, so restoring the saved
                // language also runs OnSelectionChangedLanguage and reapplies that culture.
                cbLanguage.SelectionChanged
                    += new System.Windows.Controls.SelectionChangedEventHandler(
                        OnSelectionChangedLanguage);

                string strLanguage = GenericPage.strLanguage;
                CultureInfo culture = null;
                try
                {
                    culture = CultureInfo.GetCultureInfo(strLanguage);
                }
                catch (CultureNotFoundException)
                {
                    culture = CultureInfo.CurrentUICulture;
                }

                // Turns the saved culture name into its display name so the matching item can be
                // selected. A null saved name gives an empty string, which matches no item. An
                // invalid name throws, and the outer catch then skips the theme setup below.
                String strLanguageDisplayName = GetLanguageName(strLanguage);
                cbLanguage.SelectedItem = strLanguageDisplayName;

                int index = 1; // Defalt
                // The stored ThemeIndex and the combo index are in different orders: stored 0
                // Default, 1 Dark, 2 Light; combo 0 Light, 1 Default, 2 Dark. The index set here
                // applies that mapping, the reverse of OnSelectionChangedColor.
                if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).ThemeIndex == 1)
                    index = 2;// Dark
                else if (((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).ThemeIndex == 2)
                    index = 0;// Light
                cbColorMode.SelectedIndex = index;
            }
            catch { }

            // Usaga setting
            bool bEnable = IsSQMTelemetry();
            // IsChecked is set before Checked and Unchecked are subscribed, so showing the current
            // registry state does not trigger a write.
            ckSQMTelemetry.IsChecked = bEnable;
            ckSQMTelemetry.Checked += this.ckSQMTelemetry_ChangeChecked;
            ckSQMTelemetry.Unchecked += this.ckSQMTelemetry_ChangeChecked;
        }

        /// <summary>
        /// Runs when the user toggles the checkbox. It writes the new state only when it differs
        /// from the registry, then reads the registry back and resets the checkbox to match.
        /// </summary>
        void ckSQMTelemetry_ChangeChecked(object sender, RoutedEventArgs e)
        {
            // If reentrance, no process.
            if (Interlocked.Increment(ref _ProcessindChecked) == 1)
            {
                if (sender is CheckBox s)
                {
                    bool bEnableNew = s.IsChecked.GetValueOrDefault();
                    if (IsSQMTelemetry() != bEnableNew)
                    {
                        EnableSQMTelemetry(bEnableNew);
                        // Example: the user checks the box while the value is 0, and
                        // EnableSQMTelemetry launches the elevated import. If the prompt is
                        // declined, the value stays 0 and IsChecked is set back to false. That
                        // assignment raises Unchecked again, and the counter, now 2, turns that
                        // call away.
                        bool checkedState = IsSQMTelemetry();
                        if (s.IsChecked != checkedState) s.IsChecked = checkedState;
                    }
                }
            }
            // Decrement runs on every path, including the rejected reentrant call, so the counter
            // returns to zero.
            Interlocked.Decrement(ref _ProcessindChecked);
        }

        /// <summary>
        /// Registry key name of the current product major version.
        /// </summary>
        private string REG_KEY_NAME
        {
            get
            {
                // Built once from the running executable's product major version and then cached.
                // For example, major version 3 gives the root key followed by \3.00.
                if (string.IsNullOrEmpty(_regKeyName))
                {
                    string strMainModule = AppContext.BaseDirectory + Process.GetCurrentProcess().MainModule.ModuleName;
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(strMainModule);

                    _regKeyName = _regKeyNameRoot + "\\" + fvi.ProductMajorPart.ToString() + ".00";
                }
                return _regKeyName;
            }
        }

        /// <summary>
        /// SQMTelemetry status
        /// </summary>
        /// <returns>false: disable true: enable</returns>
        public bool IsSQMTelemetry()
        {
            // GetValue returns the default 0 when the value is missing and null when the key is
            // missing. Only an int greater than zero counts as enabled, so a missing key, a
            // missing value or a non-DWORD value all read as disabled.
            object value = Registry.GetValue(REG_KEY_NAME, _regValName, 0);
            if ((value != null) && (value is int) && ((int)value > 0)) return true;
            else return false;
        }


        /// <summary>
        /// Create a os settings file(.reg) to user temp folder.
        /// Excute a os setting file
        /// As user(default) not had a window registory operation.
        /// So need a os authrization
        /// </summary>
        /// <param name="bEnable">true: Enabling false: disabliling</param>
        public void SetSQMTelemetryRegistry(bool bEnable)
        {
            // create a os settings file(.reg)
            string[] arrHeader = { _regFilegHeader + "\r\r",
                                   "[" + REG_KEY_NAME + "]" + "\r",
                                   "\"" + _regValName + "\"=dword:" };
            // GetTempFileName creates an empty .tmp file; the .reg path is a second name derived
            // from it, and both are deleted at the end.
            string strTempFile = Path.GetTempFileName();
            string strTempFileReg = Path.ChangeExtension(strTempFile, ".reg");
            try
            {
                StreamWriter regFile = new StreamWriter(strTempFileReg, false, Encoding.GetEncoding("utf-16"));
                foreach (var strLine in arrHeader) regFile.Write(strLine);
                // The UTF-16 file holds the editor-version header, a blank line, the bracketed key
                // path and the value line, with lines ended by \r. Enabling makes the last line
                // "Telemetry"=dword:1.
                regFile.Write((bEnable) ? "1\r" : "0\r");
                regFile.Close();
            }
            catch
            {
                // If the file cannot be written, nothing is imported.
                return;
            }

            // Excute a os settings file
            //     ## Required to bring up the Authorization Elevation Dialog
            //     ## Required to start elevated process... 
            string strWinDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);  // ex. c:\windows
            string strRegFile = System.IO.Path.Combine(strWinDir, "regedit.exe");  // ex. c:\windows\regedit.exe
            ProcessStartInfo procInfo = new ProcessStartInfo();
            procInfo.FileName = strRegFile;
            procInfo.Arguments = "/s \"" + strTempFileReg + "\"";   // /s is silent Mode(not display)
            // RunAs with UseShellExecute asks Windows for elevation, which a key under
            // HKEY_LOCAL_MACHINE needs; /s makes regedit import the file without its confirmation
            // dialog.
            procInfo.Verb = "RunAs";
            procInfo.UseShellExecute = true;
            try
            {
                // Declining the elevation prompt throws Win32Exception, which is swallowed like
                // the other launch failures below. The temp files are still deleted and the
                // registry keeps its old value.
                using (Process proc = System.Diagnostics.Process.Start(procInfo))
                {
                    // Waiting for regedit to exit makes the change visible before the caller reads
                    // the registry again.
                    proc.WaitForExit();
                } 
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            catch (System.ObjectDisposedException)
            {
            }
            catch (FileNotFoundException)
            {
            }

            // Delete tempraly file
            if (File.Exists(strTempFile)) File.Delete(strTempFile);
            if (File.Exists(strTempFileReg)) File.Delete(strTempFileReg);
        }

        /// <summary>
        /// Enable/Disble SQM Telemetry.
        /// </summary>
        /// <param name="bEnable"></param>
        public void EnableSQMTelemetry(bool bEnable)
        {
            // Skips the elevated import when the registry already holds the requested state, so a
            // no-op shows no prompt.
            if (!(bEnable == IsSQMTelemetry())) SetSQMTelemetryRegistry(bEnable);
        }

        private void OnSelectionChangedLanguage(object sender, SelectionChangedEventArgs e)
        {
            String strLanguageName = cbLanguage.SelectedItem as String;
            // An unknown or null selection maps to an empty string, which GetCultureInfo treats as
            // the invariant culture. That empty name is then saved as the language.
            String strCultureName = GetCultureName(strLanguageName);
            CultureInfo culture = CultureInfo.GetCultureInfo(strCultureName);

            // The culture is applied immediately, before it is recorded in the GenericPage entry.
            CultureResources.ChangeCulture(culture);

            this.GenericPage.strLanguage = strCultureName;
        }

        private String GetLanguageName(String strCultureName)
        {
            if (strCultureName != null)
            {
                return Days.Properties.Resources.ResourceManager.GetString("RES_v02_strDisplayLanguage", CultureInfo.GetCultureInfo(strCultureName));
            } else return string.Empty;
        }

        private String GetCultureName(String strLanguageName)
        {
            if (strLanguageName != null)
            {
                if (cbCultureName.ContainsKey(strLanguageName))
                {
                    return cbCultureName[strLanguageName];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// remove from Task manager of Windows, the startup tab
        /// </summary>
        internal static void Delete_Resident()
        {
            try
            {
                // Removes the per-user Run entry named after the application. CreateSubKey opens
                // the key, creating it if absent, and DeleteValue with false ignores a missing
                // value. Registry access errors are swallowed.
                using (var rkey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run\"))
                {
                    rkey.DeleteValue(Days.Properties.Resources.RES_strApplication, false);
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (IOException)
            {
            }
        }

        private void OnSelectionChangedColor(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Nothing is stored or applied unless a SettingMenu ancestor is found; that menu's
                // Cancel control is recoloured at the end.
                SettingMenu parent = VirtualTreeTools.FindVisualParent<SettingMenu>(this);
                if (parent is null) return;

                // Reverse of the mapping in Initialize: combo index 0 stores ThemeIndex 2, index 1
                // stores 0 and index 2 stores 1. For example, picking the third entry sets
                // ThemeIndex 1 before cmdChangeTheme runs against the main window. Any other index
                // changes no theme but still recolours Cancel.
                if (cbColorMode.SelectedIndex == 0)
                {
                    ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).ThemeIndex = 2; //Light Mode
                    MainWindow.cmdChangeTheme.Execute(null, System.Windows.Application.Current.MainWindow);
                }
                else if (cbColorMode.SelectedIndex == 1)
                {
                    ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).ThemeIndex = 0; //Default Mode
                    MainWindow.cmdChangeTheme.Execute(null, System.Windows.Application.Current.MainWindow);
                }
                else if (cbColorMode.SelectedIndex == 2)
                {
                    ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).ThemeIndex = 1; //Dark Mode
                    MainWindow.cmdChangeTheme.Execute(null, System.Windows.Application.Current.MainWindow);
                }
                // SettingMenu changes color

                parent.Cancel.ChangeColor();
            }
            catch
            {
            }
        }

        private void hyperlinkSQMTelemetry_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string link = e.Uri.AbsoluteUri;
                // The URI is handed to explorer to open; any failure is shown in an error message
                // box instead of leaving the handler.
                Process.Start("explorer", link);
            }
            catch (Exception e2)
            {
                LrdMessageBox lrdMessageBox = new LrdMessageBox(Days.Properties.Resources.RES_strError, Days.Properties.Resources.RES_strError, e2.Message, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, null, Days.Properties.Resources.Culture);
                lrdMessageBox.Show(true);
            }
            // Marking the event handled keeps the hyperlink from also being navigated by its
            // container.
            e.Handled = true;
        }

        private void Button_Click_SettingFile(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dlg = null;
            try
            {
                dlg = new CommonOpenFileDialog();
                dlg.EnsureReadOnly = true;
                dlg.IsFolderPicker = true;
                dlg.AllowNonFileSystemItems = false;

                // 開始時のフォルダを現在保存されているもの。保存されていない場合は％Days%
                string strInitilFolder = (GD[LrdGlobalConst.GenericPage] as GenericPageDlg)?.LansadexTranscoderSetting ?? LrdFileOperation.GetDaysFolderPath(true);
                dlg.InitialDirectory = strInitilFolder;

                Window window = VirtualTreeTools.FindVisualParent<Window>(this);
                CommonFileDialogResult result = dlg.ShowDialog(window);
                if (result == CommonFileDialogResult.Ok)
                {
                    // Only a confirmed selection is saved; cancelling leaves the setting
                    // unchanged.
                    string strSettingFolder = dlg.FileName;
                    (GD[LrdGlobalConst.GenericPage] as GenericPageDlg)?.nullSub(p => p.LansadexTranscoderSetting = strSettingFolder);
                }
            }
            finally
            {
                // The dialog is disposed on every path, including when ShowDialog throws.
                dlg?.Dispose();
            }
        }
    }
}
