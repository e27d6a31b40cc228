/*
 * Const description strings; being const, they can serve as attribute arguments, where ordinary
 * static strings would fail to compile.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore
{

    public static class Description
    {
        public const string RetrieveMdpName = "Whether to retrieve name of MetadataProperty. (default: false)";
        public const string Modified = "Specifies the datetime to apply to 'modified' when updating assets.";
        public const string PreserveModified = "Whether to preserve 'modified' property specified within each model as is.";
    }
}
