/*
 * Dialog that sets up a duplicate search. On load, it restores the last choices from the
 * three-entry LayoutSetting.DuplicateClips array (target, match-type bits, range bits). It enables
 * the catalog option only when an album or smart catalog is the current sidebar item. On close, it
 * writes the same array back. OK cancels any earlier executor and creates a new one with a
 * Dupsearch_Notify as its progress updater. It then sets the search type and a target criteria
 * built from the range and hidden-clip choices, and closes with DialogResult true. The executor
 * and notifier are static, so they outlive the window and are shared by all instances until
 * ExeDispose releases them.
 */
using Days.ClientApplication;
using Days.Properties;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.JalveRio;
using Days.LrdConstant;
using System.Windows.Threading;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdDuplicateClipsWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdDuplicateClipsWindow : Window
    {
        /// <summary>
        /// Static so the search started from OK survives after the dialog closes; it is replaced on
        /// every OK.
        /// </summary>
        private static ILrdDuplicateSearchExecutor Exe;
        private static Dupsearch_Notify DupNotify;

        public LrdDuplicateClipsWindow()
        {
            InitializeComponent();
        }

        public ILrdDuplicateSearchExecutor Executor
        {
            get
            {
                return Exe;
            }
        }

        private void win_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pressing the left button on ResGrid drags the window.
                ResGrid.MouseLeftButtonDown += delegate(object a, MouseButtonEventArgs ee)
                {
                    DragMove();
                };

                LrdGlobalData GD = LrdGlobalData.GetInstance();

                CatalogRadio.IsEnabled = true;
                // The cast assumes CurrentSideBarItem is set; a null value throws, and the outer
                // catch skips the rest of loading.
                if (((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem]) != LrdCurrentSideBar.Album && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] != LrdCurrentSideBar.Smart)
                {
                    CatalogRadio.IsEnabled = false;
                }
                
                // The same global entry is tried as an album ID and as a smart catalog ID; at most
                // one cast succeeds, and that catalog's name labels CatalogRadio.
                LrdAlbumID id = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdAlbumID;
                LrdSmartCatalogID SelectIDsc = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdSmartCatalogID;

                if (id != null)
                {
                    using (ILrdAssetAlbum Album = GD.DB.GetAlbum(id))
                    {
                        if (Album != null)
                        {
                            string catalogname = Album.GetName();
                            CatalogRadio.Content = Properties.Resources.RES_v07_strSelectedCatalog + " ( " + catalogname + " )";
                        }
                    }
                }

                if (SelectIDsc != null)
                {
                     using (ILrdAssetSmartCatalog SmartCatalog = GD.DB.GetSmartCatalog(SelectIDsc))
                    {
                        if (SmartCatalog != null)
                        {
                            string catalogname = SmartCatalog.GetName();
                            CatalogRadio.Content = Properties.Resources.RES_v07_strSelectedCatalog + " ( " + catalogname + " )";
                        }
                    }
                }

                LayoutSetting L = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                if (L != null)
                {
                    // Layout: [0] target (0 = match, otherwise library); [1] type bits 1 name, 2
                    // size, 4 modified time, 8 unique ID; [2] range bits 1 favorites, 2 catalog,
                    // 4096 hidden clips. Window_Closed writes the same layout, and OKButton_Click
                    // uses the same type bit values.
                    int[] para = L.DuplicateClips;
                    // Any length other than three leaves the XAML defaults untouched.
                    if (para == null || para.Count() != 3)
                    {
                        return;
                    }
                    // 検索対象
                    if (para[0] == 0)
                    {
                        MatchSearchRadio.IsChecked = true;
                    }
                    else
                    {
                        LibrarySearchRadio.IsChecked = true;
                    }
                    // 検索タイプ
                    int type = para[1];
                    // Example: type 5 (1 | 4) checks file name and modified time only.
                    if ((type & 1) > 0)
                    {
                        FileNameCheck.IsChecked = true;
                    }
                    if ((type & 2) > 0)
                    {
                        FileSizeCheck.IsChecked = true;
                    }
                    if ((type & 8) > 0)
                    {
                        UniqueIDCheck.IsChecked = true;
                    }
                    if ((type & 4) > 0)
                    {
                        ModifieddatetimeCheck.IsChecked = true;
                    }
                    // 検索範囲
                    int range = para[2];
                    if ((range & 4096) > 0)
                    {
                        HiddenClips.IsChecked = true;
                    }
                    if ((range & 0) > 0)
                    {
                        AllClipRadio.IsChecked = true;
                    }
                    else if ((range & 1) > 0)
                    {
                        FavoritesRadio.IsChecked = true;
                    }
                    else if ((range & 2) > 0 && (id != null || SelectIDsc != null))
                    {
                        // Catalog is restored only while an album or smart catalog is selected.
                        // Example: range 4098 checks HiddenClips and CatalogRadio, but with
                        // nothing selected it falls through to AllClipRadio.
                        CatalogRadio.IsChecked = true;
                    }
                    else 
                    { 
                        AllClipRadio.IsChecked = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes the shared executor and notifier and nulls both static fields, so Executor and
        /// Notify return null until the next OK.
        /// </summary>
        internal void ExeDispose()
        {
            try
            {
                if (Exe != null)
                {
                    Exe.Dispose();
                }
                if (DupNotify != null)
                {
                    DupNotify.Dispose();
                }
                Exe = null;
                DupNotify = null;
            }
            catch (System.ObjectDisposedException)
            {
            }
            catch (System.NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Notifier of the latest search, through which the caller can read the collected
        /// DuplicateList.
        /// </summary>
        public Dupsearch_Notify Notify
        {
            get
            {
                return DupNotify;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            // ここでキャンセル
            try
            {
                // A search still held from an earlier OK is cancelled before the field is
                // replaced; it is not disposed here.
                if (Exe != null)
                {
                    Exe.Cancel();
                    Exe = null;
                }
            }
            catch(System.ObjectDisposedException)
            {
            }

            // The notifier gets the owner cast to MainWindow; if the owner is not a MainWindow,
            // main is null and Update returns without showing progress.
            Exe = DaysCore.GetDuplicateSearchExecutor(GD.DB);

            DupNotify = new Dupsearch_Notify(Exe, Owner as MainWindow);
            Exe.SetProgressUpdater(DupNotify);

            // 検索対象
            ILrdDuplicateSearchExecutor.SearchType sType = ILrdDuplicateSearchExecutor.SearchType.Match;
            if (LibrarySearchRadio.IsChecked == true)
            {
                sType = ILrdDuplicateSearchExecutor.SearchType.Library;
            }
            // 検索タイプ
            const uint searchByFileName = 1;
            const uint searchByFileSize = 2;
            const uint searchByFileTime = 4;
            const uint searchByUniqueID = 8;
            // Example: file name and file size checked gives 1 | 2 = 3.
            uint searchByType = 0;
            if (FileNameCheck.IsChecked == true)
            {
                searchByType |= searchByFileName;
            }
            if (FileSizeCheck.IsChecked == true)
            {
                searchByType |= searchByFileSize;
            }
            if (ModifieddatetimeCheck.IsChecked == true)
            {
                searchByType |= searchByFileTime;
            }
            if (UniqueIDCheck.IsChecked == true)
            {
                searchByType |= searchByUniqueID;
            }
            Exe.SetSearchType(sType, searchByType);

            // Both criteria are disposed in finally, whether or not building the target threw.
            ILrdAssetCriteria criteriaForCatalog = null;
            ILrdAssetCriteria criteriaForDisplay = null;
             try
            {
                using (ILrdAssetCriteriaCreator db = GD.DB.GetAssetCriteriaCreator())
                {
                    LrdAlbumID id = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdAlbumID;
                    // 検索範囲
                    if (FavoritesRadio.IsChecked == true)
                    {
                        criteriaForCatalog = db.Favorite(1, true);
                    }
                    else if (CatalogRadio.IsChecked == true)
                    {
                        // An album selection takes precedence; the smart catalog's criteria are
                        // read only when the selection is not an album.
                        if (id != null)
                        {
                            criteriaForCatalog = db.AlbumID(id);
                        }
                        else
                        {
                            LrdSmartCatalogID SelectIDsc = GD[LrdGlobalConst.NowSelectedItemAlbumPane] as LrdSmartCatalogID;
                            if (SelectIDsc != null)
                            {
                                using (ILrdAssetSmartCatalog SmartCatalog = GD.DB.GetSmartCatalog(SelectIDsc))
                                {
                                    criteriaForCatalog = SmartCatalog.GetAssetCriteria();
                                }
                            }
                        }
                    }
                    // With HiddenClips unchecked, only displayed assets are targeted; with it
                    // checked, a Search criteria with empty text is used instead of the display
                    // filter.
                    if (HiddenClips.IsChecked == false)
                    {
                        criteriaForDisplay = db.NonDisplayFilter(ILrdAssetCriteriaCreator.NonDisplayFilterType.NonDisplayFilterType_Display);
                    }
                    else
                    {
                        criteriaForDisplay = db.Search(string.Empty);
                    }

                    // Without catalog criteria (All range, or Catalog with nothing selected), the
                    // display criteria alone is the target. Otherwise the two are joined with And
                    // into a temporary criteria that is disposed right after SetSearchTarget.
                    if (criteriaForCatalog == null)
                    {
                    Exe.SetSearchTarget(criteriaForDisplay);
                    }
                    else
                    {
                        using (ILrdAssetCriteria criteria = db.And(criteriaForCatalog, criteriaForDisplay))
                        {
                            Exe.SetSearchTarget(criteria);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (criteriaForCatalog != null)
                {
                    criteriaForCatalog.Dispose();
                }
                if (criteriaForDisplay != null)
                {
                    criteriaForDisplay.Dispose();
                }
             }
            // The dialog closes with true even when building the target threw, because that
            // exception is swallowed above.
            DialogResult = true;
        }

        /// <summary>
        /// Cancel and the X close the dialog without a search (false).
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Writes into the existing DuplicateClips array in place; a null or too-short array
        /// throws, and the catch drops the save.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                LayoutSetting L = LrdGlobalData.GetInstance()[LrdGlobalConst.LayoutSetting] as LayoutSetting;
                if (L != null)
                {
                    int[] para = L.DuplicateClips;
                    // 検索対象
                    if (MatchSearchRadio.IsChecked == true)
                    {
                        para[0] = 0;
                    }
                    else
                    {
                        para[0] = 1;
                    }
                    // 検索タイプ
                    int type = 0;
                    if (FileNameCheck.IsChecked == true)
                    {
                        type |= 1;
                    }
                    if (FileSizeCheck.IsChecked == true)
                    {
                        type |= 2;
                    }
                    if (UniqueIDCheck.IsChecked == true)
                    {
                        type |= 8;
                    }
                    if (ModifieddatetimeCheck.IsChecked == true)
                    {
                        type |= 4;
                    }
                    para[1] = type;
                    int range = 0;
                    if (HiddenClips.IsChecked == true)
                    {
                        range |= 4096;
                    }
                    // 検索範囲
                    if (AllClipRadio.IsChecked == true)
                    {
                        // All contributes no bit, so a saved range of 0 or 4096 means all clips.
                        range |= 0;
                    }
                    else if (FavoritesRadio.IsChecked == true)
                    {
                        range |= 1;
                    }
                    else if (CatalogRadio.IsChecked == true)
                    {
                        range |= 2;
                    }
                    para[2] = range;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps at least one match-type checkbox checked: if a click leaves none checked in
        /// SeachModeGridinside, the clicked checkbox is checked again.
        /// </summary>
        private void libtype_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SeachModeGridinside.Children.OfType<CheckBox>().FirstOrDefault(p => p.IsChecked == true) != null)
                {
                    return;
                }
                (sender as CheckBox).IsChecked = true;
            }
            catch (System.NullReferenceException)
            {
            }
        }
    }
}
