using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// View model of one smart search condition row (LrdSmartSearchControl): the category chosen in
    /// its combo, the text of a text category, the tags of a tag or type category, the period of a
    /// date category and the level of the favourite category.
    /// </summary>
    public class LrdSmartSearchControl_VM : ViewModelsBase
    {
        /// <summary>
        /// Category each open row has chosen, as its combo index + 1; a category taken by one row
        /// is disabled in the others' combos.
        /// </summary>
        internal static Dictionary<LrdSmartSearchControl_VM, int> SelectedCategory = new Dictionary<LrdSmartSearchControl_VM, int>();

        private readonly List<LrdSmartCategory> categories;
        private string _SelectedItem;
        private DateTime _StartDate = DateTime.Today;
        private DateTime _EndDate = DateTime.Today;
        private string _SearchString = string.Empty;
        private int _FavoriteLevel = 1;

        /// <summary>
        /// Names of the categories in the combo, in the order of the categories given.
        /// </summary>
        public ObservableCollection<string> insertItems { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// Tags offered by a tag category, and those chosen.
        /// </summary>
        public ObservableCollection<TagClass> TagListVM { get; private set; } = new ObservableCollection<TagClass>();
        public ObservableCollection<TagClass> SelectedTagItems { get; private set; } = new ObservableCollection<TagClass>();

        /// <summary>
        /// Category the row starts with.
        /// </summary>
        public string InitString { get; private set; }

        /// <summary>
        /// Set when the row's control has loaded.
        /// </summary>
        internal ManualResetEvent InitEvent { get; private set; } = new ManualResetEvent(false);

        /// <summary>
        /// Name of the chosen category; choosing one records it in SelectedCategory.
        /// </summary>
        public string SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                int index = insertItems.IndexOf(value);
                lock (SelectedCategory)
                {
                    if (index < 0) SelectedCategory.Remove(this);
                    else SelectedCategory[this] = index + 1;
                }
                UpdateTagList();
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("SelectedItemString");
                OnPropertyChanged("TextVisibility");
                OnPropertyChanged("FavoriteVisibility");
                OnPropertyChanged("TagVisibility");
            }
        }

        public string SelectedItemString => SelectedItem;

        /// <summary>
        /// Period of a date condition.
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; OnPropertyChanged("StartDate"); }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; OnPropertyChanged("EndDate"); }
        }

        /// <summary>
        /// Text of a text, file name or comment condition; the period chosen for a date condition.
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set { _SearchString = value; OnPropertyChanged("SearchString"); }
        }

        /// <summary>
        /// Level of a favourite condition (LrdSearchFavorite's stars): that level and above.
        /// </summary>
        public int FavoriteLevel
        {
            get { return _FavoriteLevel; }
            set { _FavoriteLevel = value; OnPropertyChanged("FavoriteLevel"); }
        }

        /// <summary>
        /// Parts of the row the chosen category uses: the text box, the favourite stars, the tag list.
        /// </summary>
        public Visibility TextVisibility => VisibleFor(LrdSmartCategory.Text, LrdSmartCategory.File, LrdSmartCategory.Comment, LrdSmartCategory.Date);
        public Visibility FavoriteVisibility => VisibleFor(LrdSmartCategory.Favorite);
        public Visibility TagVisibility => VisibleFor(LrdSmartCategory.Tag, LrdSmartCategory.Type);

        private Visibility VisibleFor(params LrdSmartCategory[] list)
        {
            return list.Contains(GetCurrentCategory()) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <param name="items">the categories the combo offers and their names</param>
        /// <param name="initString">name of the category the row starts with</param>
        public LrdSmartSearchControl_VM(IEnumerable<Tuple<LrdSmartCategory, string>> items, string initString)
        {
            categories = new List<LrdSmartCategory>();
            foreach (var item in items)
            {
                categories.Add(item.Item1);
                insertItems.Add(item.Item2);
            }
            InitString = initString;
        }

        /// <summary>
        /// Category of the chosen combo item; the first category while none is chosen.
        /// </summary>
        internal LrdSmartCategory GetCurrentCategory()
        {
            int index = insertItems.IndexOf(SelectedItem);
            if (index < 0 || index >= categories.Count) return categories.FirstOrDefault();
            return categories[index];
        }

        /// <summary>
        /// Offers the tags of the library for a tag category and the three asset types for a type
        /// category (the tag IDs 0, 1, 2 GetSelectedAssetType reads); none for the others.
        /// </summary>
        private void UpdateTagList()
        {
            SelectedTagItems.Clear();
            TagListVM.Clear();
            switch (GetCurrentCategory())
            {
                case LrdSmartCategory.Type:
                    TagListVM.Add(new TagClass(0, Properties.Resources.RES_v02_strPhoto));
                    TagListVM.Add(new TagClass(1, Properties.Resources.RES_v02_strMovie));
                    TagListVM.Add(new TagClass(2, Properties.Resources.RES_v03_strAudio));
                    break;
                case LrdSmartCategory.Tag:
                    var db = LrdGlobalData.GetInstance().DB;
                    if (db == null) break;
                    try
                    {
                        using (var tagIds = db.GetTagIDs())
                        {
                            foreach (GarsavelTagID id in tagIds)
                            {
                                using (var tag = db.GetTag(id))
                                    TagListVM.Add(new TagClass(id.id, tag.GetValue()));
                            }
                        }
                    }
                    catch (ILrdCoreException) { }
                    break;
            }
        }

        /// <summary>
        /// Lets the user pick the period of the condition; a cancelled dialog keeps it.
        /// </summary>
        internal void Calendar()
        {
            var dialog = new LrdSearchSelectCalendarWindow();
            dialog.Owner = Application.Current?.MainWindow;
            dialog.SetStartDate(StartDate);
            dialog.SetEndDate(EndDate);
            if (dialog.ShowDialog() == true)
            {
                StartDate = dialog.StartDate();
                EndDate = dialog.EndDate();
                SearchString = dialog.SelectDataString();
            }
        }
    }
}
