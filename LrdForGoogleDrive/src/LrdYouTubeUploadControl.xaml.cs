/*
 * A WPF user control collects YouTube upload settings for one video file and builds a YouTube Data
 * API insert request, which a background task runs later. The constructor fills the form from the
 * video path, thumbnail, comment and a JSON settings string, then starts loading upload categories
 * from a web request or from a static cache that all instances share. Clicking upload checks the
 * form, builds a credential from account JSON supplied by the host, creates the request and closes
 * the dialog; Execute then runs that request while a dispatcher timer and the request's events
 * report progress through host events. Each selection change is written back to the host as JSON
 * in the same shape the constructor reads.
 */
namespace MelviVik
{
    #region Using
    using Days.JalveRio;
    using Days.LrdPlugIn;
    using Days.Tools;
    using Google.Apis.Auth.OAuth2;
    using Google.Apis.Auth.OAuth2.Flows;
    using Google.Apis.Auth.OAuth2.Responses;
    using Google.Apis.Services;
    using Google.Apis.Util.Store;
    using Google.Apis.YouTube.v3;
    using Google.Apis.YouTube.v3.Data;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Navigation;
    using System.Windows.Threading;
    using System.Globalization;
    using Properties = LrdForGoogleDrive.Properties;
    using System.Text;
    using System.Linq;
    using System.Windows;
    #endregion

    /// <summary>
    /// Interaction logic for LrdYouTubeUploadControl.xaml
    /// </summary>
    public partial class LrdYouTubeUploader : UserControl, ILrdHostInterface
    {
        #region const
        /// <summary>
        /// キャッシュ
        /// </summary>
        static List<Tuple<string, string>> cateCache = new List<Tuple<string, string>>();

        #endregion
        #region メンバ変数 --------------------------------------------------------------
        // プラグインの動作コマンド
        public PlugInStartCommande PlugInSCommand;

        /// <summary>
        /// Full path of the video file. It supplies the displayed name, the file opened for upload
        /// and the text used to pick the MIME type.
        /// </summary>
        private string VideoName;
        private string SettingName;

        /// <summary>
        /// Key passed to GetService to fetch the account JSON, and written back as "ID" in the
        /// settings JSON built by SectedChanged.
        /// </summary>
        private string presetid=String.Empty;

        #region youtube
        /// <summary>
        /// Token store created in Click_Upload. Execute deletes its folder after the upload, and is
        /// null if Click_Upload never got that far.
        /// </summary>
        FileDataStore store;
        /// <summary>
        /// Polls the stream position every 100 ms during the upload. It is stopped and set to null
        /// either in StartCommand's finally block or when the host asks to cancel.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Maps a category title to its id. Titles are shown in the category box in this
        /// dictionary's order, and the selected title is looked up here to get the id.
        /// </summary>
        Dictionary<string, string> Catego = new Dictionary<string, string>();
        /// <summary>
        /// Built by Click_Upload and run by Execute. If Click_Upload failed it stays null, and
        /// StartCommand then returns without uploading.
        /// </summary>
        VideosResource.InsertMediaUpload request;
        /// <summary>
        /// File stream read by the request, polled by the timer and disposed by whichever cleanup
        /// path runs first; each of those paths sets it back to null.
        /// </summary>
        Stream stream;
        /// <summary>
        /// Created in Click_Upload and given to the background task. The timer cancels it when the
        /// host sets the cancel flag.
        /// </summary>
        CancellationTokenSource tokenSource;
        /// <summary>
        /// Background upload task. After a cancel the timer waits on it for up to 10 seconds.
        /// </summary>
        Task task;
        #endregion
        #endregion
        #region イベント --------------------------------------------------------
        /// <summary>
        /// Host callbacks. Every raise in this class checks for null first, so the control still
        /// runs when no handler is attached.
        /// </summary>
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        public event UpdateParameterHandler UpdateParameter;
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        #endregion
        #region 初期化 ----------------------------------------------------------
        /// <summary>
        /// id is the preset key, _vname the video path, comment the starting description and
        /// duration the shown length. setting is JSON that may hold a saved "category" title and a
        /// "privates" index. The title box starts as the file name with its extension.
        /// </summary>
        public LrdYouTubeUploader(string id, string set, string _vname, BitmapSource _Thumbnail, string comment, string duration, string setting)
        {
            // コンポーネント初期化
            InitializeComponent();
            presetid = id;
            // 各情報保存
            SettingName = set;
            VideoName = _vname;
            FileInfo fi = new FileInfo(VideoName); ;
            FileNameLabel.Text = fi.Name;
            TimeLabel.Text = duration;
            YoutubeTitle.Text = fi.Name;
            thumbImage.Source = _Thumbnail;
            YoutubeDescription.Text = comment;
            dynamic initialCategories = null;

            // With an empty setting nothing is parsed, so the first category and privacy index 0
            // are used.
            if (setting != string.Empty)
            {
                initialCategories = Json.Parse(setting);
            }
            // GetCategoryList is async and is not awaited, so categories can show up after the
            // form is visible. It receives the parsed settings so it can preselect the saved
            // category.
            GetCategoryList(initialCategories);

            // プライベート範囲の設定
            YoutubePrivate.Items.Add(Properties.Resources.RES_strPrivate);
            // The item order matters: Click_Upload maps indexes 0, 1 and 2 to private, public and
            // unlisted, and SectedChanged stores the index itself.
            YoutubePrivate.Items.Add(Properties.Resources.RES_strPublic);
            YoutubePrivate.Items.Add(Properties.Resources.RES_strUnlisted);

            termslink.NavigateUri = new Uri(Properties.Resources.RES_v05_strTermsURL);
            string selectcate = "0";
            // "privates" holds the index as text; for example "1" selects the public entry.
            if (initialCategories != null && initialCategories.IsDefined("privates"))
            {
                selectcate = initialCategories.privates;
            }
            YoutubePrivate.SelectedIndex = int.Parse(selectcate);

            Filename.Text = Properties.Resources.RES_strFileName;
            TimeLabe.Text = Properties.Resources.RES_strDuration;

            TitleLabel.Content = Properties.Resources.RES_strTitle;
            DescLabel.Content = Properties.Resources.RES_strDesc;
            TagsLabel.Content = Properties.Resources.RES_strTags;
            PrivateLabel.Content = Properties.Resources.RES_strPrivateLable;
            CategoryLabel.Content = Properties.Resources.RES_strCategory;

            CancelLabel.Tex= Properties.Resources.RES_strCancel;
            UploadLabel.Tex= Properties.Resources.RES_strUpload;
            rulelink.Text = Properties.Resources.RES_strTerms;
            ruletext.Text = Properties.Resources.RES_strTermsRule;
        }
        #endregion
        #region 静的メソッド -------------------------------
        /// <summary>
        /// Loads the category list and fills the category box. The request uses a region derived
        /// from the resource culture and the culture name as the hl language. Upload stays disabled
        /// while the list loads.
        /// </summary>
        private async void GetCategoryList(dynamic jsonIn)
        {
            try
            {

                CultureInfo ci = Properties.Resources.Culture;
                string cu = ci.Name;

                // Neutral Chinese cultures are swapped for specific ones so that a RegionInfo can
                // be built. For example zh-Hant gives region HK, while hl still sends zh-Hant.
                if (cu == "zh-Hans")
                {
                    cu = "zh-SG";
                }
                else if (cu == "zh-Hant")
                {
                    cu = "zh-HK";
                }

                var ri = new RegionInfo(new CultureInfo(cu).LCID);
                string region = ri.Name;
                string culture = ci.Name;

                UploadLabel.IsEnable = false;

                // The cache is static, so only the first instance in the process makes the web
                // request and later instances copy from the cache.
                if (cateCache.Count == 0)
                {
                    var http =
                        (System.Net.HttpWebRequest)
                        System.Net.WebRequest.Create(
                            new Uri("https://www.googleapis.com/youtube/v3/videoCategories?part=snippet&regionCode="
                                    + region + "&hl=" + culture + "&key=YOUR_API_KEY"));
                    http.Method = "GET";
                    http.ContentType = "application/x-www-form-urlencoded";
                    var res = await http.GetResponseAsync();
                    var sr = new StreamReader(res.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                    var responseBody = sr.ReadToEnd();
                    sr.Close();
                    res.Close();
                    UploadLabel.IsEnable = true;

                    var category = new MemoryStream(Encoding.Unicode.GetBytes(responseBody));
                    dynamic initialCategories = Json.Parse(responseBody);
                    // Only assignable categories are kept, and the first id wins when titles
                    // repeat. Each kept entry also goes into the cache in the same order, so later
                    // instances get an identical list.
                    foreach (var item in initialCategories["items"])
                    {
                        if (Catego.ContainsKey(item.snippet.title) == false && item.snippet.assignable)
                        {
                            Catego.Add(item.snippet.title, item.id);
                            cateCache.Add(new Tuple<string, string>(item.snippet.title, item.id));

                        }
                    }
                }
                else
                {
                    cateCache.ForEach(p => Catego.Add(p.Item1, p.Item2));
                }

                UploadLabel.IsEnable = true;
                var firstkey = string.Empty;
                // The saved "category" value is a title, not an id. If no key matches, the
                // selection falls back to index 0.
                if (jsonIn != null && jsonIn.IsDefined("category"))
                {
                    firstkey = jsonIn.category;
                }

                int selectindex = 0;
                foreach (KeyValuePair<string, string> item in Catego)
                {
                    var index = YoutubeCategory.Items.Add(item.Key);
                    if (item.Key == firstkey)
                    {
                        selectindex = index;
                    }
                }
                // With no categories nothing is selected, and Click_Upload then warns that a
                // category must be chosen.
                if (YoutubeCategory.Items.Count == 0) return;

                YoutubeCategory.SelectedIndex = selectindex;
            }
            catch (System.Net.WebException)
            {
                // A network failure shows an error, closes the host window if there is one and
                // leaves upload disabled.
                var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                    Properties.Resources.RES_strError,
                    Properties.Resources.RES_v03_strErrorConnectDssc,
                    System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                msg.Show();
                var window = this.Parent as Window;
                if (window != null)
                {
                    window.Close();
                }
                UploadLabel.IsEnable = false;
            }
            catch (System.ApplicationException)
            {

            }
        }
        /// <summary>
        /// Returns an empty string when no handler is attached. Click_Upload reads email,
        /// access_token and refresh_token from the returned JSON.
        /// </summary>
        internal string GetService(string name)
        {
            string returnStr = string.Empty;
            if (GetServiceInformation != null)
                returnStr = GetServiceInformation(name);
            return returnStr;
        }
        internal void SetService(string name, string context)
        {
            if (SetServiceInformation != null)
                SetServiceInformation(name, context);
        }

        #endregion
        #region uploadイベント---------------------------
        /// <summary>
        /// Checks the form and prepares the upload without sending anything. On success it sets
        /// DialogResult to true, which closes the dialog; Execute later runs the stored request.
        /// Each early return sets isError so the dialog stays open.
        /// </summary>
        private void Click_Upload(object sender, RoutedEventArgs e)
        {
            bool isError = false;
            try
            {
                #region パラメーターの妥当性確認
                // Angle brackets in the description become spaces. For example "a<b>" becomes "a b
                // ", and the cleaned text is written back to the box.
                char[] ngChars = { '<', '>' };
                string tmp = YoutubeDescription.Text;
                if (tmp.IndexOfAny(ngChars) >= 0)
                {
                    tmp = ngChars.Aggregate(tmp, (s, p0) => s.Replace(p0.ToString(), " "));
                    YoutubeDescription.Text = tmp;
                }
                //タイトル、カテゴリ、とプライベート範囲の確認
                if (YoutubeTitle.Text == "")
                {
                    var lm = new LrdMessageBox(Properties.Resources.RES_strWarning,
                        Properties.Resources.RES_strWarning_Unsetting, Properties.Resources.RES_strWarning_Title,
                        System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                    lm.Owner = this.Parent as Window;
                    lm.Show();
                    isError = true;
                    return;
                }
                if (YoutubeCategory.SelectedIndex == -1)
                {
                    var lm = new LrdMessageBox(Properties.Resources.RES_strWarning,
                        Properties.Resources.RES_strWarning_UnselectItem,
                        Properties.Resources.RES_strWarning_Category,
                        System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                    lm.Owner = this.Parent as Window;
                    lm.Show();
                    isError = true;
                    return;
                }
                #endregion


                UserCredential credential = null;

                dynamic googleSettingsJson01 = Json.Parse(GetService(presetid));
                // With false as the second argument, FileDataStore treats the folder as relative
                // to the user's application data folder.
                store = new FileDataStore(SaveFolder.folder, false);

                // The credential is built from stored tokens rather than an interactive sign-in.
                // Because the store is the flow's DataStore, refreshed tokens are saved in the
                // folder that Execute later deletes.
                credential = new UserCredential(new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
                {
                    ClientSecrets = new ClientSecrets
                    {
                        ClientId = staticString.ClientId,
                        ClientSecret = staticString.ClientSecret
                    },
                    Scopes = staticString.scopes,
                    DataStore = store,
                }), googleSettingsJson01.email,
                    new TokenResponse
                    {
                        AccessToken =
                            googleSettingsJson01.access_token,
                        RefreshToken =
                            googleSettingsJson01.refresh_token
                    });

                if (credential == null)
                {
                    var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                        Properties.Resources.RES_strError,
                        Properties.Resources.RES_v03_strErrorConnectDssc,
                        System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty,
                        Properties.Resources.Culture);
                    msg.Show();
                    isError = true;
                    return;
                }

                // This exchanges the stored refresh token for a new access token synchronously
                // before the service is built. A failure here lands in the catch below, which
                // reports it and keeps the dialog open.
                var refreshed = credential.RefreshTokenAsync(CancellationToken.None).Result;
                // Passing the credential as HttpClientInitializer lets every API call carry its
                // access token.
                var youtubeService = new YouTubeService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = Properties.Resources.RES_strAplication
                });
                var video = new Video();
                video.Snippet = new VideoSnippet();
                video.Snippet.Title = YoutubeTitle.Text;
                video.Snippet.Description = YoutubeDescription.Text;

                //タグ
                var tags = new List<string>();
                // The tag box is split on commas. For example, "cat, dog" becomes the two tags
                // "cat" and "dog"; empty entries are skipped.
                tags.AddRange(YoutubeTags.Text.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0));
                // An empty tag box gives an empty list, since blank entries are filtered out.
                video.Snippet.Tags = tags;

                //カテゴリー
                if (Catego.ContainsKey(YoutubeCategory.SelectedValue.ToString()))
                {
                    // Items were added as strings, so SelectedValue is the title. If the title is
                    // not in Catego, CategoryId stays unset.
                    video.Snippet.CategoryId = Catego[YoutubeCategory.SelectedValue.ToString()];
                }

                video.Status = new VideoStatus();

                //プライベート範囲
                int privIndex = YoutubePrivate.SelectedIndex;
                if (privIndex == -1)
                {
                    var lm = new LrdMessageBox(Properties.Resources.RES_strWarning,
                        Properties.Resources.RES_strWarning_UnselectItem,
                        Properties.Resources.RES_strWaring_Private,
                        System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                    lm.Show();
                    isError = true;
                    return;
                }
                // The list index becomes an API privacy value; for example index 2 gives
                // "unlisted". Any other index warns and stops.
                string privacy = "private";
                if (privIndex == 0)
                {
                    privacy = "private";
                }
                else if (privIndex == 1)
                {
                    privacy = "public";
                }
                else if (privIndex == 2)
                {
                    privacy = "unlisted";
                }
                else
                {
                    var lm = new LrdMessageBox(Properties.Resources.RES_strWarning,
                        Properties.Resources.RES_strWarning_UnselectItem,
                        Properties.Resources.RES_strWaring_Private,
                        System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                    lm.Show();
                    isError = true;
                    return;
                }
                video.Status.PrivacyStatus = privacy;

                video.Status.Embeddable = true;

                // The field owns the stream. It is released in StartCommand's finally block, in
                // the timer's cancel path or in the catch below.
                stream = new FileStream(VideoName, FileMode.Open, FileAccess.Read);
                string metadataMimeType = string.Empty;
                // The branches are checked in order and the first match wins. Matching looks for
                // the extension text with only lower-case or upper-case spellings; for example
                // "clip.MP4" gives video/mp4.
                if (VideoName.Contains(".avi") || VideoName.Contains(".mpg") ||
                    VideoName.Contains(".mpeg") || VideoName.Contains(".AVI") ||
                    VideoName.Contains(".MPG") || VideoName.Contains(".MPEG"))
                    metadataMimeType = "video/mpeg";
                else if (VideoName.Contains(".wmv") || VideoName.Contains(".WMV"))
                    metadataMimeType = "video/x-ms-wmv";
                else if (VideoName.Contains(".mov") || VideoName.Contains(".MOV"))
                    metadataMimeType = "video/quicktime";
                else if (VideoName.Contains(".mp4") || VideoName.Contains(".MP4"))
                    metadataMimeType = "video/mp4";
                else if (VideoName.Contains(".swf"))
                    metadataMimeType = "application/x-shockwave-flash";
                else if (VideoName.Contains(".flv"))
                    metadataMimeType = "video/x-flv";
                else if (VideoName.Contains(".3gp") || VideoName.Contains(".3GP"))
                    metadataMimeType = "video/3gpp";
                else if (VideoName.Contains(".mts") || VideoName.Contains(".MTS") ||
                    VideoName.Contains(".m2ts") || VideoName.Contains(".M2TS"))
                {
                    metadataMimeType = "video/*";
                }
                else
                {
                    metadataMimeType = "video/*";
                    LrdMessageBox lm = new LrdMessageBox(Properties.Resources.RES_strWarning,
                        Properties.Resources.RES_v02_strFormatError,
                        Properties.Resources.RES_v02_strFormatErrorDesc,
                        System.Drawing.SystemIcons.Warning, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                    lm.Show();
                }

                // The request sends the snippet and status parts. It is only stored here; Execute
                // starts it.
                request = youtubeService.Videos.Insert(video, "snippet,status", stream, metadataMimeType);

                // The timer runs on the UI thread, reports the stream position to the host and
                // lets the host cancel.
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100);
                timer.Tick += Timer_tick_Progress;
                timer.Start();
                tokenSource = new CancellationTokenSource();
                // Both handlers are attached before the upload starts, so progress, completion and
                // the final video id all reach the host.
                request.ProgressChanged += VideoInsert_ProgressChanged;
                request.ResponseReceived += VideoInsert_RespsonseReceived;


            }
            catch
            {
                // Any failure while preparing closes the opened file and shows a connection error,
                // and the dialog stays open.
                isError = true;
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
                var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                    Properties.Resources.RES_strError,
                    Properties.Resources.RES_v03_strErrorConnectDssc,
                    System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty,
                    Properties.Resources.Culture);
                msg.Show();
            }
            try
            {
                // Setting DialogResult on a window not opened with ShowDialog throws
                // InvalidOperationException, which is ignored here.
                if (!isError)
                {
                    (this.Parent as Window).DialogResult = true;
                }
            }
            catch (System.InvalidOperationException)
            {
            }
        }
        /// <summary>
        /// Raises Upload_Started with the file name, then blocks the calling thread until the
        /// upload task ends. Afterwards it deletes the credential folder, ignoring any error.
        /// </summary>
        public void Execute()
        {
            try
            {
                var fi = new FileInfo(VideoName);
                if (Upload_Started != null)
                {
                    Upload_Started(fi.Name);
                }
                StartCommand(request).Wait();
            }
            catch (OperationCanceledException)
            {
                // このアプリケーションで発生しませんが念のためにキャッチを追加。
            }
            ////クレデンシャルデータフォルダが残っていれば削除
            try
            {
                SaveFolder.DeleteCredentailsJsonFoler(store?.FolderPath);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Closes the dialog with a false result without building a request.
        /// </summary>
        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).DialogResult = false;

        }
        #endregion---------------------
        #region youtubeアップローダー--------------------
        /// <summary>
        /// Runs request.Upload synchronously on a task. UI work is marshalled through
        /// Dispatcher.Invoke because message boxes must be created on the UI thread. The finally
        /// block resets the shared timer, stream, token source and task.
        /// </summary>
        public Task StartCommand(VideosResource.InsertMediaUpload request)
        {
            this.task = Task.Factory.StartNew(() =>
            {
                try
                {
                    // APIにアクセスが開始されます。
                    if (request == null) return;
                    var result = request.Upload();
                    // A failed upload is reported through the returned status rather than as an
                    // exception, so its message comes from result.Exception.
                    if (result.Status == Google.Apis.Upload.UploadStatus.Failed)
                    {
                        Dispatcher.Invoke((Action)(() =>
                        {
                            var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                                Properties.Resources.RES_strError, result.Exception.Message,
                                System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                            msg.Show();
                        }));
                    }
                }
                catch (Exception err)
                {
                    // Only these two HResult values get the unauthorized message. Every caught
                    // exception then reports completion with an empty string.
                    if (err.HResult == -2146233079 || err.HResult ==  -2146233088)
                    {
                        Dispatcher.Invoke((Action)(() =>
                        {
                            var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                                err.Message,
                                Properties.Resources.RES_v02_strUnauthDesc,
                                System.Drawing.SystemIcons.Error, MessageBoxButton.OK, string.Empty, Properties.Resources.Culture);
                            msg.Show();
                        }));
                    }
                    VideoInsert_RespsonseReceived(null);
                }
                finally
                {
                    if (timer != null) timer.Stop();
                    timer = null;
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                    stream = null;
                    tokenSource.Dispose();
                    task = null;
                }
            }, tokenSource.Token);
            return task;
        }
        /// <summary>
        /// Sends the stream position as bytes sent, with 0 as the second value. The host sets
        /// cancel through the ref argument. On cancel the timer and stream are released, then the
        /// task is given up to 10 seconds to finish, and any error is ignored.
        /// </summary>
        private void Timer_tick_Progress(object sender, EventArgs e)
        {
            bool cancel = false;
            long val = stream.Position;
            if (Upload_ProgressChanged != null)
            {
                Upload_ProgressChanged((ulong)val, 0, ref cancel);
            }
            if (cancel)
            {
                tokenSource.Cancel();
                if (this.task != null)
                {
                    try
                    {
                        if (timer != null) timer.Stop();
                        timer = null;
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                        stream = null;
                        task.Wait(new TimeSpan(0, 0, 0, 10));
                        task = null;
                    }
                    catch
                    {

                    }
                }
            }

        }
        /// <summary>
        /// A Completed status reports completion with an empty string; any other status reports
        /// BytesSent. The cancel flag from this call is not read, and the host can also receive
        /// completion from VideoInsert_RespsonseReceived.
        /// </summary>
        private void VideoInsert_ProgressChanged(Google.Apis.Upload.IUploadProgress obj)
        {
            bool cance = false;
            if (obj.Status == Google.Apis.Upload.UploadStatus.Completed)
            {
                if (Upload_Uploadfinished != null)
                    Upload_Uploadfinished(string.Empty);
            }
            else
            {
                if (Upload_ProgressChanged != null)
                    Upload_ProgressChanged((ulong)obj.BytesSent, 0, ref cance);
            }
        }
        /// <summary>
        /// A null video, as sent from StartCommand's catch, reports an empty string. Otherwise the
        /// host gets the watch URL built from the video id.
        /// </summary>
        private void VideoInsert_RespsonseReceived(Video obj)
        {
            if (Upload_Uploadfinished != null)
                Upload_Uploadfinished(obj == null ? string.Empty :
                    "https://www.youtube.com/watch?v=" + obj.Id);
        }

        /// <summary>
        /// Builds JSON with the category title, the privacy index as text and the preset id, for
        /// example {"category":"Music","privates":"1","ID":...}. The host receives it through
        /// UpdateParameter, and any error is ignored.
        /// </summary>
        private void SectedChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Dictionary<string, string> cate = new Dictionary<string, string>();
                if (YoutubeCategory.SelectedIndex != -1)
                {
                    cate.Add("category", YoutubeCategory.SelectedValue.ToString());
                }
                if (YoutubePrivate.SelectedIndex != -1)
                {
                    cate.Add("privates", YoutubePrivate.SelectedIndex.ToString());
                }
                cate.Add("ID", presetid);
                string insert = Json.CreateJson(cate).ToString();

                if (this.UpdateParameter != null) UpdateParameter(insert);
            }
            catch
            {

            }
        }

        #endregion


        /// <summary>
        /// Opens the link by starting explorer with the URL. Handled is set even on failure so WPF
        /// does not navigate itself.
        /// </summary>
        private void req_navigation(object sender, RequestNavigateEventArgs e)
        {

            try
            {
                Process.Start("explorer", e.Uri.AbsoluteUri);
            }
            catch (Exception err)
            {
                var msg = new LrdMessageBox(Properties.Resources.RES_strError,
                                Properties.Resources.RES_strError, err.Message,
                             System.Drawing.SystemIcons.Error, MessageBoxButton.OK, null, Properties.Resources.Culture);
                msg.Show(true);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Delegate type of the PlugInSCommand field.
        /// </summary>
        public delegate void PlugInStartCommande(object obj);
    }
}
