/*
 * Backs a WPF settings page for hardware video decoding. The page control takes a shared state
 * object from the main window, fills the RED GPU combo box from it and binds to it. The state
 * object checks which decoders are available on a background task, then copies the saved choices
 * from a global performance dialog object into checkbox and combo box properties. Commands bound
 * to those controls write each user change both to that dialog object and to the user settings
 * from DaysCore. The availability values must be set before UpdateUIParameter runs, since the
 * check states and the combo list are derived from them.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

using Days.LrdUtility;
using Days.LrdGlobalDataName;
using Days.LrdConstant;

namespace Days.ClientApplication
{
    public partial class PerformancePage : UserControl
    {
        /// <summary>
        /// If MainWindow.performance is null, the combo box gets no items and the page binds to
        /// null.
        /// </summary>
        public PerformancePage()
        {
            InitializeComponent();
            var state = MainWindow.performance;
            RedGPUCombobox.ItemsSource = state?.CreateRedGPUModeList();

            DataContext = state;
        }
    }

    public class PerformancePageState : ViewModelsBase
    {
        private bool _IsEnableQSVCheckState;
        private bool _IsEnableVideoRawHwDecoderCheckState;
        /// <summary>
        /// Bit mask of available RED GPU decoders: bit value 1 adds OpenCL and bit value 2 adds
        /// CUDA to the combo list, so 3 offers both.
        /// </summary>
        private int _IsEnableRedGUPDecoderFlag;
        /// <summary>
        /// Position in the combo list, not a RedGPUMode value.
        /// </summary>
        private int _IsEnableRedGUPDecoderIndex;
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        private ObservableCollection<string> redList = new ObservableCollection<string>();
        /// <summary>
        /// Lock shared by WPF and CreateRedGPUModeList, so the bound list can be rebuilt off the UI
        /// thread.
        /// </summary>
        private readonly object redListLock = new object();

        /// <summary>
        /// Sets the availability values directly, without checking the hardware, and does not
        /// register redList with the lock as the parameterless constructor does.
        /// </summary>
        public PerformancePageState(bool qsv, bool raw, int mode)
        {
            IsEnableQSV = qsv;
            IsEnableVideoRawHwDecoder = raw;
            IsEnableRedGUPDecoderFlag = mode;
        }

        public PerformancePageState()
        {
            // Registering the collection lets the background task below rebuild redList while the
            // combo box is bound to it.
            BindingOperations.EnableCollectionSynchronization(redList, redListLock);
            // Any exception is swallowed, so values not yet set keep their defaults: true for both
            // decoders, 0 for the flag, and false for the check states.
            GD.TaskStart(Task.Factory.StartNew(() => {
                try
                {
                    IsEnableQSV = DaysCore.CanUseQSVHwDecoder();
                    IsEnableVideoRawHwDecoder = DaysCore.CanUseVideoRawHwDecoder();
                    IsEnableRedGUPDecoderFlag = DaysCore.GetAvailableREDGPUFlagDecoder();
                    // Runs after the checks, because it gates the check states on their results.
                    UpdateUIParameter();
                }
                catch { }
            }), "");
        }

        /// <summary>
        /// A check state is true only when the decoder is available and the dialog object records
        /// it as in use. A missing dialog object counts as not in use. For example, IsEnableQSV
        /// false with UseHardware true gives an unchecked box.
        /// </summary>
        public void UpdateUIParameter()
        {
            var ps = GD[LrdGlobalConst.PerformancePage] as PerformanceDlg;
            IsEnableQSVCheckState = IsEnableQSV ? ps?.UseHardware ?? false : false;
            IsEnableVideoRawHwDecoderCheckState = IsEnableVideoRawHwDecoder ? ps?.UseVideoRawHardwareDecode ?? false : false;

            // Rebuilds redList in place, so the combo box bound in the page constructor sees the
            // new items.
            CreateRedGPUModeList();
        }

        public bool IsEnableQSV
        {
            get => _IsEnableQSV;
            set
            {
                _IsEnableQSV = value;
                OnPropertyChanged("IsEnableQSV");
            }
        } private bool _IsEnableQSV = true;

        public bool IsEnableQSVCheckState
        {
            get => _IsEnableQSVCheckState;
            set
            {
                _IsEnableQSVCheckState = value;
                OnPropertyChanged("IsEnableQSVCheckState");
            }
        }

        public bool IsEnableVideoRawHwDecoder
        {
            get => _IsEnableVideoRawHwDecoder;
            set
            {
                _IsEnableVideoRawHwDecoder = value;
                OnPropertyChanged("IsEnableVideoRawHwDecoder");
            }
        } private bool _IsEnableVideoRawHwDecoder = true;
        public bool IsEnableVideoRawHwDecoderCheckState
        {
            get => _IsEnableVideoRawHwDecoderCheckState;
            set
            {
                _IsEnableVideoRawHwDecoderCheckState = value;
                OnPropertyChanged("IsEnableVideoRawHwDecoderCheckState");
            }
        }

        public int IsEnableRedGUPDecoderFlag
        {
            get => _IsEnableRedGUPDecoderFlag;
            set
            {
                _IsEnableRedGUPDecoderFlag = value;
                OnPropertyChangedSync("IsEnableRedGUPDecoderFlag");
            }
        }

        public int IsEnableRedGUPDecoderIndex
        {
            get => _IsEnableRedGUPDecoderIndex;
            set
            {
                _IsEnableRedGUPDecoderIndex = value;
                OnPropertyChangedSync("IsEnableRedGUPDecoderIndex");
            }
        }

        /// <summary>
        /// The list always starts with the not-used entry, so index 0 is valid even when the flag
        /// is 0. Flag 3 gives not used, OpenCL, CUDA, in that order.
        /// </summary>
        public ObservableCollection<string> CreateRedGPUModeList()
        {
            lock (redListLock)
            {
                redList.Clear();
                redList.Add(Properties.Resources.RES_v151_strNoUse);
                if ((_IsEnableRedGUPDecoderFlag & 1) > 0) redList.Add(Properties.Resources.RES_v151_strOpenCL);
                if ((_IsEnableRedGUPDecoderFlag & 2) > 0) redList.Add(Properties.Resources.RES_v151_strCuda);
                var ps = GD[LrdGlobalConst.PerformancePage] as PerformanceDlg;
                var v = ps?.UseREDGPUModeDecode ?? RedGPUMode.RedGPUMode_NotUse;
                // The saved mode selects its own entry, as RedGpuModeChanged maps it back, and falls
                // back to 0 when that entry is missing. For example, with flag 2 the list is "not
                // used" and CUDA, so a saved CUDA gives index 1 and a saved OpenCL gives index 0.
                string saved = v == RedGPUMode.RedGPUMode_CUDA ? Properties.Resources.RES_v151_strCuda : v == RedGPUMode.RedGPUMode_OpenCL ? Properties.Resources.RES_v151_strOpenCL : null;
                IsEnableRedGUPDecoderIndex = Math.Max(0, redList.IndexOf(saved));
            }

            // Returns the same collection instance on every call.
            return redList;
        }

        /// <summary>
        /// Each setter opens the user settings object, writes one value and disposes it. Nothing is
        /// written when GetUserSetting returns null.
        /// </summary>
        public void EnableHardwareDecode(bool enable)
        {
            using (var winfo = DaysCore.GetUserSetting())
            {
                if (winfo != null)
                {
                    winfo.SetUseQSVHwDecoder(enable);
                }
            }
        }
        public void EnableVideoRawHardwareDecode(bool enable)
        {
            using (var winfo = DaysCore.GetUserSetting())
            {
                if (winfo != null)
                {
                    winfo.SetUseVideoRawHwDecoder(enable);
                }
            }
        }
        public void SetREDGPUMode(RedGPUMode mode)
        {
            using (var winfo = DaysCore.GetUserSetting())
            {
                if (winfo != null)
                {
                    winfo.SetREDGPUModeFlagDecoder((int)mode);
                }
            }
        }

        /// <summary>
        /// A new command object is created on each read of this property.
        /// </summary>
        public ICommand CmdRedGPUModeChangedComboboxItem
            => new DelegateCommand() { ExecuteHandler = (obj) => RedGpuModeChanged(obj as System.Windows.Controls.SelectionChangedEventArgs), CanExecuteHandler = (obj) => true };
        private void RedGpuModeChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A cleared selection writes no mode.
            if(e.AddedItems.Count == 0) return;

            string selectedTerm = e.AddedItems[0] as string;
            // Any text other than the CUDA or OpenCL strings, including the not-used entry, maps
            // to RedGPUMode_NotUse.
            RedGPUMode mode = RedGPUMode.RedGPUMode_NotUse;
            if (selectedTerm == Properties.Resources.RES_v151_strCuda)
            {
                mode = RedGPUMode.RedGPUMode_CUDA;
            }
            else if (selectedTerm == Properties.Resources.RES_v151_strOpenCL)
            {
                mode = RedGPUMode.RedGPUMode_OpenCL;
            }
            (GD[LrdGlobalConst.PerformancePage] as PerformanceDlg)?.nullSub(p => p.UseREDGPUModeDecode = mode);
            // The mode is stored on the dialog object, which CreateRedGPUModeList reads back, and
            // is also saved to the user settings.
            SetREDGPUMode(mode);
        }

        public ICommand CmdQSVheckboxChecked
            => new DelegateCommand() { ExecuteHandler = (obj) => QSVCheckbox_Checked(obj as System.Windows.RoutedEventArgs), CanExecuteHandler = (obj) => true };
        private void QSVCheckbox_Checked(System.Windows.RoutedEventArgs e)
        {
            // Events whose source is not a CheckBox are ignored.
            if(e.Source is not System.Windows.Controls.CheckBox cb) return;
            // Reads the bound field rather than the checkbox, so the value written is whatever the
            // binding has stored there when the command runs.
            bool QSVCheckState = _IsEnableQSVCheckState;
            (GD[LrdGlobalConst.PerformancePage] as PerformanceDlg)?.nullSub(p => p.UseHardware = QSVCheckState);
            EnableHardwareDecode(QSVCheckState);
        }

        public ICommand CmdVideoRawCheckboxChecked
            => new DelegateCommand() { ExecuteHandler = (obj) => VideoRawCheckbox_Checked(obj as System.Windows.RoutedEventArgs), CanExecuteHandler = (obj) => true };
        private void VideoRawCheckbox_Checked(System.Windows.RoutedEventArgs e)
        {
            if(e.Source is not System.Windows.Controls.CheckBox cb) return;
            // Same pattern as the QSV handler: the bound field's value goes to the dialog object
            // and then to the user settings.
            bool VideoRawCheckState = _IsEnableVideoRawHwDecoderCheckState;

            (GD[LrdGlobalConst.PerformancePage] as PerformanceDlg)?.nullSub(p => p.UseVideoRawHardwareDecode = VideoRawCheckState);
            EnableVideoRawHardwareDecode(VideoRawCheckState);
        }
    }
}
