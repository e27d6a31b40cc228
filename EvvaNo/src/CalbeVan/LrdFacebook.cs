/*
 * The control adapts a Facebook upload UI to the host's plug-in contract. The host calls Entry and
 * the setter methods to store upload details in fields, then GetControl, which builds an
 * LrdFacebookUploader from those fields and relays its events out through this class's own events.
 * GetSettingControl returns the settings UI; when no user ID is cached, it first runs an OAuth
 * window and pumps the dispatcher while waiting for it to close. GetService and SetService pass
 * stored service JSON between host and uploader, and refresh the cached UserID from any "userID"
 * member along the way. Only values set before GetControl reach the uploader, because they are
 * passed to its constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading.Tasks;
using Days.LrdPlugIn;
using Days.JalveRio;
using EvvaNo.Properties;
using Days.Tools;

namespace CalbeVan
{
    public class LrdFacebook : UserControl, ILrdPlugInInterface, ILrdPlugInUploader
    {
        #region 変数定義
        /// <summary>
        /// VideoName through duration are filled by the setter methods and read only when
        /// GetControl constructs the uploader.
        /// </summary>
        private string VideoName;
        private string PresetID;
        private string DefComment = string.Empty;
        private string SettingName = string.Empty;
        private string duration = string.Empty;
        private BitmapSource Thumbnail;
        private CultureInfo culture;
        /// <summary>
        /// Holds the uploader from the latest GetControl call; Execute forwards to it and does
        /// nothing while it is null.
        /// </summary>
        private LrdFacebookUploader uc;
        #endregion
        #region DLLエクスポート
        /// <summary>
        /// プラグインの有効認識名称
        /// </summary>
        /// <returns></returns>
        public string GetValidPlugIn()
        {
            return "Days Plugin";
        }

        /// <summary>
        /// プラグイン名
        /// </summary>
        /// <returns></returns>
        public string GetPlugInName()
        {
            return "Facebook Uploader";
        }

        /// <summary>
        /// マッチ名
        /// </summary>
        /// <returns></returns>
        public string GetPlugInMatchedName()
        {
            return "Days Uploader For Facebook - Example Vendor K.K.";
        }

        /// <summary>
        /// プラグインのタイプ
        /// </summary>
        /// <returns></returns>
        public int GetPlugInType()
        {
            return 0x8;
        }

        /// <summary>
        /// プラグインの説明
        /// </summary>
        /// <returns></returns>
        public string GetPlugInDescription()
        {
            return "Days Uploader For Facebook. \nUpload File";
        }

        /// <summary>
        /// プラグインアイコン
        /// </summary>
        /// <returns></returns>
        public ImageSource GetPlugInIconSource()
        {
            Uri uri = new Uri($"pack://application:,,,/EvvaNo;component/img/1.png");
            return new BitmapImage(uri);
        }

        /// <summary>
        /// プラグイン提供メーカ
        /// </summary>
        /// <returns></returns>
        public string GetPlugInVenderName()
        {
            return "Example Vendor K.K.";
        }
        /// <summary>
        /// プラグインバージョン
        /// </summary>
        /// <returns></returns>
        public string GetPlugInVersionInfo()
        {
            return "1.0.0.1";
        }
        /// <summary>
        /// プラグインの提供機能
        /// </summary>
        /// <returns></returns>
        public long GetCapabilities()
        {
            return 19L;
        }
        /// <summary>
        /// プラグイン側で未サポートのAPIの動作
        /// </summary>
        public void NotImplementaion()
        {
            // Raises Upload_SelectedItem with a null argument, and only when a handler is
            // attached.
            if (Upload_SelectedItem != null)
                Upload_SelectedItem(null);
        }
        #endregion
        #region Facebook固有の関数群
        /// <summary>
        /// プラグイン初期化
        /// </summary>
        /// <returns></returns>
        public bool Entry(string name, CultureInfo _culture)
        {
            // SettingName is later passed to every uploader that GetControl creates.
            this.SettingName = name;
            culture = _culture;
            // Resources.Culture is static, so every localized string read afterwards follows this
            // culture, including those in the authorization error box.
            EvvaNo.Properties.Resources.Culture = culture;
            return true;
        }
        /// <summary>
        /// プラグインのGUI取得
        /// </summary>
        /// <returns></returns>
        public object GetControl(string setting)
        {
            // Each call builds a new uploader from the current field values and replaces uc.
            this.uc = new LrdFacebookUploader(this.PresetID, this.SettingName, this.VideoName, this.Thumbnail, this.DefComment, this.duration, setting);

            // Subscribing this class's relay methods makes the uploader's callbacks surface as
            // this plug-in's events, and routes service reads and writes through
            // GetService/SetService so UserID stays current.
            this.uc.UpdateParameter += UpdateParam;
            this.uc.SetServiceInformation += SetService;
            this.uc.GetServiceInformation += GetService;
            this.uc.Upload_ProgressChanged += Progress;
            this.uc.Upload_Started += Started;
            this.uc.Upload_Uploadfinished += Upfinished;

            return this.uc;
        }

        /// <summary>
        /// An empty UserID means no user is known, which makes GetSettingControl start OAuth;
        /// auReset2 is signalled when the authorization window closes.
        /// </summary>
        private string UserID = string.Empty;
        private ManualResetEvent auReset2 = new ManualResetEvent(false);
        /// <summary>
        /// 設定画面の取得
        /// </summary>
        /// <returns></returns>
        public async Task<object> GetSettingControl(string json)
        {
            try
            {
                // The await hands control back to the caller before the parsing and window work
                // begins.
                await Task.Delay(10);

                dynamic obj = Days.Tools.Json.Parse(json);
                // The returned context is unused, but the call refreshes UserID from any stored
                // "userID", so a previously saved user skips OAuth.
                var id = GetService(obj.ID);
                if (string.IsNullOrEmpty(this.UserID))
                {
                    // Resetting first keeps a signal left over from an earlier run from ending the
                    // wait at once.
                    auReset2.Reset();
                    AuthorizationWindow auth = new AuthorizationWindow();
                    StartNaviGation window = auth.GetWindow();
                    window.closed += (sender, e) => auReset2.Set();
                    auth.oauthStart();

                    // Waits in 100 ms slices and processes pending dispatcher work between them,
                    // so the authorization window can still run and close while this loop holds
                    // the thread.
                    while (auReset2.WaitOne(new TimeSpan(0, 0, 0, 0, 100)) == false)
                    {
                        DispatcherHelper.DoEvents();
                    }

                    string oauthToken = window.accessToken;
                    string userID = auth.GetUserID(oauthToken);
                    // The user ID only decides success; the cached UserID is then taken from
                    // GetUserName.
                    if (!string.IsNullOrEmpty(userID) && !string.IsNullOrEmpty(oauthToken))
                    {
                        this.UserID = auth.GetUserName(oauthToken);
                        string context = auth.MakeOauthJson();
                        // Persists the OAuth JSON under obj.ID; if that JSON has a "userID"
                        // member, SetService overwrites the UserID set just above before it is
                        // copied into obj.
                        SetService(obj.ID, context);
                        obj.UserID = this.UserID;
                        LrdFacebookSetting setting2 = new LrdFacebookSetting(obj.ToString());
                        setting2.UpdateParameter += UpdateParam;
                        return setting2;
                    }
                    else
                    {
                        // Without a running application there is no owner window for the message
                        // box, so the failure returns null silently.
                        if (Application.Current == null)
                            return null;

                        LrdMessageBox lrdMessageBox = new LrdMessageBox(EvvaNo.Properties.Resources.RES_strError, EvvaNo.Properties.Resources.RES_strError, EvvaNo.Properties.Resources.RES_strErrorAuth, System.Drawing.SystemIcons.Error,
                            MessageBoxButton.OK, string.Empty, EvvaNo.Properties.Resources.Culture);
                        lrdMessageBox.Owner = Application.Current.MainWindow;
                        lrdMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        // Show is non-modal, so null is returned while the error box is still
                        // open.
                        lrdMessageBox.Show();
                        return null;
                    }
                }
                else
                {
                    // Cached path: the known user is written into the settings JSON without
                    // re-authorizing.
                    obj.UserID = this.UserID;
                    json = obj.ToString();
                    LrdFacebookSetting setting = new LrdFacebookSetting(json);
                    setting.UpdateParameter += UpdateParam;
                    return setting;
                }

            }
            catch (ApplicationException)
            {
            }
            catch (NullReferenceException)
            {
            }
            catch (Win32Exception)
            {
            }

            // The three caught exception types end here with a null result; any other exception
            // propagates to the caller.
            return null;
        }
        public void Execute()
        {
            if (this.uc != null)
                this.uc.Execute();
        }
        #endregion
        #region ILrdPlugInUploader インターフェース

        public event UpdateParameterHandler UpdateParameter;

        public void SetUsedServicePreset(string id)
        {
            // Must be set before GetControl, which passes it to the uploader.
            PresetID = id;
        }

        public event GetServiceInfomationHandler GetServiceInformation;

        public event SetServiceInfomationHandler SetServiceInformation;

        public event Upload_StartedHandler Upload_Started;

        public event Upload_ProgressChangedHandler Upload_ProgressChanged;

        public event Upload_UploadfinishedHandler Upload_Uploadfinished;

        public event Upload_SelectedItemHander Upload_SelectedItem;

        public string GetServiceName()
        {
            return EvvaNo.Properties.Resources.RES_strFacebook;
        }
        public bool SetUploadFileName(object strVideoName)
        {
            // Expects a non-empty List<string>, and only its first path is used.
            List<string> list = strVideoName as List<string>;
            VideoName = list.ElementAt(0);
            return true;
        }
        /// <summary>
        /// Thumbnail, comment and duration are only stored; they take effect at the next
        /// GetControl.
        /// </summary>
        public bool SetThumbnail(BitmapSource bitmap)
        {
            Thumbnail = bitmap;
            return true;
        }

        public bool SetComment(string com)
        {
            DefComment = com;
            return true;

        }

        public bool SetDuration(string dur)
        {
            duration = dur;
            return true;

        }

        public string GetUserID()
        {
            // Empty until authorization succeeds or a stored context supplies "userID".
            return UserID;
        }
        public void Started(string name)
        {
            if (Upload_Started != null)
                Upload_Started(name);
        }
        /// <summary>
        /// Passing bCancel by ref lets a host handler's change flow back to the uploader that
        /// raised the callback.
        /// </summary>
        public void Progress(ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            if (Upload_ProgressChanged != null)
                Upload_ProgressChanged(bytesent, bytotal, ref bCancel);
        }
        public void Upfinished(string context)
        {
            if (Upload_Uploadfinished != null)
                Upload_Uploadfinished(context);
        }

        public void UpdateParam(string json)
        {
            this.UpdateParameter?.Invoke(json);
        }
        internal string GetService(string name)
        {
            // With no host handler, the context stays empty and is returned without parsing.
            string context = string.Empty;
            if (GetServiceInformation != null)
                context = GetServiceInformation(name);

            if (context != string.Empty)
            {
                dynamic obj = Days.Tools.Json.Parse(context);
                // A stored "userID" replaces the cached UserID; when it is absent, the cache is
                // left unchanged.
                if(obj.IsDefined("userID"))
                {
                    UserID = obj.userID;
                }
            }

            return context;
        }
        internal void SetService(string name, string context)
        {
            // The cache is updated before forwarding, so GetUserID reflects the new context even
            // when no host handler is attached.
            if (context != string.Empty)
            {
                dynamic obj = Days.Tools.Json.Parse(context);
                if (obj.IsDefined("userID"))
                {
                    UserID = obj.userID;
                }
            }
            if (this.SetServiceInformation != null)
                this.SetServiceInformation(name, context);
        }
        #endregion
        /// <summary>
        /// DoEvents runs a nested dispatcher loop that processes pending work above Background
        /// priority, then exits when the Background-priority ExitFrame callback runs.
        /// </summary>
        public class DispatcherHelper
        {
            public static void DoEvents()
            {
                DispatcherFrame frame = new DispatcherFrame();

                DispatcherOperation exitOp = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
                Dispatcher.PushFrame(frame);
                // If the frame ended before the callback ran, aborting it keeps it from firing
                // later against a finished frame.
                if (exitOp.Status != DispatcherOperationStatus.Completed)
                {
                    exitOp.Abort();
                }
            }

            /// <summary>
            /// Created once and shared by every DoEvents call.
            /// </summary>
            private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);

            private static Object ExitFrame(Object state)
            {
                DispatcherFrame frame = state as DispatcherFrame;
                // Clearing Continue makes the Dispatcher.PushFrame call in DoEvents return.
                frame.Continue = false;
                return null; // stop the loop
            }
        }
    }
}
