/*
 * Provides a settings panel for an FTP upload target, built from a JSON string that carries the
 * entry's ID, Name and DisplayName. Initialize fills the labels, then loads the stored user name,
 * password, host and folder through the GetServiceInformation event. MakeParameter writes the
 * edited values back by two routes: the credentials go to SetServiceInformation under the ID, and
 * the display parameters go to UpdateParameter. Saving happens when the panel unloads or when the
 * display name changes. A button tests the connection on a background task and reports the result
 * in a message box.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Days.JalveRio;
using Days.LrdPlugIn;
using Days.Tools;
using BelbeLix;

#endregion

namespace BrareNor
{
    public partial class LrdFtpUoladSetting : UserControl, ILrdHostInterface
    {
        /// <summary>
        /// Set only at the end of Initialize, so text changes raised while Initialize fills the
        /// boxes do not trigger a save.
        /// </summary>
        private bool binit;
        private string orig = string.Empty;

        public LrdFtpUoladSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The JSON string is kept and parsed again by both Initialize and MakeParameter, so its ID
        /// and Name survive into every saved parameter set.
        /// </summary>
        public LrdFtpUoladSetting(string str)
        {
            InitializeComponent();
            orig = str;
        }

        #region ILrdHostInterface 멤버

        public event UpdateParameterHandler UpdateParameter;
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;

        #endregion

        public void Initialize()
        {
            SettingName.Text = BelbeLix.Properties.Resources.RES_v03_strSettingName;
            ServiceNameLabel.Text = BelbeLix.Properties.Resources.RES_v03_strFtpSetting;
            HostName.Text = BelbeLix.Properties.Resources.RES_v03_strHostName;
            UseerName.Text = BelbeLix.Properties.Resources.RES_v03_strUserName;
            UserPass.Text = BelbeLix.Properties.Resources.RES_v03_strPassword;
            FolderOfHost.Text = BelbeLix.Properties.Resources.RES_v03_strFolderSetting;

            var param = Json.Parse(orig);

            // [원본] DisplayName 있으면
            if (param.IsDefined("DisplayName"))
                settBox.Text = param.DisplayName;

            // [DB]서비스 정보 읽기 
            var str = string.Empty;
            // Stored values are read only if a host has subscribed; otherwise the boxes keep their
            // defaults and the null-or-empty check below skips loading.
            if (GetServiceInformation != null)
                str = GetServiceInformation(param.ID);


            if (!string.IsNullOrEmpty((str)))
            {
                var serviceInfo = Json.Parse(str);

                // [DB] UserName 있으면
                if (serviceInfo.IsDefined("UserName"))
                    userBox.Text = serviceInfo.UserName;

                // [DB] Password 있으면
                if (serviceInfo.IsDefined("Password"))
                    passBox.Password = serviceInfo.Password;

                // [DB] HostName 있으면
                if (serviceInfo.IsDefined("HostName"))
                    hostBox.Text = serviceInfo.HostName;

                // [DB] Folder 있으면
                if (serviceInfo.IsDefined("Folder"))
                    folderBox.Text = serviceInfo.Folder;
            }


            checkConnectButton.Content = BelbeLix.Properties.Resources.RES_v03_strCheck;

            // A missing or empty DisplayName falls back to the resource default, so the name box
            // is never left blank after Initialize.
            if (string.IsNullOrEmpty(settBox.Text))
                settBox.Text = BelbeLix.Properties.Resources.RES_v03_strNewSet;

            binit = true;
        }


        /// <summary>
        /// Credentials and display fields are serialized separately, so the password goes only to
        /// SetServiceInformation and never into the parameter string passed to UpdateParameter.
        /// </summary>
        private void MakeParameter()
        {
            var param = Json.Parse(orig);

            //[원본] 파라미터 생성
            var sourceParam = new Dictionary<string, string>();
            sourceParam.Add("ID", param.ID);
            sourceParam.Add("Name", param.Name);
            sourceParam.Add("DisplayName", settBox.Text);

            //[DB] 파라미터 생성
            var headerInfo = new Dictionary<string, string>();
            headerInfo.Add("Password", passBox.Password);
            headerInfo.Add("UserName", userBox.Text);
            headerInfo.Add("HostName", hostBox.Text);
            headerInfo.Add("Folder", folderBox.Text);

            string headerString = Json.CreateJson(headerInfo).ToString();
            string sourceString = Json.CreateJson(sourceParam).ToString();

            // Both events are optional, and each one is raised only if it has a subscriber.
            if (SetServiceInformation != null)
                SetServiceInformation(param.ID, headerString);

            if (UpdateParameter != null)
                UpdateParameter(sourceString);
        }

        /// <summary>
        /// Saves only when all five fields are non-empty; a partly filled form is discarded on
        /// unload instead of overwriting the stored values.
        /// </summary>
        protected void FTPSetting_unloading(object sender, RoutedEventArgs e)
        {
            // null 체크
            if (string.IsNullOrEmpty(settBox.Text) ||
                string.IsNullOrEmpty(hostBox.Text) ||
                string.IsNullOrEmpty(userBox.Text) ||
                string.IsNullOrEmpty(passBox.Password) ||
                string.IsNullOrEmpty(folderBox.Text))
                return;

            MakeParameter();
        }

        /// <summary>
        /// Before Initialize completes, this handler returns without saving.
        /// </summary>
        private void TexBox_change_DisplayName(object sender, RoutedEventArgs e)
        {
            if (!binit)
                return;

            MakeParameter();
        }

        /// <summary>
        /// Disables the button while the check runs and re-enables it before the result is shown,
        /// so only one check runs at a time.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var host = hostBox.Text;

            var offset = host.IndexOf("ftp://");
            if (offset == -1)
            {
                host = "ftp://" + host + "/";
            }

            Icon urlIcon = SystemIcons.Error;

            string ErrorString = String.Empty;

            checkConnectButton.IsEnabled = false;

            // User name and password are read on the UI thread and passed in as a tuple.
            // ErrorString is assigned inside the task and read only after the await.
            var returnFlag = await System.Threading.Tasks.Task.Factory.StartNew(
                                   arg =>
                                   {
                                       var Arg = arg as Tuple<string, string>;
                                       return CheckFtpService.Check(host, Arg.Item1, Arg.Item2, out ErrorString);
                                   },
                                 new Tuple<string, string>(userBox.Text, passBox.Password));

            checkConnectButton.IsEnabled = true;

            string urlMessage;
            string subMessage;
            // A result of -1 counts as failure; any other value counts as success.
            if (returnFlag == -1)
            {
                string connFlag = string.Empty;

                int result = -1;
                // If the error text contains "534" anywhere, an extra warning line is appended to
                // the details.
                if (!string.IsNullOrEmpty(ErrorString))
                    result = ErrorString.IndexOf("534");
                if (result != -1)
                    connFlag = BelbeLix.Properties.Resources.RES_v03_strConnectWaring;

                urlMessage = BelbeLix.Properties.Resources.RES_v03_strWaringConnect;
                subMessage = BelbeLix.Properties.Resources.RES_v03_strWaringConnectDesc + Environment.NewLine + Environment.NewLine +
                             BelbeLix.Properties.Resources.RES_v03_strError + " : " + ErrorString;
                if (!string.IsNullOrEmpty(connFlag))
                    subMessage = subMessage + Environment.NewLine + connFlag;
            }
            else
            {
                urlMessage = BelbeLix.Properties.Resources.RES_v03_strNOWarning;
                subMessage = BelbeLix.Properties.Resources.RES_v03_strNOWarningDesc;
                urlIcon = SystemIcons.Information;
            }


            // The message box is skipped if the panel is no longer visible. Its owner is null
            // unless the direct parent is a Window.
            if (IsVisible)
                new LrdMessageBox(BelbeLix.Properties.Resources.RES_strApplicationName, urlMessage, subMessage, urlIcon, MessageBoxButton.OK,
                                  string.Empty, BelbeLix.Properties.Resources.Culture){Owner = Parent as Window}.Show();
        }
    }
}
