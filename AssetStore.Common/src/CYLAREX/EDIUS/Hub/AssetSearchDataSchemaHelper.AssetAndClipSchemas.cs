using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// The asset-level and clip-level search keys; the keys follow SearchDataSchemaKey and the
    /// association and metadata keys built beside them.
    /// </summary>
    public partial class AssetSearchDataSchemaHelper
    {
        private List<SearchDataSchema> _InitAssetSearchSchema(IList<MetadataSchema> allSchemas)
        {
            var searchDataSchemaList = new List<SearchDataSchema>
            {
                new () { name="Asset ID", key=SearchDataSchemaKey.AssetId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Asset Type", key=SearchDataSchemaKey.AssetType, type=SearchDataType.String, choices = Enum.GetNames(typeof(AssetType)).ToList() },
                new () { name="Asset Category", key=SearchDataSchemaKey.AssetCategory, type=SearchDataType.String, choices = Enum.GetNames(typeof(AssetCategory)).ToList() },
                new () { name="Asset Owner", key=SearchDataSchemaKey.AssetOwner, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Alias of", key=SearchDataSchemaKey.AliasOf, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Project ID", key=SearchDataSchemaKey.ProjectId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Asset Created Date", key="asset:created", type=SearchDataType.DateTime },
                new () { name="Asset Modified Date", key="asset:modified", type=SearchDataType.DateTime },
                new () { name="Relation To", key=SearchDataSchemaKey.RelationTo, type=SearchDataType.StringArray },
                new () { name="Relation Type", key=SearchDataSchemaKey.RelationType, type=SearchDataType.StringArray, choices = Enum.GetNames(typeof(RelationType)).ToList() },
            };
            searchDataSchemaList.AddRange(_InitAttachmentSearchSchema("asset", "asset"));
            searchDataSchemaList.AddRange(allSchemas.SelectMany(x => _InitMetadataSearchSchema("asset", x)));
            return searchDataSchemaList;
        }

        private List<SearchDataSchema> _InitClipSearchSchema(IList<MetadataSchema> allSchemas)
        {
            var searchDataSchemaList = new List<SearchDataSchema>
            {
                new () { name="Clip ID", key=SearchDataSchemaKey.ClipId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Clip Type", key="clip:type", type=SearchDataType.String, choices = Enum.GetNames(typeof(ClipType)).ToList() },
                new () { name="Clip Source ID", key=SearchDataSchemaKey.ClipSourceId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Clip Project ID", key=SearchDataSchemaKey.ClipProjectId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Clip Modified Date", key="clip:modified", type=SearchDataType.DateTime },
                new () { name="Asset ID", key=SearchDataSchemaKey.AssetId, type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Asset Type", key=SearchDataSchemaKey.AssetType, type=SearchDataType.String, choices = Enum.GetNames(typeof(AssetType)).ToList() },
            };
            searchDataSchemaList.AddRange(_InitAttachmentSearchSchema("clip", "clip"));
            searchDataSchemaList.AddRange(allSchemas.SelectMany(x => _InitMetadataSearchSchema("clip", x)));
            return searchDataSchemaList;
        }
    }
}
