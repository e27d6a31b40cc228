/*
 * A WPF user control that the host loads as its YouTube uploader plugin. Before building the
 * upload form, the host passes in the preset id, file name, thumbnail, comment and duration
 * through setters; GetControl then hands these values to a new LrdYouTubeUploader and relays that
 * control's events to this control's own events. GetSettingControl reads the stored service data
 * for a preset and runs a Google OAuth sign-in when no user or data is found. The resulting tokens
 * and account details are saved back through SetService. GetService and SetService both refresh
 * UserID from the "email" field of that data.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdPlugIn;
using Days.Tools;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Google.Apis.YouTube.v3;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelviVik
{
	public class LrdYouTube : UserControl, ILrdPlugInInterface, ILrdPlugInUploader, ILrdHostInterface
	{
		LrdGlobalData GD = LrdGlobalData.GetInstance();

		#region Variable 
		/// <summary>
		/// These values are filled in by the Set* methods and SetUsedServicePreset, and are only
		/// read when GetControl creates the uploader, so they must be set before that call.
		/// </summary>
		private string DefComment   = string.Empty;
		private string VideoName    = string.Empty;
		private string SettingName  = string.Empty;
		private string PresetID     = string.Empty;
		private string duration     = string.Empty;
		/// <summary>
		/// Despite its name, this holds the account email taken from service data, not the Google
		/// "sub" id.
		/// </summary>
		private string UserID       = string.Empty;

		private BitmapSource Thumbnail = null;

		private CultureInfo culture;

		private LrdYouTubeUploader uc;
		private CancellationToken ctoken;
		#endregion

		#region ILrdPlugInInterface 呼び出し
		public event UpdateParameterHandler UpdateParameter;

		public event GetServiceInfomationHandler GetServiceInformation;

		public event SetServiceInfomationHandler SetServiceInformation;

		public event Upload_StartedHandler Upload_Started;

		public event Upload_ProgressChangedHandler Upload_ProgressChanged;

		public event Upload_UploadfinishedHandler Upload_Uploadfinished;

		public event Upload_SelectedItemHander Upload_SelectedItem;
		#endregion
		#region implement ILrdPlugInInterface

		/// <summary>
		/// 有効な呼び出しﾎｽﾄ名を返す
		/// </summary>
		/// <returns>呼び出しﾎｽﾄ名</returns>
		public string GetValidPlugIn()
		{
			return "Days Plugin";
		}

		/// <summary>
		/// 呼び出しﾎｽﾄ名より機能の提供の対象になる情報を取得する
		/// </summary>
		/// <returns>機能の提供の対象になる情報</returns>
		public string GetPlugInName()
		{
			return "YouTube Uploader";
		}

		/// <summary>
		/// 外部認識名を返す ･･･ OEMXML の SettingNameに一致するもの
		/// </summary>
		/// <returns></returns>
		public string GetPlugInMatchedName()
		{
			return "Days Uploader For YouTube - IxmeZo K.K.";
		}

		/// <summary>
		/// ILrdPlugInType を返すこと
		/// </summary>
		/// <returns></returns>
		public int GetPlugInType()
		{
			return (int)Days.LrdConstant.LrdPlugInType.UpLoader;
		}

		/// <summary>
		/// plug in の一言解説
		/// </summary>
		/// <returns>plug in の一言解説</returns>
		public string GetPlugInDescription()
		{
			return "Days Uploader For YouTube. " + "\n" + "Upload File";
		}

		/// <summary>
		/// plug in のｱｲｺﾝ画像 (URI は pack:// 始まり)
		/// </summary>
		/// <returns>ｱｲｺﾝ画像</returns>
		public ImageSource GetPlugInIconSource()
		{
			ImageSource icon = new BitmapImage(new System.Uri(@"pack://application:,,,/LrdForGoogleDrive;component/img/44.png"));
			return icon;
		}

		
		public string GetPlugInVenderName()
		{
			return "IxmeZo K.K.";
		}

		public string GetPlugInVersionInfo()
		{
			return "1.1.0.0";
		}

		public long   GetCapabilities()
		{
			// The two capability flags are combined bitwise into a single mask for the host.
			return (long)(LrdPluginAdditionalInfo.UPLOADER_SUPPORTS_XML |
						  LrdPluginAdditionalInfo.UPLOADER_SETUP_WITHOUT_SUPERIMPOSING);
		}

		/// <summary>
		/// 通知対象
		/// </summary>
		/// <returns></returns>
		/// <param name="name"> setting コレクションに値した番号</param>
		/// <param name="_culture"> CultureInfo</param>
		/// <returns>true = 成功　false = 非対応</returns>
		public bool Entry(string name, CultureInfo _culture)
		{
			SettingName = name;
			//CultureInfo set
			culture = _culture;
			// Sets the culture on the resource class so that every later resource lookup here,
			// such as error texts and the service name, is localized.
			LrdForGoogleDrive.Properties.Resources.Culture = culture;
			return true;
		}

		/// <summary>
		/// Each call builds a fresh uploader from the current field values and routes its
		/// notifications through this control's relay methods.
		/// </summary>
		public object GetControl(string setting)
		{
			//エンコード終了後に入力枠として使う control を返す

			this.uc = new LrdYouTubeUploader(PresetID, SettingName, VideoName, Thumbnail, DefComment, duration, setting);
			//通知関係
			this.uc.UpdateParameter        += this.UpdateParam;
			this.uc.SetServiceInformation  += this.SetService;
			this.uc.GetServiceInformation  += this.GetService;
			this.uc.Upload_ProgressChanged += this.Progress;
			this.uc.Upload_Started         += this.Started;
			this.uc.Upload_Uploadfinished  += this.Upfinished;

			return this.uc;
		}

		/// <summary>
		/// Works on the control created by GetControl, so GetControl must have run first.
		/// </summary>
		public void Execute()
		{
			uc.Execute();
		}

		public async Task<object> GetSettingControl(string json)
		{
			var data = Json.Parse(json);
			// The data's ID is used as the preset name; GetService also updates UserID if stored
			// data has an email.
			var service = GetService(data.ID);
			//未認証ならサインインする
			if (string.IsNullOrEmpty(UserID) || string.IsNullOrEmpty(service))
			{
				await GoogleSignIn(data.ID);
			}
			// The current user is written into the JSON before the settings control is built from
			// it.
			data.UserID = UserID;

			json = data.ToString();
			var ss = new LrdYoutubeSetting(json);
			ss.UpdateParameter += this.UpdateParam;

			return ss;
		}

		/// <summary>
		/// Returns the ("sub", "email") pair from Google's userinfo endpoint; a missing field gives
		/// an empty string, and any exception gives ("", "").
		/// </summary>
		private async Task<(string,string)> GetUserInformation(string token) {
			try {
				//指定するURI
				Uri u = new System.Uri("https://www.googleapis.com/oauth2/v3/userinfo?access_token=" + token);

				//HttpClientの作成
				using (HttpClientHandler handler = new HttpClientHandler())
				using (var httpClient = new HttpClient(handler))
				using (var stream = (await httpClient.GetAsync(u)).Content.ReadAsStream()) {
					var parse = Json.Parse(stream);
					string id = "";
					string email = "";
					if (parse.IsDefined("email")) { email = parse.email; }
					if (parse.IsDefined("sub")) { id = parse.sub; }
					return (id, email);
				}
			} catch(Exception e) {

			}
			return ("","");
		}

		/// <summary>
		/// Google にサインインし、取得したユーザー情報とトークンを presetName で保存する
		/// </summary>
		private async Task GoogleSignIn(string presetName)
		{
			// Builds an installed-app client secrets JSON in memory from the staticString values
			// so that GoogleClientSecrets.FromStream can read it without a file.
			var str = "{\"installed\":{\"client_id\":\"" + staticString.ClientId + "\",\"project_id\":\"YOUR_PROJECT_ID\",\"auth_uri\":\"https://accounts.google.com/o/oauth2/auth\",\"token_uri\":\"https://www.googleapis.com/oauth2/v3/token\",\"auth_provider_x509_cert_url\":\"https://www.googleapis.com/oauth2/v1/certs\",\"client_secret\":\"" + staticString.ClientSecret + "\",\"redirect_uris\":[\"https://redirect.example/\"]}}";
			var json = new MemoryStream(Encoding.UTF8.GetBytes(str));

			UserCredential credential = null;
			// With fullPath false, FileDataStore places this folder under the user's application
			// data directory.
			var store = new FileDataStore(SaveFolder.folder, false);
			try
			{
				
				// A new Guid is used as the user key on every call, so no cached token matches and
				// the browser consent flow always runs.
				credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
GoogleClientSecrets.FromStream(json).Secrets, staticString.scopes, Guid.NewGuid().ToString(), ctoken, store);
				// The token folder is removed right after authorization; the tokens are kept
				// through SetService instead of the file store.
				SaveFolder.DeleteCredentailsJsonFoler(store.FolderPath);
				
			}
			catch(Google.Apis.Auth.OAuth2.Responses.TokenResponseException e) { }
			if (credential == null)
			{
				return;
			}
			// Without a refresh token, the grant is revoked and authorized again so that Google
			// issues a new one.
			if (string.IsNullOrEmpty(credential.Token.RefreshToken))
			{
				await credential.RevokeTokenAsync(CancellationToken.None);
				await GoogleWebAuthorizationBroker.ReauthorizeAsync(credential, CancellationToken.None);
			}

			// Saves ID, email and both tokens as JSON under the preset name; if the userinfo call
			// failed, ID and email are empty strings, and SetService then sets UserID to empty.
			if (!String.IsNullOrEmpty(credential.Token.AccessToken)) {
				var ui = await GetUserInformation(credential.Token.AccessToken);
				var dic = new Dictionary<string, string>();
				dic.Add("ID", ui.Item1);
				dic.Add("email", ui.Item2);

				dic.Add("refresh_token", credential.Token.RefreshToken);
				dic.Add("access_token", credential.Token.AccessToken);
				var jsonStr = Json.CreateJson(dic).ToString();
				SetService(presetName, jsonStr);
			}
		}

		public void SetUsedServicePreset(String id)
		{
			this.PresetID = id;
		}

		/// <summary>
		/// SNS選択のプラグインに出てくる名前
		/// </summary>
		/// <returns></returns>
		public string GetServiceName()
		{
			return LrdForGoogleDrive.Properties.Resources.RES_SETTING_SNSALBUM_strYouTube;
		}

		/// <summary>
		/// Only the first entry of the list is used; a name containing "PluginXML:" is rejected
		/// with false, and an error box is shown asynchronously on the UI thread, owned by the
		/// parent window if there is one.
		/// </summary>
		public bool SetUploadFileName(Object strVideoName)
		{
			VideoName = (strVideoName as List<String>).ElementAt(0);
			if (VideoName.IndexOf("PluginXML:") == -1)
			{
				return true;
			}
            else
            {
				this.Dispatcher.BeginInvoke(new Action(() => {
					//ｅﾗｰﾒｯｾｰｼﾞ
					LrdMessageBox info = new LrdMessageBox(LrdForGoogleDrive.Properties.Resources.RES_strAplication, LrdForGoogleDrive.Properties.Resources.RES_strError, LrdForGoogleDrive.Properties.Resources.RES_v03_strNotSupportFile, SystemIcons.Error, MessageBoxButton.OK, string.Empty, LrdForGoogleDrive.Properties.Resources.Culture);
					info.Owner = this.Parent as Window;
					info.Show();
				}));
			}
            return false;
        }

		public bool SetThumbnail(BitmapSource bitmap)
		{
			this.Thumbnail = bitmap;
			return true;
		}

		public bool SetComment(string com)
		{
			this.DefComment = com;
			return true;
		}

		public bool SetDuration(string dur)
		{
			this.duration = dur;
			return true;
		}

		public string GetUserID()
		{
			return UserID;
		}
		#endregion

		#region event
		/// <summary>
		/// These relay methods raise the matching event only when the host has subscribed.
		/// </summary>
		public void Started(string name)
		{
			if (Upload_Started != null)
			{
				//親Plugin に通知
				Upload_Started(name);
			}
		}

		/// <summary>
		/// bCancel is passed by reference so a host handler can request cancellation;
		/// Upload_SelectedItem is also raised with null on every progress update.
		/// </summary>
		public void Progress(UInt64 bytesent, UInt64 bytotal, ref bool bCancel)
		{
			if (Upload_ProgressChanged != null)
			{
				Upload_ProgressChanged(bytesent, bytotal, ref bCancel);
			}

			if (Upload_SelectedItem != null)
			{
				Upload_SelectedItem(null);
			}
		}

		public void Upfinished(string context)
		{
			if (Upload_Uploadfinished != null)
			{
				Upload_Uploadfinished(context);
			}
		}

		public void UpdateParam(string json)
		{
			if (UpdateParameter != null)
			{
				UpdateParameter(json);
			}
		}

		/// <summary>
		/// Asks the host for stored data under this name; an empty result leaves UserID unchanged.
		/// </summary>
		internal string GetService(string name)
		{
			//Startup時に呼び出される。なんか記録を取ってたらここで出す。
			string result = string.Empty;
			if (GetServiceInformation != null)
			{
				//何かﾃﾞｰﾀがあるか登録要求
				result = GetServiceInformation(name);
			}

			if (result != string.Empty)
			{
				var data = Json.Parse(result);
				if (data.IsDefined("email"))
				{
					this.UserID = data.email;
				}
			}

			return result;
		}

		/// <summary>
		/// UserID is updated from the new data before the host is asked to save it; empty context
		/// skips the parsing.
		/// </summary>
		internal void SetService(string name, string context)
		{
			//Plugin内でAPIKey等が更新された時に「保存したいよー」と呼び出す
			if (context != string.Empty) {
				var data = Json.Parse(context);
				if(data.IsDefined("email")) {
					this.UserID = data.email;
				}
			}

			if (SetServiceInformation != null)
			{
				SetServiceInformation(name, context);
			}
		}
		#endregion
	}
}
