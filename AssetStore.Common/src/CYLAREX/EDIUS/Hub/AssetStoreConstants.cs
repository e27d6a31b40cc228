/*
 * Exposes three static read-only boolean defaults; every one of them returns false.
 */
namespace CYLAREX.EDIUS.Hub
{
    public static class AssetStoreConstants
    {
        public static bool DefaultMergeWithParent => false;
        public static bool DefaultGetMetadataName => false;
        public static bool DefaultPreserveModified => false;
    }
}
