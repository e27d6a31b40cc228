using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.Tools;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static JalveRio.Properties.Resources ;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdPropertiesMain.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdPropertiesMain : UserControl
    {
        public void SetCulture(CultureInfo cultrue)
        {
            // Resources.Culture is static and shared with every other control using these
            // resources.
            global::JalveRio.Properties.Resources.Culture = cultrue;
        }

        /// <summary>
        /// Static with a concurrency level of 1, so tasks from every instance's propfactory run one
        /// at a time.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler proptsche = new LimitedConcurrencyLevelTaskScheduler(1);
        private TaskFactory propfactory = new TaskFactory(proptsche);
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Background music clips of the storyboard shown in the panel.
        /// </summary>
        public ObservableCollection<StoryboardBGMClipData> BGMListData { get; } = new ObservableCollection<StoryboardBGMClipData>();

        /// <summary>
        /// The storyboard whose settings the panel shows (0: none). Durations of other storyboards
        /// are not taken.
        /// </summary>
        public ulong StoryboardID { get; set; }

        /// <summary>
        /// The shown storyboard's settings: volumes, mute flags, BGM time parameters, duration and
        /// preset.
        /// </summary>
        public StoryboardPropertyData StoryboardData { get; } = new StoryboardPropertyData();

        /// <summary>
        /// The host's export callbacks and the export codecs offered for the storyboard.
        /// </summary>
        public LrdPropertiesMainVM VM { get; } = new LrdPropertiesMainVM();

        public LrdPropertiesMain(CultureInfo culture)
        {
            InitializeComponent();
            SetCulture(culture);
        }

        public void ChangeColor(object sender)
        {
        }

        public void SetMasterVolume(int volume)
        {
            StoryboardData.StoryboardMasterVolume = volume;
        }

        public void SetMasterVolumeMute(bool mute)
        {
            StoryboardData.StoryboardMasterVolumeMute = mute;
        }

        public void SetVideoTrackVolume(float volume)
        {
            StoryboardData.StoryboardVideoTrackVolume = volume;
        }

        public void SetVideoTrackVolumeMute(bool mute)
        {
            StoryboardData.StoryboardVideoTrackVolumeMute = mute;
        }

        public void SetBGMVolume(float volume)
        {
            StoryboardData.StoryboardBGMVolume = volume;
        }

        public void SetBGMVolumeMute(bool mute)
        {
            StoryboardData.StoryboardBGMVolumeMute = mute;
        }

        /// <summary>
        /// A BGM time parameter changed by the command of the given type: the fade-in, fade-out,
        /// interval and offset in seconds (float), or the repeat flag (bool).
        /// </summary>
        public void SetBGMTimeParameterChanged(LrdStoryboardCommandType type, object value)
        {
            switch (type)
            {
                case LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeInSec:
                    StoryboardData.StoryboardFadeIn = (float)value;
                    break;
                case LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeOutSec:
                    StoryboardData.StoryboardFadeOut = (float)value;
                    break;
                case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMIntervalSec:
                    StoryboardData.StoryboardBGMInterval = (float)value;
                    break;
                case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMOffsetSec:
                    StoryboardData.StoryboardBGMOffset = (float)value;
                    break;
                case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMRepeat:
                    StoryboardData.StoryboardBGMRepeat = (bool)value;
                    break;
            }
        }

        /// <summary>
        /// The row of BGMListData for a BGM clip of storyboard sid: its asset's name and tags, the
        /// clip's duration, and whether the asset's file is missing.
        /// </summary>
        public StoryboardBGMClipData createBGMClip(ILrdBGMClip clip, ulong sid)
        {
            using (var clipID = clip.GetClipID())
            using (var assetID = clip.GetAssetID())
            using (var item = new ImageFile(clipID.id, assetID.id, sid, GD.DB))
            {
                return new StoryboardBGMClipData(Dispatcher)
                {
                    ClipId = clipID.id,
                    BGMName = item.FileName,
                    BGMDuration = clip.GetDurationString(),
                    BGMTags = item.UserTags,
                    BGMOffline = !File.Exists(item.FilePath),
                };
            }
        }

        public void UpdateStoryboarDuration(string duration, ulong id)
        {
            if (id != StoryboardID) return;
            StoryboardData.StoryboardDuration = duration;
        }

        public void UpdateStoryboardSettings(string presetName)
        {
            StoryboardData.StoryboardPreset = presetName;
        }

        /// <summary>
        /// Takes the export codecs the host offers for the storyboard's current setting. The chosen
        /// codec stays when it is still offered, else the first offered one is chosen and passed
        /// to the host.
        /// </summary>
        public void InitExportCodec()
        {
            var codecs = VM.ListForExportCodec?.Invoke();
            if (codecs == null) return;
            VM.ExportCodecs = codecs;
            if (codecs.Count > 0 && !codecs.Any(c => c.Item1 == VM.ExportCodec))
            {
                VM.ExportCodec = codecs[0].Item1;
                VM.SetExportCodec?.Invoke(VM.ExportCodec);
            }
        }

        public void Dispose()
        {
        }
    }
}
