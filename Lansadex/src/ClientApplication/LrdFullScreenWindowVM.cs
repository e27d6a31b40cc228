/*
 * View model for a full-screen window that exposes reactive properties a view can bind to: window
 * state, list opacity, slider bounds and the visibility of the slider and frame. The constructor
 * creates an LrdThumbanilControlForFullScreenVm. setImage looks up the main window view model in
 * the global data store and may broadcast a notification asking for the given image to be
 * selected. MinMaxSliderValue is a backing-field property that raises its own change notification.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Days.LrdGlobalDataName;
using Days.Tools;
using System.Windows.Controls;
using Days.LrdImageItem;
using EvnoTo;
using Reactive.Bindings;

namespace Days.ClientApplication
{
    public class LrdFullScreenWindowVM : Days.LrdUtility.ViewModelsBase
    {

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        public LrdThumbanilControlForFullScreenVm thumVM = null;

        public LrdFullScreenWindowVM()
        {
            thumVM = new LrdThumbanilControlForFullScreenVm();
        }

        /// <summary>
        /// The initial value is Minimized, not the enum default Normal.
        /// </summary>
        public ReactiveProperty<System.Windows.WindowState> FullScreenState { get; private set; } = new ReactiveProperty<WindowState>(System.Windows.WindowState.Minimized);

        public ReactiveProperty<double> ThumbnailListOpacity { get; private set; } = new ReactiveProperty<double>();

        public LrdImageItem.ImageFile SelectedItemOfFullScreenList { set; get; } = null;
        public bool IsAboveBrowser = true;

        private double _MinMaxSliderValue = 0;
        public ReactiveProperty<double> MinMaxSliderMaxValue { get; private set; } = new ReactiveProperty<double>();
        public ReactiveProperty<double> MinMaxSliderMinValue { get; private set; } = new ReactiveProperty<double>();
        public ReactiveProperty<Visibility> MinMaxSliderVisible { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Visible);
        public ReactiveProperty<Visibility> FrameVisible { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Visible);
        public void setImage(System.Tuple<ImageFile, bool> tup)
        {

            
            // Reads the main window view model from the global data singleton under the
            // MainViewMode key, not from the MWVM field.
            var miniVM = GD[LrdConstant.LrdGlobalConst.MainViewMode] as MainWindow_VM;

            var minPreviewImage = miniVM.GetPreviewImage();

            // When Item2 is true, nothing is sent. Otherwise the message is sent only if the file
            // differs from the current preview image, so picking the file already previewed sends
            // nothing.
            if (!tup.Item2)
                if (minPreviewImage != tup.Item1)
                    Days.LrdUtility.NotificationMessage.Instance.Send(LrdConstant.NotifyMessageEnum.Notify_SetSelectedImageFile.ToString(), tup.Item1);
        }
        internal POINT StartPos;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public double MinMaxSliderValue
        {
            get
            {
                return _MinMaxSliderValue;
            }
            set
            {
                _MinMaxSliderValue = value;
                this.OnPropertyChanged("MinMaxSliderValue");
            }
        }
        public MainWindow_VM MWVM;

    }

}
