/*
 * Keeps an ordered list of editable name items for an expandable panel, each tagged with an id.
 * The mode flag set through SetAlbumFlg, SmartAlbumFlg, SetImportLogFlag or StoryboardFlg decides
 * each item's icon, which drops and drag effects are accepted, and which id type DeleteItem
 * matches. The mode is read when an item is added, so it must be set before items are added.
 * AddItem appends items with a known id, and AddNewAlbum puts a fresh item at the top and raises
 * ClickedAddButton. DragOver_Expander and DropItems handle dragging: an item is moved to the slot
 * under the pointer, using positions fetched through NotificationMessage, and the new order goes
 * out through the Change*ItemOrder delegates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Days.LrdConstant;
using GalsaVia;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Reactive.Bindings;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls.Primitives;


namespace Days.JalveRio
{
	/// <summary>
	/// The mode flags are not exclusive to one another; wherever several are tested, smart album
	/// wins over storyboard, storyboard over import log, and anything else falls back to the plain
	/// album path.
	/// </summary>
	public class LrdAlbumExpanderVM : ViewModelsBase
	{
		public delegate void DraggingHandler(bool drag);

		public delegate void DropItemsFromThumbnail(object     sender, DragEventArgs                                                                     e);
		public event DropItemsFromThumbnail                    DropItem;
		public delegate void                                   AddButtonClicked(object sender,          LrdAlbumEditBoxVm                                e);
		public delegate void                                   LostFocusEditboxEvent(object            sender, RoutedEventArgs                           e);
		/// <summary>
		/// Called by DropItems with the whole list in its new order; the vector is disposed in a
		/// using block as soon as the handler returns, so a handler must not keep it.
		/// </summary>
		public delegate void                                   ChangeItemOrderBridge(ILrdAlbumIDVector List);
		public delegate void ChangeSmartItemOrderBridge(ILrdSmartCatalogIDVector List);

		public delegate void ChangeStoryboardItemOrderBridge(IGarsavelStoryboardIDVector List);

		/// <summary>
		/// The setter raises the change notification on every assignment, even when the value is
		/// unchanged; AddNewAlbum sets it to true so that a new item is visible.
		/// </summary>
		public bool IsExpanded
		{
			get => _IsExpanded;
			set { _IsExpanded = value;OnPropertyChangedSync(nameof(IsExpanded)); }
		}

		public ReactiveProperty<Visibility> ControlVisibility { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Visible);

		public ObservableCollection<LrdAlbumEditBoxVm> idList { get; set; } = new ObservableCollection<LrdAlbumEditBoxVm>();

		public ReactiveProperty<Visibility> SearchButtonVisibility { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Collapsed);

		public ReactiveProperty<string> Img { get; private set; } = new ReactiveProperty<string>(string.Empty);

		public ReactiveProperty<Visibility> Vis { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Collapsed);

		public ReactiveProperty<double> ActualWidth { get; private set; } = new ReactiveProperty<double>(0);

		public ReactiveProperty<bool> ColorChange { get; private set; } = new ReactiveProperty<bool>(false);

		/// <summary>
		/// Raised by LostFocusEventE when it has subscribers.
		/// </summary>
		public LostFocusEditboxEvent LostFocusEvent;

		/// <summary>
		/// The constructor subscribes AddbuttonClicked to this command, so a click from the view
		/// adds an item with no selected clip ids.
		/// </summary>
		public ReactiveCommand<RoutedEventArgs> AddButtonClickedEvent { get; private set; } = new ReactiveCommand<RoutedEventArgs>();

		/// <summary>
		/// Raised synchronously by AddNewAlbum, and only when its b argument is true.
		/// </summary>
		public AddButtonClicked ClickedAddButton;
		public ChangeItemOrderBridge ChangeItemOrder;
		public ChangeSmartItemOrderBridge ChangeSmartItemOrder;
		public ChangeStoryboardItemOrderBridge ChangeStoryboardItemOrder;

		public DraggingHandler Dragging;

		private bool _IsExpanded;
		/// <summary>
		/// Non-null only during an AddbuttonClicked call, so a ClickedAddButton handler can read
		/// the ids through GetUseSelectedClips; at any other time it returns null.
		/// </summary>
		private List<ulong> UseSelectedClipIDs = null;
		private bool ObjectForAlbum = false;
		private bool ObjectForSmartAlbum = false;
		private bool ObjectForImportLog = false;
		private bool ObjectForStoryboard = false;

		public LrdAlbumExpanderVM()
		{
			AddButtonClickedEvent.Subscribe(x => { AddbuttonClicked(); });
		}

		public List<ulong> GetUseSelectedClips()
		{
			return UseSelectedClipIDs;
		}
		/// <summary>
		/// The ids are stored before AddNewAlbum raises ClickedAddButton and are cleared after it
		/// returns; the new item is then switched into editing.
		/// </summary>
		public void AddbuttonClicked(List<ulong> IsIDs = null)
		{
			UseSelectedClipIDs = IsIDs;
			LrdAlbumEditBoxVm itm = AddNewAlbum();
			if (itm != null)
			{
				itm.EditNewFlag();
			}
			UseSelectedClipIDs = null;
		}

		/// <summary>
		/// Import-log and storyboard panels are the only modes that show the search button.
		/// </summary>
		public void SetImportLogFlag()
		{
			ObjectForImportLog = true;
			SearchButtonVisibility.Value = Visibility.Visible;
		}
		public void SetAlbumFlg()
		{
			ObjectForAlbum = true;
		}
		public void SmartAlbumFlg()
		{
			ObjectForSmartAlbum = true;
		}
		public void StoryboardFlg()
		{
			ObjectForStoryboard = true;
			SearchButtonVisibility.Value = Visibility.Visible;
		}

		public bool IstSmartType
		{
			get
			{
				return ObjectForSmartAlbum;
			}
		}

		public bool IsImportType
		{
			get
			{
				return ObjectForImportLog;
			}
		}

		public bool IsStoryboardType
		{
			get
			{
				return ObjectForStoryboard;
			}
		}

		/// <summary>
		/// The type argument is read only in import-log mode: 1 gives the media icon, 2 the optical
		/// icon, and any other value the camera icon. The item goes in at index 0, so the newest
		/// item is listed first.
		/// </summary>
		public LrdAlbumEditBoxVm AddNewAlbum(bool b = true, int type = 0)
		{
			LrdAlbumEditBoxVm nb = new LrdAlbumEditBoxVm(this);
			IsExpanded = true;
			if (ObjectForSmartAlbum)
			{
				nb.Img.Value = LrdIconResources.LrdSmartAlbumIconPath;
			}
			else if(ObjectForStoryboard)
			{
				nb.Img.Value = LrdIconResources.LrdStorybaordPath;
			}
			else if (ObjectForImportLog)
            {
				if (type == 1)
                {
					nb.Img.Value = LrdIconResources.LrdMediaIconPath;
				}
				else if (type == 2)
                {
					nb.Img.Value = LrdIconResources.LrdOpticalIconPath;
				}
				else
                {
					nb.Img.Value = LrdIconResources.LrdCameraIconPath;
				}
			}
			else
			{
				nb.Img.Value = LrdIconResources.LrdSmartAlbumPath;
			}

			nb.SetEvent();
			idList.Insert(0, nb);

			// Because the item is inserted first, a handler already finds it at index 0 of idList.
			if (ClickedAddButton != null)
			{
				if (b == true)
				{
					ClickedAddButton(this, nb);
				}
			}
			return nb;
		}

		/// <summary>
		/// VisibleName becomes both the shown value and AlbumName, and id is stored in Tag, which
		/// GetItem, DeleteItem and DropItems later read. The item is appended unless inTop is true.
		/// </summary>
		public LrdAlbumEditBoxVm AddItem<T>(string VisibleName, T id, bool inTop = false)
		{
			LrdAlbumEditBoxVm nb = new LrdAlbumEditBoxVm(this);
			nb.Value = VisibleName;
			nb.AlbumName = VisibleName;
			nb.SetEvent();
			if (ObjectForSmartAlbum)
			{
				nb.Img.Value = LrdIconResources.LrdSmartAlbumIconPath;
			}
			else if(ObjectForStoryboard)
			{
				nb.Img.Value = LrdIconResources.LrdStorybaordPath;
			}
			else if (ObjectForImportLog)
            {
				// The icon is loaded on a background task, and the id and the item go in through
				// the state tuple. The bitmap is frozen so the UI thread can use it, and it is set
				// through the dispatcher. A null icon falls back to the folder image. The item is
				// already in the list before the icon arrives.
				LrdGlobalData.GetInstance().TaskStart(Task.Factory.StartNew(arg_s =>
				{
					var s = arg_s as Tuple<LrdImportLogID, LrdAlbumEditBoxVm>;
					var ptr = DaysCore.GetImportLogIcon(LrdGlobalData.GetInstance().DB, s.Item1);
					var icon = LrdGUIHelper.GetIcon(ptr);
					icon?.Freeze();
					Application.Current.Dispatcher.BeginInvoke(new Action<BitmapFrame, LrdAlbumEditBoxVm>((im, itm) =>
					{
						if(im != null)
						{
							itm.SetBitmap(im);
						}
						else
						{
							itm.Img.Value = LrdIconResources.LrdFolderImagePath;
						}
					}), icon, s.Item2);
				}, new Tuple<LrdImportLogID, LrdAlbumEditBoxVm>(id as LrdImportLogID, nb)), "");
			}
			else
			{
				nb.Img.Value = LrdIconResources.LrdSmartAlbumPath;
			}

			nb.Tag.Value = id;

			if (inTop)
			{
				idList.Insert(0, nb);
			}
			else
			{
				idList.Add(nb);
			}
			return nb;
		}

		internal void LostFocusEventE(object sender, RoutedEventArgs e)
		{
			if (LostFocusEvent != null)
			{
				LostFocusEvent(sender, e);
			}
		}

		/// <summary>
		/// An item dragged from a panel is reordered within this list. Any other data is passed to
		/// DropItem, but only in album, smart album or storyboard mode.
		/// </summary>
		internal void DropItems(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(LrdAlbumEditBoxVm)))
			{
				LrdAlbumEditBoxVm evm = e.Data.GetData(typeof(LrdAlbumEditBoxVm)) as LrdAlbumEditBoxVm;
				if (evm == null)
				{
					return;
				}
				// A tag of a known id type is accepted only by the panel of the matching mode;
				// tags of any other type pass these checks.
				if (((LrdAlbumEditBoxVm)e.Data.GetData(typeof(LrdAlbumEditBoxVm))).Tag.Value as LrdSmartCatalogID != null)
				{
					if (!ObjectForSmartAlbum)
					{
						return;
					}
				}
				else if (((LrdAlbumEditBoxVm)e.Data.GetData(typeof(LrdAlbumEditBoxVm))).Tag.Value as LrdAlbumID != null)
				{
					if (!ObjectForAlbum)
					{
						return;
					}
				}
				else if (((LrdAlbumEditBoxVm)e.Data.GetData(typeof(LrdAlbumEditBoxVm))).Tag.Value as GarsavelStoryboardID != null)
				{
					if (!ObjectForStoryboard)
					{
						return;
					}
				}

				int n = idList.Count;

				//	drop point
				Point DropPoint = new Point();

				// The drop point comes back through the callback; if no receiver calls it,
				// DropPoint stays at (0,0), which with positive heights puts the item at index 0.
				NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_GetPosition.ToString(), new LrdMessageEventArgs(new Message(e)
					, new Action<object>((ret) =>
					{
						DropPoint = (Point)ret;
					})));


				int            p         = 0;
				// p counts items that lie wholly above the drop point, and the loop stops at the
				// first item that contains the point or lies below it. For example, with items at
				// y 0, 30 and 60, each 30 high, a drop at y 45 passes the first item (45 is not
				// below 30) and stops at the second (45 < 60), so p is 1.
				foreach (LrdAlbumEditBoxVm vm in idList)
				{
					try
					{
						Point pos = new Point();
						NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_GetControlPosition.ToString(), new LrdMessageEventArgs(new Message(vm.Tag.Value)
							, new Action<object>((ret) =>
							{
								pos = (Point)ret;
							})));
						if (DropPoint.Y < pos.Y + (vm.ActualHeight.Value / 2))
						{
							break;
						}
						if (DropPoint.Y < pos.Y + vm.ActualHeight.Value)
						{
							break;
						}
						// An item whose position lookup throws is not counted and does not stop
						// the loop.
						p++;
					}
					catch
					{
					}
				}

				// A drop below every item gives p == n. After Remove only n-1 items remain, so p
				// is clamped to n-1 and Insert appends the item at the end.
				if (p >= n)
				{
					p = n - 1;
				}
				idList.Remove(evm);
				idList.Insert(p, evm);

				// Each assigned bridge gets the whole new order. Each one casts every Tag to its
				// own id type, and a tag of another type makes that cast throw.
				if (ChangeItemOrder != null)
				{
					using (var vids = new ILrdAlbumIDVector())
					{
						foreach (LrdAlbumEditBoxVm vm in idList)
						{
							vids.Add((LrdAlbumID)vm.Tag.Value);
						}
						ChangeItemOrder(vids);
					}
				}

				if (ChangeSmartItemOrder != null)
				{
					using (var vids = new ILrdSmartCatalogIDVector())
					{
						foreach (LrdAlbumEditBoxVm vm in idList)
						{
							vids.Add((LrdSmartCatalogID)vm.Tag.Value);
						}
						ChangeSmartItemOrder(vids);
					}
				}

				if (ChangeStoryboardItemOrder != null)
				{
					using (var vids = new IGarsavelStoryboardIDVector())
					{
						foreach (LrdAlbumEditBoxVm vm in idList)
						{
							vids.Add((GarsavelStoryboardID)vm.Tag.Value);
						}
						ChangeStoryboardItemOrder(vids);
					}
				}

			}
			else
			{
				if (ObjectForAlbum == true || ObjectForSmartAlbum == true || ObjectForStoryboard == true)
				{
					if (DropItem != null)
					{
						DropItem(sender, e);
					}
				}
			}
		}

		/// <summary>
		/// Returns a separate list, so callers can go through it while idList changes.
		/// </summary>
		public List<LrdAlbumEditBoxVm> INItems()
		{
			List<LrdAlbumEditBoxVm> list = new List<LrdAlbumEditBoxVm>();
			foreach (var item in idList)
			{
				list.Add(item);
			}
			return list;
		}


		/// <summary>
		/// Removes by reference, and does nothing when the item is not in the list.
		/// </summary>
		public void DeleteItem(LrdAlbumEditBoxVm e)
		{
			int index = idList.IndexOf(e);
			if (index == -1)
			{
				return;
			}
			idList.RemoveAt(index);
		}
		public void Clear()
		{
			idList.Clear();
		}
		/// <summary>
		/// Matches the id against tags of the current mode's type and removes only the first match.
		/// The break is needed because removing from idList ends the foreach enumerator. In
		/// import-log mode nothing is removed.
		/// </summary>
		public void DeleteItem(ulong id)
		{
			foreach (var item in idList)
			{
				if (ObjectForAlbum)
				{
					if ((item.Tag.Value as LrdAlbumID)?.id == id)
					{
						idList.Remove(item);
						break;
					}
				}
				else if (ObjectForSmartAlbum)
				{
					if ((item.Tag.Value as LrdSmartCatalogID)?.id == id)
					{
						idList.Remove(item);
						break;
					}
				}
				else if(ObjectForStoryboard)
				{
					if ((item.Tag.Value as GarsavelStoryboardID)?.id == id)
					{
						idList.Remove(item);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Picks the cast by the string from the runtime type's ToString; any type that matches no
		/// case returns 0.
		/// </summary>
		static internal ulong GetID<T>(T obj) where T : class
		{
			switch (obj.GetType().ToString())
			{
				case "GarsavelStoryboardID":
					{
						var d = obj as GarsavelStoryboardID;
						return d.id;
					}
				case "LrdAssetID":
					{
						var d = obj as LrdAssetID;
						return d.id;
					}
				case "LrdSmartCatalogID":
					{
						var d = obj as LrdSmartCatalogID;
						return d.id;
					}
				case "LrdAlbumID":
					{
						var d = obj as LrdAlbumID;
						return d.id;
					}
				case "LrdImportLogID":
					{
						var d = obj as LrdImportLogID;
						return d.id;
					}
				default:
					break;
			}
			return 0;
		}

		/// <summary>
		/// Returns the first item whose tag has the same runtime type as id and the same numeric
		/// value from GetID, or null when there is none.
		/// </summary>
		public LrdAlbumEditBoxVm GetItem<T>(T id) where T : class
		{
			foreach (var item in idList)
			{
				// An item with no Tag is skipped, whatever id is being searched
				// for.
				if (item.Tag.Value == null)
				{
					continue;
				}
				if ((item.Tag.Value as T)?.GetType() == id.GetType())
				{
					if (GetID(item.Tag.Value as T) == GetID(id))
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Parses the item's count text; a missing item or text that is not an unsigned integer
		/// gives 0. For example, "12" gives 12 and "" gives 0.
		/// </summary>
		public uint GetItemCount<T>(T id) where T : class
		{
			var it = GetItem(id);
			if(it == null)
			{
				return 0;
			}
			string cts = it.GetCount();
			uint uct = 0;
			uint.TryParse(cts, out uct);
			return uct;
		}

		/// <summary>
		/// Items dragged from a panel get Move only in album or smart album mode, and only when the
		/// tag type matches; storyboard and import-log panels show None. For other data, a smart
		/// album panel refuses everything except the FolderItem and AssetsFolder formats, and other
		/// modes leave Effects unchanged.
		/// </summary>
		internal void DragOver_Expander(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(LrdAlbumEditBoxVm)))
			{
				LrdAlbumEditBoxVm evm = e.Data.GetData(typeof(LrdAlbumEditBoxVm)) as LrdAlbumEditBoxVm;
				if (evm == null)
				{
					return;
				}
				if (ObjectForAlbum)
				{
					var nowTag = evm.Tag.Value as LrdAlbumID;
					if (nowTag != null)
					{
						e.Effects = DragDropEffects.Move;
					}
					else
					{
						e.Effects = DragDropEffects.None;
					}
				}
				else if (ObjectForSmartAlbum)
				{
					LrdSmartCatalogID nowTag = evm.Tag.Value as LrdSmartCatalogID;
					if (nowTag != null)
					{
						e.Effects = DragDropEffects.Move;
					}
					else
					{
						e.Effects = DragDropEffects.None;
					}
				}
				else
				{
					e.Effects = DragDropEffects.None;
				}
			}
			else
			{
				if(!e.Data.GetDataPresent("FolderItem") && !e.Data.GetDataPresent("AssetsFolder"))
				{
					if(ObjectForSmartAlbum)
					{
						e.Effects = DragDropEffects.None;
					}
				}
			}
		}


		/// <summary>
		/// Each call flips the value, whatever sender is.
		/// </summary>
		public void ChangeColor(object sender)
		{
			ColorChange.Value = !ColorChange.Value;
		}

		/// <summary>
		/// Every read returns a new wrapper over the assigned command, so a command assigned after
		/// the search button bound it is still the one executed; until then it does nothing.
		/// </summary>
		public ICommand SearchCommand { get => new DelegateCommand
		{
			ExecuteHandler = obj => {
				_SearchCommand.Execute(obj);
			}, CanExecuteHandler = obj => {
				return _SearchCommand.CanExecute(obj);
			}
		};
		set => _SearchCommand = value; }
		ICommand _SearchCommand = new DelegateCommand();
	}
}
