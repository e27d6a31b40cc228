/*
 * A WPF dialog control that checks FTP credentials, lists the chosen files and prepares a deferred
 * upload task. The constructor reads the host, folder, user and password from the `cer` JSON and
 * normalizes them. It then starts a background probe whose result enables the Upload button.
 * FTP_Loaded works out the common local root and fills the file list. Click_Upload only builds the
 * task; the host must call Execute afterwards to run it. While it runs, the task copies plug-in
 * items to temp folders, uploads each group, raises the progress and finish events, and clears the
 * temp folder at the end.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdPlugIn;
using Days.LrdUtility;
using Days.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Properties = BelbeLix.Properties;

namespace BrareNor
{
    /// <summary>
    /// BrareNor.xaml 的互動邏輯
    /// </summary>
    public partial class BelbeLixer : UserControl
    {

        /// <summary>
        /// Prefix used both to detect whether Host already carries a scheme and to add one when it
        /// does not.
        /// </summary>
        const string ftpString = "ftp://";
        const string ShalshSring = "/";

        /// <summary>
        /// Upload_ProgressChanged receives bCancel by ref, so a handler can stop the loop in
        /// Click_Upload's task after the current group.
        /// </summary>
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        public event Upload_SelectedItemHander Upload_SelectedItem;

        //點擊開始傳輸
        public delegate void PlugInStartCommande(object obj);
        public PlugInStartCommande PlugInSCommand = null;

        string presetid = string.Empty;
        string SettingName;

        string Host = string.Empty;
        string Folder = string.Empty;

        /// <summary>
        /// These are static because the static CreateRequest reads them. Every successful
        /// constructor call overwrites the values for all instances.
        /// </summary>
        static string user = string.Empty;
        static string userp = string.Empty;
        /// <summary>
        /// Index into CheckFtpService.mode, written by the background probe; CreateRequest needs it
        /// to be a valid index.
        /// </summary>
        static int webMode = 0;

        string rootFolder = string.Empty;
        /// <summary>
        /// Filled in FTP_Loaded with every entry in upList order (plug-in entries keep their
        /// marker) and consumed by the task built in Click_Upload.
        /// </summary>
        List<string> copiedList = new List<string>();
        List<string> upList;
        bool bCancel;
        Task modeTask;
        Task task;
        /// <summary>
        /// Passed by ref into each uploader; the progress callbacks read its Position to measure
        /// how many bytes have been sent.
        /// </summary>
        FileStream fs = null;
        string er = string.Empty;

        /// <summary>
        /// Running byte count across the files of one multi-file group; up_MultiProgress resets it
        /// to zero once it reaches the group's total.
        /// </summary>
        ulong muliCurrent = 0x0;
        /// <summary>
        /// Stream position seen on the previous multi-file progress call, used to turn absolute
        /// positions into increments.
        /// </summary>
        Int64 PrePosition = 0;

        public BelbeLixer()
        {
            InitializeComponent();
        }

        void CheckParameterError()
        {
            var msgbox = new LrdMessageBox(
                Properties.Resources.RES_strApplicationName,
                Properties.Resources.RES_v03_strErrorParameter, 
                Properties.Resources.RES_v03_strErrorParameterDesc, 
                SystemIcons.Error, 
                MessageBoxButton.OK,
                string.Empty,
                Properties.Resources.Culture
                ,null,null,true);
            // Owner stays null when the control is not hosted directly in a Window.
            msgbox.Owner = this.Parent as Window;
            msgbox.Show();
        }


        /// <summary>
        /// `error` is set to true first and only becomes false on the last line, so every early
        /// return reports failure. An empty vecURI returns before any label is filled. A missing or
        /// empty HostName, Folder, UserName or Password shows the parameter error box and returns.
        /// </summary>
        public BelbeLixer(string PresetID, string _SettingName, List<string> vecURI, 
                              string setting, 
                              string cer ,out bool error)
        {
            InitializeComponent();
            presetid = PresetID;
            SettingName = _SettingName;
            // Keeps the caller's list itself; FTP_Loaded iterates it later.
            upList = vecURI;
            error = true;
            if (upList.Count == 0) return;

            
            if( setting != string.Empty)
            {
                dynamic value = Json.Parse(setting);
            }
           
            PresetName.Text = Properties.Resources.RES_v03_strSettingName + " : " + _SettingName;

            dynamic cl = null;
            if (string.IsNullOrEmpty(cer))
            {
                CheckParameterError();
                return;
            }
            // The credential JSON must define HostName, Folder, UserName and Password, each
            // non-empty; the checks below run in that order and stop at the first failure.
            cl = Json.Parse(cer);


            if (cl.IsDefined("HostName"))
            {
                Host = cl.HostName;
      
            }
            else
            {
                CheckParameterError();
                return;
            }
            if( string.IsNullOrEmpty( Host ) )
            {
                CheckParameterError();
                return;
            }

            HostName.Text = Properties.Resources.RES_v03_strHostName + " : " + Host;

            if (cl.IsDefined("Folder"))
            {
                Folder = cl.Folder;
            }
            else
            {
                CheckParameterError();
                return;
            }

            if (string.IsNullOrEmpty(Folder))
            {
                CheckParameterError();
                return;
            }


            if (cl.IsDefined("UserName"))
            {
                user = cl.UserName;
            }
            else
            {
                CheckParameterError();
                return;
            }

            if ( string.IsNullOrEmpty(user) )
            {
                CheckParameterError();
                return;
            }

            if (cl.IsDefined("Password"))
            {
                userp = cl.Password;
            }
            else
            {
                CheckParameterError();
                return;
            }

            if ( string.IsNullOrEmpty(userp) )
            {
                CheckParameterError();
                return;
            }

            //選單
            SourceFolder.Text = Properties.Resources.RES_v03_strlocalRoot;
            upfiles.Text = Properties.Resources.RES_v03_strFiles;

            CancelLabel.Tex = Properties.Resources.RES_v04_strCancel;
            UploadLabel.Tex = Properties.Resources.RES_v04_strUpload;


            FolderStructureCheck.Content = Properties.Resources.RES_v03_strEntireFolder;
            FolderStructureCheck.ToolTip = Properties.Resources.RES_v03_strCheckFolderDesc;

           

            int iPos = Host.IndexOf(ftpString);
            if (iPos == -1)
            {
                Host = ftpString + Host + ShalshSring;
            }

            // Leading separators are removed so Folder can be appended after Host's slash. For
            // example, "/up/files" becomes "up/files" and "./up" becomes "up".
            if (Folder.StartsWith(ShalshSring) ||
               Folder.StartsWith("\\"))
            {
                Folder = Folder.TrimStart('/', '\\');
            }
            else if (Folder.StartsWith("./") ||
                     Folder.StartsWith(".\\"))
            {
                Folder = Folder.TrimStart('.').TrimStart('/', '\\');
            }

            TargetFolder.Text = Properties.Resources.RES_v03_strFolderSetting + " : " + Host + Folder;

            // Upload stays disabled until the probe below returns a usable mode.
            UploadLabel.IsEnable = false;
            // The probe runs off the UI thread, so every UI change is marshalled back through the
            // Dispatcher.
            modeTask = Task.Run(() =>
            {
                er = string.Empty;
                webMode = CheckFtpService.Check(Host, user, userp,out er);
                // On -1 the warning box is shown and the dialog is closed with false. The
                // InvalidOperationException that WPF throws when DialogResult is set on a window
                // not shown as a dialog is swallowed.
                if (webMode == -1)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            var msgbox = new LrdMessageBox(Properties.Resources.RES_strApplicationName,
                                                                           Properties.Resources.RES_v03_strWaringConnect,
                                                                           Properties.Resources.RES_v03_strWaringConnectDesc,
                                                                           SystemIcons.Error,
                                                                           MessageBoxButton.OK,
                                                                           string.Empty,
                                                                           Properties.Resources.Culture
                                                                           , null, null, true);
                            msgbox.Show();
                            (this.Parent as Window).DialogResult = false;
                        }
                        catch (InvalidOperationException)
                        {
             
                        }
                    });
                    return;
                }

                // On -2 the task ends silently and Upload remains disabled.
                if (webMode == -2) return;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UploadLabel.IsEnable = true;
                }));
            });

            // This is reached while the probe may still be running, so success here does not mean
            // the server was reachable.
            error = false;
        }

        /// <summary>
        /// Runs two passes over upList. The first narrows rootFolder to the prefix that
        /// LrdNative.PathCommonPrefix returns for the directories of plain-file entries. If that
        /// prefix is empty, the root is cleared, the folder-structure option is disabled and the
        /// pass stops. The second pass adds one list item per entry, shortening long paths to fit
        /// the list width.
        /// </summary>
        void FTP_Loaded(object sender, RoutedEventArgs e)
        {
            double dLen = TargetFileList.ActualWidth;
     
            foreach( var v in upList)
            {
                // Entries containing the plug-in marker string are left out of the common-root
                // calculation.
                if( v.IndexOf(Properties.Resources.RES_v03_strPlugInXML) == -1)
                {
                    FileInfo fi = new FileInfo(v);
                    string str = fi.Directory.FullName;
                    FolderStructureCheck.IsEnabled = true;
                    if( string.IsNullOrEmpty(rootFolder) )
                    {
                        rootFolder = fi.Directory.FullName;
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(0xff);
                        LrdNative.PathCommonPrefix(rootFolder, str, sb);

                        if( !string.IsNullOrEmpty(sb.ToString()))
                        {
                            rootFolder = sb.ToString();
                        }
                        else
                        {
                            rootFolder = string.Empty;
                            FolderStructureCheck.IsEnabled = false;
                            break;
                        }
                    }
                }
            }

            //單一檔不需要勾選
            if (upList.Count == 1)
            {
                // With one entry there is no folder structure to preserve.
                FolderStructureCheck.IsEnabled = false;
            }

            int countType = 0x00;
            foreach ( string str in upList )
            {
                string strPath = string.Empty;
                string ftpUri = string.Empty;
                int pos = str.IndexOf(Properties.Resources.RES_v03_strPlugInXML);

                // For a plug-in entry, the marker is removed and the rest is parsed as JSON; only
                // its "path" is displayed.
                if( pos != -1)
                {
                    copiedList.Add(str);
                    string settingStr = str.Replace(Properties.Resources.RES_v03_strPlugInXML, string.Empty);
                    dynamic fl = Json.Parse(settingStr);
                    
                    if( fl.IsDefined("type") )
                    {
                        string ss = fl.type;
                    }

                    if (fl.IsDefined("path"))
                    {
                        strPath = fl.path;
                    }
                }
                else
                {
                    strPath = str;
                    copiedList.Add(strPath);
                    countType |= 0x02;
                }
                var bd = new BulletDecorator();
                bd.Bullet = null;
                var tx = new TextBlock();

                tx.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                bd.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                bd.Child = tx;
                // The tooltip keeps the full path; Upload_SelectedChangeItem reads it back from
                // here.
                bd.ToolTip = strPath;

                // The measured text width plus 40 units of padding must fit in dLen, otherwise the
                // path is shortened in proportion. Example: dLen 300, measWidth 460 and a
                // 100-character path give di = 300/500 = 0.6 and length = 60 - 3 = 57. A negative
                // result becomes 5. Lengths of 255 or more show the full path. When either width
                // is zero, `continue` runs and the entry is not added to the list.
                double measWidth = LrdGUIHelper.MeasureString(strPath, tx);
                if (dLen < (measWidth + 40) )
                {
                    try
                    {
                        if (dLen == 0 || measWidth == 0)
                            continue;
                        double di = (dLen / (measWidth + 40));
                        int length = (int)Math.Floor(di * strPath.Length) - 3;

                        if (length < 0) length = 5;

                        if (length < 0xff)
                        {
                            StringBuilder sb = new StringBuilder(length);
                            LrdNative.PathCompactPathEx(sb, strPath, (uint)length, 0);

                            string dest = sb.ToString();
                            tx.Text = dest;
                        }
                        else
                        {
                            tx.Text = strPath;
                        }
                       
                    }
                    catch
                    {
                        tx.Text = strPath;
                    }
                }
                else
                {
                    tx.Text = strPath;
                }

                TargetFileList.Items.Add(bd);            
            }

            if(countType  == 1 )
            {
                FolderStructureCheck.IsEnabled = false;
            }

            SourceFolder.Text = Properties.Resources.RES_v03_strlocalRoot + " : " + rootFolder;
        }

        /// <summary>
        /// Raises Upload_Started with the host, then runs the task on the calling thread.
        /// Click_Upload must have created the task first. Calling Execute again makes
        /// RunSynchronously throw InvalidOperationException, and that exception is returned from
        /// silently, like cancellation.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (Upload_Started != null)
                {
                    Upload_Started(Host);
                } 
                task.RunSynchronously();
            }
            catch( AggregateException )
            {
                //Task cancle...
                return;
            }
            catch(OperationCanceledException)
            {
                return;
            }
            catch( InvalidOperationException)
            {
                return;
            }
        }

        /// <summary>
        /// Closes the dialog with false and tells CheckFtpService to abandon any probe in progress.
        /// </summary>
        protected void Click_Cancel(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).DialogResult = false;
            CheckFtpService.CheckChancel();
        }

        /// <summary>
        /// Builds a request from the static credentials and the probed mode: Item1 of the mode
        /// tuple sets passive mode and Item2 sets SSL. The bind delegate picks the local endpoint
        /// by the remote family: IPv6None for IPv6 remotes, Any for all others. The timeout is 3000
        /// ms, and connections are not kept alive.
        /// </summary>
        public static FtpWebRequest CreateRequest(string ftp, string method)
        {
            FtpWebRequest retFtpRequest = (FtpWebRequest)WebRequest.Create(ftp);

            retFtpRequest.ServicePoint.BindIPEndPointDelegate = delegate (
                                                                   ServicePoint servicePoint,
                                                                   IPEndPoint remoteEndPoint,
                                                                   int retryCount)
            {
                return ( remoteEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ) ? new IPEndPoint(IPAddress.IPv6None, 0) : new IPEndPoint(IPAddress.Any, 0);
                
            };

            

            retFtpRequest.Credentials = new NetworkCredential(user, userp);
            retFtpRequest.Method = method;
            retFtpRequest.KeepAlive = false;
            retFtpRequest.Proxy = null;
            retFtpRequest.UsePassive = CheckFtpService.mode[webMode].Item1;
            retFtpRequest.EnableSsl = CheckFtpService.mode[webMode].Item2; 
            retFtpRequest.Timeout = 3000;

            return retFtpRequest;
        }


        /// <summary>
        /// Repeats the host normalization (a no-op once the constructor has run) and builds
        /// middleFolder with a trailing slash, e.g. "up/files/". It then creates the task without
        /// starting it and closes the dialog with true, so the host is expected to call Execute.
        /// </summary>
        protected void Click_Upload(object sender, RoutedEventArgs e)
        {
            int iPos = Host.IndexOf(ftpString);
            if (iPos == -1)
            {
                Host = ftpString + Host + ShalshSring;
            }

            string middleFolder = string.IsNullOrEmpty(Folder) ? string.Empty : Folder + ShalshSring;

            bool bIsCheck = true;
            // Only an explicit false unchecks it; an indeterminate (null) state counts as checked.
            if(FolderStructureCheck.IsChecked == false /*Parent Parameter*/)
            {
                bIsCheck = false;
            }

            bool bError = false;
            task = new Task(
               () =>
               {
                   Dictionary<string, Tuple<List<string>, string, ulong>> vecSetting = new Dictionary<string, Tuple<List<string>, string, ulong>>();
                   List<string> copyContainerVector = new List<string>();

                   string destFolder = string.Empty;
                   // Each key maps to (files, name, total bytes): plain files get a counter key
                   // and a total of 0, and plug-in items get their temp folder as the key.
                   vecSetting = this.CopyContent(copiedList, out destFolder);

                   string middlefolder = middleFolder;
                   List<string> errorFilen = new List<string>();
                   bError = false;

                   string errorStr = string.Empty;

                   foreach (KeyValuePair<string, Tuple<List<string>, string, ulong>> kvp in vecSetting)
                   {
                       IFtpUplaod upload = null;
                       string SaveuriEnd = string.Empty;
                       List<string> _filevector = kvp.Value.Item1;
                       Action<ulong> uploadProgress = null;

                       // Groups with one file use SingleFileUpload rooted at the common local
                       // root. Larger groups use MultiFileUplaod rooted at their temp folder and
                       // report through the cumulative progress callback.
                       if (_filevector.Count == 0) continue;
                       if (_filevector.Count == 1)
                       {
                           upload = new SingleFileUpload();
                           uploadProgress = up_Progress;
                           upload.SetRootFolder(rootFolder);
                       }
                       else if (_filevector.Count > 1)
                       {
                           upload = new MultiFileUplaod();
                           uploadProgress = up_MultiProgress;
                           upload.SetRootFolder(kvp.Key);
                       }

                       upload.SetFileVector(_filevector);
                       upload.SetParameter(Host, middleFolder, bIsCheck, kvp.Value.Item3);

                       bool bIsTransfare = false;
                       // Used to tell whether this group added any failed files during its own
                       // upload.
                       int errorCountBefore = errorFilen.Count;
                       try
                       {
                           // fs, the transfer flag and bCancel are shared by ref, so the uploader,
                           // the progress callbacks and the event handlers all see the same
                           // values.
                           SaveuriEnd = upload.Upload(ref fs, ref bIsTransfare, ref bCancel, uploadProgress);                      

                       }
                       catch (WebException ex)
                       {
                           // Every file of the failed group is recorded, and only the message of
                           // the latest WebException is kept for the dialog.
                           bError = true;
                           FtpWebResponse wRes = (FtpWebResponse)ex.Response;

                           if (kvp.Value.Item1.Count == 1)
                           {
                               errorFilen.Add(kvp.Value.Item1[0]);
                           }
                           else
                           {
                               foreach (string s in kvp.Value.Item1)
                               {
                                   errorFilen.Add(s);
                               }
                           }
                           errorStr = ex.Message;
                       }
                       catch
                       {
                           // Any other exception also marks the whole group as failed, but leaves
                           // errorStr unchanged.
                           bError = true;

                           if (kvp.Value.Item1.Count == 1)
                           {
                               errorFilen.Add(kvp.Value.Item1[0]);
                           }
                           else
                           {
                               foreach (string s in kvp.Value.Item1)
                               {
                                   errorFilen.Add(s);
                               }
                           }
                       }

                       if (Upload_Uploadfinished != null)
                       {
                           string strUri = string.Empty;
                           if ( (errorFilen.Count == errorCountBefore) && (bIsTransfare == false) )
                               strUri = this.Host + middlefolder + SaveuriEnd;

                           Upload_Uploadfinished(strUri);
                       }

                       // Cancellation is only checked between groups, after the finish event for
                       // the current group.
                       if (bCancel) break;

                   }

                   if (bError)
                   {
                       UploadErrorDialog(errorFilen,errorStr);
                   }

                   // Clears every file and subfolder under destFolder, the user temp path, not
                   // only the GUID folders CopyContent created.
                   DirectoryInfo tempFi = new DirectoryInfo(destFolder);
                   foreach (FileInfo fiTemp in tempFi.GetFiles())
                   {
                       fiTemp.Delete();
                   }
                   foreach (DirectoryInfo fiTemp in tempFi.GetDirectories())
                   {
                       fiTemp.Delete(true);
                   }
               }
           );
            (this.Parent as Window).DialogResult = true;
        }

        /// <summary>
        /// Plain paths become single-file groups keyed "0", "1", and so on. Each plug-in entry is
        /// copied by the plug-in manager into a new GUID subfolder of the user temp path, and its
        /// group lists the produced files and their summed size. The temp path is returned through
        /// destFolder even when srcPath is empty.
        /// </summary>
        Dictionary<string, Tuple<List<string>, string, ulong>> CopyContent( List<string> srcPath, out string destFolder)
        {
            Dictionary<string, Tuple<List<string>, string, ulong>> vecSetting = new Dictionary<string, Tuple<List<string>, string, ulong>>();
   
            destFolder = LrdFileOperation.GetUserTempPath();

            if (srcPath.Count == 0) return vecSetting;

            var dc = LrdPlugInManager.GetInstance();
            ulong plugKey = 0x00;

            foreach (string str in srcPath)
            {
                try
                {
                    int pos = str.IndexOf(Properties.Resources.RES_v03_strPlugInXML);
                    if (pos != -1)
                    {
                        string plugInString = str.Replace(Properties.Resources.RES_v03_strPlugInXML, string.Empty);
                        if (string.IsNullOrEmpty(plugInString))
                            continue;
                        dynamic setting = Json.Parse(plugInString);
                       
                        string destFolderTemp = destFolder + Guid.NewGuid() + "\\";
                        string deviceKey = string.Empty;
                        string uriKey = string.Empty;
                        string pathKey = string.Empty;

                        if (setting.IsDefined("uri"))
                        {
                            uriKey = setting.uri;
                        }
                        
                        if (setting.IsDefined("path"))
                        {
                            pathKey = setting.path;
                        }

                        FileInfo fi = new FileInfo(pathKey);
                        // TrimEnd removes any trailing run of the extension's characters, e.g.
                        // "clip.mp4" gives "clip".
                        string nameKey = fi.Name.TrimEnd(fi.Extension.ToCharArray());

                        List<string> listMediapath = null;
                        ((ILrdMediaCopyMulti)dc).LrdMediaCopy(/*device*/ uriKey, /*plugInInput*/ pathKey, destFolderTemp, "FTP pre copy", out listMediapath, null);

                        // Only paths whose FileInfo has a non-empty Name are summed; the long
                        // lengths are added and cast to ulong for the group total.
                        ulong totalByte = (ulong)listMediapath.Where(l =>
                        {
                            try
                            {
                                FileInfo tfi = new FileInfo(l);
                                if (tfi != null && string.IsNullOrEmpty(tfi.Name) == false)
                                {
                                    return true;
                                }
                            }
                            catch (ApplicationException)
                            {

                            }
                            return false;
                        }).Sum(l =>
                        {
                            FileInfo tfi = new FileInfo(l);
                            return tfi.Length;
                        });

                        vecSetting.Add(destFolderTemp, new Tuple<List<string>, string, ulong>(listMediapath, nameKey, totalByte));
                    }
                    else
                    {
                        List<string> srcPathList = new List<string>();
                        srcPathList.Add(str);
                        vecSetting.Add(plugKey.ToString(), new Tuple<List<string>, string, ulong>(srcPathList, null, 0x00));
                        plugKey++;
                    }

                }
                catch (ApplicationException ae)
                {
                    // An entry that throws ApplicationException is skipped; other exception types
                    // leave the method.
                    continue;
                }
            }
            return vecSetting;
        }

        /// <summary>
        /// Invoke blocks the upload thread until the box is created on the UI thread. The last
        /// error message is appended on its own line when it is not empty.
        /// </summary>
        void UploadErrorDialog( List<string> filen, string errorStr)
        {
            this.Dispatcher.Invoke((Action<List < string >,string >)((arg_file,er) =>
            {
                var errDesc = Properties.Resources.RES_v03_strErrorTransferDesc + ( (er != string.Empty) ? Environment.NewLine +  " - " + er : string.Empty);
                var ms = new LrdMessageBox(
                    Properties.Resources.RES_strApplicationName,
                    Properties.Resources.RES_v03_strErrorTransfer,
                    errDesc,
                    SystemIcons.Error,
                    MessageBoxButton.OK,
                    string.Empty,
                    Properties.Resources.Culture
                    , arg_file, null, true);
                ms.Show();
            }), filen,errorStr);
        }


        void up_Progress(ulong totalSize)
        {
            // fs is null until an uploader opens a file, so early calls report nothing.
            if (fs == null) return;
            Int64 curSize = fs.Position;
            if ( Upload_ProgressChanged != null)
            {
                Upload_ProgressChanged( (ulong)curSize, totalSize, ref bCancel);
            }
        }

        /// <summary>
        /// Turns absolute stream positions into increments. Example: moving from position 4096 to
        /// 8192 adds 4096. When the next file starts at 1024, the drop below PrePosition resets it
        /// to 0, so 1024 is added.
        /// </summary>
        void up_MultiProgress(ulong totalSize)
        {
            if (fs == null) return;

            if (fs.Position < PrePosition)
            {
                PrePosition = 0;
            }

            Int64 Change = fs.Position - PrePosition;
            PrePosition = fs.Position;

            muliCurrent += (ulong)Change;

            if (Upload_ProgressChanged != null)
            {
                Upload_ProgressChanged(muliCurrent, totalSize, ref bCancel);
            }

            if( muliCurrent >= totalSize)
            {
                muliCurrent = 0x00;
            }
        }

        /// <summary>
        /// 反白選項改變
        /// </summary>
        private void Upload_SelectedChangeItem(object sender, SelectionChangedEventArgs e)
        {
            // Selecting an item raises Upload_SelectedItem with the full path kept in the item's
            // tooltip.
            if (e.AddedItems.Count == 0) return;
            var bd = e.AddedItems[0] as BulletDecorator;
            if(Upload_SelectedItem != null && bd != null)
            {
                Upload_SelectedItem(bd.ToolTip as string);
            }
        }
    }
}
