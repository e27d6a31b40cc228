using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Upload (SNS album) settings, kept in LrdGlobalData under
    /// LrdGlobalConst.GD_SECTTION_UPLOAD_SETTING: one entry per registered upload account.
    /// </summary>
    [DataContract]
    public class SnsAlbumPageDlg
    {
        [DataMember]
        public List<SnsAlbumData> lsSnsAlbum = new List<SnsAlbumData>();
    }

    /// <summary>
    /// One upload account: its id, the plug-in name (Name), the name shown (DisplayName), the
    /// encrypted sign-in token, the plug-in's own settings (Context) and whether comments are sent.
    /// </summary>
    [DataContract]
    public class SnsAlbumData
    {
        [DataMember]
        public string ID;
        [DataMember]
        public string Name;
        [DataMember]
        public string DisplayName;
        [DataMember]
        public string Token;
        [DataMember]
        public string Context;
        [DataMember]
        public bool bComment;
    }
}
