using System;
using System.Collections.ObjectModel;
using System.Linq;
using Days.LrdUtility;
using Reactive.Bindings;

namespace Days.JalveRio
{
    /// <summary>
    /// Colour-space entry and list model of the update-properties window (resource "csvm"):
    /// allItems are the colour spaces that can be chosen, usedItems those the selected assets use
    /// now, CurrentItems what the combo box shows. Setting AssetIds rebuilds CurrentItems: the
    /// MultiString entry first when the assets use more than one colour space, then every
    /// choosable one; then the loading indicator is stopped.
    /// </summary>
    public class ColorMetaData : ViewModelsBase
    {
        private bool _IsEnableComboBox;

        public ObservableCollection<object> allItems { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> usedItems { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> CurrentItems { get; } = new ObservableCollection<object>();

        public ReactiveProperty<ILrdAssetIDVector> AssetIds { get; } = new ReactiveProperty<ILrdAssetIDVector>();

        /// <summary>
        /// Text shown when the assets use different colour spaces.
        /// </summary>
        public string MultiString;

        /// <summary>
        /// Id of the colour space chosen in the combo box.
        /// </summary>
        public ulong SelectedColorSpace { get; set; }

        public LrdPropertiesMainVM.JustCallingHandler stopCircleCalling;
        public Action<ulong> UpdataColorSpace;

        public bool IsEnableComboBox
        {
            get => _IsEnableComboBox;
            set { _IsEnableComboBox = value; OnPropertyChanged("IsEnableComboBox"); }
        }

        public ColorMetaData()
        {
            AssetIds.Subscribe(ids =>
            {
                if (ids == null)
                    return;
                CurrentItems.Clear();
                if (usedItems.Count > 1 && !string.IsNullOrEmpty(MultiString))
                    CurrentItems.Add(MultiString);
                foreach (var item in allItems.ToList())
                    CurrentItems.Add(item);
                stopCircleCalling?.Invoke();
            });
        }

        /// <summary>
        /// Hands the chosen colour space to the owner (UpdataColorSpace).
        /// </summary>
        public void changeColorSpace()
        {
            UpdataColorSpace?.Invoke(SelectedColorSpace);
        }
    }
}
