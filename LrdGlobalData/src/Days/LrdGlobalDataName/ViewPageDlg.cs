using System.Runtime.Serialization;
using System.Windows.Media;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// View page settings (preview, OSD, zebra, closed caption, EDIUS project tree), kept in
    /// LrdGlobalData under LrdGlobalConst.ViewPage. Written from the client's settings pages and
    /// preview: OSDPosition is the cell 0-8 of the OSD grid, OSDOption 1 the long layout,
    /// OSDSize 0 big, 1 middle, 2 small; ClosedCaptionType is 1-based (608, 708).
    /// </summary>
    [DataContract]
    public class ViewPageDlg
    {
        [DataMember]
        public bool bShowTimecode;
        [DataMember]
        public bool bDisplayAudioLevelOSD;
        [DataMember]
        public int OSDPosition;
        [DataMember]
        public int OSDOption;
        [DataMember]
        public int OSDSize;
        [DataMember]
        public bool bShowZebra;
        [DataMember]
        public int nZebraOver;
        [DataMember]
        public int nZebraUnder;
        [DataMember]
        public Color clrZebraOver;
        [DataMember]
        public Color clrZebraUnder;
        [DataMember]
        public bool ClosedCaption;
        [DataMember]
        public uint ClosedCaptionType;
        [DataMember]
        public uint ClosedCaptionStream;
        [DataMember]
        public bool bDropFrame;
        [DataMember]
        public bool bShowEDIUSTree;
        [DataMember]
        public int numberEDIUSProject;

        /// <summary>
        /// The tag settings page reads: without saved settings drop frame stays on, the EDIUS
        /// project tree is shown and it lists 25 projects.
        /// </summary>
        public ViewPageDlg()
        {
            bDropFrame = true;
            bShowEDIUSTree = true;
            numberEDIUSProject = 25;
        }
    }
}
