/*
 * Holds the state the full-screen window binds to: the images, item size, window state and start
 * position. The window fills ItemWidth and ItemHeight from ImagesCount and the screen size.
 * FullScreen_StateChange, run through a command, moves a Normal window to Maximized and sets
 * UnderInit, which the window reads when the DPI changes. Notification handlers in the window call
 * the two update methods to refresh matching images.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using Reactive.Bindings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication
{
    public class LrdFullScreenWindow2VM : Days.LrdUtility.ViewModelsBase
    {
        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        public ObservableCollection<ImageFile> FullScreeenImages { get; set; } = new ObservableCollection<ImageFile>();
        public ReactiveProperty<int> ImagesCount { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<double> ItemWidth { get; private set; } = new ReactiveProperty<double>();
        public ReactiveProperty<double> ItemHeight { get; private set; } = new ReactiveProperty<double>();
        /// <summary>
        /// Starts Minimized. The window's Loaded handler switches it to Normal once it has
        /// positioned the window.
        /// </summary>
        public ReactiveProperty<WindowState> Full2WindowState { get; private set; } = new ReactiveProperty<WindowState>(WindowState.Minimized);

        /// <summary>
        /// True only between the command's maximize and its next run. While it is set, a DPI change
        /// leaves a maximized window maximized.
        /// </summary>
        internal bool UnderInit = false;

        private double _FullScreenLeft = 0;
        public double FullScreenLeft
        {
            get => _FullScreenLeft;
            set
            {
                _FullScreenLeft = value;
                OnPropertyChangedSync();
            }
        }
        private double _FullScreenTop = 0;
        public double FullScreenTop
        {
            get => _FullScreenTop;
            set
            {
                _FullScreenTop = value;
                OnPropertyChangedSync();
            }
        }
        /// <summary>
        /// Raw screen coordinates: passed as pixels to SetWindowPos, and converted to
        /// device-independent units by ScaledStartPos.
        /// </summary>
        public Point StartPos;

        public LrdFullScreenWindow2VM()
        {
        }


        /// <summary>
        /// A new command is built on each get and can always execute.
        /// </summary>
        public ICommand CmdFullscreen2StateChanged
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = obj => FullScreen_StateChange(),
                    CanExecuteHandler = (obj) =>
                    {
                        return true;
                    }
                };
            }
        }
        /// <summary>
        /// Always sets FullScreenLeft and FullScreenTop to the scaled start position. Only a Normal
        /// window is maximized, and that also makes the main view topmost. Any other state only
        /// clears UnderInit and leaves the window state unchanged.
        /// </summary>
        private void FullScreen_StateChange()
        {
            FullScreenLeft = ScaledStartPos.Item1;
            FullScreenTop = ScaledStartPos.Item2;
            if (Full2WindowState.Value == WindowState.Normal)
            {
                Full2WindowState.Value = WindowState.Maximized;
                var main = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                if (!main.IsTopMostFullScreen) main.IsTopMostFullScreen = true;
                UnderInit = true;
            }
            else UnderInit = false;
        }
        /// <summary>
        /// Refreshes the first image whose Guid equals each ID; IDs with no match are skipped.
        /// </summary>
        public void UpdateAssetProperteis(List<LrdAssetID> aids)
        {
            foreach (var aid in aids)
            {
                var image = FullScreeenImages
                              .Where(p => p.Guid == aid)
                              .FirstObject();
                image?.UpdateFavorite();
                image?.UpdateHiddenClipState();
            }
        }
        /// <summary>
        /// Matches on the id inside Guid and sets UpdateUI on the first match; IDs with no match
        /// are skipped.
        /// </summary>
        public void UpdateAssetRotateProperteis(List<ulong> aids)
        {
            foreach (var aid in aids)
            {
                ImageFile image = FullScreeenImages.Where(p => p.Guid?.id == aid).FirstObject();
                image?.nullSub(p => p.UpdateUI = true);
            }
        }
        /// <summary>
        /// Converts StartPos to device-independent units using the effective DPI of the screen
        /// containing it: X 2880 at 144 DPI gives 2880*96/144 = 1920.
        /// </summary>
        internal (double, double) ScaledStartPos
        {
            get
            {
                var screen = ScreenClass.CurrentScreen(new POINT((int)StartPos.X, (int)StartPos.Y));
                var dpi = screen.GetDpi(DpiType.Effective, null);
                return (StartPos.X * 96d / dpi.Item1, StartPos.Y * 96d / dpi.Item2);
            }
        }
    }
}
