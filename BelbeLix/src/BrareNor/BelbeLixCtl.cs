using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using Days.LrdConstant;
using Days.LrdPlugIn;
using Days.Tools;

namespace BrareNor
{
    /// <summary>
    /// The FTP plug-in as the host sees it: hands out the upload panel (BelbeLixer) and the setting
    /// panel (LrdFtpUoladSetting) and forwards their events to the host.
    /// </summary>
    public class BelbeLixCtl : ILrdPlugInInterface, ILrdPlugInUploader, ILrdHostInterface
    {
        private string SettingName = string.Empty;
        private string PresetID = string.Empty;
        private List<string> vecURI = new List<string>();
        private string UserID = string.Empty;
        private BelbeLixer uc = null;
        public event UpdateParameterHandler UpdateParameter;
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        public event Upload_SelectedItemHander Upload_SelectedItem;

        #region ILrdPlugInInterface
        public string GetValidPlugIn() { return "Days Plugin"; }
        public string GetPlugInName() { return BelbeLix.Properties.Resources.RES_v03_strFtpSetting; }
        public string GetPlugInMatchedName() { return "Days Uploader For FTP - " + AssemblyDefinition.GlobalDefinition.company_name; }
        public int GetPlugInType() { return (int)LrdPlugInType.UpLoader; }
        public string GetPlugInDescription() { return AssemblyDefinition.LocalDefinition.description; }
        public ImageSource GetPlugInIconSource() { return null; }
        public string GetPlugInVenderName() { return AssemblyDefinition.GlobalDefinition.company_name; }
        public string GetPlugInVersionInfo() { return AssemblyDefinition.GlobalDefinition.file_version; }
        public long GetCapabilities()
        {
            // files of every kind, one or many, optionally keeping their folder structure
            return (long)(LrdPlugInCapability.UploadVideo | LrdPlugInCapability.UploadStill | LrdPlugInCapability.UploadAudio
                | LrdPlugInCapability.MultiFilesUpload | LrdPlugInCapability.SingleFileUpload | LrdPlugInCapability.FolderStructureUpload);
        }
        #endregion

        #region ILrdPlugInUploader
        public bool Entry(string name, System.Globalization.CultureInfo culture)
        {
            SettingName = name;
            BelbeLix.Properties.Resources.Culture = culture;
            return true;
        }
        public object GetControl(string setting)
        {
            string json = GetService(PresetID);
            bool bError;
            uc = new BelbeLixer(PresetID, SettingName, vecURI, setting, json, out bError);
            if (bError)
                return null;
            uc.Upload_ProgressChanged += Progress;
            uc.Upload_Started += Started;
            uc.Upload_Uploadfinished += Upfinished;
            uc.Upload_SelectedItem += SelectedItem;
            return uc;
        }
        public async Task<object> GetSettingControl(string json)
        {
            await Task.Delay(10);
            LrdFtpUoladSetting lrdControl = new LrdFtpUoladSetting(json);
            lrdControl.UpdateParameter += UpdateParam;
            lrdControl.SetServiceInformation += SetService;
            lrdControl.GetServiceInformation += GetService;
            lrdControl.Initialize();
            return lrdControl;
        }
        public void SetUsedServicePreset(string id)
        {
            PresetID = id;
        }
        public string GetServiceName() { return BelbeLix.Properties.Resources.RES_v03_strFtpUpload; }
        public string GetUserID() { return UserID; }
        public bool SetUploadFileName(object strUri)
        {
            List<string> lst = strUri as List<string>;
            if (lst != null)
                vecURI = lst;
            else if (strUri is string strName)
                vecURI.Add(strName);
            else
                return false;
            return true;
        }
        public bool SetThumbnail(System.Windows.Media.Imaging.BitmapSource bitmap) { return true; }
        public bool SetComment(string com) { return true; }
        public bool SetDuration(string dur) { return true; }
        public void Execute()
        {
            if (uc != null)
                uc.Execute();
        }
        #endregion

        #region forwarding
        private void Started(string name) { Upload_Started?.Invoke(name); }
        private void Progress(ulong bytesent, ulong bytotal, ref bool bCancel) { Upload_ProgressChanged?.Invoke(bytesent, bytotal, ref bCancel); }
        private void Upfinished(string context) { Upload_Uploadfinished?.Invoke(context); }
        private void SelectedItem(string path) { Upload_SelectedItem?.Invoke(path); }
        private void UpdateParam(string json) { UpdateParameter?.Invoke(json); }
        #endregion

        #region ILrdHostInterface
        internal string GetService(string name)
        {
            string context = string.Empty;
            if (GetServiceInformation != null)
                context = GetServiceInformation(name);
            if (!string.IsNullOrEmpty(context))
            {
                var jData = Json.Parse(context);
                if (jData.IsDefined("UserName"))
                    UserID = (string)jData.UserName;
            }
            return context;
        }
        internal void SetService(string name, string context)
        {
            if (!string.IsNullOrEmpty(context))
            {
                var jData = Json.Parse(context);
                if (jData.IsDefined("UserName"))
                    UserID = (string)jData.UserName;
            }
            SetServiceInformation?.Invoke(name, context);
        }
        #endregion
    }
}
