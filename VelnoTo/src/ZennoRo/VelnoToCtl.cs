/*
 * Adapts an upload control and a settings control to the host's plugin interfaces. The host calls
 * Entry, then SetUsedServicePreset and SetUploadFileName to stage the preset and files, then
 * GetControl, which builds a VelnoToer from that state and whose Execute is forwarded to it.
 * Upload events from that control, and parameter and service-information requests from the
 * settings control, pass through relay methods that re-raise this class's own events to the host.
 * Service JSON passing through GetService or SetService has its "email" field cached as the user
 * ID that GetUserID returns.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Days.Tools;
using Days.LrdPlugIn;
using System.Threading.Tasks;
using Days.LrdGlobalDataName;

namespace ZennoRo
{
    public class VelnoToCtl : ILrdPlugInInterface, ILrdPlugInUploader3, ILrdPlugInUploader2, ILrdPlugInUploader, ILrdHostInterface
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        System.Globalization.CultureInfo culture;
        private string SettingName = string.Empty;
        /// <summary>
        /// Read by GetControl, so SetUsedServicePreset must run first; otherwise GetService is
        /// asked for an empty name.
        /// </summary>
        private string PresetID = string.Empty;
        /// <summary>
        /// A single string is appended here, while a list replaces this field with the caller's own
        /// list object.
        /// </summary>
        private List<string> vecURI = new List<string>();
        /// <summary>
        /// Stays empty until some service JSON with an "email" field passes through GetService or
        /// SetService.
        /// </summary>
        private string UserID = string.Empty;
        /// <summary>
        /// Null until GetControl runs; Execute does nothing while it is null.
        /// </summary>
        private VelnoToer uc = null;
        public event UpdateParameterHandler UpdateParameter;
        public event GetServiceInfomationHandler GetServiceInformation;
        public event SetServiceInfomationHandler SetServiceInformation;
        public event Upload_StartedHandler Upload_Started;
        public event Upload_ProgressChangedHandler Upload_ProgressChanged;
        public event Upload_UploadfinishedHandler Upload_Uploadfinished;
        public event Upload_SelectedItemHander Upload_SelectedItem;
        public event Upload_ProgressChangedDescHandler Upload_DescriptionChange;
        public event Upload_UploadfinishedHandler2 Upload_Uploadfinished2;

        #region ILrdPlugInInterface メンバ
        public string GetValidPlugIn() { return "Days Plugin"; }
        public string GetPlugInName() { return "S3 Setting"; }
        public string GetPlugInMatchedName() { return "Days Uploader For S3 - IxmeZo K.K."; }
        public int GetPlugInType() { return (int)Days.LrdConstant.LrdPlugInType.UpLoader; }
        public string GetPlugInDescription()

        {
            return "Days Uploader For S3 service. \nUpload File";
        }
        public ImageSource GetPlugInIconSource()
        {
            return new BitmapImage(new Uri("pack://application:,,,/VelnoTo;component/img/amazonS3.png"));
        }
        public string GetPlugInVenderName() { return "Sample Vendor Co."; }
        public string GetPlugInVersionInfo() { return "1.0.0.0"; }
        public long GetCapabilities() { return 303L; }
        public bool Entry(string name, System.Globalization.CultureInfo _culture)
        {
            SettingName = name;
            culture = _culture;
            // Sets the culture of the resource strings, so later lookups such as GetServiceName
            // use the host's culture.
            VelnoTo.Properties.Resources.Culture = culture;
            return true;
        }
        public object GetControl(string setting)
        {
            // Fetches the preset's service JSON from the host through GetServiceInformation, which
            // also refreshes UserID.
            string json = GetService(PresetID);

            bool bError;
            uc = new VelnoToer(PresetID, SettingName, vecURI, setting, json, out bError);
            // On error the host receives null and none of the relay handlers below are attached.
            if (bError)
                return null;
            uc.Upload_ProgressChanged += new Upload_ProgressChangedHandler(Progress);
            // The control's second progress event feeds PreProcess, which surfaces to the host as
            // Upload_DescriptionChange.
            uc.Upload_ProgressChanged2 += new Upload_ProgressChangedDescHandler(PreProcess);
            uc.Upload_Started += new Upload_StartedHandler(Started);
            uc.Upload_Uploadfinished += new Upload_UploadfinishedHandler(Upfinished);
            uc.Upload_SelectedItem += new Upload_SelectedItemHander(SelectedItem);
            uc.Upload_Uploadfinished2 += new Upload_UploadfinishedHandler2(Upfinished2);
            return uc;
        }
        public void Execute()
        {
            if (uc != null)
                uc.Execute();
        }
        #endregion
        #region ILrdPlugInUploader3 メンバ
        public async Task<object> GetSettingControl(string json)
        {
            await Task.Delay(10); // 非同期メソッドとして成立
            LrdS3UoladSetting lrdControl = new LrdS3UoladSetting(json);
            // All three handlers are attached before Initialize, so any of these events raised
            // during initialization already reach the host.
            lrdControl.UpdateParameter += new UpdateParameterHandler(UpdateParam);
            lrdControl.SetServiceInformation += new SetServiceInfomationHandler(SetService);
            lrdControl.GetServiceInformation += new GetServiceInfomationHandler(GetService);
            lrdControl.Initialize();
            return lrdControl;
        }
        public void SetUsedServicePreset(string id)
        {
            PresetID = id;
        }
        public string GetServiceName()
        {
            return VelnoTo.Properties.Resources.RES_v172_strAmazonS3;
        }
        public bool SetUploadFileName(object strUri)
        {
            // For example, "a.mp4" followed by a list ["b", "c"] leaves ["b", "c"]; the earlier
            // name is dropped. Any other type returns false and leaves the collection unchanged.
            List<string> lst = strUri as List<string>;
            if (lst == null)
            {
                string strName = strUri as string;
                if (strName == null)
                    return false;
                else
                    vecURI.Add(strName);
            }
            else
                vecURI = lst;
            return true;
        }
        /// <summary>
        /// The thumbnail, comment and duration are accepted and ignored; each setter returns true.
        /// </summary>
        public bool SetThumbnail(System.Windows.Media.Imaging.BitmapSource bitmap)
        {
            return true;
        }
        public bool SetComment(string com)
        {
            return true;
        }
        public bool SetDuration(string dur)
        {
            return true;
        }
        public string GetUserID()
        {
            return UserID;
        }
        #endregion
        #region ILrdPlugInUploader2 メンバ
        /// <summary>
        /// Each relay raises its event only when the host has subscribed; otherwise the
        /// notification is dropped.
        /// </summary>
        public void Started(string name)
        {
            if (Upload_Started != null)
                Upload_Started(name);
        }
        /// <summary>
        /// bCancel is passed by reference, so a host handler that sets it to true sends the cancel
        /// request back to the uploading control.
        /// </summary>
        public void Progress(ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            if (Upload_ProgressChanged != null)
                Upload_ProgressChanged(bytesent, bytotal, ref bCancel);
        }
        public void PreProcess(string desc, ulong bytesent, ulong bytotal, ref bool bCancel)
        {
            if (Upload_DescriptionChange != null)
                Upload_DescriptionChange(desc, bytesent, bytotal, ref bCancel);
        }
        public void Upfinished(string context)
        {
            if (Upload_Uploadfinished != null)
                Upload_Uploadfinished(context);
        }

        public void Upfinished2(object context)
        {
            if (Upload_Uploadfinished2 != null)
                Upload_Uploadfinished2(context);
        }
        #endregion
        #region ILrdHostInterface メンバ
        public void UpdateParam(string json)
        {
            if (UpdateParameter != null)
                UpdateParameter(json);
        }
        public void SelectedItem(string path)
        {
            if (Upload_SelectedItem != null)
                Upload_SelectedItem(path);
        }
        /// <summary>
        /// With no subscriber the result is an empty string and UserID keeps its previous value.
        /// JSON without "email" also leaves UserID unchanged. The raw string is returned whether or
        /// not it is parsed.
        /// </summary>
        internal string GetService(string name)
        {
            string context = string.Empty;
            if (GetServiceInformation != null)
                context = GetServiceInformation(name);

            if (context != string.Empty)
            {
                var jData = Json.Parse(context);
                if (jData.IsDefined("email"))
                    UserID = (string)jData.email;

            }
            return context;
        }
        internal void SetService(string name, string context)
        {
            // UserID is updated before forwarding, so it changes even when no host handler is
            // attached.
            if (context != string.Empty)
            {
                var jData = Json.Parse(context);
                if (jData.IsDefined("email"))
                    UserID = (string)jData.email;

            }

            if (SetServiceInformation != null)
            {
                SetServiceInformation(name, context);
            }
        }

        #endregion
    }
}
