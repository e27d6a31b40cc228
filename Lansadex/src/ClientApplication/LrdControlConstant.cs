namespace Days.Controls
{
    /// <summary>
    /// Data formats of the assets dragged out of the client's views. LRD_FORMAT is the one the
    /// album drop targets accept ("Assets"); LRD_COPY_MOVE_FROM_PIC is used instead for a Ctrl
    /// drag (copy), OUTER_FORMAT marks a drag meant for outside the client.
    /// </summary>
    public static class LrdControlConstant
    {
        public const string LRD_FORMAT = "Assets";
        public const string LRD_COPY_MOVE_FROM_PIC = "AssetsCopyMoveFromPic";
        public const string OUTER_FORMAT = "OuterAssets";
    }
}
