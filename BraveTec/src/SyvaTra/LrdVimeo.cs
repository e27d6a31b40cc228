/*
 * Lets a host upload one video to Vimeo. The host calls Entry and the Set* methods to store the
 * setting name, preset, file, thumbnail, comment and duration. GetControl then builds an
 * LrdVimeoUploader from those stored values, and Execute starts it. The uploader's events come
 * back through the same-named handler methods and are re-raised on this class's own events, so the
 * host only subscribes here. GetSettingControl reads the stored service information and runs an
 * OAuth window when no user ID is known. UserID is refreshed whenever stored service JSON that
 * contains userID is read or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using Days.LrdPlugIn;

using System.Globalization;
using System.Windows.Media.Imaging;
using Days.Tools;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using BraveTec.Properties;
using System.Drawing;
using System.Threading;

namespace SyvaTra
{
	using SyvaTra;                                                                                                                                            
	public class LrdVimeo : UserControl, ILrdPlugInInterface, ILrdPlugInUploader
	{
		// 外部Pluginの基本プロパティ・バインド情報
		public event UpdateParameterHandler UpdateParameter;
		public event GetServiceInfomationHandler GetServiceInformation;
		public event SetServiceInfomationHandler SetServiceInformation;
		public event Upload_StartedHandler Upload_Started;
		public event Upload_ProgressChangedHandler Upload_ProgressChanged;
		public event Upload_UploadfinishedHandler Upload_Uploadfinished;
		public event Upload_SelectedItemHander Upload_SelectedItem;

		#region プラグイン動作
		/// <summary>
		/// プラグインの種別を返す
		/// </summary>
		/// <returns></returns>
		public string GetValidPlugIn()
		{
			return "Days Plugin";
		}
		/// <summary>
		/// プラグインの名称を返す
		/// </summary>
		/// <returns></returns>
		public string GetPlugInName()
		{
			return "Vimeo Uploader";
		}

        /// <summary>
        /// プラグインの型名を返す
        /// </summary>
        /// <returns></returns>
        public string GetPlugInMatchedName()
        {
            return "Days Uploader For Vimeo - IxmeZo K.K.";
        }

		/// <summary>
		/// プラグインのタイプを返す
		/// </summary>
		/// <returns></returns>
		public int GetPlugInType()
		{
			// The enum is cast to int because the host interface returns a plain int type code.
			return (int)Days.LrdConstant.LrdPlugInType.UpLoader;
		}

		/// <summary>
		/// プラグインの説明を返す
		/// </summary>
		/// <returns></returns>
		public string GetPlugInDescription()
		{
			return "Days Uploader For Vimeo. \nUpload File";
		}

		/// <summary>
		/// プラグインのアイコンBitmapを返す
		/// </summary>
		/// <returns></returns>
		public ImageSource GetPlugInIconSource()
		{
			return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/BraveTec;component/img/45.png"));
		}

		/// <summary>
		/// プラグインのベンダー名称を返す
		/// </summary>
		/// <returns></returns>
		public string GetPlugInVenderName()
		{
			return "Example Media Co.";
		}

		/// <summary>
		/// プラグインのバージョン情報を返す
		/// </summary>
		/// <returns></returns>
		public string GetPlugInVersionInfo()
		{
			return "1.1.0.0";
		}

		#region Uploader 動作
		/// <summary>
		/// TransferPluginのプロパティ
		/// </summary>
		/// <returns></returns>
		public long GetCapabilities()
		{
			return 17L;
		}

		/// <summary>
		/// 未実装メソッド
		/// </summary>
		public void NotImplementaion()
		{
			// Raises the selection event with a null item, and only when someone is subscribed.
			if(null != Upload_SelectedItem)
			{
				Upload_SelectedItem(null);
			}
		}
		#endregion

		/// <summary>
		/// 初期化処理。プラグインのエントリー
		/// </summary>
		public bool Entry(string name, CultureInfo _culture)
		{
			SettingName = name;
			culture = _culture;
			// Sets the resource culture for the whole assembly, so localized strings such as the
			// error texts and the service name follow the host's culture from here on.
			BraveTec.Properties.Resources.Culture = culture;
			return true;
		}

		private string DefComment = string.Empty;

		/// <summary>
		/// Uploaderの場合はTransferとSettingは一緒。
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		public object GetControl(string setting)
		{
			// The uploader copies the preset, name, file, thumbnail, comment and duration that are
			// stored at this moment. The Set* calls must therefore come before GetControl, or the
			// uploader gets empty or null values.
			uc = new LrdVimeoUploader(
					PresetID,
					SettingName,
					VideoName,
					Thumbnail,
					DefComment,
					duration,
					setting);
			// Each uploader event is routed to a method below that re-raises it on this plugin's
			// matching event.
			uc.UpdateParameter += new UpdateParameterHandler(UpdateParam);

			// These go through SetService and GetService, not straight to the host, so that any
			// userID in the service JSON also updates UserID.
			uc.SetServiceInformation += new SetServiceInfomationHandler(SetService);
			uc.GetServiceInformation += new GetServiceInfomationHandler(GetService);

			uc.Upload_ProgressChanged += new Upload_ProgressChangedHandler(Progress);
			uc.Upload_Started += new Upload_StartedHandler(Started);
			uc.Upload_Uploadfinished += new Upload_UploadfinishedHandler(Upfinished);

			return uc;
		}
		#endregion

		private string SettingName = string.Empty;
		private string duration = string.Empty;

		/// <summary>
		/// Signaled when the authorization window closes. It is reset before each attempt so that
		/// an earlier signal cannot end the wait at once.
		/// </summary>
		ManualResetEvent auReset2 = new ManualResetEvent(false);

		/// <summary>
		/// SettingControlを返す
		/// </summary>
		/// <returns></returns>
		public async Task<object> GetSettingControl(string json)
		{
			try
			{
				dynamic context = Json.Parse(json);

				// Loads the stored information for this service ID and, if it holds userID, fills
				// UserID. An empty UserID afterwards means no account is linked yet.
				this.GetService(context.ID);

				if (string.IsNullOrEmpty(UserID))
				{
					auReset2.Reset();
					AutorizationWindow au = new AutorizationWindow();
					StartNaviGation response = au.GetWindow();
					response.closed += (sender, e) =>
					{
						auReset2.Set();
					};
					au.oauthStart();
					// Waits in 100 ms slices and pumps the dispatcher between them, so the window
					// keeps working on this same UI thread. The loop ends only when the window's
					// closed event sets auReset2.
					while (false == auReset2.WaitOne(new TimeSpan(0, 0, 0, 0, 100)))
					{
						DispatcherHelper.DoEvents();
					}
					// An empty verifier key after the window closes counts as a failed or
					// cancelled authorization.
					if (false == string.IsNullOrEmpty(response.VerifierKey))
					{
						UserID = response.info.name;
						string oauthJson = au.MakeOauthJson();
						// Saves the OAuth JSON through the host. If that JSON holds userID,
						// SetService overwrites the name assigned just above.
						this.SetService(context.ID, oauthJson);
						// The JSON is rebuilt here so the setting control receives the new userID.
						context.userID = UserID;
						json = context.ToString();

						LrdVimeoSetting setting = new LrdVimeoSetting(json);
						setting.UpdateParameter += new UpdateParameterHandler(UpdateParam);
						return setting;
					}
					else
					{
						// On failed authorization the user sees an error box that does not block,
						// and no settings control is returned.
						new Days.JalveRio.LrdMessageBox(
							BraveTec.Properties.Resources.RES_strError,
							BraveTec.Properties.Resources.RES_strErrorAuth,
							BraveTec.Properties.Resources.RES_strErrorAuth,
							SystemIcons.Error,
							MessageBoxButton.OK, string.Empty,
							BraveTec.Properties.Resources.Culture, null, null, true)
						{
							Owner = System.Windows.Application.Current.MainWindow,
							WindowStartupLocation = WindowStartupLocation.CenterOwner
						}.Show();
						await Task.Delay(10);
						return null;
					}
				}
				else
				{
					context.userID = UserID;
					json = context.ToString();
					LrdVimeoSetting setting = new LrdVimeoSetting(json);
					setting.UpdateParameter += new UpdateParameterHandler(UpdateParam);
					return setting;
				}
			}
			catch (ApplicationException ex1)
			{
				// Only these three exception types are caught and logged; each then falls through
				// to return null. Any other exception propagates to the caller.
				System.Diagnostics.Debug.WriteLine(ex1.ToString());
			}
			catch (NullReferenceException ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
			}
			catch (Win32Exception ex2)
			{
				System.Diagnostics.Debug.WriteLine(ex2.ToString());
			}
			return null;
		}

		/// <summary>
		/// 転送開始
		/// </summary>
		/// <returns></returns>
		public void Execute()
		{
			// Does nothing until GetControl has created the uploader.
			if(null != uc)
				uc.Execute();
		}

		/// <summary>
		/// Presetがすでに決まっていればEntry後、GetControlの前にプリセットが通知される
		/// </summary>
		/// <param name="id"></param>
		public void SetUsedServicePreset(string id)
		{
			// Per the comment above, this arrives before GetControl, which is where PresetID is
			// read.
			PresetID = id;
		}

		/// <summary>
		/// サービス名を返す
		/// </summary>
		/// <returns></returns>
        public string GetServiceName()
        {
            return BraveTec.Properties.Resources.RES__strVimeo;
        }

		/// <summary>
		/// プラグインに対して転送対象ファイルを通知する。
		/// </summary>
		/// <param name="strVideoName"></param>
		/// <returns></returns>
		public bool SetUploadFileName(dynamic strVideoName)
		{
			// Only the first path in the list is used. Any further entries are ignored.
			VideoName = (strVideoName as List<string>).ElementAt<string>(0);
			return true;
		}

		/// <summary>
		/// プラグインに対してサムネールbitmapを通知する。
		/// Progressと同様、CapabilitiesにThumbnailが設定されていない場合は通知されない。
		/// </summary>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		public bool SetThumbnail(BitmapSource bitmap)
		{
			Thumbnail = bitmap;
			return true;
		}

		/// <summary>
		///	コメント情報を転送先へ通知する。
		///	Progress、Thumbnailと同様にCapabilitiesにUploaderCapabilities.Commentが設定されていない場合は通知されない。
		///	@param	strName		編集されたコメントの文字列。
		///	@return	Allways true
		/// </summary>
		/// <param name="com"></param>
		/// <returns></returns>
		public bool SetComment(string com)
		{
			DefComment = com;
			return true;
		}

		/// <summary>
		/// プラグインに転送ファイル長を通知する。
		/// </summary>
		/// <param name="dur"></param>
		/// <returns></returns>
		public bool SetDuration(string dur)
		{
			duration = dur;
			return true;
		}

		public string GetUserID()
		{
			return this.UserID;
		}

		//メンバ変数宣言
		private string VideoName;
		private string PresetID;
		private BitmapSource Thumbnail;
		private CultureInfo culture;
		private LrdVimeoUploader uc;
		private string UserID = string.Empty;

		#region UploaderにUploadStateを通知 Days.JalveRio.LrdUploaderController

		public void Started(string name)
		{
			if (null != Upload_Started)
			{
				Upload_Started(name);
			}
		}

		/// <summary>
		/// bCancel is passed by ref, so a cancel flag set by a host handler reaches the uploader
		/// that raised the event.
		/// </summary>
		public void Progress(UInt64 bytesent, UInt64 bytotal, ref bool bCancel)
		{
			if (null != Upload_ProgressChanged)
			{
				Upload_ProgressChanged(bytesent, bytotal, ref bCancel);
			}
		}

		public void Upfinished(string context)
		{
			if (null != Upload_Uploadfinished)
			{
				Upload_Uploadfinished(context);
			}
		}
		#endregion

		/// <summary>
		/// Forwards parameter JSON from both the uploader and the settings control to the host.
		/// </summary>
		public void UpdateParam(string json)
		{
			if (null != UpdateParameter)
			{
				UpdateParameter(json);
			}
			return;
		}

		/// <summary>
		/// Returns the host's raw service JSON, or an empty string when no handler is attached.
		/// UserID is updated only when that JSON defines userID, so an absent key leaves the
		/// previous value in place.
		/// </summary>
		internal string GetService(string name)
		{
			string ret = string.Empty;
			if (null != GetServiceInformation)
			{
				ret = GetServiceInformation(name);
			}

			if (ret != string.Empty)
			{
				dynamic o = Json.Parse(ret);
				if (o.IsDefined("userID"))
				{
					this.UserID = o.userID;
				}
			}
			return ret;
		}

		/// <summary>
		/// UserID is updated before the host is notified, so it matches the context being saved
		/// even if a handler reads it back.
		/// </summary>
		internal void SetService(string name, string context)
		{
			if (context != string.Empty)
			{
				dynamic o = Json.Parse(context);
				if (o.IsDefined("userID"))
				{
					this.UserID = o.userID;
				}
			}
			if (null != SetServiceInformation)
			{
				SetServiceInformation(name, context);
			}
		}

		/// <summary>
		/// 待機中にDispatcherのキューを処理する
		/// </summary>
		public class DispatcherHelper
		{
			private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);

			/// <summary>
			/// Pushes a nested dispatcher frame and queues a Background-priority callback that ends
			/// it. PushFrame therefore returns once the pending work at higher priority has been
			/// processed.
			/// </summary>
			public static void DoEvents()
			{
				DispatcherFrame frame = new DispatcherFrame();
				DispatcherOperation operation = System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
				System.Windows.Threading.Dispatcher.PushFrame(frame);
				if (operation.Status != DispatcherOperationStatus.Completed)
				{
					// If the frame ended for some other reason, the queued exit callback is
					// aborted so it cannot run later against a stale frame.
					operation.Abort();
				}
			}

			private static object ExitFrame(object state)
			{
				(state as DispatcherFrame).Continue = false;
				return null;
			}
		}
	}
}
