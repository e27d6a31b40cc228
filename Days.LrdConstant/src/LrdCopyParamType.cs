/*
 * Keys for the parameters carried with copy, import and register operations, covering sources,
 * targets, IDs, option flags and results.
 */
namespace Days.LrdConstant
{
    public enum LrdCopyParamType
    {
        /// <summary>
        /// Node is 0, and each later key is one more than the one above it, so reordering changes
        /// the number behind every key that follows.
        /// </summary>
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
        TargetBin,
        OVERWRITE_SERIAL,
        MixRegisterTarget,
        Owner,
        CheckNestOnlyFirstItem,
        IsNth_low,
        Comment,
        /// <summary>
        /// Added (true) by a register command that had a tag object set.
        /// </summary>
        Tagged,
        Update,
        BinErrorMessage,
        Exist,
        Success2Assets,
        TR_DATA_EXPORT_FILE_PATH,
        TR_DATA_IMPORT_FOLDERPATH
	}
}
