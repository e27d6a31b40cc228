/*
 * A WPF control for editing an S3 upload setting: a display name, an access key, a secret key and
 * a bucket folder. Create it with the setting's JSON string, then call Initialize. Initialize
 * fills the labels from resources, reads the display name from that JSON and asks the host for the
 * stored credentials by the setting's ID. On unload, filled-in fields are written back through the
 * host events.
 */
using System.Windows;
using System.Windows.Controls;
using Days.LrdPlugIn;
using Days.Tools;
using VelnoTo.Properties;

namespace ZennoRo
{
    /// <summary>
    /// VelnoToSetting.xaml に対する相互作用ロジック
    /// </summary>
    public partial class LrdS3UoladSetting : UserControl, ILrdHostInterface
    {
        public event UpdateParameterHandler UpdateParameter;
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        /// <summary>
        /// JSON for the setting, given to the string constructor. Initialize and MakeParameter both
        /// parse it and read its ID.
        /// </summary>
        string orig = string.Empty;

        public LrdS3UoladSetting()
        {
            InitializeComponent();
        }

        public LrdS3UoladSetting(string str)
        {
            InitializeComponent();
            orig = str;
        }

        public void Initialize()
        {
            SettingName.Text = VelnoTo.Properties.Resources.RES_v03_strSettingName;
            ServiceNameLabel.Text = VelnoTo.Properties.Resources.RES_v03_strS3Setting;
            AccessKey.Text       = VelnoTo.Properties.Resources.RES_v03_strAccessKeyName;
            SecretKey.Text       = VelnoTo.Properties.Resources.RES_v03_strSecretKey;
            FolderOfHost.Text    = VelnoTo.Properties.Resources.RES_v03_strBuket;

            // The display name lives in the setting JSON, while the credentials are kept
            // separately by the host under the setting's ID.
            dynamic obj = Json.Parse(orig);
            if (obj.IsDefined("DisplayName"))
                settBox.Text = obj.DisplayName;

            string str2 = string.Empty;
            if (GetServiceInformation != null)
            {
                str2 = GetServiceInformation(obj.ID);
            }
            // With no handler attached, or an empty reply, the three credential boxes keep
            // whatever they already hold.
            if (!string.IsNullOrEmpty(str2))
            {
                dynamic obj2 = Json.Parse(str2);
                if (obj2.IsDefined("SecretKey"))
                    SecretKeyBox.Password = obj2.SecretKey;
                if (obj2.IsDefined("AccessKey"))
                    AccessKeyBox.Text = obj2.AccessKey;
                if (obj2.IsDefined("Folder"))
                    folderBox.Text = obj2.Folder;
            }

            // This fallback name applies when the JSON had no DisplayName or it was empty.
            if (string.IsNullOrEmpty(settBox.Text))
                settBox.Text = VelnoTo.Properties.Resources.RES_v03_strNewSet;
        }

        private void MakeParameter()
        {
            // ID and Name are copied unchanged from the original JSON. Only DisplayName comes from
            // the text box.
            dynamic obj = Json.Parse(orig);
            string jsonString;
            {
                var dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("ID", obj.ID);
                dic.Add("Name", obj.Name);
                dic.Add("DisplayName", settBox.Text);
                jsonString = Json.CreateJson(dic).ToString();
            }
            string obj2;
            {
                var dic2 = new System.Collections.Generic.Dictionary<string, string>();
                dic2.Add("SecretKey", SecretKeyBox.Password);
                dic2.Add("AccessKey", AccessKeyBox.Text);
                dic2.Add("Folder", folderBox.Text);
                string jsonString2 = Json.CreateJson(dic2).ToString();
                obj2 = jsonString2;
            }

            // The secret and access keys go only into the JSON passed to SetServiceInformation.
            // The JSON sent to UpdateParameter holds just ID, Name and DisplayName.
            if (SetServiceInformation != null)
            {
                SetServiceInformation(obj.ID, obj2);
            }

            if (UpdateParameter != null)
            {
                UpdateParameter(jsonString);
            }
        }

        protected void S3etting_unloaded(object sender, RoutedEventArgs e)
        {
            // Saving happens only when the control unloads, and only if all four boxes are
            // non-empty. Otherwise the edits are dropped without notice.
            if (string.IsNullOrEmpty(settBox.Text) || string.IsNullOrEmpty(AccessKeyBox.Text) || string.IsNullOrEmpty(SecretKeyBox.Password) || string.IsNullOrEmpty(folderBox.Text))
            {
                return;
            }
            MakeParameter();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
