/*
 * Long-polls a local HTTP message service for messages addressed to this process, and hands every
 * received key/value item to the public method of this class whose name equals the item's key,
 * found by reflection. Each handler checks its key again, parses the JSON value where needed, and
 * then does one of these: sends a notice through NotificationMessage, sets the RegisterFolder
 * reactive property, updates the main view model or layout settings, or starts an external
 * process. Replies go out through sendMessageService on the "from" subject for this process id.
 * Start must be called to begin polling, and StopMessage clears the loop flag. When DebugOjbect
 * returns true, launches and posts are skipped and their arguments or JSON body are kept in
 * DebugString instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.IO;
using Days.LrdUtility;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Reactive.Bindings;
using Newtonsoft.Json;
using global::EHServiceUtility;
using Newtonsoft.Json.Linq;

namespace Days.ClientApplication
{
    /// <summary>
    /// Handlers are public and take one keyValue so that WaitTask can find them with
    /// GetMethod(key); renaming a handler changes the message key it answers to.
    /// </summary>
    public class LrdMessgeService : ILrdMessgeService
    {
        /// <summary>
        /// Cached reflection type used for dispatch; createType fills it on first use.
        /// </summary>
        Type type;
        /// <summary>
        /// Static, so all instances share one client for outgoing posts, and each constructor
        /// replaces it with a new one. The polling loop uses a separate client of its own.
        /// </summary>
        public static HttpClient HttpClient;

        LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Set by RegisterToFolder from the received JSON; assigning it notifies subscribers.
        /// </summary>
        public ReactiveProperty<selectItem> SelectedItems_RegisterFolder { get; set; } = new ReactiveProperty<selectItem>();

        /// <summary>
        /// Read by the polling loop before each request and again before dispatch; StopMessage sets
        /// it to false.
        /// </summary>
        private bool isLoop = true;
        private Task tsk = null;

        /// <summary>
        /// Current process id as text; it is appended to the subject names, so the "to" subject
        /// this instance polls and the "from" subject it replies on are unique per process.
        /// </summary>
        private string process = Process.GetCurrentProcess().Id.ToString();
        /// <summary>
        /// Placeholders are {0} port, {1} path segment and {2} subject; both send methods fill them
        /// in.
        /// </summary>
        private readonly string msgEndPoint = "http://localhost:{0}/edius-hub/message/v1/messages/{1}?subject={2}";
        /// <summary>
        /// Zero means the port has not been looked up yet; the send methods fetch it once and reuse
        /// it afterwards.
        /// </summary>
        private ushort msgServicePort = 0;

        private bool _DebugOjbect = false;

        /// <summary>
        /// Holds the last process arguments or JSON body that would have been used when debug mode
        /// suppressed the launch or post.
        /// </summary>
        public string DebugString = string.Empty;


        public LrdMessgeService(bool debug = false)
        {
            // This assignment changes the protocol set for the whole process, not only for this
            // class.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
                                                      System.Net.SecurityProtocolType.Tls11 |
                                                      System.Net.SecurityProtocolType.Tls12;

            var CertificateValidation = new HttpClientHandler();
            // The callback accepts a server certificate only when there are no SSL policy errors.
            CertificateValidation.ServerCertificateCustomValidationCallback =
                (message, cert, chain, sslPlicyErrors) => sslPlicyErrors == System.Net.Security.SslPolicyErrors.None;

            LrdMessgeService.HttpClient = new HttpClient(CertificateValidation);
            // Requests from the shared client default to HTTP/2.
            LrdMessgeService.HttpClient.DefaultRequestVersion = new Version(2, 0);


            _DebugOjbect = debug;
        }

        public void Start()
        {
            // The loop runs on a thread-pool thread; each call starts another loop.
            tsk = Task.Run(() =>
            {
                WaitTask();
            });
        }

        internal Type createType()
        {
            // Type.GetType returns null when the name cannot be resolved, and the null-conditional
            // call in WaitTask then skips dispatch.
            if (type == null)
                type = Type.GetType("Days.ClientApplication.LrdMessgeService");
            return type;
        }

        private async void WaitTask()
        {
            // The port is read from the Message service settings each time the loop starts; the
            // URL is built once and only the sequence at its end changes.
            var port = EHServiceUtility.EHServiceUtil.GetServicePortSetting(serviceEnum.Message);

            string url = $"http://localhost:{port}/edius-hub/message/v1/messages/gv?subject=com.gv.lansadex.to.{process}&timeout=5000&sequence=";


            type = createType();

            using (var client = new HttpClient())
            {
                // "now" starts reading at the current position. After each response the returned
                // nextSequence is used, so messages are read in order without repeats.
                string seq = "now";
                while (isLoop)
                {
                    try
                    {
                        // Example: with seq "42" the request URL ends in "&sequence=42".
                        var request = new HttpRequestMessage(HttpMethod.Get, url + seq);
                        request.Version = new Version(2, 0);

                        // ResponseHeadersRead returns once the headers arrive; the body is then
                        // read in full as a string.
                        using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                        {
                            var body = await response.Content.ReadAsStringAsync();

                            // 通信を取得
                            try
                            {
                                var res = JsonConvert.DeserializeObject<SubscribeResult>(body);
                                // The next request continues from the sequence returned here.
                                seq = res.nextSequence;

                                // Checked again after the wait, so a response that arrives after
                                // StopMessage is not dispatched.
                                if (isLoop)
                                    res.messages.ToList().ForEach(p =>
                                    {
                                        p.data.ToList().ForEach(p2 =>
                                        {
                                            // The key is used as a public method name, and unknown
                                            // keys give null and are ignored. The item is the only
                                            // argument, so only methods taking one keyValue can be
                                            // invoked. If a handler throws, the remaining items in
                                            // this response are skipped and control goes to the
                                            // catch below.
                                            type?.GetMethod(p2.key)?.Invoke(this, new object[] { p2 });
                                        });
                                    });

                            }
                            catch
                            {

                                // Fallback when the typed parse or a handler fails: only
                                // nextSequence is read from the raw JSON, and if it is absent the
                                // loop restarts from "now". If this parse also throws, the outer
                                // catch keeps the previous sequence and the loop retries at once.
                                dynamic js = JsonConvert.DeserializeObject(body);
                                seq = js?.nextSequence ?? "now";

                            }

                        }
                    }
                    catch
                    {
                        // 終了した以外は通信できない

                    }
                }
            }
        }


        /// <summary>
        /// Answers with NotifyEnableFeatures, carrying a Features object whose restoreOfflineAsset
        /// flag is set to true.
        /// </summary>
        public void RequestEnableFeatures(keyValue p)
        {
            // Every handler repeats this key check. Under reflective dispatch it always matches;
            // it stops a direct call with another key from acting.
            if (p.key != "RequestEnableFeatures") return;

            Features F = new Features();

            F.restoreOfflineAsset = true;

            sendMessageService("NotifyEnableFeatures", JsonConvert.SerializeObject(F));


        }

        public void RequestChangeRestoreOfflineAssetsTarget(keyValue p)
        {
            if (p.key != "RequestChangeRestoreOfflineAssetsTarget") return;

            // The whole keyValue is forwarded, not only its value.
            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_RequestChangeRestoreOfflineAssetsTarget.ToString(), p);

        }


        public void RequestChangeTargetPath(keyValue p)
        {
            if (p.key != "RequestChangeTargetPath") return;
            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_RequestChangeTargetPath.ToString(), p);

        }

        public void RequestStartRestoreAssets(keyValue p)
        {
            if (p.key != "RequestStartRestoreAssets") return;

            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_RequestStartRestoreAssets.ToString(), p);

        }


        public void RegisterFile(keyValue p2)
        {
            if (p2.key == "RegisterFile")
            {
                // Only the raw value string is forwarded, without parsing.
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_RegisterFile.ToString(), p2.value);
            }
        }

        public void RegisterToFolder(keyValue p2)
        {
            if (p2.key == "RegisterToFolder")
            {
                var si = (JsonConvert.DeserializeObject<selectItem>(p2.value));
                SelectedItems_RegisterFolder.Value = si;
            }
        }


        public void SelectedAsset(keyValue p2)
        {
            if (p2.key == "SelectedAsset")
            {
                try
                {

                    // Only the first element decides the case below, but the whole array is still
                    // sent with Notify_SetPropertyID. An empty array or a null result throws on
                    // the index or count, lands in the empty catch, and nothing is sent.
                    var selected = JsonConvert.DeserializeObject<selectAssetItem[]>(p2.value);
                    ImageFile selectFile;

                    // パスの指定がある
                    if (selected.Count() > 0 && !string.IsNullOrEmpty(selected[0].path))
                    {
                        // サムネイル取得用URI
                        var thumbnailUri = DaysCore.ConvertFilePathToURI(selected[0].path);
                        // With a path, a media source is built from the path's URI for the
                        // ImageFile. With only an id, the ImageFile gets no source. With neither,
                        // only the highlight-clear and property-id notices are sent.
                        ILrdMediaAsset ILrdMediaAssetFileObject = LrdMediaSourceResolver.CreateSource(thumbnailUri);

                        selectFile = new ImageFile(selected[0].path, selected[0].id, selected[0].date, ILrdMediaAssetFileObject);

                    }
                    else if (selected[0].id != null)
                    {
                        // IDの場合にここにくる
                        selectFile = new ImageFile(selected[0].path, selected[0].id, selected[0].date, null);
                    }
                    else
                    {
                        // 一応ハイライト解除
                        NotificationMessage.Instance.Send(NotifyMessageEnum.HighlightClear.ToString());

                        // 配置編集専用表示用
                        NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetPropertyID.ToString(), selected);
                        // Skips the view model and selected-file notices below because there is no
                        // file to select.
                        return;
                    }

                    // WebViewState経由で通知する。
                    var mainVM = LrdGlobalData.GetInstance()[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                    // Does nothing when no main view model is registered in global data.
                    mainVM?.WebViewState.newSetSelectedItem(selectFile);

                    // プロパティのリフレッシュ
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetSelectedImageFile.ToString(), selectFile);

                    // 配置編集専用表示用
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetPropertyID.ToString(), selected);

                }
                catch
                {
                }
            }
        }

        public void GetCurrentList(keyValue p2)
        {
            if (p2.key == "GetCurrentList")
            {
                // Entries whose path is null are skipped; an empty string path is not null and is
                // still converted.
                List<ImageFile> selectAssetList = new List<ImageFile>();



                var selected = JsonConvert.DeserializeObject<selectAssetItem[]>(p2.value);

                selected.ForEach((res) =>
                {

                    if (res.path != null)
                    {
                        var thumbnailUri = DaysCore.ConvertFilePathToURI(res.path);
                        ILrdMediaAsset ILrdMediaAssetFileObject = LrdMediaSourceResolver.CreateSource(thumbnailUri);


                        ImageFile f = new ImageFile(res.path, res.id, res.date, ILrdMediaAssetFileObject);
                        selectAssetList.Add(f);
                    }

                });

                // The list may be empty; it is sent regardless.
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_FullScreenHTML.ToString(), selectAssetList);

            }
        }



        public void SetMarkerInfo(keyValue p2)
        {
            if (p2.key == "SetMarkerInfo")
            {
                // The marker handlers differ in the shape they parse: SetMarkerInfo expects
                // markerInfos, the selection and update handlers expect a single markerInfo, and
                // ChangeMarkerId expects a markerIdChange. A parse error propagates to the polling
                // loop's catch.
                var set = JsonConvert.DeserializeObject<markerInfos>(p2.value);
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SetMarker.ToString(), set);
            }
        }

        public void SelectionMarker(keyValue p2)
        {
            if (p2.key == "SelectionMarker")
            {
                var set = JsonConvert.DeserializeObject<markerInfo>(p2.value);
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SelectionMarker.ToString(), set);
            }
        }

        public void UpdateMarkerInfo(keyValue p2)
        {
            if (p2.key == "UpdateMarkerInfo")
            {
                var set = JsonConvert.DeserializeObject<markerInfo>(p2.value);

                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UpdateMarker.ToString(), set);
            }
        }
        public void ChangeMarkerId(keyValue p2)
        {
            if (p2.key == "ChangeMarkerId")
            {
                var set = JsonConvert.DeserializeObject<markerIdChange>(p2.value);
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UpdateMarkerId.ToString(), set);
            }

        }


        public void UpdateServiceInfo(keyValue p2)
        {
            if (p2.key == "UpdateServiceInfo")
            {
                try
                {
                    // Malformed JSON or a missing Item1 field ends in the empty catch.
                    dynamic res = JsonConvert.DeserializeObject(p2.value);

                    EHServiceUtility.serviceEnum[] EnumValues = Enum.GetValues(typeof(EHServiceUtility.serviceEnum)).Cast<serviceEnum>().ToArray();

                    var Service = EnumValues.FirstOrDefault(p =>
                    {
                        return EHServiceUtility.CommonAttribute.GetStringValue(p) == res["Item1"].Value;
                    });


                }
                catch
                {


                }
            }
        }

        public void KeyDownCommand(keyValue p2)
        {
            if (p2.key == "KeyDownCommand")
            {
                // The value must be a JSON object with a keydown property; that property's raw
                // token value is forwarded.
                dynamic keydown = JsonConvert.DeserializeObject(p2.value);

                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_KeyDown.ToString(), keydown["keydown"].Value);
            }
        }



        public void DblClicked(keyValue p2)
        {
            if (p2.key == "DblClicked")
            {
                var selected = JsonConvert.DeserializeObject<selectAssetItem>(p2.value);

                // Only the path of the parsed item is forwarded; DblClicked and AssetPreview parse
                // the same shape.
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_DblClickFromBrowser.ToString(), selected.path);

            }
        }

        public void AssetPreview(keyValue p2)
        {
            if (p2.key == "AssetPreview")
            {
                var selected = JsonConvert.DeserializeObject<selectAssetItem>(p2.value);

                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_Preview.ToString(), selected.path);

            }
        }

        public void ChangeSort(keyValue p2)
        {
            if (p2.key == "ChangeSort")
            {
                dynamic sorted = JsonConvert.DeserializeObject(p2.value);
                // Forwarded as the parsed dynamic JSON object, not a typed class.
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_ChangeSort.ToString(), sorted);
            }
        }


        public void OpenEDIUS(keyValue p2)
        {
            if (p2.key == "OpenEDIUS")
            {
                // Parsed outside the try, so malformed JSON does not become an error dialog but
                // propagates to the polling loop.
                OpenEDIUSInfo oei = (JsonConvert.DeserializeObject<OpenEDIUSInfo>(p2.value));

                try
                {
                    string ediusPath = GetEDIUSExePath();


                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = ediusPath;
                    // Forward slashes become backslashes and the path is quoted so spaces survive.
                    // Example: "C:/work/my project" becomes "\"C:\\work\\my project\"".
                    p.Arguments = "\"" + oei.ProjectPath.Replace("/", "\\") + "\"";

                    // In debug mode the arguments are recorded and nothing is started.
                    if (DebugOjbect())
                    {
                        DebugString = p.Arguments;

                        return;
                    }

                    Process.Start(p);
                }
                catch (Exception e)
                {
                    // Registry and launch failures, including the exception thrown by
                    // GetEDIUSExePath, are shown as an error dialog.
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_ShowErrorDialog.ToString(), e.Message);
                }
            }
        }

        private string GetEDIUSExePath()
        {
            // Registry.GetValue returns null when the key from REG_KEY_NAME is missing.
            var value = Microsoft.Win32.Registry.GetValue(REG_KEY_NAME, "DestDir", 0);

            if (value == null)
            {
                if (!DebugOjbect())
                    throw new Exception();

                value = "";
            }

            // DestDir is used as a prefix with no separator added, so it must end with a path
            // separator. In debug mode with no key, the result is the bare file name.
            var ediusPath = value.ToString() + "EDIUS.exe";

            return ediusPath;
        }


        public void OpenEDIUSById(keyValue p2)
        {
            if (p2.key == "OpenEDIUSById")
            {
                try
                {
                    OpenEDIUSInfo oei = (JsonConvert.DeserializeObject<OpenEDIUSInfo>(p2.value));

                    string ediusPath = GetEDIUSExePath();

                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = ediusPath;
                    // Example: ProjectId "123" gives the argument "-ProjectAssetId 123"; the id is
                    // not quoted.
                    p.Arguments = "-ProjectAssetId " + oei.ProjectId;

                    if(DebugOjbect())
                    {
                        DebugString = p.Arguments;

                        return;
                    }

                    Process.Start(p);
                }
                catch (Exception e)
                {
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_ShowErrorDialog.ToString(), e.Message);
                }
            }
        }
        public void SelectedNodeType(keyValue p2)
        {
            if (p2.key == "SelectedNodeType")
            {
                try
                {
                    SelectedNodeType info = (JsonConvert.DeserializeObject<SelectedNodeType>(p2.value));
                    // Both notices get the same parsed object: the sort-menu notice first, then
                    // the node-selection notice.
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_SortMenuDisable.ToString(), info);

                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_NodeSelected.ToString(), info);
                }
                catch
                {

                }
            }
        }
        public void OpenWithExplorer(keyValue p2)
        {
            if (p2.key == "OpenWithExplorer")
            {
                OpenEDIUSInfo oei = (JsonConvert.DeserializeObject<OpenEDIUSInfo>(p2.value));

                string ediusPath = "explorer.exe";

                ProcessStartInfo p = new ProcessStartInfo();
                p.FileName = ediusPath;
                string path = oei.ProjectPath.Replace("/", "\\");
                // Explorer's /select switch opens the containing folder with the item highlighted.
                // There is no try here, so a parse or launch failure propagates to the polling
                // loop.
                p.Arguments = "/select,\"" + path + "\"";

                if (DebugOjbect())
                {
                    DebugString = p.Arguments;
                    return;
                }


                Process.Start(p);
            }
        }


        public void UploadFiles(keyValue p)
        {
            if (p.key == "UploadFiles")
            {
                // The upload and copy handlers parse the same AssetIds shape and differ only in
                // the notice sent.
                var res = JsonConvert.DeserializeObject<AssetIds>(p.value);
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UploadFiles.ToString(), res);
            }
        }
        public void CopyFilesToFolder(keyValue p)
        {
            if (p.key == "CopyFilesToFolder")
            {
                var res = JsonConvert.DeserializeObject<AssetIds>(p.value);
                NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_CopyToFolder.ToString(), res);
            }
        }

        public void ExistEDIUS(keyValue p)
        {
            if (p.key == "ExistEDIUS")
            {
                // Replies under the same key. The answer is "false" when the registry value is
                // missing or the executable is not under it. Otherwise it is "true" only when no
                // process with the name below is running, and "false" when one is.
                var value = Microsoft.Win32.Registry.GetValue(REG_KEY_NAME, "DestDir", 0);

                if (value == null || !File.Exists(value.ToString() + "\\EDIUS.exe"))
                {
                    sendMessageService(p.key, "false");
                }
                else
                {
                    var Edius = System.Diagnostics.Process.GetProcessesByName("Edius");

                    // bool.ToString gives "True" or "False", which is lowered to "true" or "false"
                    // for the reply.
                    sendMessageService(p.key, ((Edius.Count() == 0).ToString()).ToString().ToLower());
                }
            }
        }


        public void GetSendByName(keyValue p)
        {
            if (p.key == "GetSendByName")
            {
                // The machine name is upper-cased and joined to the user name, e.g. "HOST1 -
                // user".
                string MachineName2 = Environment.MachineName.ToUpper() + " - " + Environment.UserName;

                sendMessageService("GetSendByName", MachineName2);
            }
        }

        public void SetCurrentCatalogInfo(keyValue p)
        {
            if (p.key == "SetCurrentCatalogInfo")
            {
                // Requires a registered main view model and layout setting; if either is missing,
                // the null dereference below propagates to the polling loop.
                var info = JsonConvert.DeserializeObject<SetCurrentCatalogInfo>(p.value);

                var mainVM = LrdGlobalData.GetInstance()[LrdGlobalConst.MainViewMode] as MainWindow_VM;

                //  キャタログIDを設定する。



                LrdSerialize Serialize = new LrdSerialize();

                // LastOpenFolder is then set to this id together with the tab info entry at the
                // currently selected tab index.
                var layoutSetting = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;

                // The id is rebuilt only when both first and rows are present, e.g. CatalogId
                // "c1", first 0 and rows 50 give "c1:0:50". Otherwise the previous id is kept and
                // is still written below.
                if (info.first.HasValue  &&  info.rows.HasValue)
                    layoutSetting.LastOpenFolderId = $"{info.CatalogId}:{info.first}:{info.rows}";

                // 最後のフォルダーを変更する
                ((LayoutSetting)GD[LrdGlobalConst.LayoutSetting]).LastOpenFolder = new string[] { layoutSetting.LastOpenFolderId, mainVM.TabInfo[mainVM.TabSelectItemFromCode.Value] };
                Serialize.SaveXml();
            }
        }

        public void FilesExistSearch(keyValue p)
        {
            if (p.key == "FilesExistSearch")
            {
                // Paths are comma-separated, so a path containing a comma is split apart. Empty
                // entries, such as one left by a trailing comma, are skipped.
                var list = p.value.Split(',');

                var existList = string.Empty;

                list.ForEach((path)=>
                {
                    if (string.IsNullOrEmpty(path)) return;

                    if (File.Exists(path))
                    {
                        existList += path + ",";
                    }
                });

                // The reply lists each existing path followed by a comma. Example: input "a,b"
                // with only a present gives "a,". The reply is an empty string when none exist.
                sendMessageService("FilesExistSearchReturn",existList);
            }
        }

        public void ExecuteAdditionalMenu(keyValue p2)
        {
            if (p2.key == "ExecuteAdditionalMenu")
            {
                AdditionalMenuInfo info = (JsonConvert.DeserializeObject<AdditionalMenuInfo>(p2.value));

                try
                {
                    var fileName = info.ShellexecuteFile;
                    // A null file name ends the handler quietly. An empty string still reaches
                    // Process.Start, fails there, and shows the error dialog.
                    if (fileName == null)
                    {
                        return;
                    }

                    string workingDirectory = info.ShellexecuteDirectory;
                    if (String.IsNullOrEmpty(workingDirectory))
                    {
                        // With no directory given, the entry assembly's folder is used.
                        workingDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                    }

                    // Hidden is kept unless ShowCmd matches one of the names below, compared
                    // case-insensitively; unknown names also leave it Hidden.
                    ProcessWindowStyle windowStyle = ProcessWindowStyle.Hidden;
                    if(!String.IsNullOrEmpty(info.ShellexecuteShowCmd))
                    {
                        var cmd = info.ShellexecuteShowCmd;

                        if (String.Compare(cmd, "SW_SHOWNORMAL", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_NORMAL", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_SHOWMINIMIZED", true) == 0)
                            windowStyle = ProcessWindowStyle.Minimized;
                        else if (String.Compare(cmd, "SW_SHOWMAXIMIZED", true) == 0)
                            windowStyle = ProcessWindowStyle.Maximized;
                        else if (String.Compare(cmd, "SW_MAXIMIZE", true) == 0)
                            windowStyle = ProcessWindowStyle.Maximized;
                        else if (String.Compare(cmd, "SW_SHOWNOACTIVATE", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_SHOW", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_MINIMIZE", true) == 0)
                            windowStyle = ProcessWindowStyle.Minimized;
                        else if (String.Compare(cmd, "SW_SHOWMINNOACTIVE", true) == 0)
                            windowStyle = ProcessWindowStyle.Minimized;
                        else if (String.Compare(cmd, "SW_SHOWNA", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_RESTORE", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_SHOWDEFAULT", true) == 0)
                            windowStyle = ProcessWindowStyle.Normal;
                        else if (String.Compare(cmd, "SW_FORCEMINIMIZE", true) == 0)
                            windowStyle = ProcessWindowStyle.Minimized;
                        else if (String.Compare(cmd, "SW_MAX", true) == 0)
                            windowStyle = ProcessWindowStyle.Maximized;
                    }

                    ProcessStartInfo l_psi = new ProcessStartInfo();
                    l_psi.UseShellExecute = true;
                    l_psi.FileName = fileName;
                    l_psi.WorkingDirectory = workingDirectory;
                    l_psi.WindowStyle = windowStyle;

                    // Joins values with the separator, e.g. ["a","b","c"] with ":" gives "a:b:c",
                    // and a null array gives "". The separator is added only once the result is
                    // non-empty, so leading empty values add none: ["","b"] gives "b".
                    Func<string[], string, string> combineString = (values, separator) =>
                    {
                        var rtnVal = String.Empty;
                        if(values != null)
                        {
                            foreach (var value in values)
                            {
                                if (!String.IsNullOrEmpty(rtnVal))
                                    rtnVal += separator;
                                rtnVal += value;
                            }
                        }
                        return rtnVal;
                    };

                    var parameters = info.ShellexecuteParameters;
                    if (!String.IsNullOrEmpty(parameters))
                    {
                        // Each placeholder in ShellexecuteParameters is replaced by its value. A
                        // null value, as for %TLSEQUENCE_ID% or a missing id, removes the
                        // placeholder. Example: "-p %PROJECT_ID%" with ProjectId "7" becomes "-p
                        // 7".
                        Dictionary<String, String> replaceValues = new Dictionary<string, string>()
                        {
                            {"%PROJECT_ID%", info.ProjectId},
                            {"%BIN_ID%", info.BinId},
                            {"%TLSEQUENCE_ID%", null},
                            {"%CLIP_IDS%", combineString(info.ClipIds, ":")},
                            {"%ASSET_IDS%", combineString(info.AssetIds, ":")},
                            {"%FILE_PATHS%", combineString(info.FilePaths, "|")}
                        }; 

                        foreach (var pair in replaceValues)
                        {
                            parameters = parameters.Replace(pair.Key, pair.Value);
                        }

                        // Without parameters, no arguments are set.
                        l_psi.Arguments = parameters;
                    }

                    Process.Start(l_psi);
                }
                catch (Exception e)
                {
                    // Failures inside the try appear as an error dialog; the AdditionalMenuInfo
                    // parse above the try is not covered.
                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_ShowErrorDialog.ToString(), e.Message);
                }

            }
        }

        public string REG_KEY_NAME
        {
            get
            {
                // Built from the running executable's file version. Only the major part is used,
                // formatted with ".00", so major 10 yields the segment "10.00".
                var exePath = AppContext.BaseDirectory + Process.GetCurrentProcess().MainModule.ModuleName;
                var ver = FileVersionInfo.GetVersionInfo(exePath);
                return @"HKEY_LOCAL_MACHINE\SOFTWARE\IxmeZo\EDIUS\" + ver.ProductMajorPart.ToString() + ".00\\Installation\\EDIUS";
            }
        }

        public string REG_KEY_MYNCNAME
        {
            get
            {
                return @"HKEY_CURRENT_USER\SOFTWARE\IxmeZo\Lansadex";
            }
        }

        public void StopMessage()
        {
            isLoop = false;
            // Waits on the task created by Start; does nothing if Start was never called.
            tsk?.Wait();
        }

        public void sendMessageService(string _key, string _value)
        {
            // The port is looked up once; later calls reuse the cached value.
            msgServicePort = (msgServicePort == 0) ? EHServiceUtility.EHServiceUtil.GetServicePortSetting(serviceEnum.Message) : msgServicePort;

            // Replies go to the "from" subject for this process id, the counterpart of the "to"
            // subject the polling loop reads.
            var url = string.Format(msgEndPoint, msgServicePort.ToString(), "gv", "com.gv.lansadex.from." + process);

            var Messeage = new keyValue() { key = _key, value = _value };

            // The body is a single keyValue object, unlike sendMessageService2, which sends an
            // array.
            var Content = JsonConvert.SerializeObject(Messeage);

            var c = new StringContent(Content, Encoding.UTF8, @"application/json");

            if(DebugOjbect())
            {
                DebugString = Content;
                return;
            }

            // Blocks for at most three seconds and does not inspect the response; a request that
            // fails within that time throws here to the caller.
            HttpClient.PostAsync(url, c).Wait(new System.TimeSpan(0, 0, 3));
        }

        public void sendMessageService2(string _key, string _value,string processNo)
        {
            msgServicePort = (msgServicePort == 0) ? EHServiceUtility.EHServiceUtil.GetServicePortSetting(serviceEnum.Message) : msgServicePort;

            // Targets the "to" subject of the given process number, which is the subject that
            // process's polling loop reads, so this sends to another instance rather than
            // replying.
            var url = string.Format(msgEndPoint, msgServicePort.ToString(), "gv", "com.gv.lansadex.to." + processNo);

            var Messeage = new keyValue() { key = _key, value = _value };
            var list = new List<keyValue>();
            list.Add(Messeage);

            // Sent as a one-element array.
            var Content = JsonConvert.SerializeObject(list.ToArray());

            var c = new StringContent(Content, Encoding.UTF8, @"application/json");

            if (DebugOjbect())
            {
                DebugString = Content;
                return;
            }

            HttpClient.PostAsync(url, c).Wait(new System.TimeSpan(0, 0, 3));
        }       
        /// <summary>
        /// Virtual so a subclass can switch the debug path on or off; every launch and send checks
        /// it at call time.
        /// </summary>
        public virtual bool DebugOjbect() { return _DebugOjbect;  }
    }
}
