/*
 * Builds "open with" choices for a file and launches the one chosen. createWin32OpenWithtList
 * gathers handler names for the file's extension from three registry places: the user's
 * OpenWithList MRU (executable names) and the OpenWithProgids keys under the user and the classes
 * root (ProgIDs). It resolves each name through IQueryAssociations to a friendly name and an open
 * command with the path filled in, and StartWin32Process splits such a command back into program
 * and arguments. createUWPOpenWithtList asks Windows.System.Launcher for package handlers,
 * StartUWPProcess launches one of them on the file, and StartWithDialogProcess opens the system
 * Open With dialog. Launch failures are caught: the Win32 and UWP starters return nothing, and the
 * dialog starter returns false.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Days.Tools;

namespace Days.ClientApplication;

internal class LrdOpenWithCommand
{
    /// <summary>
    /// DisplayName is the friendly application name; Command is the full command line, with the
    /// file path in place, ready for StartWin32Process.
    /// </summary>
    public struct Win32CommandInfo
    {
        public string DisplayName;
        public string Command;
    }

	public Win32CommandInfo[] createWin32OpenWithtList(string path)
    {
        // 対象ファイルの拡張子
        FileInfo fileInfo = new FileInfo(path);
        // FileInfo.Extension includes the dot, so this is for example ".txt", and it is empty for
        // a file with no extension.
        string fileExt = fileInfo.Extension.ToLower();
        string ExtRegPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + fileExt;

        // The value tells the loop below how to initialise the association: 0 for an executable
        // name from the MRU list, 1 for a ProgID.
        Dictionary<string, int> lstHandleApp = new Dictionary<string, int>();
        // HKCU\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\拡張子の配下
        using (RegistryKey regKeyOpenWithList = Registry.CurrentUser.OpenSubKey(ExtRegPath + @"\OpenWithList"))
        {
            if( null != regKeyOpenWithList)
            {
                // Each character of MRUList names another value of the same key; for example "ba"
                // reads value b, then value a.
                string mruListValue = (string)regKeyOpenWithList.GetValue("MRUList");
                if ( null != mruListValue)
                {
                    string mruList = mruListValue.ToString();
                    for (int i = 0; i < mruList.Length; i++)
                    {
                        char mruChar = mruList[i];
                        string openAppName = regKeyOpenWithList.GetValue(mruChar.ToString()).ToString();
                        // The same executable listed twice in the MRU is kept once.
                        if (!lstHandleApp.ContainsKey(openAppName))
                        {
                            lstHandleApp.Add(openAppName, 0);
                        }
                    }
                }
            }
        }
        
        // HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\拡張子\OpenWithProgids 配下
        using (RegistryKey regKeyOpenWithProgids = Registry.CurrentUser.OpenSubKey(ExtRegPath + @"\OpenWithProgids"))
        {
            if( null != regKeyOpenWithProgids )
            {
                foreach (string handleAppName in regKeyOpenWithProgids.GetValueNames())
                    lstHandleApp.Add(handleAppName, 1);
            }
        }

        // HKCR\拡張子\OpenWithProgids 配下
        using (RegistryKey regKeyOpenWithProgids = Registry.ClassesRoot.OpenSubKey(fileExt + @"\OpenWithProgids"))
        {
            if( null != regKeyOpenWithProgids )
            {
                foreach (string handleAppName in regKeyOpenWithProgids.GetValueNames())
                {
                    // Names already gathered from the user's keys are not added again.
                    if (!lstHandleApp.ContainsKey(handleAppName))
                    {
                        lstHandleApp.Add(handleAppName, 1);
                    }
                }
            }
        }

        List<Win32CommandInfo> myCommandInfo=new List<Win32CommandInfo>();

        // Holds the friendly names already listed, so several registry entries that resolve to the
        // same application yield one choice.
        HashSet<string> uniqueKey = new HashSet<string>();

        foreach (KeyValuePair<string, int> _kv in lstHandleApp)
        {
            try
            {
                object pUnknown;
                // A fresh association object is created for every entry, because Init is called
                // once per object.
                NativeMethods.AssocCreate(ref Assoc.CLSID_QueryAssociations, ref Assoc.IID_IQueryAssociations, out pUnknown);
                IQueryAssociations pQueryAssociation = (IQueryAssociations)pUnknown;

                string keyName = _kv.Key;
                // MRU entries are executable names and need INIT_BYEXENAME; ProgIDs use the
                // default initialisation.
                if (_kv.Value == 0)
                    pQueryAssociation.Init(Assoc.ASSOCF.INIT_BYEXENAME, keyName, UIntPtr.Zero, IntPtr.Zero);
                else
                    pQueryAssociation.Init(Assoc.ASSOCF.NONE, keyName, UIntPtr.Zero, IntPtr.Zero);

                // 登録されているアプリケーション名を取得
                int pcchOut = 0;
                // Two-call pattern: the first call with a null buffer returns the needed length in
                // pcchOut, and the second fills a buffer of that size.
                pQueryAssociation.GetString(Assoc.ASSOCF.VERIFY, Assoc.ASSOCSTR.FRIENDLYAPPNAME, "open", null, ref pcchOut);
                StringBuilder pszOut = new StringBuilder(pcchOut);
                pQueryAssociation.GetString(Assoc.ASSOCF.VERIFY, Assoc.ASSOCSTR.FRIENDLYAPPNAME, "open", pszOut, ref pcchOut);
                string friendlyAppName = pszOut.ToString();
                // Entries with no friendly name, or one already listed, are skipped before the
                // command is looked up.
                if (string.IsNullOrEmpty(friendlyAppName) || uniqueKey.Contains(friendlyAppName))
                {
                    continue;
                }
                System.Console.WriteLine(@"{0} is printed by : {1}", fileExt, pszOut.ToString());

                // 起動コマンド文字列を取得
                pcchOut = 0;
                pQueryAssociation.GetString(Assoc.ASSOCF.VERIFY, Assoc.ASSOCSTR.COMMAND, "open", null, ref pcchOut);
                // A length of zero means there is no open command, and the entry is dropped.
                if (pcchOut != 0)
                {
                    pszOut = new StringBuilder(pcchOut);
                    pQueryAssociation.GetString(Assoc.ASSOCF.VERIFY, Assoc.ASSOCSTR.COMMAND, "open", pszOut, ref pcchOut);
                    string appCommandMSLink = pszOut.ToString();
                    //MSLinkでは起動プログラムとファイルはダブルクォーテーションで括られている。
                    // コマンドに含まれているファイルプレースホルダを置き換え
                    string replace1 = appCommandMSLink.Replace("%L", "{0}");
                    // Both placeholders become a format slot; for example "\"C:\\A\\app.exe\"
                    // \"%1\"" becomes "\"C:\\A\\app.exe\" \"{0}\"" and then takes the path. A
                    // command that already holds braces makes string.Format throw, and the catch
                    // below skips it.
                    string replace2 = replace1.Replace("%1", "{0}");
                    string appCommand;
                    // Commands without a file placeholder are left out, since the file could not
                    // be passed to them.
                    if (replace2.Contains("{0}"))
                    {
                        appCommand = string.Format(replace2, path);
                    }
                    else
                    {
                        //変換されなかった場合は対象外とする。
                        continue;
                    }

                    // The name is recorded only after a usable command is built, so a failed entry
                    // does not block a later one with the same name.
                    uniqueKey.Add(friendlyAppName);
                    myCommandInfo.Add(new Win32CommandInfo { DisplayName = friendlyAppName, Command = appCommand });
                }
            }
            catch
            {
                //Win32の呼出しがダメでもUWPの呼出しを実施する。
            }
        }
        return myCommandInfo.ToArray();
    }

    public static void StartWin32Process(string parameter)
    {
        try
        {
            // プロセスを作成
            Process process = new Process();

            // Finds the first ".exe" regardless of case; when it is followed by a quote, that
            // quote is counted into the program part.
            int startIndex = parameter.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            int startIndexDQ = parameter.IndexOf(".exe\"", StringComparison.OrdinalIgnoreCase);
            int extCount = ".exe".Count() ;
            if (startIndexDQ != -1)
            {
                extCount += 1;
            }
            //コマンドは、exe path 引数の順となっている。空白で分割して、
            String exe = parameter.Substring(0, startIndex + extCount);
            // Skips exactly one character after the program, the separator; for example
            // "\"C:\\A\\app.exe\" \"C:\\f.txt\"" gives "\"C:\\A\\app.exe\"" and "\"C:\\f.txt\"". A
            // command with nothing after the program makes Substring throw, and the catch ends the
            // call silently.
            String command = parameter.Substring(startIndex + extCount + 1, parameter.Count() - (startIndex + extCount + 1));
            

            // 起動するファイルを設定
            process.StartInfo.FileName = exe.Replace("\"", "");
            process.StartInfo.Arguments = command;

            // プロセスを開始
            process.Start();
            System.Console.WriteLine(parameter);
        }
        catch (Exception ex)
        {
        }
    }

    public struct UWPCommandInfo
    {
        public string DisplayName;
        public string PackageFamilyName;
        public string Path;
    }

    public UWPCommandInfo[] createUWPOpenWithtList(string path)
    {
        FileInfo fileInfo = new FileInfo( path ) ;
        string fileExt = fileInfo.Extension.ToLower();

        List<UWPCommandInfo> myCommandInfo=new List<UWPCommandInfo>();

        try
        {
            // 指定した拡張子を処理できるアプリケーションのリストを取得
            IReadOnlyList<Windows.ApplicationModel.AppInfo> appInfos = Windows.System.Launcher.FindFileHandlersAsync(fileExt).GetAwaiter().GetResult();

            // アプリケーションのリストを処理
            foreach (var appInfo in appInfos)
            {
                try
                {
                    // Handlers without a display name or a package family name cannot be shown or
                    // launched and are skipped.
                    if (string.IsNullOrEmpty(appInfo.DisplayInfo?.DisplayName) || string.IsNullOrEmpty(appInfo.PackageFamilyName))
                    {
                        continue;   //表示名かファミリー名が取得できない場合は処理対象外とする。
                    }
                    //UWPアプリケーション名とファミリー名の取得
                    UWPCommandInfo cmd = new UWPCommandInfo { DisplayName = appInfo.DisplayInfo?.DisplayName, PackageFamilyName = appInfo.PackageFamilyName, Path = path };
                    myCommandInfo.Add(cmd);
                }
                catch (Exception ex)
                {
                }
            }
        }
        catch (Exception ex)
        {
            // On failure, whatever was collected so far is returned, which may be an empty array.
            System.Console.WriteLine("Error finding file handlers for " + fileExt + ": " + ex.Message);
        }
        return myCommandInfo.ToArray();
    }

    public static void StartUWPProcess( string packageFamilyName, string path )
    {
        try
        {
            //パスがスラッシュだとダメなので、バックスラッシュに置き換える。
            path= path.Replace("/", "\\");

            //UWPにファイルパスを渡すにはファイルパスのファイルを取得する必要があり、非同期メソッドなので待つ必要がある。
            Windows.Storage.StorageFile file = Windows.Storage.StorageFile.GetFileFromPathAsync(path).GetAwaiter().GetResult();

            // アプリケーションを起動するためのオプションを作成
            var options = new Windows.System.LauncherOptions
            {
                TargetApplicationPackageFamilyName = packageFamilyName // UWPアプリケーションのパッケージファミリー名
            };
            // ファイルを開く非同期メソッドを呼び出し
            bool success = Windows.System.Launcher.LaunchFileAsync(file, options).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
        }
    }

    public static bool StartWithDialogProcess( string path )
    {
        try
        {
            Process process = new Process();
            // 起動するファイルを設定
            process.StartInfo.FileName = "rundll32.exe";
            // Builds the argument "<system folder>\\shell32.dll,OpenAs_RunDLL <path>", so rundll32
            // shows the system Open With dialog for the file.
            process.StartInfo.Arguments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), 
                                            "shell32.dll,OpenAs_RunDLL " + path.Replace("/","\\"));
            process.StartInfo.UseShellExecute = true;

            // プロセスを開始
            process.Start();
            // True only means rundll32 started; it says nothing about what the user picks in the
            // dialog.
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
}
