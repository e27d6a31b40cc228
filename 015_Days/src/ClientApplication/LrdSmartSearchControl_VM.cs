using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Days.LrdConstant;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// View model of one smart search condition row (LrdSmartSearchControl): the category chosen in
    /// its combo, the tags of a tag category and the period of a date category.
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
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("SelectedItemString");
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
            }
        }
    }
}
