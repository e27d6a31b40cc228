using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Days.JalveRio;
using Days.LrdUtility;
using Days.Tools;
using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
    /// <summary>
    /// The search pane, column 2 of SearchGrid (LrdMainWindow_SearchButton opens it): the smart
    /// search rows, the calendar of the items shown and the storyboard search.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>The smart search rows of the pane.</summary>
        internal LrdSmartSearchListBox_VM SSLBVM = null;

        /// <summary>Opens (true) or closes the pane, the second flag without animation; LrdMainWindow_SearchButton hands it out.</summary>
        private Action<bool, bool> SearchPaneOpen = null;

        private void SearchGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (SSLBVM != null) return;

            var button = Interaction.GetBehaviors(SearchButton).OfType<LrdMainWindow_SearchButton>().FirstOrDefault();
            if (button != null)
            {
                button.main = this;
                SearchPaneOpen = button.AppendPropertyOpenAction;
            }

            SSLBVM = new LrdSmartSearchListBox_VM { Main_VM = MWVM };
            SSLBVM.AddCondition();
            SmartSearchList.DataContext = SSLBVM;

            // The storyboard search fills its list on a worker, adding under a lock on the list.
            BindingOperations.EnableCollectionSynchronization(MWVM.stroyboardsearch.shlist, MWVM.stroyboardsearch.shlist);
            StoryboardSearchList.ItemsSource = MWVM.stroyboardsearch.shlist;

            // After the side bar's own loading, so that its storyboard list is there.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SetStoryboardSearchCommand));
        }

        private void SearchPaneClose_Click(object sender, RoutedEventArgs e)
        {
            SearchPaneOpen?.Invoke(false, false);
        }

        private void SmartSearchButton_Click(object sender, RoutedEventArgs e)
        {
            SSLBVM?.Search();
        }

        private void SearchCalendar_Expanded(object sender, RoutedEventArgs e)
        {
            UpdateSearchCalendar();
        }

        /// <summary>
        /// The pane's calendar: a month (LrdCalendarControl) for each month the items shown fall in,
        /// newest first, each with its items on their days.
        /// </summary>
        private void UpdateSearchCalendar()
        {
            SearchCalendarPanel.Children.Clear();
            if (GD.PL == null) return;
            var months = GD.PL.getArray().Where(p => p != null && p.Guid != null)
                              .GroupBy(p => { DateTime d = LrdGUIHelper.GetDisplayDate(p); return new DateTime(d.Year, d.Month, 1); })
                              .OrderByDescending(p => p.Key);
            foreach (var month in months)
            {
                var calendar = new LrdCalendarControl(month.Key);
                SearchCalendarPanel.Children.Add(calendar);
                calendar.UpdatePhotos(month.ToList());
            }
        }

        private async void StoryboardSearchButton_Click(object sender, RoutedEventArgs e)
        {
            var search = MWVM.stroyboardsearch;
            await search.UpdateStoryboardCondition(StoryboardSearchText.Text, search.StartDate, search.EndDate);
        }

        /// <summary>
        /// Gives the search button of the side bar's storyboard list (LrdAlbumExpander) its command:
        /// it opens the pane at the storyboard search.
        /// </summary>
        internal void SetStoryboardSearchCommand()
        {
            var expanders = new List<LrdAlbumExpander>();
            VirtualTreeTools.FindVisualChild(AlbumPane, expanders);
            foreach (var expander in expanders.Where(p => p.vm != null && p.vm.IsStoryboardType))
            {
                expander.vm.SearchCommand = new DelegateCommand
                {
                    ExecuteHandler = obj =>
                    {
                        StoryboardSearchExpander.IsExpanded = true;
                        SearchPaneOpen?.Invoke(true, false);
                    }
                };
            }
        }
    }
}
