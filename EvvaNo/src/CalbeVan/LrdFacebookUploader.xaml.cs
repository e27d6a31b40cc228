/*
 * Lets the user upload one local video or image file to Facebook from a WPF control. The
 * constructor fills the form from the caller's values and a JSON setting. Click_Upload gets or
 * renews an OAuth access token and builds an upload task without starting it, and Execute runs
 * that task and blocks until it ends. The host supplies credentials and settings through events:
 * GetServiceInformation and SetServiceInformation read and store the token JSON under the preset
 * id, and UpdateParameter receives the privacy choice. A single ManualResetEvent, auReset3, is
 * shared by the sign-in wait and the upload wait, so each phase resets it before waiting.
 */
using System;
using Facebook;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Days.LrdPlugIn;
using System.Windows.Navigation;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using Days.Tools;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Media;
using System.Security;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Common = Days.JalveRio;
using Properties = EvvaNo.Properties;

namespace CalbeVan
{
    /// <summary>
    /// UploadWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdFacebookUploader : UserControl
    {
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        public event UpdateParameterHandler UpdateParameter;
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        /// <summary>
        /// Becomes true only when the constructor finishes without an early return or exception;
        /// SectedChanged checks it so that setting SelectedIndex inside the constructor does not
        /// raise UpdateParameter.
        /// </summary>
        private bool bInit = false;

        private string VideoName = string.Empty;
        private string SettingName = string.Empty;
        /// <summary>
        /// Shared signal, set when the sign-in window closes, when the post completes, or when the
        /// upload fails; AuthrizeProc and the upload task each reset it first, so a set left over
        /// from the earlier phase cannot release the next wait.
        /// </summary>
        private System.Threading.ManualResetEvent auReset3 = new ManualResetEvent(false);

        private CancellationTokenSource tokenSource;
        private string accessToken;
        /// <summary>
        /// True for video uploads posted to me/videos and false for images posted to me/photos;
        /// Click_Upload sets it from the file name, and PostCompleted reads it again to choose how
        /// the result link is built.
        /// </summary>
        private bool bvideo = true;
        private AuthorizationWindow win;
        private FacebookClient client;
        private Task tsk;
        /// <summary>
        /// Key under which the token JSON is read and written through the host, and the ID sent
        /// with UpdateParameter.
        /// </summary>
        private string presetid = string.Empty;
        public LrdFacebookUploader(string id, string set, string _vname, BitmapSource _Thumbnail, string comment, string duration,string setting)
        {
            try
            {
                InitializeComponent();

                // If any of these is empty the form stays blank and bInit stays false, so privacy
                // changes are never reported, and Click_Upload returns at its File.Exists check
                // because the path is empty.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(set) || string.IsNullOrEmpty(_vname)) { return; }
                presetid = id;
                SettingName = set;
                VideoName = _vname;
                System.IO.FileInfo vi = new System.IO.FileInfo(VideoName);

                FileNameLabel.Text = vi.Name; ;
                TimeLabel.Text = duration;
               
                thumbImage.Source = _Thumbnail;
                DescriptionText.Text = comment;


                Filename.Text = Properties.Resources.RES_strFileName;
                TimeLabe.Text = Properties.Resources.RES_strDuration;
                DescLabel.Content = Properties.Resources.RES_strDesc;
                PrivateLabel.Content = Properties.Resources.RES_strPrivateLable;
                CancelLabel.Tex = Properties.Resources.RES_strCancel;
                UploadLabel.Tex = Properties.Resources.RES_strUpload;
                rulelink.Text = Properties.Resources.RES_strTerms;
                ruletext.Text = Properties.Resources.RES_strTermsRule;
                moreInfoText.Text = Properties.Resources.RES_strInfomationPrivacy;
                HyerlinkText.Text = Properties.Resources.RES_strAppPrivacy;

                string[] queryOption = new string[] { Properties.Resources.RES_strPublic, Properties.Resources.RES_strFriends, Properties.Resources.RES_strOnlyMe };
                PrivacyCombo.ItemsSource = queryOption;

                // The setting is JSON of the form {"private":"1"}; the value is read as a string
                // and parsed, so a numeric JSON value or a non-numeric string throws, and the
                // outer catch ends construction with bInit still false.
                dynamic j = null;
                if (setting != string.Empty)
                {
                    j = Json.Parse(setting);
                }

                if (j != null && j.IsDefined("private"))
                {
                    int index = int.Parse(j["private"] as string);
                    // Index 0 is public, 1 is friends and 2 is only me; a stored value above 2
                    // leaves nothing selected, which Click_Upload then maps to SELF.
                    if (index <= 2) { PrivacyCombo.SelectedIndex = index; }
                }
                else
                {
                    // With no stored choice the control defaults to the most restrictive option,
                    // only me.
                    PrivacyCombo.SelectedIndex = 2;
                }
                bInit = true;
            }
            catch { }
        }

        /// <summary>
        /// Opens the clicked link in the default browser; if the process fails to start, the error
        /// is swallowed and the navigation is left unhandled.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch { }
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
           infoPopup.IsOpen = true;
        }
        /// <summary>
        /// Returns an empty string when no host handler is attached, and Click_Upload treats that
        /// the same as having no stored credentials, so it starts sign-in.
        /// </summary>
        internal string GetService(string name)
        {
            string result = string.Empty;
            if (GetServiceInformation != null)
            {
                result = GetServiceInformation(name);
            }
            return result;
        }
        internal void SetService(string name, string context)
        {
            if (SetServiceInformation != null)
            {
                SetServiceInformation(name, context);
            }
        }
        /// <summary>
        /// Facebookにアップロードします
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Click_Upload(object sender, RoutedEventArgs e)
        {
            // Runs in four steps: validate or acquire a token, infer the content type from the
            // file name, map the privacy choice, then build the upload task without starting it;
            // setting DialogResult true closes the dialog and leaves Execute to the caller.
            try
            {
                if (File.Exists(VideoName) == false)
                {
                    return;
                }
                win = new AuthorizationWindow();

                string json = string.Empty;
                json = GetService(presetid);
                accessToken = string.Empty;
                if (json != string.Empty)
                {
                    dynamic js = Days.Tools.Json.Parse(json);
                    if (js.IsDefined("token") == true)
                    {
                        accessToken = js.token;
                        // Tests the stored token by asking for the user's name; only a
                        // FacebookOAuthException counts as an expired token, and any other failure
                        // keeps the token and carries on.
                        bool _invalidToken = false;
                        string name = null;
                        try
                        {
                           
                           name = win.GetUserName(js.token);
                        }
                        // トークンの有効期限切れの場合は、このエラーが出る。その場合は、再認証させる
                        catch (FacebookOAuthException __fE)
                        {
                            _invalidToken = true;
                        }
                        catch (Exception _e)
                        {
                        }
                        if (_invalidToken == true)
                        {
                            //再認証させる
                            accessToken = string.Empty;
                            // accessToken was cleared above, so after a successful sign-in it is
                            // filled from win.AccessToken further down.
                            var signedIn = await AuthrizeProc(presetid, win);
                            _invalidToken = !signedIn;
                        }

                        //再認証にも失敗した場合は終了
                        if (_invalidToken == true)
                        {
                            (Parent as Window).DialogResult = false;
                            return;
                        }
                    }
                    else
                    {
                        // Stored JSON without a token key is handled the same as no stored data.
                        var result = await AuthrizeProc(presetid, win);
                        if (result == false) { return; }
                    }
                }
                else
                {
                    var result = await AuthrizeProc(presetid, win);
                    if (result == false) { return; }
                }

                // Reached with an empty accessToken on every fresh sign-in path.
                if (String.IsNullOrEmpty(accessToken))
                {
                    accessToken = win.AccessToken;
                }
                bvideo = true;
                string _ContentType = "video/*";
                // The type comes from the first listed extension text found anywhere in the
                // lowercased path; for example C:\clips\a.MP4 becomes video/mp4. The image types
                // also switch the post target to photos.
                string low = VideoName.ToLower();
                if (low.Contains(".avi"))
                { _ContentType = "video/x-msvideo"; }
                else if (low.Contains(".mpg") || low.Contains(".mpeg") || low.Contains(".mpe"))
                { _ContentType = "video/mpeg"; }
                else if (low.Contains(".wmv"))
                { _ContentType = "video/x-ms-wmv"; }
                else if (low.Contains(".asf"))
                { _ContentType = "video/x-ms-asf"; }
                else if (low.Contains(".mov"))
                { _ContentType = "video/quicktime"; }
                else if (low.Contains(".mp4"))
                { _ContentType = "video/mp4"; }
                else if (low.Contains(".swf"))
                { _ContentType = "application/x-shockwave-flash"; }
                else if (low.Contains(".flv"))
                { _ContentType = "video/x-flv"; }
                else if (low.Contains(".3gp"))
                { _ContentType = "video/3gpp"; }
                else if (low.Contains(".3g2"))
                { _ContentType = "video/3gpp2"; }
                else if (low.Contains(".mts") || low.Contains(".m2ts"))
                { _ContentType = "video/mts"; }
                else if (low.Contains(".jpg") || low.Contains(".jpeg"))
                {
                    _ContentType = "image/jpeg";
                    bvideo = false;
                }
                else if (low.Contains(".png"))
                {
                    _ContentType = "image/png";
                    bvideo = false;
                }
                else if (low.Contains(".bmp"))
                {
                    _ContentType = "image/bmp";
                    bvideo = false;
                }
                else if (low.Contains(".gif"))
                {
                    _ContentType = "image/gif";
                    bvideo = false;
                }
                else if (low.Contains(".tiff") || low.Contains(".tif"))
                {
                    _ContentType = "image/tiff";
                    bvideo = false;
                }
                else
                {
                    Common.LrdMessageBox msg;
                    msg = new Common.LrdMessageBox(Properties.Resources.RES_strWarning, Properties.Resources.RES_strFormatError, Properties.Resources.RES_strFormatErrorDesc, System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture, null);
                    msg.Show();
                 }
             
                // Combo index 0 maps to EVERYONE, 1 to ALL_FRIENDS, and 2 or no selection to SELF.
                string PrivacyString = "SELF";
                if (PrivacyCombo.SelectedIndex == 0)
                {
                    PrivacyString = "EVERYONE";
                }
                else if (PrivacyCombo.SelectedIndex == 1)
                {
                    PrivacyString = "ALL_FRIENDS";
                }
                // Read here so that the task body uses a plain string rather than the text box.
                string desText = DescriptionText.Text;
                 // Only constructed here, and Execute starts it. Because the body is an async
                 // lambda, the Task returns at its first await, so the end of the upload is
                 // signalled through auReset3 rather than through the task.
                 tsk = new Task(async () =>
                 {
                     string _ErrString = null;
                     try
                    {
                        // Cleared so that Execute's wait is released only by PostCompleted or by
                        // one of the catch blocks below.
                        auReset3.Reset();
                        if (accessToken == null)
                        {
                            return;
                        }
                        client = new FacebookClient(accessToken);

                        // Progress and completion arrive through these client events;
                        // PostCompleted sets auReset3 and reports the link.
                        client.UploadProgressChanged += UploadProgress;
                        client.PostCompleted += PostCompleted;
                   
                        FileInfo file = new System.IO.FileInfo(VideoName);

                        // Its token is passed to PostTaskAsync, while the cancel requested in
                        // UploadProgress goes through client.CancelAsync.
                        tokenSource = new CancellationTokenSource();
                       
                         // The media stream wraps an open read stream of the file, and the using
                         // block disposes it once the post returns or throws.
                         using (FacebookMediaStream newfile = new FacebookMediaStream
                         {
                             ContentType = _ContentType,
                             FileName = file.Name
                         }.SetValue(file.OpenRead()))
                         {
                             dynamic result = null;
                             // Videos send the text as description and photos send it as message,
                             // each with the chosen privacy value.
                             if (bvideo == true)
                             {
                                 result = await client.PostTaskAsync("me/videos", new { description = desText, file = newfile, privacy = new { value = PrivacyString } }, null, tokenSource.Token);
                             }
                             else
                             {
                                 result = await client.PostTaskAsync("me/photos", new { message = desText, file = newfile, privacy = new { value = PrivacyString } }, null, tokenSource.Token);
                             }
                             dynamic response = result as JsonObject;

                             return;
                         }
                     }
                     catch (FacebookApiException _e)
                     {
                         _ErrString = _e.Message;
                         auReset3.Set();
                     }
                     catch (Exception _e)
                     {
                         auReset3.Set();
                     } 
                  });

                (Parent as Window).DialogResult = true;
            }
            catch {}
         }

        /// <summary>
        /// Forwards byte counts to the host; the handler may set bCancel through its ref parameter,
        /// and a true value makes the client cancel the running upload.
        /// </summary>
        void UploadProgress(object token, FacebookUploadProgressChangedEventArgs e)
        {
            var bytesSent = e.BytesSent;
            var totalBytes = e.TotalBytesToSend;
            if (Upload_ProgressChanged != null)
            {
                Upload_ProgressChanged((ulong)bytesSent, (ulong)totalBytes, ref bCancel);
            }
            if (bCancel == true)
            {
                client.CancelAsync();
            }
         }
        /// <summary>
        /// Set by the host's progress handler; once true, PostCompleted skips reading the result
        /// and reports an empty link.
        /// </summary>
        bool bCancel = false;

        void PostCompleted(object sender, FacebookApiEventArgs e)
        {
            // Signalled first so that Execute resumes whatever happens in the rest of this
            // handler.
            auReset3.Set();
            string VideoID=string.Empty;
            string VideoLink = null;
            if (bCancel == false)
            {
                try
                {
                    if (e.Error == null)
                    {
                        // The result id belongs to the uploaded photo or video; for a video a
                        // second request asks the Graph API for permalink_url, which is then
                        // appended to the site address.
                        dynamic response = e.GetResultData() as JsonObject;
                        VideoID = response["id"] as string;
                        if (bvideo == true)
                        {
                            var fb = new FacebookClient(accessToken);
                            dynamic fields = fb.Get(VideoID, new { fields = "permalink_url" }) as JsonObject;
                            VideoLink = fields["permalink_url"] as string;
                        }
                     }

                 }
                catch { }
            }
            if (Upload_Uploadfinished != null)
            {
                if (bvideo == false)
                {
                    Upload_Uploadfinished(VideoID == string.Empty ? string.Empty : "https://www.facebook.com/photo.php?fbid=" + VideoID);
                }
                else
                {
                    Upload_Uploadfinished(VideoID == string.Empty ? string.Empty : "https://www.facebook.com/" + VideoLink);
               }
            }
         }

        /// <summary>
        /// 認証必要な場合はこの関数を呼ぶ
        /// </summary>
        /// <param name="win"></param>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<bool> AuthrizeProc(string id,AuthorizationWindow win)
        {
            // Shows the OAuth window and waits until it closes; the closed handler sets auReset3,
            // which is reset here first. A non-empty token is saved through SetService under
            // presetid as the JSON from MakeOauthJson; an empty token shows an error dialog and
            // returns false.
            auReset3.Reset();
           
            var nav = win.GetWindow();
            nav.closed += (sender, e) =>
            {
                auReset3.Set();
            };
            win.oauthStart();

            // WaitOne runs on a pool thread, so the UI thread stays free to drive the sign-in
            // window while this method awaits.
            await System.Threading.Tasks.Task.Run(() => auReset3.WaitOne());
            var token = nav.accessToken;
            var _name = win.GetUserID(token);
            if (String.IsNullOrEmpty(token) == false)
            {
                string SetStr = win.MakeOauthJson();
                SetService(presetid, SetStr);
             }
            else
            {
                Common.LrdMessageBox msg;
                msg = new Common.LrdMessageBox(Properties.Resources.RES_strError, Properties.Resources.RES_strErrorAuth, Properties.Resources.RES_strErrorAuthDesc, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture, null);
                msg.Show();

                return false;
            }
            return true;
         }

        /// <summary>
        /// Raises Upload_Started, starts the task Click_Upload prepared on the calling thread, then
        /// blocks until auReset3 is set by PostCompleted or by a failed post. Any exception is
        /// swallowed, including the one from a call made before Click_Upload built the task.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (Upload_Started != null)
                {
                    Upload_Started(VideoName);
                }
                tsk.RunSynchronously();
                auReset3.WaitOne();
             }
            catch {}
         }
     
        /// <summary>
        /// Closes the hosting dialog with false, which requires the control's direct parent to be a
        /// Window.
        /// </summary>
        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            (Parent as Window).DialogResult = false;
        }

        /// <summary>
        /// コンボボックスの変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void SectedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (bInit == false) { return; }

                // Sends the index as a string under "private" together with presetid under "ID",
                // in the same "private" form the constructor reads from its setting argument.
                Dictionary<string, string> dict = new Dictionary<string, string>();

                dict.Add("private", PrivacyCombo.SelectedIndex.ToString());
                dict.Add("ID", presetid);
                string body = Json.CreateJson(dict).ToString();
                if (UpdateParameter != null)
                {
                    UpdateParameter(body);
                }
            }
            catch { }
        }

        /// <summary>
        /// Unlike Hyperlink_RequestNavigate, a failure to open the link is shown to the user, and
        /// the event is marked handled either way.
        /// </summary>
        private void req_navigation(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            catch (Exception _e)
            {
                Common.LrdMessageBox msg;
                msg = new Common.LrdMessageBox(Properties.Resources.RES_strError, Properties.Resources.RES_strError, _e.Message, System.Drawing.SystemIcons.Error, MessageBoxButton.OK, null, Properties.Resources.Culture);
                msg.Show(true);
            }
            e.Handled = true;
        }
    }
}
