/*
 * A view model that holds one string selection, and notifies bindings whenever it changes.
 */
using Days.LrdUtility;


namespace Days.JalveRio
{
    public class ComboboxContextForUpdateProp : ViewModelsBase
    {
        private string _SelectedItemValue = string.Empty;
        public string SelectedItemValue
        {
            get => _SelectedItemValue;
            set
            {
                _SelectedItemValue = value;
                // The notification is raised on every assignment, even when the new value equals
                // the old one.
                OnPropertyChangedSync("SelectedItemValue");
            }
        }

    }
}
