/*
 * Runs one upload through an uploader plugin loaded at run time. ShowUploader parses the JSON
 * upload settings on a background task, loads the plugin assembly, creates its uploader object on
 * the UI thread, and wires its events by reflection to this class's handler methods. It then
 * passes the plugin metadata and file paths for the listed assets and shows the plugin's control
 * in a modal window, restoring and saving the window position through the shared layout setting.
 * Do, called afterwards, shows the status window built by ShowUploader, runs the plugin's Execute,
 * then closes the window and sends a telemetry event. While the upload runs, the progress,
 * description and finish handlers update the status window through the dispatcher, report the
 * cancel flag back to the plugin, and remove each finished asset from the status window's list
 * until it is empty.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdPlugIn;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;

using static Days.LrdConstant.LrdGlobalConst;

namespace Days.ClientApplication
{
    public class UploaderClass : ILrdOperation
    {
        /// <summary>
        /// Name shown in the status description and in the finish balloons. ShowUploader sets it
        /// from the asset name, and the finish handler sets it from the next asset's file name.
        /// </summary>
        private string FileName = "";
        /// <summary>
        /// Plugin uploader object created in ShowUploader. Because it is dynamic, every call
        /// through it is bound at run time, and a member the plugin lacks throws only when that
        /// call is reached.
        /// </summary>
        private dynamic instance = null;
        private readonly LrdGlobalData GD = LrdGlobalData.GetInstance();

        public event UIUpdateHandler? UIUpdate = null;
        public event UIBeginHandler? UIBegin = null;
        public event UIEndHander? UIEnd = null;

        private MainWindow? main = null;
        private string opeName = String.Empty;
        private string SettingName = string.Empty;
        private object tag = new();

        /// <summary>
        /// Number of entries given to the plugin by SetUploadFileName. A value above one selects
        /// the multi-file finish balloon, which shows SettingName instead of FileName.
        /// </summary>
        private int UploadFileCount = 0;

        /// <summary>
        /// Description last set by this class. The progress handler puts it back whenever the
        /// status window shows different text.
        /// </summary>
        private string UploadDescription = string.Empty;

        /// <summary>
        /// Cleared in ShowUploader so that Upload_Started shows the start balloon and raises
        /// UIBegin only once per upload, however often the plugin reports a start.
        /// </summary>
        private bool StatusInfoInitialize = false;

        private LrdStatusControl? status = null;
        /// <summary>
        /// Only Cancel sets this flag, and no method here sets it back to false. The progress
        /// handlers pass it to the plugin through their ref parameter, and the finish handlers read
        /// it to skip metadata work and choose the cancel balloon.
        /// </summary>
        private bool bUserCancel = false;

        /// <summary>
        /// Default thumbnails, used when an asset yields no thumbnail. They are chosen by asset
        /// type: audio, movie, or anything else as a still.
        /// </summary>
        private readonly BitmapFrame defstill = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdPhotoImageURI));
        private readonly BitmapFrame defmovie = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdVideoImageURI));
        private readonly BitmapFrame defaudio = BitmapFrame.Create(new Uri(GalsaVia.LrdIconResources.LrdAudioThumbPath));
        /// <summary>
        /// ID of the last asset removed from the status list. It is passed to UIEnd once the list
        /// is empty.
        /// </summary>
        private ulong LastId = 0;

        public UploaderClass(MainWindow m)
        {
            // ShowUploader and the finish handler use this window for media settings, the dialog
            // owner and EndCircle. Do positions the status window only when it is set.
            main = m;

        }

        /// <summary>
        /// Leaves main null, so Do shows the status window without positioning it.
        /// </summary>
        public UploaderClass()
        {
        }

        public void SetOperaionName(string str)
        {
            opeName = str;
        }
        public string GetOperationName()
        {
            return opeName;

        }
        /// <summary>
        /// This operation has no path of its own.
        /// </summary>
        public string? GetOperationPath()
        {
            return null;
        }

        public bool IsCancel()
        {
            return bUserCancel;
        }

        public void SetObject(object obj)
        {
            tag = obj;
        }

        public object GetObject()
        {
            return tag;
        }

        /// <summary>
        /// Must follow a ShowUploader call that returned true, because that call creates both
        /// status and instance. Execute runs on the calling thread, while showing and closing the
        /// status window are queued to the UI dispatcher.
        /// </summary>
        public void Do(object? obj = null)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (main is not null)
                {
                    try
                    {
                        // Screen coordinates are in device pixels, while WPF Top and Left are in
                        // DIPs. Dividing by the effective DPI over 96 converts them. For example,
                        // at 144 DPI the factor is 1.5, so a 1920×1040 working area becomes
                        // 1280×693.3 DIPs, and the window is placed 40 DIPs above its bottom edge
                        // and 20 DIPs inside its right edge.
                        var screen = System.Windows.Forms.Screen.PrimaryScreen!;
                        var r = screen.WorkingArea;
                        var dpi = screen.GetDpi(DpiType.Effective, Application.Current.MainWindow).x / 96.0d; // DPIを取得
                        // Show comes before the position calculation so that ActualHeight and
                        // ActualWidth hold measured sizes. Any exception is swallowed, which
                        // leaves the window wherever Show placed it.
                        status!.Show();
                        status.Top = r.Top / dpi + (r.Height / dpi - status!.ActualHeight - 40);
                        status.Left = r.Left / dpi + (r.Width / dpi - status!.ActualWidth - 20);
                        status.Owner = Application.Current.MainWindow;
                        status.Visibility = Visibility.Visible;
                    }
                    catch
                    {

                    }
                }
                else
                    status!.Show();
            }));

            // Blocks until the plugin finishes. Progress and finish events arrive through the
            // handlers wired in ShowUploader.
            instance.Execute();

            // Queued through the dispatcher because this method is not guaranteed to run on the UI
            // thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => status!.Close()));

            try
            {
                // Maps the plugin's matched name to a telemetry event by exact string match. Three
                // fixed names select their own event, and any other name keeps the first value.
                var pName = instance.GetPlugInMatchedName();
                ILrdTelemetryClient.LrdTelemetryEventType ev = ILrdTelemetryClient.LrdTelemetryEventType.SystemPlugInUploaderGv_Framelight;
                if (pName == "Days Uploader For YouTube - IxmeZo K.K.")
                    ev = ILrdTelemetryClient.LrdTelemetryEventType.SystemPlugInUploaderGv_YouTube;
                else if (pName == "Days Uploader For Vimeo - IxmeZo K.K.")
                    ev = ILrdTelemetryClient.LrdTelemetryEventType.SystemPlugInUploaderGv_Vimeo;
                else if (pName == "Days Uploader For S3 - IxmeZo K.K.")
                    ev = ILrdTelemetryClient.LrdTelemetryEventType.SystemPlugInUploaderGv_AmazonS3;

                // The client may be null, in which case no event is sent. Any failure while
                // picking or sending the event is ignored so that it cannot affect the finished
                // upload.
                using var tc = DaysCore.GetTelemetryClient();
                tc?.TrackEvent(ev);
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when the plugin accepted the file list, returned a control, and the
        /// user closed the dialog with a true result. text is the JSON upload setting. list must
        /// hold at least one asset, because its first entry supplies the thumbnail, name and size.
        /// AssetStoreIdList runs parallel to list and is consumed by the finish handlers.
        /// </summary>
        public async Task<bool> ShowUploader(string text, List<LrdAssetID> list, List<string>? AssetStoreIdList = null)
        {
            bool bExe = false;

            BitmapSource? bs = null;
            List<string> vec = new();

            var chrome = false;

            // The setting text is passed as the task state. TaskStart returns a pair, and the
            // method stops with false when Item1 is true or when the task result in Item2 is
            // false.
            var res = await GD.TaskStart<bool>(Task.Factory.StartNew(arg =>
            {
                var data = arg as string;
                var json = Json.Parse(data);
                if (string.IsNullOrEmpty(data))
                    return bExe;

                // A setting without an ID key is rejected before any plugin is loaded.
                if (!json.IsDefined(Properties.Resources.RES_strUpInfo_ID))
                    return bExe;

                var pm = LrdPlugInManager.GetInstance();
                // Installs the default media copy delegate only if none is set yet, so one
                // assigned earlier is kept.
                if (pm.LrdMediaCopyMulti_Plugin == null)
                    pm.LrdMediaCopyMulti_Plugin = LrdPlugInDelegate.LrdMediaCopy_FromPlugin;

                // Only this plugin name turns on the flag passed to the UploadWindow constructor.
                if (json.Name == "Days Uploader For Framelight X - IxmeZo K.K.")
                    chrome = true;

                // アップローダを取得
                var setting = pm.GetPlugIn(json.Name);

                // The plugin settings supply both the DLL path and the uploader type. The type is
                // created on the UI thread with a synchronous Invoke, because WPF objects the
                // plugin builds are tied to the thread that creates them.
                Assembly asm = Assembly.LoadFrom(setting[LrdPluginEnum.DllName]);
                Type type = setting[LrdPluginEnum.Type];
                Application.Current.Dispatcher.Invoke(() => instance = Activator.CreateInstance(type));
                LrdUploaderHelper.SetEventHandlerToUploader(type, instance, this);

                // The thumbnail comes from the first asset only. Freezing it lets the bitmap, made
                // on this background thread, be used by the UI thread.
                if (list is not null && list.Count() > 0)
                {
                    var db = CurrentDataBase.GetCurrentDB().get;

                    using var ass = db.GetAsset(list[0]);
                    using var media = DaysCore.CreateMedia(ass, null, main!.MediaApplicationSettings);
                    var img_size = Int32.MinValue;
                    bs = media.GetThumbnailPix(img_size, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                    if (bs is not null)
                        bs.Freeze();
                    else
                    {
                        if (ass.GetAssetType() == LrdAssetType.Audio)
                            bs = defaudio;
                        else if (ass.GetAssetType() == LrdAssetType.Movie)
                            bs = defmovie;
                        else
                            bs = defstill;
                    }
                }

                // Entry has to run before the thumbnail, preset and optional comment and duration
                // are handed to the plugin.
                instance.Entry(json.VisibleName, Properties.Resources.Culture);

                instance.SetThumbnail(bs);
                instance.SetUsedServicePreset(json.ID);

                if (json.IsDefined(Properties.Resources.RES_strUpInfo_Comment))
                {
                    instance.SetComment(json.Comment);
                }
                if (json.IsDefined(Properties.Resources.RES_strUpInfo_Duration))
                {
                    instance.SetDuration(json.Duration);
                }

                // These five events are required: if the plugin type lacks one, GetEvent returns
                // null and the dereference throws. Each handler is bound by method name on this
                // object, so the handler's signature must match the event's delegate type, or
                // CreateDelegate throws an ArgumentException. Several handlers carry an H suffix
                // that the event names lack.
                var eh = type.GetEvent("UpdateParameter");
                var ed = eh!.EventHandlerType!;
                var d = Delegate.CreateDelegate(ed, this, "UpdateParameter");
                eh.AddEventHandler(instance, d);

                eh = type.GetEvent("Upload_Started");
                ed = eh!.EventHandlerType!;
                d = Delegate.CreateDelegate(ed, this, "Upload_Started");
                eh.AddEventHandler(instance, d);

                eh = type.GetEvent("Upload_ProgressChanged");
                ed = eh!.EventHandlerType!;
                d = Delegate.CreateDelegate(ed, this, "Upload_ProgressChangedH");
                eh.AddEventHandler(instance, d);

                eh = type.GetEvent("Upload_Uploadfinished");
                ed = eh!.EventHandlerType!;
                d = Delegate.CreateDelegate(ed, this, "Upload_UploadfinishedH");
                eh.AddEventHandler(instance, d);

                eh = type.GetEvent("Upload_SelectedItem");
                ed = eh!.EventHandlerType!;
                d = Delegate.CreateDelegate(ed, this, "Upload_SelectedItemH");
                eh.AddEventHandler(instance, d);

                /* Comment, Descriptionが変更された事を知らせるイベント */
                eh = type.GetEvent("Upload_DescriptionChange");
                // Optional event: plugins that do not declare it are simply not wired.
                if (eh != null)
                {
                    ed = eh!.EventHandlerType!;
                    d = Delegate.CreateDelegate(ed, this, "Upload_DescriptionChangeH");
                    eh.AddEventHandler(instance, d);
                }

                // タグ付きコメント対応で動画投稿後にメタデータAPIを使う必要が生じたので、プラグイン側から投げたメソッドをもらう。
                eh = type.GetEvent("Upload_Uploadfinished2");
                // Optional event, wired to Upload_UploadfinishedH2 only when the plugin declares
                // it.
                if (eh != null)
                {
                    ed = eh!.EventHandlerType!;
                    d = Delegate.CreateDelegate(ed, this, "Upload_UploadfinishedH2");
                    eh.AddEventHandler(instance, d);
                }

                StatusInfoInitialize = false;

                /* metadataを取得する */
                List<List<CtsMetaData>> metaList = new List<List<CtsMetaData>>();
                // For each asset, this collects its metadata and one entry for the plugin's file
                // list. A false return here skips the dialog entirely.
                foreach (LrdAssetID ass in list)
                {
                    var db = CurrentDataBase.GetCurrentDB().get;
                    using (ILrdAsset assAsset = db.GetAsset(ass))
                    {
                        string uri = assAsset.GetURI();
                        ILrdAssetFileInfoVector info = assAsset.GetAssetFileInfo();
                        ILrdMediaDeviceManager? dedia = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                        if (dedia is null)
                        {
                            // Without the shared device manager the upload is abandoned with
                            // false.
                            return false;
                        }
                        bool bSingleFile = true;

                        // Result blocks this background thread until the metadata is read.
                        List<CtsMetaData> coll = LrdGetMetadata.GetMetaFromAsset(assAsset).Result;
                        // S3フォルダーアップロードプラグインが落ちる現象への対処
                        using (ILrdMedia media = DaysCore.CreateMedia(assAsset))
                        using (ILrdMediaSource mediaSource = media.GetMediaSource())
                        {
                            bSingleFile = mediaSource.IsSingleFile();
                        }
                        /* S3複数ファイルアップロードプラグイン対策として、複数ファイル(フォルダ)の場合はあるノードにファイル一覧を渡すためにここでファイル情報を取得 */
                        if (!bSingleFile)
                        {
                            Dictionary<string, string> obj = new Dictionary<string, string>
                            {
                                { "type", "Folder" },
                                { "uri", uri },
                                { "path", info[0].GetPath() },
                                { "name", assAsset.GetName() }
                            };
                            var add = Json.CreateJson(obj).ToString();
                            vec.Add("PluginXML:" + add);
                        }
                        else
                        {
                            // A single-file asset with no file info adds no entry, so vec can be
                            // shorter than list.
                            if (info.Count > 0)
                                vec.Add(info[0].GetPath());
                        }
                        metaList.Add(coll);
                    }
                }

                // SetMetadataList is optional. If the method is missing, the null-conditional call
                // yields null rather than false, so only a plugin that returns false stops the
                // upload here.
                var addMethod = type.GetMethod("SetMetadataList");
                if (addMethod?.Invoke(instance, new object[] { metaList.ToArray() }) == false)
                {
                    return false;
                }

                // MetadataList を実装していない場合の対応
                return (bool)instance.SetUploadFileName(vec);
            }, text), "");

            //呼んだ側で表示する
            if (res.Item1)
                return false;

            if (!res.Item2)
                return false;

            // Parsed again here because the earlier parse was local to the background task.
            dynamic upload_contest = Json.Parse(text);

            var setting = "";

            // UpContext is optional, and the plugin receives an empty string without it.
            if (upload_contest.IsDefined(Properties.Resources.RES_strUpInfo_UpContext))
                setting = upload_contest.UpContext;

            // アップローダのウインドウを作成

            dynamic? uc = instance.GetControl(setting);

            // A plugin that returns no control ends the method with false before any window is
            // created.
            if (uc is null)
            {
                return false;
            }

            UploadWindow window = new UploadWindow(chrome)
            {
                ShowInTaskbar = false
            };

            // Captured by the handlers below. Loaded reads them, Closing overwrites them with the
            // final position, and after the dialog they are saved to the layout setting.
            int windowLeft = 0;
            int windowTop = 0;

            Assembly myAssembly = Assembly.GetExecutingAssembly();

            string[] resources = myAssembly.GetManifestResourceNames();

            window.Icon = BitmapFrame.Create(myAssembly.GetManifestResourceStream("Days.bmp.lansadex.ico"));

            window.Title = (string)upload_contest.VisibleName;

            // Used as the balloon text when several files finish.
            SettingName = window.Title;

            window.Content = uc;

            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;

            // In full-screen mode the dialog is owned by the full-screen window, so it stays above
            // it.
            window.Owner = main!.MWVM.IsFullScreenMode()? main.FullScreenWindow: System.Windows.Application.Current.MainWindow;

            window.KeyDown += (sender, e) =>
            {
                // Closing without setting a dialog result makes ShowDialog return false, so Escape
                // cancels the upload.
                if (e.Key == Key.Escape)
                    window.Close();
            };

            window.Loaded += async (sender, e) =>
            {
                await window.SetPositionToWindow(windowLeft, windowTop);
            };

            //ウインドウを閉じる時に位置を取得
            window.Closing += (sender, e) =>
            {
                // Converts the window position back to device pixels without the frame border and
                // caption. For example, X = 100 DIPs with a 4-unit border at 1.5 pixels per DIP
                // gives (100 − 4) × 1.5 = 144.
                System.Windows.Point p = window.ActualPosition();
                DpiScale di = VisualTreeHelper.GetDpi(window);
                windowLeft = (int)((p.X - System.Windows.Forms.SystemInformation.FrameBorderSize.Width) * di.PixelsPerDip);
                windowTop = (int)((p.Y - SystemParameters.CaptionHeight - System.Windows.Forms.SystemInformation.FrameBorderSize.Height) * di.PixelsPerDip);
            };

            // layout_settingで保持した値をUploaderにも使う（ウィンドウ位置）
            var lay = GD[LrdGlobalConst.LayoutSetting];
            // A saved position is used only if it lies on a screen. Otherwise the window goes to
            // 10,10. Without a layout setting the position stays at 0,0.
            if(lay is not null)
            {
                System.Drawing.Point pp = new();
                var sett = lay as LayoutSetting;
                if(lay is not null)
                {
                    pp = new System.Drawing.Point((int)sett!.Uploader_Position_x, (int)sett.uploader_Position_y);
                }
                bool bValidPosition = pp.ValidPointInScreen();
                if (bValidPosition)
                {
                    windowLeft = (int)sett!.Uploader_Position_x;
                    windowTop = (int)sett.uploader_Position_y;
                }
                else
                {
                    windowLeft = 10;       // 規定位置に変更
                    windowTop = 10;
                }
            }
            // The status window is built here, before the dialog, because Do and all the upload
            // handlers dereference it.
            status = new LrdStatusControl();
            status.TitleDesc = instance.GetServiceName();
            status.UploaderName = upload_contest.Name;
            status.SettingName = upload_contest.ID;

            status.AssetIDs = list;
            status.AssetStoreIDs = AssetStoreIdList;

            // Counts plugin file-list entries, not assets.
            UploadFileCount = vec.Count;

            status.CancelClicked += UserCancel;

            // アセット情報を取得
            var db = CurrentDataBase.GetCurrentDB().get;
            // The first asset's data size seeds the status total. The progress handler replaces it
            // with any nonzero total the plugin reports.
            using (var asset = db.GetAsset(list[0]))
            {
                FileName = asset.GetName();
                status.SetTotalCount = asset.GetDataSize();
            }

            status.Thumbanil = bs;

            UploadDescription = string.Format
                (
                    Resources.RES_v03_strUploadDesc,
                    FileName,
                    instance.GetServiceName()
                );
            status.Description = UploadDescription;

		    // Called before ShowDialog, which blocks this method until the window closes.
		    main!.EndCircle();

            // ブロックして表示
            try
            {
                // Exceptions from ShowDialog are swallowed, so bExe stays false in that case.
                if (window.ShowDialog() ?? false)
                {
                    bExe = true;
                }
            }
            catch
            {
                // コピー中に別ファイルを読み込むことで、MediaCenter のウインドウが破棄された場合に Closing イベントが発生して
                // Uploader で ShowDialog かしているスレッドから windows が closeされることでこの例外が発生してしまう。

            }
            // layout_settingで保持した値をUploaderにも使う（ウィンドウ位置）
            if(lay is not null)
            {
                var sett = lay as LayoutSetting;
                if(sett is not null)
                {
                    sett.Uploader_Position_x = windowLeft;
                    sett.uploader_Position_y = windowTop;
                }
            }

            LrdSerialize serial = new LrdSerialize();
            // Starts saving the settings, including the uploader position, without waiting for the
            // save to finish.
            var task = serial.SaveXml(true);

            return bExe;
        }

        public long GetCapabilities()
        {
            // Needs the plugin created by ShowUploader.
            return (long)instance?.GetCapabilities();
        }

        public void Upload_Started(string name)
        {
            // The first call after ShowUploader shows the start balloon and raises UIBegin. Later
            // calls do nothing.
            if (StatusInfoInitialize == false)
            { // 開始
                ShowBallon.show(LrdBallonMessage.StartUpload, name);
                StatusInfoInitialize = true;
                if (UIBegin is not null)
                {
                    UIBegin(null, null);
                }
            }
        }

        public void Open()
        {
            // Makes an existing status window visible again and does nothing when none exists.
            if (status is not null)
                status.Visibility = Visibility.Visible;
        }

        private void UserCancel(object sender, RoutedEventArgs e)
        {
            // Wired to the status window's cancel button.
            Cancel();
        }

        public void Cancel()
        {
            // The flag is set before disposing, so any handler the plugin calls during disposal
            // already reports cancellation. Disposal only happens if the plugin implements
            // IDisposable, and its errors are ignored.
            bUserCancel = true;
            try
            {
                var _idispose = instance as IDisposable;
                if (_idispose is not null)
                    _idispose.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Raises UIUpdate on the calling thread, then passes the byte counts as dispatcher
        /// arguments to update the status window. A zero total keeps the earlier total. Setting
        /// bCancel from the cancel flag is how the plugin learns of a cancel.
        /// </summary>
        public void Upload_ProgressChangedH(ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            // UIスレッドへ通知
            if (UIUpdate is not null)
            {
                UIUpdate(null, null);
            }

            Application.Current.Dispatcher.BeginInvoke(new Action<ulong, ulong>((arg,arg2) =>
            {
                if (bytotal != 0)
                    status!.SetTotalCount = arg2;

                status!.SetCurrentCount = arg;

                // Puts back the current file's description if Upload_DescriptionChangeH replaced
                // it.
                if (UploadDescription != status!.Description)
                    status!.Description = UploadDescription;
            }), [bytesent, bytotal]);

            if (bUserCancel)
                bCancel = true;
            else
                bCancel = false;

        }

        /// <summary>
        /// Shows the plugin's own text but leaves UploadDescription unchanged, so the next progress
        /// call switches the window back to the standard description.
        /// </summary>
        public void Upload_DescriptionChangeH(string desc, ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action<ulong, ulong>((arg, arg2) =>
            {
                if (bytotal != 0)
                    status!.SetTotalCount = arg2;

                status!.SetCurrentCount = arg;

                if (status!.Description != desc)
                    status!.Description = desc;

            }), [bytesent, bytotal]);

            if (bUserCancel)
                bCancel = true;
            else
                bCancel = false;
        }

        /// <summary>
        /// Called once per finished asset. An empty context means failure. Unless the user
        /// cancelled, it sends the status tag name as a metadata update for the current store ID.
        /// It then removes the first asset and store ID from the status lists and points the status
        /// window at the next asset. When the list empties, it shows the final balloon, closes the
        /// window and raises UIEnd with LastId.
        /// </summary>
        public void Upload_UploadfinishedH(string context)
        {
            ILrdAssetIDVector? assList = null;
            try
            {
                if (!bUserCancel)
                {
                    var db2 = CurrentDataBase.GetCurrentDB().get;
                    try
                    {
                        if (status!.AssetStoreIDs?.Count() > 0)
                        {
                            // Leading minus signs are stripped from the store ID, so "-123"
                            // becomes "123".
                            var store_id = status!.AssetStoreIDs[0].TrimStart('-');
                            var parm = new Tuple<string, string, string?>("tags", status.TagName, store_id);
                            NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UploadMetaUpdate.ToString(), parm);
                        }
                    }
                    finally
                    {
                        //本来は最初にここまで移動しないといけないが・・・
                        var obj = status!.AssetIDs[0];
                        status!.AssetIDs.RemoveAt(0);
                        if (status!.AssetStoreIDs?.Count > 0)
                            status!.AssetStoreIDs.RemoveAt(0);

                        if (status!.AssetIDs.Count == 0)
                            LastId = obj.id;

                        if (obj is not null)
                            obj.Dispose();
                    }

                    if (status.AssetIDs.Count > 0)
                    {
                        using (var asset = db2.GetAsset(status.AssetIDs[0]))
                        {
                            try
                            {
                                var info = asset.GetAssetFileInfo();
                                // From the second asset on, the description uses the file name on
                                // disk rather than the asset name used in ShowUploader.
                                var fi = new FileInfo(info[0].GetPath());

                                FileName = fi.Name;

                                System.Windows.Media.Imaging.BitmapSource? bs = null;
                                using (var media = DaysCore.CreateMedia(asset, null, main!.MediaApplicationSettings))
                                {
                                    var img_size = Int32.MinValue;
                                    bs = media.GetThumbnailPix(img_size, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                                    // Frozen so the dispatcher action can use the bitmap on the UI
                                    // thread. Without a thumbnail, the default for the asset type
                                    // is used.
                                    if (bs is not null)
                                        bs.Freeze();
                                    else
                                    {
                                        if (asset.GetAssetType() == LrdAssetType.Audio)
                                            bs = defaudio;
                                        else if (asset.GetAssetType() == LrdAssetType.Movie)
                                            bs = defmovie;
                                        else
                                            bs = defstill;
                                    }
                                }

                                // The new description is also stored in UploadDescription so that
                                // progress calls keep it, and the total becomes this file's
                                // length.
                                Application.Current.Dispatcher.BeginInvoke(new Action<FileInfo>((arg) =>
                                {
                                    try
                                    {
                                        status.Thumbanil = bs;
                                        status.Description = string.Format
                                        (
                                            Resources.RES_v03_strUploadDesc,
                                            arg.Name,
                                            instance.GetServiceName()
                                        );
                                        UploadDescription = status!.Description;

                                        if (info != null)
                                            status!.SetTotalCount = arg.Length;
                                    }
                                    catch (FileNotFoundException)
                                    {

                                    }

                                }), [fi]);
                            }
                            catch (FileNotFoundException)
                            {

                            }
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // Balloons and closing happen only after the last asset, except that a cancel
                // reported for an earlier asset shows the cancel balloon straight away.
                if (status!.AssetIDs.Count == 0)
                {
                    if (assList != null)
                        assList.Dispose();

                    // An empty context without a cancel counts as a failed upload. A cancel takes
                    // priority over both the failure and success messages.
                    if (!bUserCancel && context == string.Empty)
                        ShowBallon.show(LrdBallonMessage.FailUpload, FileName);
                    else if (!bUserCancel)
                    {
                        if (UploadFileCount > 1)
                            ShowBallon.show(LrdBallonMessage.FinishUploadMulti, SettingName);
                        else
                            ShowBallon.show(LrdBallonMessage.FinishUpload, FileName);
                    }
                    else
                        ShowBallon.show(LrdBallonMessage.CancelUpload, FileName);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => status!.Close()));
                }
                else
                {
                    if (bUserCancel)
                        ShowBallon.show(LrdBallonMessage.CancelUpload, FileName);
                }
            }

            // UIEnd receives the ID of the last finished asset, and only once the list is empty.
            if (UIEnd is not null && status!.AssetIDs.Count == 0)
            {
                UIEnd(LastId, null);
            }
        }

        /// <summary>
        /// 仕様についてはplugin側の仕様書を参照(Wiki)
        /// タグ付きコメント対応で動画投稿後にメタデータAPIを使う必要が生じたので、プラグイン側から投げたメソッドをもらう。
        /// </summary>
        /// <param name="context">アップロードされたアセットのメタデータ。</param>
        public void Upload_UploadfinishedH2(object context)
        {
            // Only a non-empty dictionary with a Comment key does anything. It sends that comment
            // as a metadata update for the first store ID, with leading minus signs trimmed, and
            // does not remove the store ID, since Upload_UploadfinishedH does that. Every
            // exception is swallowed, including a null store list.
            try
            {
                if (!bUserCancel)
                {
                    var dic = context as Dictionary<string, string>;
                    if (dic is not null)
                    {
                        if(dic.Count == 0)
                            return;

                        if (dic.ContainsKey("Comment"))
                        {
                            try
                            {
                                if (status!.AssetStoreIDs.Count() > 0)
                                {
                                    var store_id = status!.AssetStoreIDs[0].TrimStart('-');
                                    var parm = new Tuple<string, string, string?>("comment", dic["Comment"], store_id);
                                    NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UploadMetaUpdate.ToString(), parm);
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
            }
        }

        // WebAPIへのアクセスに使用するToken等格納用 
        public string GetServiceInformation(string id)
        {
            // アルバムプリファレンスにて解説
            var l = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            // Looks up the album entry by ID in the SNS album page list and returns its token
            // decrypted. An unknown ID returns an empty string.
            var s = l.Find(p => p.ID == id);
            if(s is null)
            {
                return String.Empty;
            }
            var token = s.Token;
            return CryptClass.Decrypt(token);
        }

        public void SetServiceInformation(string id, string context)
        {
            // アルバムプリファレンスにて解説
            var encry = CryptClass.Encrypt(context);
            var l = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            var s = l.Find(p => p.ID == id);
            if (s is null)
            {
                return;
            }
            s.Token = encry;
        }

        public void UpdateParameter(string json)
        {
            // Wired to the plugin's UpdateParameter event. The JSON minus its ID key becomes the
            // matching entry's UploadContext. For example, {"ID":"a1","x":1} stores {"x":1} on
            // entry a1, and JSON without an ID, or with an unknown one, changes nothing.
            dynamic data = Days.Tools.Json.Parse(json);
            var l = ((SnsAlbumPageDlg)GD[LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
            if (data.IsDefined(Properties.Resources.RES_strUpInfo_ID))
            {
                var s = l.Find(p => p.ID == data.ID);
                if (s is not null)
                {
                    data.Delete(Properties.Resources.RES_strUpInfo_ID);

                    s.UploadContext = data.ToString();
                }
            }
        }

        private void Upload_SelectedItemH(string path)
        {
            try
            {
                // Maps the plugin's selected file path to a URI and looks up assets by it. The
                // first match is scrolled into view in the current view, whether that view is
                // ListBox-based or ListView-based.
                if (string.IsNullOrEmpty(path))
                    return;

                var db = CurrentDataBase.GetCurrentDB().get;
                using (var aCrt = db.GetAssetCriteriaCreator())
                using (var aCri = aCrt.URI(DaysCore.ConvertFilePathToURI(path)))
                using (var assList = db.GetAssetIDs(aCri))
                {
                    if (assList.Count > 0)
                    {
                        ulong id = assList[0].id;

                        // The scroll is queued to the UI thread. Errors there and in the lookup
                        // are swallowed, so a failed selection never reaches the plugin.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                ISelectedAssetList<ListBoxItem, ListBox>? lb = main!.GetCurrentViewObject() as ISelectedAssetList<ListBoxItem, ListBox>;
                                if (lb is not null)
                                {
                                    lb.ScrollIntoView(id, true);
                                }
                                else
                                {
                                    ISelectedAssetList<ListViewItem, ListView>? lv = main.GetCurrentViewObject() as ISelectedAssetList<ListViewItem, ListView>;
                                    if (lv is not null)
                                    {
                                        lv.ScrollIntoView(id, true);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }));
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (ILrdCoreException)
            {
            }
        }
    }
}
