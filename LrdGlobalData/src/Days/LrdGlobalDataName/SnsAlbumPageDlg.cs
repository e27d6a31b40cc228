using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Upload (SNS album) settings, kept in LrdGlobalData under
    /// LrdGlobalConst.SnsAlbumPage: one entry per registered upload account.
    /// </summary>
    [DataContract]
    public class SnsAlbumPageDlg
    {
        [DataMember]
        public List<SnsAlbumData> lsSnsAlbum = new List<SnsAlbumData>();
    }

    /// <summary>
    /// One upload account: its id, the plug-in name (Name), the name shown (DisplayName), the
    /// encrypted sign-in token, the plug-in's own settings (Context), whether comments are sent and
    /// the last upload's settings as JSON (UploadContext).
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
        [DataMember]
        public string UploadContext;
    }
}
