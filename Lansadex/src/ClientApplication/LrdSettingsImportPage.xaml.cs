/*
 * Backs the import settings page: the snapshot folder, the transcode destination folder, a
 * hide-panel flag, still-image format and JPEG quality, and an embedded WebView2 showing the asset
 * browser's settings view. Folder and flag changes go to the ImportPageDlg entry of the shared
 * LrdGlobalData store and are reported through HideImportSettings or updateDestination when the
 * owner has set them. Still-image choices go to the GenericPageDlg entry. Initialize is async void
 * and is started from the constructor: everything before the WebView2 initialisation runs
 * synchronously, and the navigation set-up resumes afterwards.
 */
using Days;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using Microsoft.Web.WebView2.Core;
using Microsoft.WindowsAPICodePack.Dialogs;
using Reactive.Bindings;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reactive.Linq;

namespace Days.ClientApplication
{
    public delegate void HideImportSettingsHandler(bool bHidePanel);
    public delegate void UpdateDestinationHandler(string destination);

    /// <summary>
    /// LrdSettingsImportPage.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportPage : UserControl {

        private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        public ReactiveCommand<CoreWebView2NavigationCompletedEventArgs> NaviPropCompleted { get; private set; } = new ReactiveCommand<CoreWebView2NavigationCompletedEventArgs>();
        public ReactiveProperty<string> NaviUri { get; private set; } = new ReactiveProperty<string>();

        internal HideImportSettingsHandler HideImportSettings = null;
        internal UpdateDestinationHandler updateDestination = null;
        public MainWindow_VM MWVM = null;

        public ImportPage() {
            InitializeComponent();
            var vm = new ImportPageVM();

            Initialize();
            DataContext = vm;
        }

        private async void Initialize() {
            string strlocImportFolder = LrdFileOperation.GetSnapshotPath();
            textImportFolder.Text = strlocImportFolder;
            bool bHide = ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).bHidePanel;
            importPanelCheckbox.IsChecked = bHide;

            string destination = ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).strTranscodeFolder;
            textDestinationFolder.Text = destination;
            InitSnapshot();
            await EHWebWindow.InitWeb(exportPresetList, "");
            // MWVM is first read here, after the await, so the owner has to assign it before
            // InitWeb completes.
            NaviUri.Value = $"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&thumbnailView=setting";
            // ReactiveProperty replays its current value to a new subscriber, so the URL just
            // assigned is navigated at once and later assignments navigate again. Nulls are
            // ignored, and each Navigate is queued on the UI dispatcher because WebView2 has to be
            // used from that thread.
            NaviUri.Subscribe(e =>
            {
                if (e == null) return;
                Application.Current.Dispatcher.BeginInvoke((Action<string>)((_e) =>
                {
                    exportPresetList.CoreWebView2.Navigate(_e);
                }), e);
            });

            NaviPropCompleted.Subscribe(sub =>
            {
            });
        }

        /// <summary>
        /// Shared by both folder buttons. A Tag of "transcode" sets the destination folder and
        /// notifies updateDestination, and any other Tag sets the snapshot folder. Both start
        /// browsing at the snapshot path, and a cancelled dialog changes nothing.
        /// </summary>
        private void Button_Click_ImportFolder(object sender, RoutedEventArgs e) {
            CommonOpenFileDialog? dialog = null;
            try {
                dialog = new CommonOpenFileDialog() {
                    EnsureReadOnly = true,
                    IsFolderPicker = true,
                    AllowNonFileSystemItems = false
                };

                string initialFolder = LrdFileOperation.GetSnapshotPath();
                dialog.InitialDirectory = initialFolder;

                var parentWindow = this.FindVisualParent<Window>();
                if (dialog.ShowDialog(parentWindow) == CommonFileDialogResult.Ok) {
                    var newFolder = dialog.FileName;

                    if (((sender as Button)?.Tag as string) == "transcode")
                    {
                        textDestinationFolder.Text = newFolder;
                        ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).strTranscodeFolder = newFolder;
                        updateDestination?.Invoke(newFolder);
                    }
                    else
                    {
                        textImportFolder.Text = newFolder;
                        ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).strSnapshotFolder = newFolder;
                    }
                }
            } finally {
                dialog?.Dispose();
            }
        }

        /// <summary>
        /// Checking stores bHidePanel true and tells the owner to hide the panel, and unchecking
        /// below does the reverse; either callback may be null.
        /// </summary>
        private void Button_Checked_Display(object sender, RoutedEventArgs e)
        {
            ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).bHidePanel = true;
            HideImportSettings?.Invoke(true);
        }

        private void Button_Unchecked_Display(object sender, RoutedEventArgs e)
        {
            ((ImportPageDlg)GD[LrdGlobalConst.ImportPage]).bHidePanel = false;
            HideImportSettings?.Invoke(false);
        }

        private void InitSnapshot() {
            var page = (GenericPageDlg)GD[LrdGlobalConst.GenericPage];
            StillType type = page.stillType;
            int quality = page.nStillQuality;
            CaptureField field = page.stillCaptureField;
            Filtering filter = page.stillFiltering;

            InitStillFormat(type);
            InitStillQuality(quality);

            // The saved format and quality are applied, and the capture-field and filtering combo
            // boxes are left disabled.
            cbCaptureField.IsEnabled = false;
            cbFiltering.IsEnabled = false;
        }

        /// <summary>
        /// Fills a combo box with key/label pairs and selects the one equal to key. An empty box
        /// counts as first use and gets the shared SelectionChanged handler. A refill first resets
        /// the alignment of the existing item containers and then clears them, so the handler is
        /// attached only once per box.
        /// </summary>
        private void InitStillComboBoxItems<T>(ComboBox box, T key, Tuple<T, string>[] tups) {
            if (box.Items.IsEmpty) {
                box.SelectionChanged += this.cbStillSetting_SelectionChanged;
            } else {
                //重複しているコンボボックスのスタイル変更を戻す
                foreach (var item in box.Items) {
                    var isItem = box.ItemContainerGenerator.ContainerFromItem(item);
                    if (isItem is ListBoxItem listBoxItem) {
                        listBoxItem.HorizontalAlignment = HorizontalAlignment.Left;
                        listBoxItem.HorizontalContentAlignment = HorizontalAlignment.Left;
                        listBoxItem.VerticalAlignment = VerticalAlignment.Center;
                        listBoxItem.VerticalContentAlignment = VerticalAlignment.Center;
                    }
                }
                box.Items.Clear();
            }
            foreach (var item in tups) {
                var temp = new LrdComboBoxItem(item.Item1, item.Item2);
                var i = box.Items.Add(temp);
                // Selecting the match fires cbStillSetting_SelectionChanged, which writes the key
                // back to the settings and updates dependent controls; for example, a saved
                // StillTypeJpeg enables the quality slider. If no pair matches, nothing is
                // selected.
                if (item.Item1!.Equals(key))
                    box.SelectedItem = temp;
            }
        }

        private void InitStillFormat(StillType type) {
            var items = new Tuple<StillType, string>[] {
                Tuple.Create(StillType.StillTypeBitmap, "Bitmap Files (*.bmp)"),
                Tuple.Create(StillType.StillTypeJpeg, "JPEG Files (*.jpg)"),
                Tuple.Create(StillType.StillTypeTiff, "TIFF Files (*.tiff)"),
                Tuple.Create(StillType.StillTypeGif, "GIF Files (*.gif)"),
                Tuple.Create(StillType.StillTypePng, "PNG Files (*.png)"),
            };
            InitStillComboBoxItems(this.cbExtention, type, items);
        }

        private void InitStillQuality(int quality) {
            this.slQuality.SmallChange = 1;
            this.slQuality.LargeChange = 10;
            this.slQuality.Minimum = 1;
            this.slQuality.Maximum = 100;
            // Clamps the saved quality into 1..100: 0 becomes 1, 150 becomes 100, and 75 stays 75.
            this.slQuality.Value = Math.Max(this.slQuality.Minimum, Math.Min(quality, this.slQuality.Maximum));
        }

        private void slQuality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if ((sender as Slider) is Slider box) {
                // 番地
                double ad = box.Minimum + Math.Round((box.Value - box.Minimum) / box.SmallChange) * box.SmallChange;
                if (!(box.Value == ad)) {
                    // Setting Value raises ValueChanged again, but the snapped value then snaps to
                    // itself, so there is only one extra call.
                    box.Value = ad;
                }
                ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).nStillQuality = (int)box.Value;
            }
        }

        private void InitCaptureField(CaptureField field) {
            var items = new Tuple<CaptureField, string>[] {
                Tuple.Create(CaptureField.CaptureFieldFrame,    Days.Properties.Resources.RES_v05_strFrame),        // フレーム
                Tuple.Create(CaptureField.CaptureFieldEven,Days.Properties.Resources.RES_v05_strEvenField),    // 偶数フィールド
                Tuple.Create(CaptureField.CaptureFieldOdd, Days.Properties.Resources.RES_v05_strOddField),     // 奇数フィールド
            };
            InitStillComboBoxItems(this.cbCaptureField, field, items);
        }

        private void InitFiltering(Filtering filter) {
            var items = new Tuple<Filtering, string>[] {
                Tuple.Create(Filtering.FilteringNone,   Days.Properties.Resources.RES_v05_strFilteringNone),    // なし
                Tuple.Create(Filtering.FilteringMotion, Days.Properties.Resources.RES_v05_strFilteringMotion),  // フィールドの動き検出あり
                Tuple.Create(Filtering.FilteringAll,    Days.Properties.Resources.RES_v05_strFilteringAll),     // 動画フレームサイズに整形する
            };
            InitStillComboBoxItems(this.cbFiltering, filter, items);
        }

        private void cbStillSetting_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if ((sender as ComboBox) is ComboBox box) {
                if ((box.SelectedItem as LrdComboBoxItem) is LrdComboBoxItem item) {
                    // Branches on the key's type to find which setting changed. A still format
                    // enables quality only for JPEG, a capture field enables filtering for
                    // anything but whole frames, and a filtering choice is only stored.
                    if (item.Key is StillType) {
                        StillType type = (StillType)item.Key;
                        ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillType = type;
                        bool enabled = type == StillType.StillTypeJpeg;
                        this.slQuality.IsEnabled = enabled;
                        this.spQuality.IsEnabled = enabled;
                    } else if (item.Key is CaptureField) {
                        CaptureField field = (CaptureField)item.Key;
                        ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillCaptureField = field;
                        bool enabled = field != CaptureField.CaptureFieldFrame;
                        this.lbFiltering.IsEnabled = enabled;
                        this.cbFiltering.IsEnabled = enabled;
                    } else if (item.Key is Filtering) {
                        ((GenericPageDlg)GD[LrdGlobalConst.GenericPage]).stillFiltering = (Filtering)item.Key;
                    } else { }
                }
            }
        }
    }
}
