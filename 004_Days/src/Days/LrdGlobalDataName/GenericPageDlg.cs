using System.Runtime.Serialization;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// General page settings, kept in LrdGlobalData under LrdGlobalConst.GenericPage.
    /// ThemeIndex: 0 default, 1 dark, 2 light.
    /// </summary>
    [DataContract]
    public class GenericPageDlg
    {
        [DataMember]
        public int ThemeIndex;
    }
}
