using System.Windows.Controls;

namespace Days.JalveRio
{
	/// <summary>
	/// A side-bar entry (icon, caption with its count, remove or menu button, search progress) shown
	/// from its view model LrdAlbumTextBlockVm; mouse and drag events go to the VM's commands.
	/// Written from its callers in Lansadex, which reach the entry's VM through vm.
	/// </summary>
	public partial class LrdAlbumTextBlock : UserControl
	{
		public LrdAlbumTextBlockVm vm;

		/// <summary>
		/// The view model is the DataContext declared in XAML, so it exists after InitializeComponent.
		/// </summary>
		public LrdAlbumTextBlock()
		{
			InitializeComponent();
			vm = this.DataContext as LrdAlbumTextBlockVm;
		}
	}
}
