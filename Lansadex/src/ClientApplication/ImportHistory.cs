/*
 * Loads import-history rows from the catalog database, keeps undoable "add to album" commands,
 * drives a context menu for trashed items, and builds smart-search criteria from condition rows.
 * ImportHistorySearchVm runs one background search at a time. Each search cancels and waits for
 * the previous one, clears IHList and refills it with one LrdImportedHistory per matching import
 * log. AddToCatalogCommand keeps two asset vectors that invoke, undo and redo swap between, so the
 * album and the thumbnails stay in step. LrdSmartSearchListBox_VM turns each row into a criteria
 * object and And-joins them. The rows share the static SelectedCategory table so that two rows do
 * not start on the same category.
 */
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
namespace Days.ClientApplication
{
	/// <summary>
	/// One import-log row for display; every setter raises change notification under a literal
	/// name, so renaming a property also means changing its string.
	/// </summary>
	public class LrdImportedHistory : ViewModelsBase
	{
		private uint _ID;

		private string _Date;

		private uint _Count;

		/// <summary>
		/// The property skips repeated equal values and gives a new subscriber the current value at
		/// once.
		/// </summary>
		public ReactiveProperty<string> ListType { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);


		public uint ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
				OnPropertyChanged("ID");
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
				OnPropertyChanged("Name");
			}
		}

		public string Date
		{
			get
			{
				return _Date;
			}
			set
			{
				_Date = value;
				OnPropertyChanged("Date");
			}
		}

		public uint Count
		{
			get
			{
				return _Count;
			}
			set
			{
				_Count = value;
				OnPropertyChanged("Count");
			}
		}

		public string Size
		{
			get
			{
				return _Size;
			}
			set
			{
				_Size = value;
				OnPropertyChanged("Size");
			}
		}

		public string iType
		{
			get
			{
				return _iType;
			}
			set
			{
				_iType = value;
				OnPropertyChanged("iType");
			}
		}

		public string MediaType
		{
			get
			{
				return _MediaType;
			}
			set
			{
				_MediaType = value;
				OnPropertyChanged("MediaType");
			}
		}

		public string DestPath
		{
			get
			{
				return _DestPath;
			}
			set
			{
				_DestPath = value;
				OnPropertyChanged("DestPath");
			}
		}

		public string DelDate
		{
			get
			{
				return _DelDate;
			}
			set
			{
				_DelDate = value;
				OnPropertyChanged("DelDate");
			}
		}

		/// <summary>
		/// String fields start empty rather than null, so an unset Size, DestPath or DelDate binds
		/// as blank.
		/// </summary>
		private string _Name = string.Empty;

		private string _Size = string.Empty;

		private string _iType = string.Empty;

		private string _MediaType = string.Empty;

		private string _DestPath = string.Empty;

		private string _DelDate = string.Empty;
	}
	/// <summary>
	/// Observable so that the bound view sees each Clear and Add made by a search.
	/// </summary>
	public class ImportHistoryList : ObservableCollection<LrdImportedHistory>
	{
		public ImportHistoryList()
			: base()
		{
		}
	}
	public class ImportHistorySearchVm
	{
		internal ImportHistoryList IHList = new ImportHistoryList();

		private LrdGlobalData GD = LrdGlobalData.GetInstance();

		/// <summary>
		/// Token source of the running search; null once a search has ended without returning true.
		/// </summary>
		private CancellationTokenSource source = new CancellationTokenSource();

		/// <summary>
		/// The task of the running search, kept so the next call can wait for it to finish.
		/// </summary>
		private Task<bool> tsk = null;

		internal TaskFactory tf;

		/// <summary>
		/// Refreshes the deletion date of the listed row with this log ID; an ID with no row does
		/// nothing, and every exception is swallowed.
		/// </summary>
		internal void UpdateDeleteDate(LrdImportLogID id)
		{
			if (id == null)
			{
				return;
			}
			try
			{
				LrdImportedHistory lrdImportedHistory = IHList.FirstOrDefault((LrdImportedHistory p) => p.ID == id.id);
				if (lrdImportedHistory == null)
				{
					return;
				}
				using (ILrdImportLog importLog = GD.DB.GetImportLog(id))
				{
					ILrdAssetTime deletedDate = importLog.GetDeletedDate();
					if (deletedDate != null)
					{
						// Built from its parts to whole seconds; an out-of-range part would throw
						// and be swallowed below.
						DateTime date = new DateTime(deletedDate.GetYear(), deletedDate.GetMonth(), deletedDate.GetDay(), deletedDate.GetHour(), deletedDate.GetMinute(), deletedDate.GetSecond());
						lrdImportedHistory.DelDate = date.GetDateTimeDaysDefaultString(global::Days.Properties.Resources.Culture);
					}
				}
			}
			catch (InvalidCastException)
			{
			}
			catch (ILrdCoreException)
			{
			}
			catch
			{
			}
		}

		/// <summary>
		/// Cancels and waits for any running search, then starts a new one and blocks on its
		/// result, so each call returns with the list filled or the search stopped.
		/// </summary>
		internal void UpdateHistorySearchCondition(string name, DateTime _Start, DateTime _End)
		{
			if (tsk != null && source != null)
			{
				// Cancel then Wait, in that order, so two loops never add to IHList at the same
				// time.
				source.Cancel();
				tsk.Wait();
			}
			// Kept locally so the end of this call can tell whether source still belongs to it.
			CancellationTokenSource currentsource = new CancellationTokenSource();
			source = currentsource;
			try
			{
				// The three conditions go to the task as its state tuple, together with the token
				// of this search.
				tsk = GD.TaskStart(tf?.StartNew(delegate(object state)
				{
					IHList.Clear();
					Tuple<string, DateTime, DateTime> condition = state as Tuple<string, DateTime, DateTime>;
					string searchName = condition.Item1;
					DateTime startDate = condition.Item2;
					DateTime endDate = condition.Item3;
					using (ILrdImportLogCriteriaCreator lrdImportLogCriteriaCreator = GD.DB.GetImportLogCriteriaCreator())
					{
						// Only year, month and day are passed, so times of day on the start and
						// end dates play no part.
						using (ILrdImportLogCriteria dateCriteria = lrdImportLogCriteriaCreator.BetweenDate(startDate.Year, startDate.Month, startDate.Day, endDate.Year, endDate.Month, endDate.Day))
						{
							using (ILrdImportLogCriteria nameCriteria = lrdImportLogCriteriaCreator.Name(searchName))
							{
								// A log must match both the name and the date range.
								using (ILrdImportLogCriteria criteria = lrdImportLogCriteriaCreator.And(nameCriteria, dateCriteria))
								{
									using (ILrdImportLogIDVector importLogIDs = GD.DB.GetImportLogIDs(criteria))
									{
										using (ILrdAssetCriteriaCreator lrdAssetCriteriaCreator = GD.DB.GetAssetCriteriaCreator())
										{
											foreach (LrdImportLogID logID in importLogIDs)
											{
												// Checked before each log, so a cancelled search
												// stops after at most one more row; it reads the
												// field, which by then holds the token of this
												// search.
												if (source != null && source.Token.IsCancellationRequested)
												{
													break;
												}
												using (ILrdImportLog importLog = GD.DB.GetImportLog(logID))
												{
													using (ILrdAssetCriteria assetCriteria = lrdAssetCriteriaCreator.ImportLogID(logID))
													{
														LrdImportedHistory lrdImportedHistory = new LrdImportedHistory();
														lrdImportedHistory.ID = (uint)logID.id;
														// Number of assets whose import log is this one.
														lrdImportedHistory.Count = GD.DB.GetCountOfAsset(assetCriteria);
														ILrdAssetTime importDate = importLog.GetImportDate();
														DateTime date = new DateTime(importDate.GetYear(), importDate.GetMonth(), importDate.GetDay(), importDate.GetHour(), importDate.GetMinute(), importDate.GetSecond());
														lrdImportedHistory.Date = date.GetDateTimeDaysDefaultString(global::Days.Properties.Resources.Culture);
														lrdImportedHistory.Name = importLog.GetName();
														lrdImportedHistory.MediaType = importLog.GetFormatName();
														// Bulk imports get a label; any other import type
														// shows an empty type text.
														if (importLog.GetImportType() == ILrdImportLog.LrdImportLogProcessType.LrdImportAssetBulk)
														{
															lrdImportedHistory.iType = global::Days.Properties.Resources.RES_v03_strBulkImport;
														}
														else
														{
															lrdImportedHistory.iType = string.Empty;
														}
														ulong dataSize = importLog.GetDataSize();
														// StrFormatByteSizeEx writes into a 64-character
														// buffer and cuts off rather than rounds the digits
														// it drops, e.g. 1,500,000 bytes (1.4305 MB) gives
														// "1.43 MB".
														StringBuilder sizeText = new StringBuilder(64);
														global::Days.LrdGlobalDataName.LrdNative.StrFormatByteSizeEx(dataSize, global::Days.LrdGlobalDataName.SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, sizeText, (uint)sizeText.Capacity);
														lrdImportedHistory.Size = sizeText.ToString();
														// The destination is stored as a URI and shown as a
														// file path; with no URI, DestPath stays empty.
														string importDestinationURI = importLog.GetImportDestinationURI();
														if (!string.IsNullOrEmpty(importDestinationURI))
														{
															lrdImportedHistory.DestPath = DaysCore.ConvertURIToFilePath(importDestinationURI);
														}
														ILrdAssetTime deletedDate = importLog.GetDeletedDate();
														if (deletedDate != null)
														{
															DateTime deletedDateTime = new DateTime(deletedDate.GetYear(), deletedDate.GetMonth(), deletedDate.GetDay(), deletedDate.GetHour(), deletedDate.GetMinute(), deletedDate.GetSecond());
															lrdImportedHistory.DelDate = deletedDateTime.GetDateTimeDaysDefaultString(global::Days.Properties.Resources.Culture);
														}
														IHList.Add(lrdImportedHistory);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}, new Tuple<string, DateTime, DateTime>(name, _Start, _End), source.Token), MethodBase.GetCurrentMethod().Name);
				// Result blocks until the task ends; on true the method returns and leaves tsk and
				// source set for the next call to cancel.
				if (tsk.Result)
				{
					return;
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (ILrdCoreException)
			{
			}
			// Reached when the task returned false or threw a cancel or core exception.
			tsk = null;
			// The source is disposed only if no later call has replaced it in the meantime.
			if (currentsource == source)
			{
				source.Dispose();
				source = null;
			}
		}
	}
	/// <summary>
	/// Undoable addition of assets to one album; invoke adds, undo removes what was added, and redo
	/// adds again.
	/// </summary>
	public class AddToCatalogCommand : IUnRedoCommand, IDisposable
	{
		public delegate void SetNumberOfAssetUpdateHandler(LrdAlbumID id);

		public SetNumberOfAssetUpdateHandler SetNumberOfAssetUpdate;

		/// <summary>
		/// Assets to add; after undo it holds the result of RemoveAssets, which redo adds back.
		/// </summary>
		private ILrdAssetIDVector album_asset_vec;

		private LrdAlbumID album_id;

		/// <summary>
		/// What AddAssets returned, which undo removes.
		/// </summary>
		private ILrdAssetIDVector add_assets;

		private bool disposed;

		/// <summary>
		/// Copies the vector and the album ID, so the caller may dispose its own.
		/// </summary>
		public AddToCatalogCommand(ILrdAssetIDVector vec, LrdAlbumID id, SetNumberOfAssetUpdateHandler handle)
		{
			album_asset_vec = new ILrdAssetIDVector(vec);
			album_id = new LrdAlbumID(id.id);
			SetNumberOfAssetUpdate = handle;
		}

		/// <summary>
		/// True only when at least one asset was added; unlike undo and redo, it does not call
		/// SetNumberOfAssetUpdate.
		/// </summary>
		public bool invoke()
		{
			if (album_id != null && album_asset_vec != null && album_asset_vec.Count > 0)
			{
				using (ILrdAssetAlbum lrdAssetAlbum = LrdGlobalData.GetInstance().DB.GetAlbum(album_id))
				{
					add_assets = lrdAssetAlbum.AddAssets(album_asset_vec);
					if (add_assets.Count == 0)
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}

		public bool undo()
		{
			LrdGlobalData instance = LrdGlobalData.GetInstance();
			if (album_id != null && add_assets != null)
			{
				using (ILrdAssetAlbum lrdAssetAlbum = instance.DB.GetAlbum(album_id))
				{
					if (album_asset_vec != null)
					{
						album_asset_vec.Dispose();
					}
					// The old vector is released first, then replaced by the removed assets, so
					// that redo adds back the same set.
					album_asset_vec = lrdAssetAlbum.RemoveAssets(add_assets);
					if (SetNumberOfAssetUpdate != null)
					{
						SetNumberOfAssetUpdate(album_id);
					}
					// The removed items are dropped from the thumbnail list only while the album
					// pane shows this very album and the main window is found.
					if ((LrdConstant.LrdCurrentSideBar)instance[LrdConstant.LrdGlobalConst.CurrentSideBarItem] == LrdConstant.LrdCurrentSideBar.Album)
					{
						LrdAlbumID lrdAlbumID = instance[LrdConstant.LrdGlobalConst.NowSelectedItemAlbumPane] as LrdAlbumID;
						if (lrdAlbumID == null || lrdAlbumID != album_id)
						{
							return true;
						}
						LrdMenuCommand lrdMenuCommand = new LrdMenuCommand();
						if (!(Application.Current.MainWindow is MainWindow mainWindow))
						{
							return true;
						}
						lrdMenuCommand.removeFromListAction(instance.PL.FindItem(album_asset_vec), lrdMenuCommand, mainWindow);
					}
					// Outside the tagging side bar, the removed thumbnails lose their album mark.
					if ((LrdConstant.LrdCurrentSideBar)instance[LrdConstant.LrdGlobalConst.CurrentSideBarItem] != LrdConstant.LrdCurrentSideBar.Tagging)
					{
						instance.PL.FindItem(add_assets).ForEach(delegate(ImageFile p)
						{
							p.HasAlbum = Visibility.Collapsed;
						});
					}
					return true;
				}
			}
			return false;
		}

		public bool redo()
		{
			LrdGlobalData instance = LrdGlobalData.GetInstance();
			if (album_id != null && album_asset_vec != null)
			{
				using (ILrdAssetAlbum lrdAssetAlbum = instance.DB.GetAlbum(album_id))
				{
					// The old result is released before a new AddAssets replaces it.
					if (add_assets != null)
					{
						add_assets.Dispose();
					}
					add_assets = lrdAssetAlbum.AddAssets(album_asset_vec);
					if (SetNumberOfAssetUpdate != null)
					{
						SetNumberOfAssetUpdate(album_id);
					}
					// When the album pane shows this album, the thumbnail view is searched again
					// so that the added assets appear.
					if ((LrdConstant.LrdCurrentSideBar)instance[LrdConstant.LrdGlobalConst.CurrentSideBarItem] == LrdConstant.LrdCurrentSideBar.Album)
					{
						LrdAlbumID lrdAlbumID = instance[LrdConstant.LrdGlobalConst.NowSelectedItemAlbumPane] as LrdAlbumID;
						if (lrdAlbumID == null || lrdAlbumID != album_id)
						{
							return true;
						}
						LrdMenuCommand lrdMenuCommand = new LrdMenuCommand();
						if (!(Application.Current.MainWindow is MainWindow mainWindow))
						{
							return true;
						}
						mainWindow.MWVM.up.UpdateThumbnailViewAddSearch();
					}
					// Outside the tagging side bar, the thumbnails of the re-added assets get
					// their album mark back.
					if ((LrdConstant.LrdCurrentSideBar)instance[LrdConstant.LrdGlobalConst.CurrentSideBarItem] != LrdConstant.LrdCurrentSideBar.Tagging)
					{
						instance.PL.FindItem(album_asset_vec).ForEach(delegate(ImageFile p)
						{
							p.HasAlbum = Visibility.Visible;
						});
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Lower-case entry point that forwards to Dispose.
		/// </summary>
		public void dispose()
		{
			Dispose();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The handler is cleared on every call; the disposed flag stops the vectors and the ID
		/// from being released twice, and an ObjectDisposedException is only written to the
		/// console.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				SetNumberOfAssetUpdate = null;
				if (!disposed)
				{
					if (disposing)
					{
						if (album_asset_vec != null)
						{
							album_asset_vec.Dispose();
						}
						if (album_id != null)
						{
							album_id.Dispose();
						}
						if (add_assets != null)
						{
							add_assets.Dispose();
						}
					}
					disposed = true;
				}
			}
			catch (ObjectDisposedException)
			{
				Console.WriteLine("Dispose Error!");
			}
		}
	}
	public partial class LrdContextTrashboxR : ResourceDictionary
	{
		/// <summary>
		/// Set from the menu's tag each time it opens.
		/// </summary>
		internal bool FullScreenMode;

		private ContextMenu CMenu;

		private LrdGlobalData GD = LrdGlobalData.GetInstance();

		/// <summary>
		/// Holds the selected assets, keyed by string, taken from the menu's tag.
		/// </summary>
		private object Tag;

		/// <summary>
		/// Expects the menu's Tag to be a tuple of (full-screen flag, selected assets, whether the
		/// selection toggle shows); a missing or other tag throws NullReferenceException, which is
		/// caught, and the menu is still made opaque.
		/// </summary>
		private void ContextMenu_Opened_normal(object sender, RoutedEventArgs e)
		{
			CMenu = sender as ContextMenu;
			try
			{
				Tuple<bool, Dictionary<string, LrdAssetID>, bool> menuState = CMenu.Tag as Tuple<bool, Dictionary<string, LrdAssetID>, bool>;
				Tag = menuState.Item2;
				FullScreenMode = menuState.Item1;
				if (menuState.Item3)
				{
					SelectMulti.Visibility = Visibility.Visible;
					// Without an application object it returns here, before the preview and delete
					// entries are set and before the opacity change.
					if (Application.Current == null)
					{
						return;
					}
					if (Application.Current.MainWindow is MainWindow mainWindow)
					{
						if (mainWindow.IsMultiSelection)
						{
							SelectMulti.Header = global::Days.Properties.Resources.RES_v03_strModeTouchSelectionRelease;
						}
						else
						{
							SelectMulti.Header = global::Days.Properties.Resources.RES_v03_strModeTouchSelection;
						}
					}
				}
				else
				{
					SelectMulti.Visibility = Visibility.Collapsed;
				}
				if (FullScreenMode)
				{
					SettingButton1.Header = global::Days.Properties.Resources.RES_strEndPreview;
				}
				else
				{
					SettingButton1.Header = global::Days.Properties.Resources.RES_strdoPreview + "...";
				}
				// Deleting is allowed unless any selected asset came from a bulk import.
				DeleteFileMenu.Header = GetDeleteFileMenuHeader();
				DeleteFileMenu.IsEnabled = true;
				IEnumerable<LrdAssetID> source = (Tag as Dictionary<string, LrdAssetID>).Select((KeyValuePair<string, LrdAssetID> p) => p.Value);
				if (source.Count() > 0)
				{
					using (ILrdAssetIDVector assetIDVector = new ILrdAssetIDVector(source.ToArray()))
					{
						if (GD.DB.IsIncludeImportProcessType(assetIDVector, ILrdImportLog.LrdImportLogProcessType.LrdImportAssetBulk))
						{
							DeleteFileMenu.IsEnabled = false;
						}
					}
				}
			}
			catch (NullReferenceException)
			{
			}
			catch (ILrdCoreException)
			{
			}
			if (CMenu != null)
			{
				CMenu.Opacity = 1.0;
			}
		}

		/// <summary>
		/// Picks the delete-menu text from a file count and an album count; a null Tag throws here,
		/// which the opener catches.
		/// </summary>
		private string GetDeleteFileMenuHeader()
		{
			Dictionary<string, LrdAssetID> dictionary = Tag as Dictionary<string, LrdAssetID>;
			int fileCount = 0;
			int albumCount = 0;
			fileCount = dictionary.Count;
			if (0 < albumCount && 0 < fileCount)
			{
				return global::Days.Properties.Resources.RES_v03_strDeleteFileAndAlbum;
			}
			if (0 < albumCount)
			{
				return global::Days.Properties.Resources.RES_v03_strDeleteAlbum;
			}
			return global::Days.Properties.Resources.RES_v03_strDeleteFile;
		}

		/// <summary>
		/// Switches the main window's multi-selection mode on or off, whichever it is not in now.
		/// </summary>
		private void SelectMutlClipClick(object sender, RoutedEventArgs e)
		{
			if (Application.Current == null)
			{
				return;
			}
			if (!(Application.Current.MainWindow is MainWindow mainWindow))
			{
				return;
			}
			if (!mainWindow.IsMultiSelection)
			{
				mainWindow.SetSelectionMode(true);
			}
			else
			{
				mainWindow.SetSelectionMode(false);
			}
		}
	}
	public class LrdSmartSearchListBox_VM : ViewModelsBase
	{
		private LrdSmartSearchControl_VM _ToObject;

		public ObservableCollection<LrdSmartSearchControl_VM> SearchBoxCollection { get; set; } = new ObservableCollection<LrdSmartSearchControl_VM>();


		public MainWindow_VM Main_VM { get; set; }

		public LrdSmartSearchControl_VM ToObject
		{
			get
			{
				return _ToObject;
			}
			set
			{
				_ToObject = value;
				OnPropertyChanged("ToObject");
			}
		}

		/// <summary>
		/// Zero-based row index; -1 for null or for a row not in the collection.
		/// </summary>
		internal int CurrentPostion(LrdSmartSearchControl_VM vm)
		{
			if (vm == null)
			{
				return -1;
			}
			return SearchBoxCollection.IndexOf(vm);
		}

		/// <summary>
		/// ElementAt throws for an index outside the collection.
		/// </summary>
		internal LrdSmartSearchControl_VM this[int index] => SearchBoxCollection.ElementAt(index);

		/// <summary>
		/// The categories a row offers, with their names: the conditions MakeCriteria turns into
		/// criteria.
		/// </summary>
		private static List<Tuple<LrdConstant.LrdSmartCategory, string>> Categories()
		{
			return new List<Tuple<LrdConstant.LrdSmartCategory, string>>
			{
				Tuple.Create(LrdConstant.LrdSmartCategory.Text, global::Days.Properties.Resources.RES_strSearch),
				Tuple.Create(LrdConstant.LrdSmartCategory.File, global::Days.Properties.Resources.RES_strFile),
				Tuple.Create(LrdConstant.LrdSmartCategory.Comment, global::Days.Properties.Resources.RES_strComment),
				Tuple.Create(LrdConstant.LrdSmartCategory.Date, global::Days.Properties.Resources.RES_strShootDate),
				Tuple.Create(LrdConstant.LrdSmartCategory.Favorite, global::Days.Properties.Resources.RES_strMyfavorite),
				Tuple.Create(LrdConstant.LrdSmartCategory.Type, global::Days.Properties.Resources.RES_v03_strType),
				Tuple.Create(LrdConstant.LrdSmartCategory.Tag, global::Days.Properties.Resources.RES_strTags),
			};
		}

		/// <summary>
		/// Adds a row after vm (at the end when vm is null), starting with the first category no
		/// other row has chosen; with every category chosen no row is added.
		/// </summary>
		internal void AddCondition(LrdSmartSearchControl_VM vm = null)
		{
			List<Tuple<LrdConstant.LrdSmartCategory, string>> items = Categories();
			string init;
			// SelectedCategory is a static table shared by all rows, so reads and writes to it are
			// locked on it. Its values are category positions counted from 1, hence i + 1 below.
			lock (LrdSmartSearchControl_VM.SelectedCategory)
			{
				List<int> used = LrdSmartSearchControl_VM.SelectedCategory.Values.ToList();
				// For example, with values {1, 4} in use, Text (position 1) is skipped and File
				// (position 2) becomes the first category.
				init = items.Where((p, i) => !used.Contains(i + 1)).Select(p => p.Item2).FirstOrDefault();
			}
			if (init == null)
			{
				return;
			}
			LrdSmartSearchControl_VM row = new LrdSmartSearchControl_VM(items, init);
			row.SelectedItem = init;
			int index = CurrentPostion(vm);
			// A row after the one at index 2 goes to index 3; when vm is null or not found, the
			// row goes to the end.
			SearchBoxCollection.Insert((index < 0) ? SearchBoxCollection.Count : index + 1, row);
		}

		/// <summary>
		/// Removes a row; the last one is replaced by a new empty row.
		/// </summary>
		internal void RemoveCondition(LrdSmartSearchControl_VM vm)
		{
			if (vm == null)
			{
				return;
			}
			lock (LrdSmartSearchControl_VM.SelectedCategory)
			{
				// Frees the row's category, so a later AddCondition can offer it again.
				LrdSmartSearchControl_VM.SelectedCategory.Remove(vm);
			}
			SearchBoxCollection.Remove(vm);
			if (SearchBoxCollection.Count == 0)
			{
				AddCondition();
			}
		}

		/// <summary>
		/// Shows the assets the rows' conditions find (all assets when no row holds one).
		/// </summary>
		internal void Search()
		{
			if (Main_VM == null)
			{
				return;
			}
			try
			{
				Main_VM.up.UpdateThumbnailView(MakeCriteria());
			}
			catch (ILrdCoreException)
			{
			}
		}

		/// <summary>
		/// The conditions of all rows joined with And; null when no row holds a condition.
		/// </summary>
		internal ILrdAssetCriteria MakeCriteria()
		{
			using (ILrdAssetCriteriaCreator creator = LrdGlobalData.GetInstance().DB.GetAssetCriteriaCreator())
			{
				ILrdAssetCriteria result = null;
				foreach (LrdSmartSearchControl_VM item in SearchBoxCollection)
				{
					ILrdAssetCriteria criteria = MakeCriteria(creator, item);
					if (criteria == null)
					{
						continue;
					}
					// With rows A, B and C, where B holds no condition, the result is A And C.
					result = Join(result, criteria, creator.And);
				}
				return result;
			}
		}

		/// <summary>
		/// left joined with right (both released), or right alone when there is no left yet.
		/// </summary>
		private static ILrdAssetCriteria Join(ILrdAssetCriteria left, ILrdAssetCriteria right, Func<ILrdAssetCriteria, ILrdAssetCriteria, ILrdAssetCriteria> join)
		{
			if (left == null)
			{
				return right;
			}
			using (left)
			using (right)
			{
				return join(left, right);
			}
		}

		/// <summary>
		/// The condition of one row: its text, period, favourite level, asset types or tags; null
		/// when the row holds none (an empty text, no tag chosen).
		/// </summary>
		private ILrdAssetCriteria MakeCriteria(ILrdAssetCriteriaCreator creator, LrdSmartSearchControl_VM item)
		{
			string text = item.SearchString;
			switch (item.GetCurrentCategory())
			{
				case LrdConstant.LrdSmartCategory.Text:
					return string.IsNullOrEmpty(text) ? null : creator.Search(text);
				case LrdConstant.LrdSmartCategory.File:
					return string.IsNullOrEmpty(text) ? null : creator.FileName(text);
				case LrdConstant.LrdSmartCategory.Comment:
					return string.IsNullOrEmpty(text) ? null : creator.Comment(text);
				case LrdConstant.LrdSmartCategory.Date:
					// Only the day parts of the two dates are used.
					return creator.BetweenDate(item.StartDate.Year, item.StartDate.Month, item.StartDate.Day, item.EndDate.Year, item.EndDate.Month, item.EndDate.Day);
				case LrdConstant.LrdSmartCategory.Favorite:
					return creator.Favorite(item.FavoriteLevel, true);
				case LrdConstant.LrdSmartCategory.Type:
				{
					// One bit per asset type, 1 << type (Movie 0x1, Still 0x2, Audio 0x4): the types
					// chosen are joined with Or.
					int assetType = GetSelectedAssetType();
					ILrdAssetCriteria criteria = null;
					foreach (LrdAssetType type in Enum.GetValues(typeof(LrdAssetType)))
					{
						// A type passes when the bit 1 << its numeric value is set. For example,
						// 0x6 admits values 1 and 2 and skips 0; a value of 0 returns null, so the
						// row adds no condition.
						if ((assetType & (1 << (int)type)) == 0)
						{
							continue;
						}
						criteria = Join(criteria, creator.AssetType(type), creator.Or);
					}
					return criteria;
				}
				case LrdConstant.LrdSmartCategory.Tag:
				{
					// With no tags chosen, the row gives no condition.
					if (item.SelectedTagItems.Count == 0)
					{
						return null;
					}
					using (ILrdTagIDVector tagIDs = new ILrdTagIDVector())
					{
						foreach (TagClass tag in item.SelectedTagItems)
						{
							using (GarsavelTagID id = new GarsavelTagID(tag.TagID))
							{
								tagIDs.Add(id);
							}
						}
						// The asset must carry every chosen tag.
						return creator.TagIDs(tagIDs, LrdArrayOperatorType.LrdArrayOperatorAnd);
					}
				}
				default:
					return null;
			}
		}

		/// <summary>
		/// Bit mask of the asset types chosen in the first Type row; the values come from that
		/// row's selected items.
		/// </summary>
		internal int GetSelectedAssetType()
		{
			int assetType = 0;
			foreach (LrdSmartSearchControl_VM item in SearchBoxCollection)
			{
				if (item.GetCurrentCategory() == LrdConstant.LrdSmartCategory.Type)
				{
					foreach (TagClass selectedTagItem in item.SelectedTagItems)
					{
						// TagID 0 maps to 0x2, 1 to 0x1 and 2 to 0x4, so choosing IDs 0 and 2
						// gives 0x6; other IDs add nothing.
						if (selectedTagItem.TagID == 0L)
						{
							assetType |= 0x2;
						}
						else if (selectedTagItem.TagID == 1L)
						{
							assetType |= 0x1;
						}
						else if (selectedTagItem.TagID == 2L)
						{
							assetType |= 0x4;
						}
					}
					// Returns at the first Type row, so later Type rows are never read.
					return assetType;
				}
			}
			// With no Type row, 7 sets all three bits.
			return 7;
		}
	}
}
