/*
 * Manages the uploader accounts shown on this page and keeps the visible collection SN in step
 * with the shared lsSnsAlbum list held in the global data object. On construction, entries without
 * a token are removed, and each remaining entry whose uploader plugin is loaded becomes a list
 * item. Adding goes through a popup SnsAlbumListPage whose AddNewService callback stores a new
 * entry, then builds the plugin's settings control through GetControl. The entry is rolled back
 * when that fails or finds the same account already registered. Selecting an item shows the
 * control GetControl returns, and the plugin reports changes back through UpdateParameter, which
 * finds entries by ID.
 */
#nullable disable
using System.Linq;

namespace Days.ClientApplication
{
	public partial class SnsAlbumPage : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Every method reads lsSnsAlbum from this singleton at the moment it runs instead of
		/// keeping its own copy.
		/// </summary>
		private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
		/// <summary>
		/// Filled from a page resource in the constructor, so it can only be used after
		/// InitializeComponent has run.
		/// </summary>
		private LrdServiceNames SN = null;
		private Days.LrdPlugIn.LrdPlugInManager PIM = Days.LrdPlugIn.LrdPlugInManager.GetInstance();
		/// <summary>
		/// Optional callback run after an account is deleted; when it is null, no one is notified.
		/// </summary>
		internal UpdateUpload UpdateUpload = null;
		/// <summary>
		/// Keeps the last popup so that a second click while it is open is ignored and ClosePopUp
		/// can close it.
		/// </summary>
		private System.Windows.Controls.Primitives.Popup popSNS = null;

		/// <summary>
		/// SnsAlbumPageコンストラクタ
		/// </summary>
		public SnsAlbumPage()
		{
			this.InitializeComponent();
			// The resource exists only after InitializeComponent, and Initialize needs SN, so
			// these three steps must stay in this order.
			SN = (LrdServiceNames)((System.Windows.Data.ObjectDataProvider)this.FindResource("CurrentLrdServiceNames")).Data;
			Initialize();
		}
		/// <summary>
		/// SnsAlbumPage初期化
		/// </summary>
		private void Initialize()
		{
			Days.LrdConstant.LrdPlugInType[] arPlugInType = { Days.LrdConstant.LrdPlugInType.UpLoader };
			var lsPlugIns = PIM.GetPlugIns(arPlugInType);

			var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
			// Tokenless entries are removed from the shared list itself, not just hidden; ToArray
			// snapshots them so the removals do not disturb the enumeration.
			var lsSnsNoToken = lsSnsAlbum.Where(p => string.IsNullOrEmpty(p.Token));
			foreach (var item in lsSnsNoToken.ToArray())
			{
				lsSnsAlbum.Remove(item);
			}

			foreach (Days.LrdGlobalDataName.SnsAlbumData item in lsSnsAlbum)
			{
				// An entry whose Name matches no loaded uploader plugin's Match value gets no list
				// item but stays in the shared list.
				var PlugInTable = lsPlugIns.FirstOrDefault(p => (string)p[Days.LrdConstant.LrdPluginEnum.Match] == item.Name);
				if (PlugInTable == null) continue;

				// This one uploader is listed only when the S3 feature check passes.
				if (item.Name == "Days Uploader For S3 - IxmeZo K.K.")
				{
					if (!DaysCore.IsEnableS3Feature()) continue;
				}

				var newSnsAlbumListItem = new SnsAlbumListItem((System.Windows.Media.Imaging.BitmapImage)PlugInTable[Days.LrdConstant.LrdPluginEnum.Icon], item.DisplayName, item.Name, item.ID);
				SN.Add(newSnsAlbumListItem);
			}

			// YouTube does not have comment registration function.
			if (lsPlugIns.Count() == 1) descripAdd.Text = Days.Properties.Resources.RES_strNotimteSNSsettingYoutube;
			// When there is no account being set, the description is not displayed.
			if (SN.Count != 0) descripAdd.Visibility = System.Windows.Visibility.Visible;

			// Setting the index raises OnSelectionChangedSns, which shows the settings of the
			// first account.
			lsSelectSns.SelectedIndex = 0;
		}
		/// <summary>
		/// SNSサービス設定追加
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button_Click_Sns_Add(object sender, System.Windows.RoutedEventArgs e)
		{
			if (popSNS != null && popSNS.IsOpen) return;

			// A fresh popup and page are built on each open, so handlers attached to earlier pages
			// stay with those discarded pages.
			popSNS = new System.Windows.Controls.Primitives.Popup();

			System.Windows.Controls.Frame frame = new System.Windows.Controls.Frame();
			popSNS.Child = frame;
			popSNS.AllowsTransparency = true;
			popSNS.StaysOpen = false;

			var pg = new SnsAlbumListPage();
			pg.ClosePop += ClosePopUp;
			pg.AddNewService += AddNewService;

			frame.Navigate(pg);

			popSNS.PlacementTarget = sender as System.Windows.UIElement;
			popSNS.IsOpen = true;
			pg.Initialize();
		}
		/// <summary>
		/// ポップアップウィンドウを閉じる
		/// </summary>
		public void ClosePopUp()
		{
			if (popSNS.IsOpen) popSNS.IsOpen = false;
		}
		/// <summary>
		/// 新規サービスを追加
		/// </summary>
		/// <param name="item"></param>
		/// <param name="dat"></param>
		internal async void AddNewService(SnsAlbumListItem item, string dat)
		{
			// SNSuploaderの情報をデータに追加
			var newItem = new Days.LrdGlobalDataName.SnsAlbumData();
			// The "N" format gives 32 hex digits with no hyphens; all later lookups in this class
			// find the entry by this ID.
			newItem.ID = System.Guid.NewGuid().ToString("N");
			newItem.Name = item.Name;
			newItem.DisplayName = item.VisibleName;
			newItem.Context = dat;
			newItem.bComment = true;

			var SnsAlbumDataList = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;

			var itemInList = SnsAlbumDataList.Find(p => p.DisplayName == newItem.DisplayName);
			// Example: if "Photos" and "Photos-1" already exist, the loop tries "Photos-1", finds
			// it taken, and settles on "Photos-2".
			if (itemInList != null)
			{
				// If item name is duplicated, that item name is changed to "Item name - XXX" (XXX is number).
				int number = 1;
				while (true)
				{
					newItem.DisplayName = item.VisibleName + "-" + number.ToString(System.Globalization.CultureInfo.InvariantCulture);
					var same = SnsAlbumDataList.Find(p => p.DisplayName == newItem.DisplayName);
					if (same == null)
					{
						break;
					}
					number++;
				}
			}

			// The entry must be in the shared list before GetControl runs, because UpdateParameter
			// calls from the plugin find their target there by ID.
			SnsAlbumDataList.Add(newItem);

			// 登録はpreset表示時に一つずつ
			dynamic uc = null;
			// Any exception while building the control is swallowed and handled like a null
			// result.
			try
			{
				uc = await this.GetControl(newItem.Name, newItem.ID, newItem, true);
			}
			catch
			{
				;
			}

			// A failed build or a duplicate account removes the entry again, so only accounts that
			// produced a control remain.
			if (uc == null)
			{
				SnsAlbumDataList.Remove(newItem);
				return;
			}

			// グローバルに登録押した後だとIDが変更されます。
			item.Id = newItem.ID;

			// The item joins SN only on success; selecting the last index then shows its control
			// through OnSelectionChangedSns.
			SN.Add(item);
			descripAdd.Visibility = System.Windows.Visibility.Visible;

			lsSelectSns.SelectedIndex = lsSelectSns.Items.Count - 1;
		}
		/// <summary>
		/// SNSサービス設定削除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button_Click_Sns_Delete(object sender, System.Windows.RoutedEventArgs e)
		{
			// The index is read before removal so that a neighbouring item can be selected
			// afterwards.
			var selectIndex = lsSelectSns.SelectedIndex;
			var selectItem = lsSelectSns.SelectedItem as SnsAlbumListItem;
			if (selectItem == null) return;

			SN.Remove(selectItem);
			var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
			var selectData = lsSnsAlbum.Find(p => p.ID == selectItem.Id);
			if (selectData != null) lsSnsAlbum.Remove(selectData);

			if (this.UpdateUpload != null) this.UpdateUpload();

			if (SN.Count == 0)
			{
				// An empty UserControl clears the settings area because no account remains.
				var uc = new System.Windows.Controls.UserControl();
				pageSnsControl.ShowPage(uc);

				// When there is no account being set, the description is not displayed.
				descripAdd.Visibility = System.Windows.Visibility.Hidden;
			}
			else
			{
				// Example: deleting index 2 of three items leaves two, so selection moves to index
				// 1; deleting index 0 keeps index 0, which is now the next item.
				int targetIndex = selectIndex < SN.Count ? selectIndex : SN.Count - 1;
				if (targetIndex < 0) targetIndex = 0;
				lsSelectSns.SelectedIndex = targetIndex;
			}
		}
		/// <summary>
		/// アカウントプリセット変更処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void OnSelectionChangedSns(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			var Item = lsSelectSns.SelectedItem as SnsAlbumListItem;
			if (Item == null) return;

			// Passing null makes GetControl look the entry up by ID; an unknown ID yields null and
			// the displayed control stays unchanged.
			dynamic uc = await this.GetControl(Item.Name, Item.Id, null);

			if (uc == null) return;

			pageSnsControl.ShowPage(uc as System.Windows.Controls.UserControl);

		}
		/// <summary>
		/// 選択されたSNSサービスのUserContorlを返す
		/// </summary>
		/// <param name="name"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private async System.Threading.Tasks.Task<dynamic> GetControl(string name, string id, Days.LrdGlobalDataName.SnsAlbumData dat, bool bNew = false)
		{
			// Instantiates the plugin from the Type stored in its plugin table, wires its
			// handlers, and awaits GetSettingControl with the entry serialized by MakeParameter.
			var PlugInTable = this.PIM.GetPlugIn(name);

			dynamic og = System.Activator.CreateInstance((System.Type)PlugInTable[Days.LrdConstant.LrdPluginEnum.Type]);

			// snsAccountのnullを防止
			if (dat == null)
			{
				var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;
				dat = lsSnsAlbum.Find(p => p.ID == id);
				if (dat == null) return null;
			}

			System.Type type = (System.Type)PlugInTable[Days.LrdConstant.LrdPluginEnum.Type];
			Days.Tools.LrdUploaderHelper.SetEventHandlerToUploader(type, og, this);

			string json = MakeParameter(dat);

			// Entry is called with the current resource culture before the settings control is
			// requested.
			og.Entry(null, Days.Properties.Resources.Culture);

			// The plugin type must declare an event named UpdateParameter whose handler type fits
			// this class's public UpdateParameter(string); CreateDelegate binds it to this page
			// instance.
			System.Reflection.EventInfo eventInfo = type.GetEvent("UpdateParameter");
			System.Type eventHandlerType = eventInfo.EventHandlerType;
			System.Delegate eventHandler = System.Delegate.CreateDelegate(eventHandlerType, this, "UpdateParameter");
			eventInfo.AddEventHandler(og, eventHandler);

			var uc = await og.GetSettingControl(json);

			// Only new registrations are checked for duplicates, and the check uses the user ID
			// and matched name reported after GetSettingControl has finished.
			if (bNew)
			{
				bool bDouble = this.CheckDoubleRegistered((string)og.GetUserID(), (string)og.GetPlugInMatchedName(), dat.ID);
				if (bDouble)
				{
					this.ClosePopUp();
					LrdCreateMessagebox.createMessagebox(Days.LrdConstant.LrdCreateMessage.SameAccountWarning, null, null, null);

					return null;
				}
			}

			return uc;
		}
		/// <summary>
		/// アップロードサービスが登録済みであるか確認
		/// </summary>
		/// <param name="userID"></param>
		/// <param name="service"></param>
		/// <param name="NewPresetID"></param>
		/// <returns></returns>
		private bool CheckDoubleRegistered(string userID, string service, string NewPresetID)
		{
			try
			{
				var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;

				// Only entries of the same service that have a token are compared; each token is
				// decrypted and parsed as JSON.
				foreach (Days.LrdGlobalDataName.SnsAlbumData item in lsSnsAlbum.Where(p => p.Name == service))
				{
					if (string.IsNullOrEmpty(item.Token)) continue;

					dynamic obj = Days.Tools.Json.Parse(Days.Tools.CryptClass.Decrypt(item.Token));

					// An email field takes precedence over userID; the new entry is excluded by
					// its ID, so it never counts as a duplicate of itself.
					if (obj.IsDefined(Days.Properties.Resources.RES_strUpInfo_email) == true)
					{
						if (obj.email == userID && item.ID != NewPresetID)
						{
							return true;
						}
					}
					else if (obj.IsDefined("userID"))
					{
						if (obj.userID == userID && item.ID != NewPresetID)
						{
							return true;
						}
					}

				}
			}
			catch (System.InvalidOperationException)
			{
				// An exception of either caught type ends the scan, and the method then reports
				// that no duplicate was found.
				;
			}
			catch (System.NullReferenceException)
			{
				;
			}
			return false;
		}
		/// <summary>
		/// アカウント情報取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public string GetServiceInformation(string id)
		{
			var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;

			var item = lsSnsAlbum.Find(p => p.ID == id);
			// An unknown ID yields an empty string instead of a decrypted token.
			if (item == null) return string.Empty;
			var token = item.Token;
			return Days.Tools.CryptClass.Decrypt(token);
		}
		/// <summary>
		/// アカウント情報登録
		/// </summary>
		/// <param name="id"></param>
		/// <param name="context"></param>
		public void SetServiceInformation(string id, string context)
		{
			// The context is encrypted before the lookup; for an unknown ID the result is
			// discarded without any signal.
			var token = Days.Tools.CryptClass.Encrypt(context);

			var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;

			var item = lsSnsAlbum.Find(p => p.ID == id);
			if (item == null) return;

			item.Token = token;
		}
		/// <summary>
		/// パラメーター作成
		/// </summary>
		/// <param name="Item"></param>
		/// <returns></returns>
		private static string MakeParameter(Days.LrdGlobalDataName.SnsAlbumData Item)
		{
			var dic = new System.Collections.Generic.Dictionary<string, string>();
			dic.Add(Days.Properties.Resources.RES_strUpInfo_ID, Item.ID);
			// An empty DisplayName falls back to Name, so the plugin always receives some label.
			dic.Add(Days.Properties.Resources.RES_strUpInfo_DisplayName, string.IsNullOrEmpty(Item.DisplayName) ? Item.Name : Item.DisplayName);
			// bool.ToString yields "True" or "False", which UpdateParameter compares
			// case-insensitively against "true".
			dic.Add(Days.Properties.Resources.RES_strUpInfo_bComment, Item.bComment.ToString());
			dic.Add(Days.Properties.Resources.RES_strUpInfo_Context, Item.Context);
			dic.Add(Days.Properties.Resources.RES_strUpInfo_Name, Item.Name);

			return Days.Tools.Json.CreateJson(dic).ToString();
		}
		/// <summary>
		/// パラメーター更新
		/// </summary>
		/// <param name="json"></param>
		public void UpdateParameter(string json)
		{
			// Only the ID is copied into this temporary object, and it is used to find the stored
			// entry, which is then changed in place.
			var dat = new Days.LrdGlobalDataName.SnsAlbumData();

			// Plugin側で加工された場合を考慮して上書き。
			// もしやって来ない場合は上書き前の情報を使う。
			dynamic info = Days.Tools.Json.Parse(json);
			if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_ID))
			{
				dat.ID = info.ID;
			}

			var lsSnsAlbum = ((Days.LrdGlobalDataName.SnsAlbumPageDlg)GD[Days.LrdConstant.LrdGlobalConst.SnsAlbumPage]).lsSnsAlbum;

			var targetItem = lsSnsAlbum.Find(p => p.ID == dat.ID);
			if (targetItem == null) return;

			// Each field present in the JSON overwrites the stored value; any field that is
			// missing keeps its previous value.
			if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_DisplayName))
			{
				targetItem.DisplayName = info.DisplayName;
			}
			if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_bComment))
			{
				targetItem.bComment = (string.Compare(info.bComment, "true", true) == 0) ? true : false;
			}
			if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_Context))
			{
				targetItem.Context = info.Context;
			}
			if (info.IsDefined(Days.Properties.Resources.RES_strUpInfo_Name))
			{
				targetItem.Name = info.Name;
			}

			// The visible list item's name is kept in step with the DisplayName, which may have
			// changed.
			var sns = SN.FirstOrDefault(p => p.Id == dat.ID);
			sns.VisibleName = targetItem.DisplayName;
		}
	}
}
