namespace Days.Tools
{
    /// <summary>
    /// The item a view starts at, kept in LrdGlobalData: an asset id (or, for a jump to a bin, the
    /// bin's string id), whether the item is selected again (the detail and calendar views) and
    /// ShowEnd, set when the start came from the main window's shared anchor item.
    /// </summary>
    public class StartAssetIDInfo
    {
        public StartAssetIDInfo(ulong id, bool select, bool showEnd)
        {
            ID = id;
            Select = select;
            ShowEnd = showEnd;
        }

        public StartAssetIDInfo(string id, bool select, bool showEnd)
        {
            StringID = id;
            Select = select;
            ShowEnd = showEnd;
        }

        public ulong ID { get; }

        public string StringID { get; }

        public bool Select { get; }

        public bool ShowEnd { get; }
    }
}
