/*
 * Bindable state for one menu entry. The command raises change notification through
 * OnPropertyChanged, and each remaining value lives in a ReactiveProperty.
 */
using Days.LrdGlobalDataName;
using GalsaVia;
using Days.LrdUtility;
using Reactive.Bindings;
using System.CodeDom;
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication
{
    public class MenuItemContextSet : ViewModelsBase
    {
        private ICommand _CommandMenu = null;
        /// <summary>
        /// Replacing the command raises PropertyChanged("CommandMenu"), so bound menus pick up the
        /// new instance.
        /// </summary>
        public ICommand CommandMenu
        {
            get { return _CommandMenu; }
            set { _CommandMenu = value; OnPropertyChanged("CommandMenu"); }
        }

        /// <summary>
        /// DistinctUntilChanged suppresses notification when a value equal to the current one is
        /// set. RaiseLatestValueOnSubscribe sends the current value to each new subscriber at once.
        /// </summary>
        public ReactiveProperty<string> name { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        public ReactiveProperty<string> DisplayName { get; private set; } = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        /// <summary>
        /// Tag uses the default constructor and no explicit mode or initial value, unlike the
        /// properties around it.
        /// </summary>
        public ReactiveProperty<object> Tag { get; private set;}= new();
        public ReactiveProperty<bool> IsEnabled { get; private set; } = new ReactiveProperty<bool>(true, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        /// <summary>
        /// Only IsChecked has a public setter, so the whole ReactiveProperty instance can be
        /// replaced. The setter raises no change notification.
        /// </summary>
        public ReactiveProperty<bool> IsChecked { get; set; } = new ReactiveProperty<bool> (false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        public ReactiveProperty<Visibility> Visibility { get; private set; } = new ReactiveProperty<Visibility> (System.Windows.Visibility.Visible, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        /// <summary>
        /// Starts false, so an entry is an ordinary item unless set otherwise.
        /// </summary>
        public ReactiveProperty<bool> IsSeparator { get; private set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

    }
}
