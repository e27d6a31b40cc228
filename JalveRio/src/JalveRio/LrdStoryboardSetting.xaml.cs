/*
 * A popup for choosing a storyboard sequence preset, grouped by video format, along with a drop or
 * non-drop timecode choice, which it then applies to the storyboard. On opening, it loads the
 * presets on a background task, fills the format combo with the distinct formats and preselects
 * the storyboard's current preset. Changing the format rebuilds the file list, and changing the
 * list selection updates the drop combo and the OK button. On OK, a preset different from the one
 * found at opening runs a sequence-setting command, while the same preset with a changed drop
 * choice runs only a timecode-mode command; both run on a task factory taken from global data.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Tools;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Days.JalveRio
{
    public partial class LrdStoryboardSetting : Popup
    {
        /// <summary>
        /// Target storyboard from the constructor; Opened does nothing when it is null.
        /// </summary>
        private ILrdStoryboard story ;
        /// <summary>
        /// Filled by Opened; the selection handlers and GetSelectedPreset read it, so they depend
        /// on Opened having loaded it.
        /// </summary>
        private ILrdStoryboardSequencePresetVector Presets;
        private StoryboardPropertyData data;
        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
        /// <summary>
        /// Drop-frame state at opening; it starts true and is read from the storyboard only when
        /// the current preset enables TC mode. It is the default drop choice and the baseline OK
        /// compares against.
        /// </summary>
        private bool isDrop = true;
        private string startPreset = string.Empty;//settingで取得時のPreset
        /// <summary>
        /// -1 means no drop or non-drop choice has been remembered yet, so SelectionChanged falls
        /// back to isDrop.
        /// </summary>
        private int _prevIsDrop = -1;

        #region CONSTRUCTOR

        public LrdStoryboardSetting(ILrdStoryboard str, StoryboardPropertyData dat)
        {
            InitializeComponent();
            story = str;
            data = dat;
        }

        #endregion

        #region WINDOW_EVENT

        private async void StroyboardSetting_Opened(object sender, EventArgs e)
        {
            if (story==null)
            {
                return;
            }
            if (data == null)
            {
                return;
            }
            try
	        {
		        // Finds the Grid inside the ScrollViewer nested in FileList's own ScrollViewer and
		        // sets its height to zero so it takes no space.
		        var scrollviewer = VirtualTreeTools.FindVisualChild<ScrollViewer>(FileList);
                if (scrollviewer != null)
                {
                    var scrollviewer2 = VirtualTreeTools.FindVisualChild<ScrollViewer>(scrollviewer);
                    if (scrollviewer2 != null)
                    {
                        var grid = VirtualTreeTools.FindVisualChild<Grid>(scrollviewer2);
                        if (grid != null)
                        {
                            grid.MinHeight = 0;
                            grid.Height    = 0;
                        }
                    }
                }
                // The manager is disposed only after the await, so it is still alive for
                // GetCurrentStoryboardIndex.
                using (var presetManger = DaysCore.CreatePresetManager())
                {
                    // GetPresets runs off the UI thread; the code after the await touches controls
                    // and resumes on the handler's captured context.
                    await Task.Factory.StartNew(() =>
                    {
                        Presets = presetManger.GetPresets(story);
                    });
                    // Keeps one entry per video format, e.g. presets with formats A, A, B give [A,
                    // B].
                    templateCombo.ItemsSource = Presets.GroupBy(p => { return p.GetVideoFormat(); }).Select(p => { return p.Key; }).ToList();
                    var index = presetManger.GetCurrentStoryboardIndex();
                    // An index past the end, e.g. 3 with three presets, leaves startPreset empty
                    // and preselects no preset.
                    if (index < Presets.Count())
                    {
                        var preset = Presets.ElementAt((int)index);
                        if (preset!=null)
                        {
                            startPreset = preset.GetItemName();//settingで取得したプリセット名
                            {
                                if (preset.IsEnableTCMode())
                                {
                                    isDrop = story.GetIsDropFrame();
                                }
                            }
                        }
                        templateCombo.SelectedItem = Presets.ElementAt((int)index).GetVideoFormat();
                        FileList.SelectedItem      = startPreset;
                    }
                    else
                    {
                        templateCombo.SelectedItem = 0;
                    }
                }
	        }
            catch{}		
        }
        /// <summary>
        /// Returns the first preset whose format equals the format combo's selection and whose name
        /// equals the list selection, or null when nothing is selected or nothing matches.
        /// </summary>
        private  ILrdStoryboardSequencePreset GetSelectedPreset()
        {
            //selectedの番号をGET
            var filelistitem = FileList.SelectedItem as string;
            if (filelistitem!=null)
            {
                var result = Presets.Where(p => p.GetVideoFormat() == templateCombo.SelectedItem as string && p.GetItemName() == filelistitem);
                if (result.Count() > 0)
                {
                    return result.ElementAt(0);
                }
            }
            return null;
        }
        /// <summary>
        /// Each early return leaves the popup open; it closes only after any needed command has
        /// finished.
        /// </summary>
        private async void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var fileListItem = FileList.SelectedItem as string;
                if (fileListItem==null)
                {
                    return;
                }
                var preset = GetSelectedPreset();
                if (preset==null)
                {
                    return;
                }
                var template = preset.GetSequenceSetting();
                if (template==null)
                {
                    return;
                }

                // Shadows the field. Index 0 means non-drop and 1 means drop; any other index,
                // such as the no-TC item, leaves it false.
                bool isDrop = false;
                switch (DropCombo.SelectedIndex)
                {
                    case 0:
                        isDrop = false;
                        break;
                    case 1:
                        isDrop = true;
                        break;
                    default:
                        break;
                }
                var exe = GD[LrdGlobalConst.storyboardTaskFactory] as TaskFactory;
                {
                    // A different preset applies the whole sequence setting with the drop flag,
                    // passed as the task's state tuple.
                    if (fileListItem != startPreset)
                    {
                        await GD.TaskStart(exe.StartNew((arg) =>
                            {
                                var pair = arg as Tuple<IGarsavelStoryboardSequenceSetting, bool>;
                                using (var cmd = GarsavelStoryboardCommandCreator.SetSequenceSetting(pair.Item1, pair.Item2))
                                {
                                    story.Execute(cmd);
                                }
                                var info = story.GetVideoInfo();
                                // Stores the new frame size as text, e.g. cx 1920 and cy 1080 give
                                // "1920x1080".
                                data.StoryboardPresetFrameSize = "" + info.GetFrameSize().cx + "x" + info.GetFrameSize().cy;
                            }, new Tuple<IGarsavelStoryboardSequenceSetting, bool>(template, isDrop)), "");
                    }
                    else if(isDrop!=this.isDrop)
                    {
                        // Same preset with a changed drop choice: only the TC mode is set. When
                        // neither differs, the popup simply closes.
                        await GD.TaskStart(exe.StartNew((arg) =>
                        {
                            using (var cmd = GarsavelStoryboardCommandCreator.SetTCMode((bool)arg))
                            {
                                story.Execute(cmd);
                            }
                        }, isDrop),"");
                    }
                }
                IsOpen = false;
            }
            catch{}
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               IsOpen = false;
            }
            catch{}           
        }
        /// <summary>
        /// A double click behaves exactly like OK.
        /// </summary>
        private void ItemDoubleClick(object sender, RoutedEventArgs e)
        {
            OKButton_Click(sender,e );
        }
        /// <summary>
        /// Records the drop or non-drop index before it is changed below, so passing through a
        /// preset without TC mode and back restores the user's choice.
        /// </summary>
        private void SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // 前回の値を取っておく
                if (DropCombo.SelectedItem != null)
                {
                    if ((DropCombo.SelectedItem.Equals(cbItemDrop) || DropCombo.SelectedItem.Equals(cbItemNonDrop)))
                        _prevIsDrop = DropCombo.SelectedIndex;
                }

                var preset = GetSelectedPreset();
                var enableTCMode = preset == null ? false : preset.IsEnableTCMode();
                DropCombo.IsEnabled = enableTCMode;

                // The no-TC item is shown, and selected, only when the selected preset lacks TC
                // mode or nothing resolves.
                cbItemNoTCMode.Visibility = enableTCMode ? Visibility.Collapsed : Visibility.Visible;

                if (cbItemNoTCMode.Visibility == Visibility.Visible)
                {
                    DropCombo.SelectedItem = cbItemNoTCMode;
                }
                else
                {
                    if (_prevIsDrop < 0)
                    {
                        DropCombo.SelectedItem = isDrop ? cbItemDrop : cbItemNonDrop;
                    }
                    else
                    {
                        DropCombo.SelectedIndex = _prevIsDrop;
                    }
                }
                
                // OK is enabled only when the selection resolves to a preset.
                OKButton.IsEnabled = preset != null ? true : false;
            }
            catch{}
        }
        /// <summary>
        /// Rebuilds the file list's names from presets of the chosen format; it reads templateCombo
        /// whatever the sender is.
        /// </summary>
        private void Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }
            try
            {
                var combovalue = templateCombo.SelectedItem as string;
                if (combovalue == null)
                {
                    return;
                }

                FileList.DataContext = Presets.Where(p => { return p.GetVideoFormat() == combovalue; })
                                              .Select(p => { return p.GetItemName(); }).ToList();
            }
            catch
            {}
        }
        #endregion
    }
}
