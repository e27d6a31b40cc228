using System.Runtime.Serialization;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// General page settings, kept in LrdGlobalData under LrdGlobalConst.GenericPage.
    /// ThemeIndex: 0 default, 1 dark, 2 light. strLanguage is the UI culture name; the still
    /// (snapshot) fields are the saved frame's format, quality, field and filtering; the poster
    /// frame is used only when bEnablePosterFrame; LansadexTranscoderSetting is the folder of the
    /// transcoder settings file (null: the Lansadex folder).
    /// </summary>
    [DataContract]
    public class GenericPageDlg
    {
        [DataMember]
        public int ThemeIndex;
        [DataMember]
        public string strLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
        [DataMember]
        public Days.LrdConstant.StillType stillType;
        [DataMember]
        public int nStillQuality;
        [DataMember]
        public Days.LrdConstant.CaptureField stillCaptureField;
        [DataMember]
        public Days.LrdConstant.Filtering stillFiltering;
        [DataMember]
        public bool bEnablePosterFrame;
        [DataMember]
        public int nPosterFrame;
        [DataMember]
        public string LansadexTranscoderSetting;
    }
}
