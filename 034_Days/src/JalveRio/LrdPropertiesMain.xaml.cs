using Days.LrdGlobalDataName;
using Days.Tools;
using System.Collections.ObjectModel;
using System.Globalization;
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
        public ObservableCollection<StoryboardBGMClipData> BGMList { get; } = new ObservableCollection<StoryboardBGMClipData>();

        public LrdPropertiesMain(CultureInfo culture)
        {
            InitializeComponent();
            SetCulture(culture);
        }

        public void ChangeColor(object sender)
        {
        }

        public void Dispose()
        {
        }
    }
}
