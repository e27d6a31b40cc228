/*
 * Holds the expanded or collapsed state of the sidebar's sections. Four sections use reactive
 * properties, which stay null until they are assigned. Library and folder use plain properties
 * that start expanded and raise change notification on every set.
 */
using Days.LrdUtility;
using Days.LrdConstant;
using Reactive.Bindings;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    public class sidebarExpanderSetting : ViewModelsBase
    {
        public ReactiveProperty<bool> IsCatalogExpanded { get; set; }
        public ReactiveProperty<bool> IsSmartCatalogExpanded { get; set; }
        public ReactiveProperty<bool> IsStoryboardExpanded { get; set; }
        public ReactiveProperty<bool> IsImporthistoryExpanded { get; set; }

        // =libraryとfolderに関してのみ直接接続のViewModelに変更
        private bool _IsLibraryExpanded = true;
        private bool _IsFolderExpanded = true;

        public bool IsLibraryExpanded
        {
            get { return _IsLibraryExpanded; }
            set
            {
                _IsLibraryExpanded = value;
                // Notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(IsLibraryExpanded));
            }
        }
        public bool IsFolderExpanded
        {
            get { return _IsFolderExpanded; }
            set
            {
                _IsFolderExpanded = value;
                OnPropertyChanged(nameof(IsFolderExpanded));
            }
        }
    }
}
