/*
 * Defines the reserved document ID prefixes, the schema document ID and the default query limit.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public static class AssetRepositoryDefs
    {
        public static string SystemDocIdPrefix => "system:";
        public static string SyncDocIdPrefix => SystemDocIdPrefix + "sync:";
        public static string MetadataSchemaDocId => SystemDocIdPrefix + "metadata:schema";
        public static int DefaultQueryLimit => 100;

        /// <summary>
        /// True for IDs outside the "system:" space and for the schema document alone; e.g.
        /// "system:sync:x" gives false, while "system:metadata:schema" and an ordinary asset ID
        /// give true.
        /// </summary>
        public static bool SyncFilter(string docId)
            => !docId.StartsWith(SystemDocIdPrefix) || docId == MetadataSchemaDocId;
    }
}
