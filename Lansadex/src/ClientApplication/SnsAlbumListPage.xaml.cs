#nullable disable
using System;
using System.Windows.Input;

namespace Days.ClientApplication
{
	/// <summary>
	/// The list of upload plug-ins shown by the "add account" button of SnsAlbumPage. Clicking one
	/// closes the pop-up (ClosePop) and hands SnsAlbumPage a new entry for that plug-in through
	/// AddNewService, with an empty plug-in context since the account has no settings yet;
	/// SnsAlbumPage then opens the plug-in's setting control and its sign-in.
	/// </summary>
	public partial class SnsAlbumListPage : System.Windows.Controls.Page
	{
		public event Action ClosePop;
		public event Action<SnsAlbumListItem, string> AddNewService;

		public SnsAlbumListPage()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Lists the upload plug-ins the Plugin Manager loaded; as in SnsAlbumPage, the S3 plug-in
		/// only when the S3 feature is enabled.
		/// </summary>
		public void Initialize()
		{
			Days.LrdConstant.LrdPlugInType[] arPlugInType = { Days.LrdConstant.LrdPlugInType.UpLoader };
			var plugIns = Days.LrdPlugIn.LrdPlugInManager.GetInstance().GetPlugIns(arPlugInType);

			lsPlugIns.Items.Clear();
			foreach (var plugIn in plugIns)
			{
				string match = (string)plugIn[Days.LrdConstant.LrdPluginEnum.Match];
				if (match == "Days Uploader For S3 - IxmeZo K.K." && !DaysCore.IsEnableS3Feature()) continue;

				var icon = (System.Windows.Media.Imaging.BitmapImage)plugIn[Days.LrdConstant.LrdPluginEnum.Icon];
				lsPlugIns.Items.Add(new SnsAlbumListItem(icon, (string)plugIn[Days.LrdConstant.LrdPluginEnum.Name], match, string.Empty));
			}
		}

		private void lsPlugIns_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var item = lsPlugIns.SelectedItem as SnsAlbumListItem;
			if (item == null) return;

			ClosePop?.Invoke();
			AddNewService?.Invoke(item, string.Empty);
		}
	}
}
