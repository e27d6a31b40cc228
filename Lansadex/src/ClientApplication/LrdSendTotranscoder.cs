/*
 * Sends media or a storyboard from the application to a transcoder service on this machine,
 * letting the user pick a transfer preset read from a JSON settings file. After LoadedCommand
 * fills the preset list and default output name, StartTranscode registers the sender in a global
 * map keyed by its guid. It then either exports the storyboard to an FCP XML file through the
 * register queue, or imports local files first and builds a temporary storyboard from them. Each
 * source path ends in createJobFromFilePath and JobAddAsync, which post a job and wait for its
 * final state. A UI-thread continuation then cleans up temporary XML and storyboards and removes
 * the sender from the map.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Properties;
using Newtonsoft.Json;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using XRETranscoderSDK;

namespace Days.ClientApplication {
    public class LrdSendTotranscoder : ViewModelsBase {
        /// <summary>
        /// One entry of the JSON settings file: Name is what the list shows, ExportPreset and
        /// ProjectTemplate are names looked up on the transcoder, and Destination is the output
        /// folder.
        /// </summary>
        public class XREPreset {
            public string Name { get; set; }
            public string ExportPreset { get; set; }
            public string Destination { get; set; }
            public string ProjectTemplate { get; set; }
        }

        #region FrameWorkDeleagate

        public delegate void CreateMessageboxHanlder(string str);
        public delegate bool DebugTestHanlder(object s);

        /// <summary>
        /// Receives the message of any exception caught in the constructor, commands and callbacks;
        /// when it is null, errors are swallowed.
        /// </summary>
        public CreateMessageboxHanlder ErrorMessageBox;

        /// <summary>
        /// When set and it returns true, processing stops before a job is sent; JobAddAsync keeps
        /// the built job in debugJob instead of posting it.
        /// </summary>
        public DebugTestHanlder DebugHandle;
        private string _exporterFileName;

        /// <summary>
        /// Invoked first in _StartTranscode, so the dialog closes before any import, export or job
        /// posting starts.
        /// </summary>
        public System.Action CloseAction;
        /// <summary>
        /// The storyboard to send when no file paths were given; it is also overwritten by
        /// RegisteredClip with the temporary storyboard built from imported files.
        /// </summary>
        public GarsavelStoryboardID storyboardID;
        /// <summary>
        /// Built in LoadedCommand from pathList as (flag, original path, sanitized base name); when
        /// null, _StartTranscode sends a storyboard instead of files.
        /// </summary>
        public List<Tuple<bool, string, string>> pathListXre;

        /// <summary>
        /// Entries whose flag is true hold a URI that is converted to a file path for naming, and
        /// those same entries are imported into the database before sending.
        /// </summary>
        public List<(bool, string)> pathList;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Key of this instance in the global GD_XREMAP_SENDER map, created once per instance in
        /// the constructor.
        /// </summary>
        public Guid guid;

        private string debugXMLPath;
        private Job debugJob;

        public string exporterFileName {
            get { return _exporterFileName; }
            set {
                _exporterFileName = value;
                this.OnPropertyChanged("exporterFileName");
            }
        }

        /// <summary>
        /// Index into XREPresetList used by createJobFromFilePath; LoadedCommand sets it to 0 once
        /// the list has been filled.
        /// </summary>
        int _AllListSelectedIndex = -1;

        public int AllListSelectedIndex {
            get {
                return _AllListSelectedIndex;
            }
            set {
                _AllListSelectedIndex = value;
                OnPropertyChangedSync("AllListSelectedIndex");
            }
        }

        public ObservableCollection<string> tagList { get; set; } = new ObservableCollection<string>();
        List<XREPreset> XREPresetList;
        XREClient client;

        /// <summary>
        /// Hidden when several files are sent, because one output name cannot apply to all of them.
        /// </summary>
        public ReactiveProperty<bool> filepathvisible { get; private set; } = new ReactiveProperty<bool>(true, ReactivePropertyMode.Default);
        public ReactiveProperty<bool> checkBoxVisible { get; private set; } = new ReactiveProperty<bool>(true, ReactivePropertyMode.Default);

        public ReactiveProperty<bool> deleteStoryboard { get; private set; } = new ReactiveProperty<bool>(true, ReactivePropertyMode.Default);
        /// <summary>
        /// When true the source timecode is kept; when false JobAddAsync asks for a restripe
        /// starting at zero.
        /// </summary>
        public ReactiveProperty<bool> sustainTimecode { get; private set; } = new ReactiveProperty<bool>(true, ReactivePropertyMode.Default);

        public ICommand StartTranscode {
            get {
                return new DelegateCommand() {
                    ExecuteHandler = obj => _StartTranscode(obj as RoutedEventArgs),
                    CanExecuteHandler = obj => true
                };
            }
        }
        #endregion FrameWorkDeleagate

        /// <summary>
        /// Prepares the dialog: file mode derives names from pathList, storyboard mode reads the
        /// storyboard name, and both fill tagList from the presets.
        /// </summary>
        public ICommand LoadedCommand {
            get {
                return new DelegateCommand() {
                    ExecuteHandler = obj => {
                        try {
                            if (pathList?.Count > 0) {
                                if (pathList.Count == 1) {
                                    // With a single file its sanitized base name becomes the
                                    // editable output name, e.g. a path ending in "clip.mov" gives
                                    // "clip".
                                    string fileName = Path.GetFileNameWithoutExtension(pathList[0].Item1 ? DaysCore.ConvertURIToFilePath(pathList[0].Item2) : pathList[0].Item2);
                                    exporterFileName = LrdGUIHelper.RemoveInvalidFileNameChars(fileName);
                                }
                                else {
                                    filepathvisible.Value = false;
                                }
                                // The checkbox is hidden in file mode and shown in storyboard
                                // mode.
                                checkBoxVisible.Value = false;
                                pathListXre = new List<Tuple<bool, string, string>>();
                                foreach (var it in pathList) {
                                    string fileName = LrdGUIHelper.RemoveInvalidFileNameChars(Path.GetFileNameWithoutExtension(it.Item1 ? DaysCore.ConvertURIToFilePath(it.Item2) : it.Item2));
                                    pathListXre?.Add(new Tuple<bool, string, string>(it.Item1, it.Item2, fileName));
                                }
                            }
                            else {
                                if (storyboardID != null) {
                                    var controller = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                                    // Without a media controller the preset list is not filled and
                                    // the selected index is not set.
                                    if (controller == null) return;
                                    using (var storyboard = controller.GetStoryboard(storyboardID)) {
                                        exporterFileName = Path.GetFileNameWithoutExtension(storyboard.GetName());
                                    }
                                }
                                checkBoxVisible.Value = true;
                            }
                            if (XREPresetList != null) {
                                foreach (var it in XREPresetList) {
                                    tagList.Add(it.Name);
                                }
                            }
                            AllListSelectedIndex = 0;
                        }
                        catch (Exception e) {
                            ErrorMessageBox?.Invoke(e.Message);
                        }
                    },
                    CanExecuteHandler = obj => true
                };
            }
        }
        public ICommand SelectionChangeEventCommand {
            get {
                return new DelegateCommand() {
                    ExecuteHandler = obj => SelectionChangeEvent(obj as SelectionChangedEventArgs),
                    CanExecuteHandler = obj => true
                };
            }
        }
        void SelectionChangeEvent(SelectionChangedEventArgs obj) {
        }

        /// <summary>
        /// Replaces XREPresetList with the file's contents; a missing file or bad JSON throws, and
        /// the constructor reports it through ErrorMessageBox.
        /// </summary>
        public void ReadFile(string path) {
            string jsonString = File.ReadAllText(path);
            XREPresetList = JsonConvert.DeserializeObject<List<XREPreset>>(jsonString);
        }

        public LrdSendTotranscoder() {
            try {
                guid = Guid.NewGuid();
                // The settings folder comes from the generic page dialog when it exists and has a
                // value; otherwise the Days folder is used.
                var _SettingFileFolderPath = (GD[LrdGlobalConst.GenericPage] as GenericPageDlg)?.LansadexTranscoderSetting ?? LrdFileOperation.GetDaysFolderPath();
                string SettingPath = Path.Combine(_SettingFileFolderPath, "LansadexTranscoder.setting");
                ReadFile(SettingPath);
                ServicePointManager.Expect100Continue = true;
                // These are process-wide ServicePointManager settings, so they affect every
                // request in the process that reads them, not only this dialog's.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls12;
            }
            catch (Exception e) {
                ErrorMessageBox?.Invoke(e.Message);
            }
        }
        /// <summary>
        /// Any client set here is replaced when _StartTranscode creates its own.
        /// </summary>
        void setClient(XREClient _client) {
            client = _client;
        }

        /// <summary>
        /// The transcoder's requests go through this handler, so its certificate check is set here
        /// (HttpClient does not read ServicePointManager's).
        /// </summary>
        private static readonly HttpClientHandler _httpClientHandler = new HttpClientHandler() { UseCookies = false, ServerCertificateCustomValidationCallback = OnRemoteCertificateValidationCallback };
        /// <summary>
        /// One static HttpClient serves every instance and every XREClient, so connections are
        /// reused across dialogs.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient(_httpClientHandler);

        /// <summary>
        /// Runs from the command; as async void, exceptions after the first await reach only this
        /// method's catch.
        /// </summary>
        public async void _StartTranscode(RoutedEventArgs e) {
            try {
                CloseAction?.Invoke();
                client = new XREClient("https://localhost:1224", _httpClient);

                // The map is created on first use and stored back; Add throws if this guid is
                // already present, and the catch below then reports it.
                var Dict = GD[LrdGlobalConst.GD_XREMAP_SENDER] as Dictionary<Guid, LrdSendTotranscoder> ?? new Dictionary<Guid, LrdSendTotranscoder>();
                Dict.Add(guid, this);
                GD[LrdGlobalConst.GD_XREMAP_SENDER] = Dict;
                if (pathListXre == null) {
                    CreateXMLFileFromStoryboard(exporterFileName, false);

                }
                else {
                    foreach (var it in pathListXre) {
                        var (local, inpath, outNameOrigin) = it;
                        // The user-edited name applies only when exactly one file is sent; with
                        // several, each keeps its own sanitized base name.
                        var outName = pathListXre.Count == 1 && exporterFileName != null ? exporterFileName : outNameOrigin;
                        // Local files are registered into the database first, and RegisteredClip
                        // continues once the queue operation ends; remote paths go straight to the
                        // transcoder.
                        if (local) {
                            List<string> paths = new List<string>() { inpath };
                            Dictionary<LrdCopyParamType, object> pDict = new Dictionary<LrdCopyParamType, object>();
                            pDict.Add(LrdCopyParamType.TR_DATA_IMPORT_FOLDERPATH, "");
                            var dbOp = new LrddbRegisterFile(outName, pDict, null);
                            dbOp.UIEnd += RegisteredClip;
                            (GD[LrdGlobalConst.RegisterQueue] as LrdOperationTask)?.addOperation(dbOp, paths.ToArray());
                        }
                        else {
                            if (DebugHandle?.Invoke(outName) ?? false) {
                                // A true debug result returns from the whole method, so later
                                // entries in the list are not sent either.
                                return;
                            }
                            // Awaited, so remote files are posted one after another in list order.
                            await createJobFromFilePath(inpath, outName, false);
                        }
                    }
                }
            }
            catch (Exception ex) {
                RemoveFromList(guid);
                ErrorMessageBox?.Invoke(ex.Message);
            }
        }

        /// <summary>
        /// Runs when file registration ends: it builds a temporary storyboard from the first
        /// imported asset and exports it to XML with removal enabled.
        /// </summary>
        void RegisteredClip(object userInfo, EventArgs e) {
            try {
                var dic = userInfo as Dictionary<LrdCopyParamType, object>;
                string outName = "";
                if (dic.ContainsKey(LrdCopyParamType.OperationName)) {
                    outName = dic[LrdCopyParamType.OperationName] as string;
                }

                List<ulong> ids = new List<ulong>();
                ILrdAssetIDVector newVec = null;
                if (dic.ContainsKey(LrdCopyParamType.NewAssetID)) {
                    var imported = dic[LrdCopyParamType.NewAssetID] as ILrdAssetIDVector;
                    // Both newly imported and already-imported IDs are collected; only ids[0] is
                    // used below, and an empty list throws into the catch.
                    imported.ForEach(p => ids.Add(p.id));
                    // Only newly imported assets are copied into newVec, so assets already in the
                    // database are never trashed later.
                    newVec = new ILrdAssetIDVector(imported);
                }
                if (dic.ContainsKey(LrdCopyParamType.alreadyImportIDs)) {
                    var imported = dic[LrdCopyParamType.alreadyImportIDs] as ILrdAssetIDVector;
                    imported.ForEach(p => ids.Add(p.id));
                }
                var creator = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                using (var id = new LrdAssetID(ids[0])) {
                    storyboardID = creator.CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID("storyboard", id)?.GetID();
                    if (DebugHandle?.Invoke(null) ?? false) {
                        return;
                    }

                    CreateXMLFileFromStoryboard(outName, true, newVec);
                }

            }
            catch (Exception ex) {
                RemoveFromList(guid);
                ErrorMessageBox?.Invoke(ex.Message);
            }
        }
        /// <summary>
        /// Removes this sender from the global map; a missing map or guid is a no-op, so it can be
        /// called on every exit path.
        /// </summary>
        public static void RemoveFromList(System.Guid guid) {
            Dictionary<Guid, LrdSendTotranscoder> Dict = LrdGlobalData.GetInstance()[LrdGlobalConst.GD_XREMAP_SENDER] as Dictionary<Guid, LrdSendTotranscoder>;
            if (Dict != null && Dict.Keys.Contains(guid)) {
                Dict.Remove(guid);
            }
        }

        /// <summary>
        /// Queues an FCP XML export of the storyboard into the user temp folder;
        /// OutputXMLForStoryboard_EndProcess picks up the result.
        /// </summary>
        private void CreateXMLFileFromStoryboard(string exportedFileName, bool isRemove, ILrdAssetIDVector newAssetIDs = null) {
            if (storyboardID == null) {
                storyboardID = GD[LrdGlobalConst.GD_LRD_STORYBOARD_ID] as GarsavelStoryboardID;
            }
            // With no storyboard, or an id of 0, it returns silently without queuing anything.
            if (storyboardID == null || storyboardID.id == 0) return;
            string _DebugPath = LrdFileOperation.GetUserTempPath();
            // The name is the export name plus a 14-digit timestamp and ".xml"; the .eseq cleanup
            // in JobAddAsync matches files by this same base name.
            string dstFilePath = Path.Combine(_DebugPath, exportedFileName + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml");
            debugXMLPath = dstFilePath;
            if (!Directory.Exists(_DebugPath)) {
                Directory.CreateDirectory(_DebugPath);
            }

            // A copy of the storyboard ID is passed, so the export operation does not share this
            // instance's object.
            var ct = new ExportFCPXMLForStoryboard(exportedFileName, new GarsavelStoryboardID(storyboardID.id), false, dstFilePath, GD.DB, false, isRemove);
            ct.UIEnd += OutputXMLForStoryboard_EndProcess;
            Dictionary<LrdCopyParamType, object> pDict = new Dictionary<LrdCopyParamType, object>();
            pDict[LrdCopyParamType.TR_DATA_EXPORT_FILE_PATH] = dstFilePath;
            if (isRemove && newAssetIDs != null) {
                // Only in remove mode are the new asset IDs passed on, copied, so
                // dbOparation_AfterCreateFcpXml can trash exactly those assets.
                pDict[LrdCopyParamType.NewAssetID] = new ILrdAssetIDVector(newAssetIDs);
            }
            (GD[LrdGlobalConst.RegisterQueue] as LrdOperationTask)?.addOperation(ct, pDict);
        }

        (string,string) dbOparation_AfterCreateFcpXml(object UserInfo) {
            // Reads the operation name and export path from the operation's result dictionary;
            // either stays null if its key is absent.
            var dic = UserInfo as Dictionary<LrdCopyParamType, object>;
            string outName = null;
            string dstPath = null;

            if (dic.Keys.Contains(LrdCopyParamType.OperationName)) {
                outName = dic[LrdCopyParamType.OperationName] as string;
            }
            if (dic.Keys.Contains(LrdCopyParamType.TR_DATA_EXPORT_FILE_PATH)) {
                dstPath = dic[LrdCopyParamType.TR_DATA_EXPORT_FILE_PATH] as string;
            }
            ILrdAssetIDVector newVec = null;
            try {
                // The storyboard cleanup runs only when the result carries a StoryboardID key.
                if (dic.Keys.Contains(LrdCopyParamType.StoryboardID)) {
                    if (dic.Keys.Contains(LrdCopyParamType.NewAssetID)) {
                        newVec = dic[LrdCopyParamType.NewAssetID] as ILrdAssetIDVector;
                    }
                    //削除モードの場合、一時保存用のストーリーボードを削除
                    GarsavelStoryboardID sbID = dic[LrdCopyParamType.StoryboardID] as GarsavelStoryboardID;
                    var mediaController = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                    if (sbID != null && sbID.id != 0 && mediaController != null) {
                        using (var storyboard = mediaController.GetStoryboard(sbID)) {
                            using (ILrdClipIDVector clipIDVec = storyboard.GetClipIDs())
                                foreach (var clipID in clipIDVec) {
                                    using (var clip = storyboard.GetClip(clipID)) {
                                        using (var assetID = clip.GetAssetID()) {
                                            // An asset is trashed only when it is in the new-asset
                                            // vector; clips from assets that already existed are
                                            // left in the database.
                                            if (newVec?.Contains(assetID) == true) {
                                                using (var trashBox = GD.DB.GetAssetTrashBox()) {
                                                    using (var v = new ILrdAssetIDVector()) {
                                                        v.Add(assetID);
                                                        trashBox.DeleteAsset(v);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                        }
                        // The temporary storyboard is deleted after its clips' new assets have
                        // been trashed.
                        mediaController.DeleteStoryboard(sbID);
                    }
                }
            }
            catch { }
            finally {
                newVec?.Dispose();
            }
            return (outName,dstPath);
        }
        /// <summary>
        /// Export completion handler: it cleans up the temporary storyboard data, then sends the
        /// XML file to the transcoder.
        /// </summary>
        private async void OutputXMLForStoryboard_EndProcess(object UserInfo, EventArgs e) {
            ILrdAssetIDVector newVec = null;
            try {
                if (DebugHandle?.Invoke(null) ?? false) {
                    return;
                }

                var (outName, dstPath) = dbOparation_AfterCreateFcpXml(UserInfo);

                // The operation name is sanitized again because it becomes part of the destination
                // file name.
                string outFileBaseName = LrdGUIHelper.RemoveInvalidFileNameChars(outName);

                await createJobFromFilePath(dstPath, outFileBaseName, true);
            }
            catch (Exception e1) {
                RemoveFromList(guid);
                ErrorMessageBox?.Invoke(e1.Message);
            }
            finally {
                newVec?.Dispose();
            }
        }
        /// <summary>
        /// Resolves the selected preset against the transcoder's export presets and project
        /// templates, builds the destination path and posts the job.
        /// </summary>
        private async Task createJobFromFilePath(string inPath, string outBaseName, bool isFcpXml = false) {
            string outName = Path.GetFileNameWithoutExtension(outBaseName);

            //　プリセットセレクト
            var XREpreset = XREPresetList[AllListSelectedIndex];
            var destination = XREpreset.Destination;
            string dstName = Path.Combine(destination, outName);
            // The preset is matched by exact name; no match leaves exportPresetId empty, which
            // throws below.
            var exportPresetCollection = await client.GetExportPresetsAsync();
            var exportPreset = exportPresetCollection.FirstOrDefault(p => p.ExportPresetName == XREpreset.ExportPreset);
            Guid exportPresetId = exportPreset?.ExportPresetId ?? Guid.Empty;
            if (exportPresetId != Guid.Empty) {
                // Only the first extension of the preset is used: for example a destination folder
                // plus "clip" with "mxf" becomes that folder's "clip.mxf", while CMF and XML leave
                // the name without an extension.
                var fileExtentions = exportPreset.FileExtentions.First();
                if (string.Compare(fileExtentions, "CMF", true) != 0 &&
                    string.Compare(fileExtentions, "XML", true) != 0) {
                    dstName = Path.ChangeExtension(dstName, fileExtentions);
                }
            }
            else {
                throw new Exception(Resources.RES_v171_strTranscode_errorPreset);// 転送のプリセットが登録されているか確認してください。
            }

            // new Guid() equals Guid.Empty, which JobAddAsync treats as having no project
            // template.
            Guid projectTemplateId = new Guid();
            // Project templates are fetched only when the preset names one, and an unmatched name
            // throws.
            if (XREpreset.ProjectTemplate != null) {
                projectTemplateId = (await client.GetProjectTemplatesAsync()).FirstOrDefault(p => p.ProjectTemplateName == XREpreset.ProjectTemplate)?.ProjectTemplateId ?? Guid.Empty;
                if (projectTemplateId == Guid.Empty) {
                    throw new Exception(Resources.RES_v171_strTranscode_errorTemplate);// バージョンごとのプロジェクトテンプレートが登録されているか確認してください。
                }
            }
            await JobAddAsync(client, inPath, dstName, exportPresetId, projectTemplateId, isFcpXml);
        }

        /// <summary>
        /// Requests with no SSL policy errors are accepted whatever their host.
        /// </summary>
        private static bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            if (sslPolicyErrors == SslPolicyErrors.None) {
                return true;
            }
            // A certificate that does not check out is accepted from this machine's transcoder only.
            return (sender as HttpRequestMessage)?.RequestUri?.IsLoopback == true;
        }

        /// <summary>
        /// Builds the job, posts it, then waits on the UI thread for it to end before removing
        /// temporary files and, if chosen, the storyboard.
        /// </summary>
        private async Task JobAddAsync(XREClient client, string srcFile, string dstFile, Guid exportPresetId, Guid proecttemplateId, bool isFcpXml) {
            string[] splitPath = dstFile.Split(',');
            // When the destination splits on commas into exactly five parts, the fifth is the
            // display path; otherwise the first part is, e.g. "a,b,c,d,e" gives "e".
            string path = splitPath.Count() == 5 ? splitPath[4] : splitPath[0];    
            string outFileBaseName = Path.GetFileNameWithoutExtension(path);
            Job jobX = new Job() {
                JobName = outFileBaseName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"),
                Source = new Source() {
                    OriginalPath = srcFile,
                    DisplayPath = srcFile,
                },
                Destinations = new List<Destination>() { new Destination() { OriginalPath = dstFile, DisplayPath = path } },
                ExportInfo = new ExportInfo() {
                    ExportPresetId = exportPresetId,
                    RestripeTimeCode = !sustainTimecode.Value
                },
                Detail = new Detail() {
                    WindowsUserName = Environment.UserName,
                    ApplicationVersion = "9.50",
                    ComputerName = Environment.MachineName
                },
                SendBy = "Lansadex Transcoder"
            };
            // A zero start timecode is set only when the timecode is not kept, matching
            // RestripeTimeCode above.
            if (!sustainTimecode.Value) {
                jobX.ExportInfo.StartTimeCode = "00:00:00:00";
            }
            // The template is attached only when one was resolved; otherwise the job carries none.
            if (proecttemplateId != new Guid()) {
                jobX.ExportInfo.ProjectTemplateId = proecttemplateId;
            }
            if (DebugHandle?.Invoke(null) ?? false) {
                debugJob = jobX;
                return;
            }
            var res = await client.PostJobAsync(jobX, CancellationToken.None);
            // The async lambda runs on the UI thread at Background priority; Invoke returns at its
            // first await, and the wait continues later on that thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action<Tuple<XRETranscoderSDK.Client, Job,bool,string>>(async (_tuple) => {
                try {
                    // A copy of the storyboard ID is taken, so the notification does not depend on
                    // this instance's field after a later change.
                    using (GarsavelStoryboardID storyID = storyboardID != null ? new GarsavelStoryboardID(storyboardID.id) : null) {
                        var (jobClient, job, _isxml,_xmlPath) = _tuple;
                        // The storyboard is deleted only if the job finished successfully and
                        // deleteStoryboard is checked; errors and cancellations keep it.
                        if (await JobWaitAsync(jobClient, job.JobId.Value)) {
                            if (storyID != null)
                                if (deleteStoryboard.Value) {
                                    NotificationMessage.Instance.Send(LrdConstant.NotifyMessageEnum.NMSG_DeleteStoryboardFromID.ToString(), storyID);
                                }
                        }
                        //Debugの場合は削除しない, TEMP/に作られる場合のみ削除。それ以外は作った人に削除は委ねる
                        if (_isxml && File.Exists(_xmlPath)) {
                            // The XML is deleted only when it sits directly in the user temp
                            // folder; the comparison adds the trailing backslash the temp path is
                            // expected to carry.
                            if (LrdFileOperation.GetUserTempPath() == Path.GetDirectoryName(_xmlPath) + "\\") {
                                File.Delete(_xmlPath);
                            }

                            //eseq
                            string xmlName = Path.GetFileNameWithoutExtension(_xmlPath);
                            // Any .eseq files in the temp folder whose names start with the XML
                            // base name are deleted too.
                            string[] files = Directory.GetFiles(LrdFileOperation.GetUserTempPath(), xmlName + "*.eseq");
                            foreach (var it in files) {
                                File.Delete(it);
                            }
                        }

                    }
                    // The sender leaves the global map after the wait; an exception here skips
                    // that, since the empty catch swallows it.
                    RemoveFromList(guid);
                }
                catch {
                }
            }), Tuple.Create<XRETranscoderSDK.Client, Job, bool, string>(client, res, isFcpXml, srcFile));
        }

        /// <summary>
        /// Error, Finished and Cancelled are the final states that stop JobWaitAsync's polling.
        /// </summary>
        bool isEnd(JobState st) {
            switch (st) {
                case JobState.Error:
                case JobState.Finished:
                case JobState.Cancelled:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Subscribes to every job change and polls until this job reaches a final state, returning
        /// true only when it reached Finished.
        /// </summary>
        private async Task<bool> JobWaitAsync(XRETranscoderSDK.Client client, Guid jobId) {
            Subscription subscriptionX = new Subscription() {
                Filters = new List<SubscriptionFilter>(new[]
                {
                new SubscriptionFilter() {
                    Resource = SubscriptionFilterResource.Job,
                    Event = SubscriptionFilterEvent.Any,
                    KeyPathPatterns =  new List<string>(new[]{"*"})
                    }
                })
            };
            Subscription subscription = await client.PostSubscriptionAsync(subscriptionX);
            bool bSuccess = false;
            try {
                long lastChangeId = 0L;
                for (bool bWait = true; bWait;) {
                    // A subscription expiring within a minute is extended and then re-read, so the
                    // loop sees its new expiry.
                    if (subscription.Expiry < DateTime.UtcNow + TimeSpan.FromMinutes(1.0d)) {
                        await client.ExtendSubscriptionAsync(subscription.SubscriptionId.Value);
                        subscription = await client.GetSubscriptionAsync(subscription.SubscriptionId.Value);
                    }
                    foreach (Change changeX in await client.GetChangesAsync(
                        subscription.SubscriptionId.Value,
                        lastChangeId,
                        0, 50)) {
                        // Only "/state" changes of this job matter; the value is a JSON string
                        // that must parse to a JobState, otherwise polling continues.
                        if (changeX.Id.Value == jobId && changeX.KeyPath == "/state") {
                            var st = JsonConvert.DeserializeObject<string>(changeX.Value);
                            if (Enum.TryParse<JobState>(st, out var jobState)) {
                                bWait = !isEnd(jobState);
                                if (jobState == JobState.Finished) {
                                    bSuccess = true;
                                }
                            }
                        }
                        // The cursor advances past every change read, including other jobs', so
                        // the next request asks only for newer ones.
                        lastChangeId = changeX.ChangeId.Value;
                    }
                    if (bWait) {
                        // Polls once a second until a final state arrives.
                        await Task.Delay(1000);
                    }
                }
            }
            finally {
                // The subscription is deleted even when polling throws.
                await client.DeleteSubscriptionAsync(subscription.SubscriptionId.Value);
            }
            return bSuccess;
        }

        /// <summary>
        /// Redeclares the two list calls as virtual, so a subclass can override what
        /// createJobFromFilePath receives.
        /// </summary>
        public class XREClient : XRETranscoderSDK.Client {
            public XREClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient) { }
            public new virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<XRETranscoderSDK.ExportPreset>> GetExportPresetsAsync() {
                return base.GetExportPresetsAsync();
            }
            public new virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<XRETranscoderSDK.ProjectTemplate>> GetProjectTemplatesAsync() {
                return base.GetProjectTemplatesAsync();
            }
        }
    }

}
