using System.Runtime.Serialization;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Import page settings, kept in LrdGlobalData under LrdGlobalConst.ImportPage. A null folder
    /// means the default folder under My Videos\Lansadex (see LrdFileOperation).
    /// </summary>
    [DataContract]
    public class ImportPageDlg
    {
        [DataMember]
        public string strImportFolder;
        [DataMember]
        public string strTranscodeFolder;
        [DataMember]
        public string strSnapshotFolder;
        [DataMember]
        public bool bHidePanel;
    }
}
