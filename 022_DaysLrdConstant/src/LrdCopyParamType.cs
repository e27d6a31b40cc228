namespace Days.LrdConstant
{
    /// <summary>
    /// Keys for the parameters of a copy or import job.
    /// </summary>
    public enum LrdCopyParamType
    {
        Node,
        Files,
        Favorite,
        Catalog,
        Device,
        Taglist,
        Recursive,
        AssetID,
        ImportLogID,
        Canceled,
        NewAssetID,
        StoryboardID,
        alreadyImportIDs,
        AddList,
        OperationName,
        XMLValid,
        TargetBin
	}
}
