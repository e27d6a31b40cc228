/*
 * Presents a list of files chosen for upload to Amazon S3 and performs the upload when the host
 * asks. The parameter constructor reads the target folder and keys from a JSON string and splits
 * the folder into a bucket and a key prefix. _Loaded then fills the visible list and copiedList.
 * Click_Upload only builds a task and closes the host window with DialogResult true, so Execute
 * must be called afterwards to run that task on the calling thread. The task copies plug-in
 * content to the user temp path, checks for keys already in the bucket, uploads each group and
 * reports through the events, sharing bCancel and the progress counters with the callbacks.
 */
namespace ZennoRo {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Amazon;
    using Amazon.S3;
    using Amazon.S3.Model;
    using System.Runtime.InteropServices;
    using Days.LrdPlugIn;
    using System.Security.Cryptography.X509Certificates;
    using Days.LrdGlobalDataName;
    using System.Windows.Markup;
    using System.Threading.Tasks;
    using Days.Tools;
    using System.Windows.Input;
    using System.Windows.Documents;
    using Days.LrdUtility;
    using Days.JalveRio;
    using System.Threading.Tasks.Sources;
    using System.Windows.Controls.Primitives;
    using Properties = VelnoTo.Properties;

    /// <summary>
    /// ZennoRo.xaml 的互動邏輯
    /// </summary>
    public partial class VelnoToer : System.Windows.Controls.UserControl {

        /// <summary>
        /// Upload events are raised from inside Execute and the upload task, so handlers run on
        /// whatever thread calls Execute; only the error and duplicate dialogs are marshalled to a
        /// dispatcher.
        /// </summary>
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        public event Upload_SelectedItemHander Upload_SelectedItem;

        //20150720 add upload/copy message 
        public event Upload_ProgressChangedDescHandler Upload_ProgressChanged2;
        public event Upload_UploadfinishedHandler2 Upload_Uploadfinished2;

        private string presetid = string.Empty;

        private string SettingName;

        private string UserName = string.Empty;

        private string Folder = string.Empty;
        /// <summary>
        /// The constructor fills these from Folder: bucket is the text before the first separator
        /// and bucketFolder is the rest joined with '/', or empty when Folder has no separator.
        /// </summary>
        private string bucket = string.Empty;
        private string bucketFolder = string.Empty;

        private string accesskey = string.Empty;
        private string secretkey = string.Empty;
        private string rootFolder = string.Empty;

        private const string SlashString = "/";

        /// <summary>
        /// Each entry is either a local file path or the plug-in marker resource followed by a JSON
        /// object; _Loaded and CopyContent both tell them apart by searching for that marker.
        /// </summary>
        private List<string> upList;

        /// <summary>
        /// Only _Loaded fills this, with the raw entries, so the upload task finds nothing to send
        /// unless the control was loaded before Click_Upload.
        /// </summary>
        private List<string> copiedList = new List<string>();

        private string er = string.Empty;

        /// <summary>
        /// Cancellation flag shared by the copy callback, the progress callback and the task body;
        /// handlers set it through ref parameters, and the task checks it after copying and after
        /// each group.
        /// </summary>
        private bool bCancel = false;

        /// <summary>
        /// Click_Upload creates this task unstarted and Execute runs it, which makes those two
        /// calls order-dependent.
        /// </summary>
        private System.Threading.Tasks.Task? task;

        public VelnoToer() {
            InitializeComponent();
        }
        ~VelnoToer() {
            task?.Dispose();
        }

        /// <summary>
        /// Shows a non-modal error dialog owned by the parent window; each failed check in the
        /// parameter constructor calls it and then returns with error still true.
        /// </summary>
        private void CheckParameterError() {
            LrdMessageBox dialog = new LrdMessageBox(Properties.Resources.RES_strApplicationName, Properties.Resources.RES_v03_strErrorParameter, Properties.Resources.RES_v03_strErrorParameterDesc, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture, null, null, true);
            dialog.Owner = this.Parent as Window;
            dialog.Show();
        }

        /// <summary>
        /// Validates the JSON in cer, which needs non-empty Folder, AccessKey and SecretKey
        /// members; a missing or empty member, or an empty cer, leaves error true. With an empty
        /// vecURI the constructor returns before showing any dialog or setting any label.
        /// </summary>
        public VelnoToer( string PresetID, string _SettingName, List<string> vecURI, string setting, string cer, out bool error )
        {
            InitializeComponent();
            presetid = PresetID;
            SettingName = _SettingName;
            upList = vecURI;
            // error starts true and is cleared only on the last line, so every early return
            // reports failure.
            error = true;

            if ( upList.Count == 0 )
                return;

            if ( setting != String.Empty )
            {
                Days.Tools.Json.Parse( setting );
            }

            PresetName.Text = Properties.Resources.RES_v03_strSettingName + " : " + _SettingName;

            dynamic jResult = null;
            if ( string.IsNullOrEmpty(cer) ) {
                CheckParameterError();
                return;
            }

            jResult = Days.Tools.Json.Parse( cer );
            if ( jResult.IsDefined( "Folder" ) )
                Folder = jResult.Folder;
            else
            {
                CheckParameterError();
                return;
            }
            if ( String.IsNullOrEmpty( Folder ) )
            {
                CheckParameterError();
                return;
            }
            //ACCESS KEY
            if ( jResult.IsDefined( "AccessKey" ) )
                accesskey = jResult.AccessKey;
            else
            {
                CheckParameterError();
                return;
            }

            if ( String.IsNullOrEmpty( accesskey ) )
            {
                CheckParameterError();
                return;
            }

            //SECRET KEY
            if ( jResult.IsDefined( "SecretKey" ) )
                secretkey = jResult.SecretKey;
            else
            {
                CheckParameterError();
                return;
            }

            if ( String.IsNullOrEmpty( secretkey ) )
            {
                CheckParameterError();
                return;
            }

            upfiles.Text = Properties.Resources.RES_v03_strFiles;

            CancelLabel.Tex = Properties.Resources.RES_v04_strCancel;
            UploadLabel.Tex = Properties.Resources.RES_v04_strUpload;
            // Leading separators are removed so that the first path segment is the bucket:
            // "/pics/raw" becomes "pics/raw", and "./pics/raw" has its dot and then its separators
            // trimmed to the same result.
            if ( ( Folder.StartsWith( "/" ) || Folder.StartsWith( @"\" ) ) ) {
                Folder = Folder.TrimStart( '/', '\\' );
            } else if ( ( Folder.StartsWith( "./" ) || Folder.StartsWith( @".\" ) ) ) {
                Folder = Folder.TrimStart( '.' ).TrimStart( '/', '\\' );
            }

            // Folder alone is the bucket unless it contains a separator. For "pics/raw/day1",
            // bucket is "pics" and bucketFolder is "raw/day1"; a backslash path "pics\raw" gives
            // "pics" and "raw", with the prefix rejoined by '/'.
            this.bucket = Folder;
            if ( this.Folder.IndexOf( "/" ) != -1 ) {
                string[] delimiters = { "/" };
                string[] folders = this.Folder.Split( delimiters, StringSplitOptions.None );
                if ( folders.Count() > 0 ) {
                    this.bucket = folders[0];
                    List<string> temp = folders.ToList();
                    temp.RemoveAt( 0 );
                    this.bucketFolder = String.Join( "/", temp.ToArray() );
                }
            }
            // This split runs after the '/' split, so when both separators appear its result wins:
            // "pics/raw\x" ends as bucket "pics/raw" and bucketFolder "x".
            if ( this.Folder.IndexOf( @"\" ) != -1 ) {
                string[] delimiters = { @"\" };
                string[] folders = this.Folder.Split( delimiters, StringSplitOptions.None );
                if ( folders.Count() > 0 ) {
                    this.bucket = folders[0];
                    List<string> temp = folders.ToList();
                    temp.RemoveAt( 0 );
                    this.bucketFolder = String.Join( "/", temp.ToArray() );
                }
            }

            // The label shows the trimmed Folder, not the split bucket and prefix.
            TargetFolder.Text = Properties.Resources.RES_v03_strBuket + " : " + Folder;
            error = false;

        }

        /// <summary>
        /// Runs when the control is loaded. Each entry of upList becomes one row whose tooltip
        /// holds the full path, and the raw entry is kept in copiedList for the upload task.
        /// </summary>
        private void _Loaded( object sender, RoutedEventArgs e )
        {
            // Caculate available width of the file list
            double width = TargetFileList.ActualWidth;
            int flag = 0;
            foreach ( string str in upList )
            {
                string finalpath = string.Empty;
                string orgpath = string.Empty;
                // A plug-in entry carries a JSON object after the marker. Only its path member is
                // displayed, while copiedList keeps the whole marked string so CopyContent can
                // parse it again.
                if ( str.IndexOf( Properties.Resources.RES_v03_strPlugInXML ) != -1 )  // from content flow
                {
                    copiedList.Add( str );
                    dynamic jResult = null;
                    jResult = Days.Tools.Json.Parse( str.Replace( Properties.Resources.RES_v03_strPlugInXML, string.Empty ) );
                    if ( jResult.IsDefined( "type" ) )
                        finalpath = jResult.type;
                    if ( jResult.IsDefined( "path" ) )
                        orgpath = jResult.path;
                }  
                else
                {
                    orgpath = str;
                    copiedList.Add( orgpath );
                    
                    flag |= 2;
                }
                BulletDecorator bdec = new BulletDecorator();
                bdec.Bullet =null;
                TextBlock text = new TextBlock();
                text.VerticalAlignment = VerticalAlignment.Center;
                bdec.VerticalAlignment = VerticalAlignment.Center;
                bdec.Child = text;
                bdec.ToolTip = orgpath;
                // Text wider than the list, with 40 units reserved for the list item's own
                // padding, is shortened to fit.
                double textwidth = Days.LrdUtility.LrdGUIHelper.MeasureString(orgpath, text);
                if ( width < textwidth + 40) // MeasureString + ListItem default
                {
                    // truncate string to available length

                    try {
                        // With a zero width, continue skips Items.Add, so that entry gets no row
                        // even though copiedList already holds it.
                        if ( width == 0 || textwidth == 0 ) {
                            continue;
                        }
                        // The character budget scales the path length by the share of the width
                        // that is available, minus three for the ellipsis: a width of 200,
                        // measured text of 360 and an 80-character path give floor(200 / 400 * 80)
                        // - 3 = 37.
                        int length = (int)Math.Floor( width / ( textwidth + 40 ) * orgpath.Length) - 3; // 3 is "...". MeasureString + ListItem
                        // A negative budget is raised to 5 characters.
                        if ( length < 0 )
                            length = 5;

                        // PathCompactPathEx writes the shortened path into the StringBuilder. A
                        // budget of 255 or more, or any exception, falls back to the full path.
                        if ( length < 255 ) {
                            StringBuilder cutString = new StringBuilder( length );
                            Days.LrdGlobalDataName.LrdNative.PathCompactPathEx( cutString, orgpath, ( uint )length, 0 );
                            string finalString = cutString.ToString();
                            text.Text = finalString;
                        } else {
                            text.Text = orgpath;
                        }

                    } catch (Exception) {
                        text.Text = orgpath;
                    }

                }
                else
                {
                    text.Text = orgpath;
                }

                TargetFileList.Items.Add( bdec );
            }
        }

        /// <summary>
        /// Announces the start with the S3 service name, then runs the task built by Click_Upload
        /// on the calling thread, blocking until the whole copy and upload finish. Aggregate,
        /// cancellation and invalid-operation exceptions end the call silently; RunSynchronously
        /// throws the last of these for a task that has already started or finished.
        /// </summary>
        public void Execute()
        {
            try
            {
                if ( Upload_Started != null )
                {
                    Upload_Started( Properties.Resources.RES_v172_strAmazonS3 );
                }

                task.RunSynchronously();
            }
            catch ( AggregateException )
            {
                return;
            }
            catch ( OperationCanceledException )
            {
                return;
            }
            catch ( System.InvalidOperationException )
            {
                return;
            }
        }

        /// <summary>
        /// Sets DialogResult false on the host window, which closes it without creating a task.
        /// </summary>
        protected void Click_Cancel( object sender, RoutedEventArgs e )
        {
            ( this.Parent as Window ).DialogResult = false;
        }

        /// <summary>
        /// Builds the upload task without starting it and closes the host window with DialogResult
        /// true; the work happens only when Execute runs the task.
        /// </summary>
        protected void Click_Upload( object sender, RoutedEventArgs e )
        {

            bool bError = false;
            task = new System.Threading.Tasks.Task( () => {
                //  copy content to temp folder
                List<string> UploadPath = new List<string>();
                Dictionary<string, Tuple<List<string>,string, ulong>> PluginDict = new Dictionary<string, Tuple<List<string>, string, ulong>>();

                List<string> upList = new List<string>();
                string tmpFolder = string.Empty;
                // Plug-in content is copied into a GUID folder per entry under the user temp path.
                // tmpFolder receives that temp path itself, and the copy callback may set bCancel.
                PluginDict = CopyContent( copiedList, out tmpFolder );
                // A cancel during copying empties the temp folder and skips every upload.
                if ( bCancel )
                {
                    CleanUpFolder( tmpFolder );
                    return;
                }
                List<string> ErrorFile = new List<string>();
                //If the destination bucket is in a different AWS region from your server, you must specify the region of that bucket.
                var (Region, locationString) = System.Threading.Tasks.Task.Run( () => S3Util.GetEndPoint( accesskey, secretkey, bucket ) ).GetAwaiter().GetResult();
                bError = false;
                string errorStr = string.Empty;
                Boolean IsExistFile = false;
                List<string> ExistFilesList = new List<string>();
                // First pass: every target key is computed and S3 is asked for its metadata, so
                // that existing objects can be reported before anything is uploaded.
                foreach ( KeyValuePair<string, Tuple<List<string>, string, ulong>> upInfo in PluginDict )
                {
                    List<string> groupList = upInfo.Value.Item1;
                    using ( AmazonS3Client client = new AmazonS3Client( accesskey, secretkey, Region ) ) {
                        foreach ( string up in groupList ) {
                            //Get Current file.
                            FileInfo f = new FileInfo( up );
                            if ( f != null )
                            {
                                //Assemble Target Key path. known as S3 Keyname
                                string key = string.Empty;
                                // A single-file group is keyed by its file name under
                                // bucketFolder. In a multi-file group the group's temp folder is
                                // cut out of the full path: folder C:\Tmp\g1\ and file
                                // C:\Tmp\g1\sub\a.jpg give sub\a.jpg, so the key becomes
                                // raw/sub\a.jpg when bucketFolder is raw.
                                if ( groupList.Count() == 1 )
                                {
                                    //Single File.
                                    key = string.IsNullOrEmpty( bucketFolder )
                                        ? f.Name
                                        : bucketFolder + "/" + f.Name;
                                } else
                                {
                                    //file list
                                    string fileName = f.FullName.Replace( upInfo.Key, string.Empty );

                                    key = string.IsNullOrEmpty( bucketFolder )
                                                ? fileName
                                                : bucketFolder + "/" + fileName;
                                }
                                if ( !String.IsNullOrEmpty( key ) )
                                {
                                    // Keys ending in a separator name folders and are not checked.
                                    Boolean KeywitnDirFolderSlash = key.EndsWith("/");
                                    Boolean KeywitnDirFolderBackSlash = key.EndsWith("\\");

                                    //check whether duplicate file or not
                                    if (!KeywitnDirFolderSlash && !KeywitnDirFolderBackSlash) {
                                        //If there's same file name in your target directory, it would notify the user who would like to cancel or continue to overwrite
                                        try {
                                            // A metadata call that succeeds means the key already
                                            // exists; any exception, including not found, is
                                            // treated as the key being absent.
                                            System.Threading.Tasks.Task.Run( () => client.GetObjectMetadataAsync( bucket, key ) ).GetAwaiter().GetResult();
                                            ExistFilesList.Add( key );
                                            IsExistFile = true;
                                        } catch {
                                        }
                                    }

                                }
                            }
                        }

                    }
                    }

                bool isexistCancel = false;
                //Notify for duplicated file
                if (IsExistFile) {
                    //If there's same file name 
                    Application.Current.Dispatcher.Invoke( () => {
                        Days.JalveRio.LrdMessageBox dialog = new Days.JalveRio.LrdMessageBox(
        Properties.Resources.RES_strApplicationName, Properties.Resources.RES_v03_strS3Upload, Properties.Resources.RES_v04_strWarningSameFile + Environment.NewLine,
        System.Drawing.SystemIcons.Question,
                MessageBoxButton.YesNo, string.Empty, Properties.Resources.Culture, ExistFilesList, null, true );

                        dialog.Show();
                        if ( dialog.DialogResult == false )
                            isexistCancel = true;
                    } );

                        // When isexistCancel is set, the task returns before any group is
                        // uploaded.
                        if ( isexistCancel == true )
                        {

                            return;
                        }
                    }

                // Second pass: each group gets its own uploader instance, stored in s3u so that
                // up_Progress can abort it.
                foreach ( KeyValuePair<string, Tuple<List<string>, string, ulong>> item in PluginDict )
                {

                    var uploadStr = string.Empty;

                    List<string> fileList = item.Value.Item1;

                    Action<ulong, ulong> up_progress = null;

                    if ( fileList.Count == 0 )
                        continue;
                    else if ( fileList.Count == 1 ) //single file
                    {
                        // A single file gets the rootFolder field as its root, while a multi-file
                        // group gets its temp folder key.
                        s3u = new SingleFileUpload();
                        up_progress = up_Progress;
                        s3u.SetRootFolder( rootFolder );
                    }
                    else if ( fileList.Count > 1 )
                    {
                        s3u = new MultiFileUplaod();
                        up_progress = up_Progress;
                        s3u.SetRootFolder( item.Key );
                    }

                    s3u.SetFileVector( fileList );
                    // The uploader receives the bucket and prefix as one path, for example
                    // "pics/raw", together with the keys and the region found earlier.
                    s3u.SetParameter( bucket + (string.IsNullOrEmpty( bucketFolder ) ? "" : "/" + bucketFolder), accesskey, secretkey, Region );
                    bool cancel = false;
                    bool groupError = false;

                    try {
                        // cancel reports this group's cancellation and bCancel the shared one; the
                        // uploader can set either through ref.
                        uploadStr = s3u.Upload( ref cancel, ref bCancel, up_progress );
                    } catch ( Exception e ) {
                        // bError stays set for the final error dialog, which shows only the last
                        // error text.
                        bError = true;
                        groupError = true;
                        errorStr = e.InnerException != null ? e.InnerException.Message : e.Message;

                        // A failed group adds all of its files to ErrorFile, so the final dialog
                        // lists every file that was not sent.
                        if ( item.Value.Item1.Count == 1 ) {
                            ErrorFile.Add( item.Value.Item1[0] );
                        } else {
                            foreach ( string s in item.Value.Item1 )
                                ErrorFile.Add( s );
                        }
                    }


                    // Only a group that neither failed nor was cancelled raises the finished
                    // events: first Upload_Uploadfinished2 with the bucket under Comment, then
                    // Upload_Uploadfinished with a URL.
                    if ( !groupError && !cancel ) {
                        //20150720 call plug-in uploadFinished
                        Dictionary<string, string> crUrls = new Dictionary<string, string> ();
                        crUrls["Comment"] = bucket;

                        Upload_Uploadfinished2?.Invoke( crUrls );

                        string uploadPath = string.Empty;
                        uploadPath = "https://" + bucket + ".s3." + locationString + ".amazonaws.com/";
                        uploadPath += (bucketFolder == string.Empty) ? "" : bucketFolder + "/";
                        uploadPath += ( string.IsNullOrEmpty( uploadStr ) ) ? "" : uploadStr;

                        Upload_Uploadfinished?.Invoke( uploadPath );

                    }

                    // A shared cancel stops the remaining groups; groups that were already sent
                    // stay in the bucket.
                    if ( bCancel )
                    {
                        break;
                    }


                }

                // The loop carries on past failed groups, so later groups are still tried, and the
                // error dialog is shown before the temp cleanup.
                if ( bError )
                {
                    UploadErrorDialog( ErrorFile, errorStr );
                }

                // Emptying the temp folder is the task's last step on the normal path.
                CleanUpFolder( tmpFolder );
            } );
            ( this.Parent as Window ).DialogResult = true;
        }

        /// <summary>
        /// Deletes the files and subfolders inside tmpFolder but leaves tmpFolder itself in place;
        /// a missing folder is ignored.
        /// </summary>
        private void CleanUpFolder( string tmpFolder )
        {
            //clean up temp folder
            DirectoryInfo tempFolderInfo = new DirectoryInfo( tmpFolder );
            try
            {
                foreach ( FileInfo fi in tempFolderInfo.GetFiles() )
                    fi.Delete();
                foreach ( DirectoryInfo di in tempFolderInfo.GetDirectories() )
                    di.Delete( true );
            }
            catch ( System.IO.DirectoryNotFoundException )
            {
            }
        }


        /// <summary>
        /// Turns the raw entries into upload groups keyed by folder. A plug-in entry gets a new
        /// GUID folder under the temp path, holding the copied files, a name and their total size.
        /// A local file gets a key of "0", "1" and so on, with a one-file list, a null name and a
        /// size of 0. An entry that throws ApplicationException is skipped.
        /// </summary>
        private Dictionary<string, Tuple<List<string>, string, ulong>> CopyContent( List<string> srcPath, out string destFolder )
        {
            Dictionary<string, Tuple<List<string>, string, ulong>> FinalPath = new Dictionary<string, Tuple<List<string>, string, ulong>>();
            destFolder = LrdFileOperation.GetUserTempPath();
            if ( srcPath.Count == 0 )
                return FinalPath;
            LrdPlugInManager pluginManager = LrdPlugInManager.GetInstance();

            ulong fileIndex = 0;

            foreach ( String sPath in srcPath )
            {
                try
                {
                    if ( sPath.IndexOf( Properties.Resources.RES_v03_strPlugInXML ) != -1 ) //Plug-In file
                    {
                        string fPath = sPath.Replace( Properties.Resources.RES_v03_strPlugInXML, string.Empty ); ;
                        // An entry that is only the marker has nothing to parse and is skipped.
                        if ( string.IsNullOrEmpty( fPath ) )
                            continue;
                        dynamic jResult = null;
                        jResult = Days.Tools.Json.Parse( fPath );

                        string d = destFolder + Guid.NewGuid().ToString() + @"\";//Temporal folder for bring back the files

                        string sDevice = string.Empty;
                        string sPath2 = string.Empty;
                        string sURI = string.Empty;
                        if ( jResult.IsDefined( "device" ) )
                            sDevice = jResult.device;
                        if ( jResult.IsDefined( "uri" ) )
                            sURI = jResult.uri;
                        if ( jResult.IsDefined( "path" ) )
                            sPath2 = jResult.path;

                        FileInfo fi2 = new FileInfo( sPath2 );
                        // The name without its extension, so photo.jpg gives photo; TrimEnd
                        // removes trailing characters found in the extension.
                        string sPath3 = fi2.Name.TrimEnd( fi2.Extension.ToCharArray() );

                        // The plug-in manager copies the item from its device into d, filling
                        // localPath, and reports progress through PreUploadProcess, which can
                        // raise the cancel flag.
                        List<string> localPath = null;
                        ( ( ILrdMediaCopyMulti )pluginManager ).LrdMediaCopy( sURI, sDevice, d,"S3 pre copy", out localPath, PreUploadProcess);
                        
                        // The total size sums the lengths of listed files with a non-empty name;
                        // the filter's catch drops entries that throw ApplicationException.
                        ulong totalsize = ( ulong )localPath.Where( l => {
                            try {
                                FileInfo f = new FileInfo( l );
                                return ( f != null && !string.IsNullOrEmpty( f.Name ) );
                            } catch ( ApplicationException ) { }
                            return false;
                        } ).Sum( o => {
                            FileInfo f = new FileInfo( o );
                            return f.Length;
                        } );


                        FinalPath.Add( d, new Tuple<List<string>, string, ulong>(localPath, sPath3, totalsize));
                    }
                    else
                    { 
                        List<String> temporary = new List<string>();
                        temporary.Add(sPath);
                        // The running index keeps each local file in its own group, even when two
                        // paths share a folder.
                        FinalPath.Add( fileIndex.ToString(), new Tuple<List<string>, string, ulong>( temporary, null, 0 ) );
                        fileIndex++;
                    }

                }
                catch ( ApplicationException ) { }
            }

            return FinalPath;
        }

        /// <summary>
        /// Forwards copy progress to Upload_ProgressChanged2 and copies the handler's cancel
        /// request into the field; with no handler attached, nothing here can cancel the copy.
        /// </summary>
        private void PreUploadProcess(string desc, ulong bytesent, ulong bytotal, ref bool bCancel) {
            if (Upload_ProgressChanged2 != null) {
                Upload_ProgressChanged2(desc, bytesent, bytotal, ref bCancel);
                if (bCancel)
                    this.bCancel = true;
            }

        }


        /// <summary>
        /// Runs on the control's dispatcher because the upload task calls it; the error text is
        /// appended after a dash only when it is non-empty.
        /// </summary>
        private void UploadErrorDialog( List<string> filen, String errorStr )
        {
            Dispatcher.Invoke( new Action<List<string>, string>((arg_file, er)  => {
                string msg = Properties.Resources.RES_v03_strErrorTransferDesc + ((er != string.Empty) ? Environment.NewLine + " - " + er : string.Empty);
                LrdMessageBox dialog = new LrdMessageBox(Properties.Resources.RES_strApplicationName, Properties.Resources.RES_v03_strErrorTransfer, msg, System.Drawing.SystemIcons.Error,
                        System.Windows.MessageBoxButton.OK, string.Empty, Properties.Resources.Culture, arg_file, null, true);
                dialog.Show();
            }) , new object[] { filen, errorStr } );
        }

        private IS3Uplaod s3u;
        private ulong muliCurrent = 0;
        private ulong preTotalSize = 0;
        private const int updateRatio = 3;
        private int updateCount = 0;
        /// <summary>
        /// Receives byte increments and keeps a running total for each upload, treating a change in
        /// totalSize as a new upload. Progress is raised when the total is reached or when
        /// updateCount hits 3, which means the first event comes on the fourth call and then on
        /// every third call.
        /// </summary>
        private void up_Progress(ulong totalSize, ulong transferedSize )
        {
            // A changed total marks a new file or group, so the running count restarts: totals of
            // 100 and then 250 reset muliCurrent to 0 before the increment is added.
            if ( totalSize != preTotalSize )
                muliCurrent = 0;

            preTotalSize = totalSize;
            muliCurrent += transferedSize;
            if ( (updateCount ==  updateRatio) || (muliCurrent >= totalSize)) {
                Upload_ProgressChanged?.Invoke( muliCurrent, totalSize, ref bCancel );
                updateCount = 0;
            }
            updateCount++;
            // Any overshoot is clamped, so later calls for the same upload start from the total.
            if ( muliCurrent >= totalSize )
                muliCurrent = totalSize;

            // A cancel set by the progress handler aborts the current uploader; errors from the
            // abort are ignored.
            if ( bCancel == true )
            {
                try
                {
                    s3u.AbortUpload();
                }
                catch { }
            }
        }


        /// <summary>
        /// Forwards the full original path of the newly selected row, which is kept in its tooltip;
        /// clearing the selection raises nothing.
        /// </summary>
        private void Upload_SelectedChangeItem( object sender, SelectionChangedEventArgs e )
        {
            if ( e.AddedItems.Count == 0 )
                return;
            BulletDecorator bdec = e.AddedItems[0] as BulletDecorator;
            Upload_SelectedItem?.Invoke( bdec.ToolTip as string );
        }

    }
}
