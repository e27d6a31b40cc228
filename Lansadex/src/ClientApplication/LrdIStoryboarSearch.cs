/*
 * Holds the results of a storyboard search for display. Each LrdIStoryboarSearch is one result row
 * whose reactive fields the view binds to, and StroyBoardSearchVm keeps the rows in shlist, along
 * with the search period and the one search in flight. UpdateStoryboardCondition cancels and waits
 * for any running search and clears the list. It then asks the media controller, on the task
 * factory tf, for storyboards matching the text and period, adding one row per result. The Update
 * methods patch a single existing row found by its ID.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Reactive.Bindings;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Days.LrdUtility;
namespace Days.ClientApplication
{
    /// <summary>
    /// One result row; rows filled by the search below have ListType set to "Storyboard".
    /// </summary>
    public class LrdIStoryboarSearch : ViewModelsBase
    {
        /// <summary>
        /// Row key that the Update methods match against.
        /// </summary>
        public ReactiveProperty<uint> ID { get; private set; } = new ReactiveProperty<uint>(0, ReactivePropertyMode.Default);
        public ReactiveProperty<string> Name { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);
        public ReactiveProperty<string> Date { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);
        public ReactiveProperty<uint> Count { get; private set; } = new ReactiveProperty<uint>(0, ReactivePropertyMode.Default);
        public ReactiveProperty<string> Size { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);
        public ReactiveProperty<string> Duration { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);
        public ReactiveProperty<string> Comment { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);

        public ReactiveProperty<string> ListType { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.Default);

        public object Tag; // [reserved property]
    }


    public class StroyBoardSearchVm : ViewModelsBase
    {
        /// <summary>
        /// Shared global data; the media controller is looked up from it at the start of each
        /// search.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Not set in this class; the search is started through whatever factory the owner assigns.
        /// </summary>
        internal TaskFactory tf;
        /// <summary>
        /// Result rows; the background search clears and adds to this collection under
        /// lock(shlist).
        /// </summary>
        internal LrdIStoryboarSearchlist shlist = new LrdIStoryboarSearchlist();
        /// <summary>
        /// With today in year Y, the start is the first of January of year Y minus 34.
        /// </summary>
        private DateTime _StartDate = new DateTime(DateTime.Today.Year - 34, 1, 1);
        private DateTime _EndDate = DateTime.Today;

        /// <summary>
        /// Period of the search (the search pane's calendar dialog sets it); it starts as the
        /// dialog's whole range, from January of its oldest year to today.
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
        public class LrdIStoryboarSearchlist : ObservableCollection<LrdIStoryboarSearch>
        { }
        /// <summary>
        /// Together with tsk_s this describes the search in flight; both are reset to null when a
        /// search ends without having been replaced.
        /// </summary>
        private CancellationTokenSource source_s = new CancellationTokenSource();
        private Task<bool> tsk_s = null;
        /// <summary>
        /// Each Update method finds the first row whose ID equals the given ID and sets one field;
        /// an unknown ID changes nothing.
        /// </summary>
        internal void UpdateStoryboarName(string _dat, UInt64 _id)
        {
            var _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Name.Value = _dat;
        }
        internal void UpdateStoryboarDate(string _dat, UInt64 _id)
        {
            LrdIStoryboarSearch _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Date.Value = _dat;
        }
        internal void UpdateStoryboardNumberOf(uint _dat, UInt64 _id)
        {
            var _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Count.Value = _dat;
        }
        internal void UpdateStoryboarComment(string _com, UInt64 _id)
        {
            var _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Comment.Value = _com;
        }
        internal void UpdateStoryboarDuration(string _dat, UInt64 _id)
        {
            var _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Duration.Value = _dat;
        }
        /// <summary>
        /// The preset value goes into Size, the same field the search fills with the current
        /// preset's item name.
        /// </summary>
        internal void UpdateStoryboarPreset(string _dat, UInt64 _id)
        {
            var _updObj = shlist.FirstOrDefault(p => p.ID.Value == _id);
            if (_updObj == null) { return; }
            _updObj.Size.Value = _dat;
        }
        /// <summary>
        /// Runs one search for the text within the period from Start to End, replacing the previous
        /// results.
        /// </summary>
        internal async Task UpdateStoryboardCondition(string searchText, DateTime Start, DateTime End)
        {
            CancellationTokenSource tsource = null;
            try
            {
                if (tsk_s != null && this.source_s != null)
                {
                    // The previous search is cancelled and waited for before anything else, so two
                    // searches never fill shlist at once.
                    this.source_s.Cancel();
                    tsk_s.Wait();
                }

                // Cleared on the calling thread before the new task starts, and again inside the
                // task under the lock.
                shlist.Clear();
                tsource = new CancellationTokenSource();
                this.source_s = tsource;

                // The search text is passed as the task state and the new token as its
                // cancellation token; GD.TaskStart receives the task together with this method's
                // name.
                this.tsk_s = GD.TaskStart(tf?.StartNew(new Action<object>(a =>
                {
                    string text = (string)a;
                    var _media = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                    if (_media == null) return;
                    // The criteria combine a last-write date range (by year, month and day) with a
                    // text match through And; all of them and the ID vector are disposed when the
                    // loop ends.
                    using (IGarsavelStoryboardCriteriaCreator _creator = _media.GetStoryboardCriteriaCreator())
                    using (IGarsavelStoryboardCriteria dateCriteria = _creator.BetweenLastWriteDate(Start.Year, Start.Month, Start.Day, End.Year, End.Month, End.Day))
                    using (IGarsavelStoryboardCriteria txt = _creator.Text(text))
                    using (IGarsavelStoryboardCriteria and = _creator.And(dateCriteria, txt))
                    using (IGarsavelStoryboardIDVector _searchedList = _media.GetStoryboardIDs(and))
                    {
                        lock (shlist)
                        {
                            shlist.Clear();
                        }
                        foreach (var _id in _searchedList)
                        {
                            // Cancellation is checked once per result, so a cancelled search stops
                            // between rows and keeps the rows it has already added.
                            if (tsource.Token.IsCancellationRequested) { return; }

                            LrdIStoryboarSearch _sbTemp = new LrdIStoryboarSearch();
                            using (ILrdStoryboard lrdstoryboard = _media.GetStoryboard(_id))
                            {
                                using (ILrdStoryboardPresetManager presetManager = DaysCore.CreatePresetManager())
                                using (ILrdStoryboardSequencePresetVector presets = presetManager.GetPresets(lrdstoryboard))
                                {
                                    // The preset manager's current index picks which preset's item
                                    // name becomes Size.
                                    uint index = presetManager.GetCurrentStoryboardIndex();

                                    _sbTemp.ID.Value = (uint)_id.id;
                                    _sbTemp.Name.Value = lrdstoryboard.GetName();
                                    _sbTemp.Count.Value = _media.GetStoryboardNumberOfClips(_id);
                                    _sbTemp.Comment.Value = lrdstoryboard.GetComment();
                                    _sbTemp.Duration.Value = lrdstoryboard.GetDurationString();

                                    ILrdAssetTime lastWriteDate = lrdstoryboard.GetLastWriteDate();
                                    // Rebuilds the last-write time to the second and formats it
                                    // with the general "G" pattern in the application's resource
                                    // culture.
                                    DateTime timeTemp = new DateTime(lastWriteDate.GetYear(), lastWriteDate.GetMonth(), lastWriteDate.GetDay(), lastWriteDate.GetHour(), lastWriteDate.GetMinute(), lastWriteDate.GetSecond());
                                    _sbTemp.Date.Value = timeTemp.ToString("G", Properties.Resources.Culture);

                                    ILrdStoryboardSequencePreset preset = presets.ElementAt((int)index);
                                    _sbTemp.Size.Value = preset.GetItemName();

                                    _sbTemp.ListType.Value = "Storyboard";
                                }
                            }

                            // Rows are added one at a time as they are built, so the list fills
                            // progressively.
                            lock (shlist)
                            {
                                shlist.Add(_sbTemp);
                            }
                        }
                        return;
                    }
                }), searchText, this.source_s.Token), MethodBase.GetCurrentMethod().Name);

                // A true result returns at once and leaves source_s and tsk_s set for the next
                // call to cancel; otherwise, and after a caught cancellation or core exception,
                // cleanup follows.
                if (await this.tsk_s) { return; }
            }
            catch (OperationCanceledException) { }
            catch (ILrdCoreException) { }

            // Shared state is cleared only if no newer search has replaced source_s meanwhile, so
            // a finished older search cannot dispose the newer search's token source.
            if (tsource == source_s)
            {
                this.tsk_s = null;
                this.source_s.Dispose();
                this.source_s = null;
            }
        }
    }


}
