/*
 * Defines the asset document exchanged through the hub API, together with the request and result
 * shapes for merging, update checks, asset and clip search, and reordering. Asset implements deep
 * equality and deep cloning by walking every serialized property, handing nested metadata, EDL
 * data and lists to their own DeepEquals or DeepClone. Its IAssetDocument members expose the
 * single metadata object under the Original/Alternative pair that associations also use. Those
 * members are excluded from JSON and the Swagger schema, so metadata is serialized only once. Most
 * other classes here are plain property bags whose Swagger attributes shape the generated schema.
 */
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Restricted to one use per class; the doc type passed to the constructor is stored once and
    /// exposed through the get-only DocType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AssetStoreDocTypeAttribute : Attribute
    {
        public AssetStoreDocType DocType { get; }

        public AssetStoreDocTypeAttribute(AssetStoreDocType type)
        {
            DocType = type;
        }
    }

    [SwaggerSchema(Description = "Base Asset model to represent various types of assets.")]
    [AssetStoreDocType(AssetStoreDocType.Asset)]
    [ChangeType(ChangeType.Asset)]
    [SwaggerSchemaFilter(typeof(AssetSchemaFilter))]
    public class Asset : IAssetDocument, IMetadataHolder, IAssociationHolder, IClipHolder, IAttachmentHolder, IRelationHolder, IDeepEquatable<Asset>, IDeepCloneable<Asset>
    {
        /// <summary>
        /// Compares the same set of properties that DeepClone copies; the argument must not be null
        /// because v.id is read directly. Scalar fields use ==, so two nulls match, and DateTime
        /// equality compares ticks without regard to Kind. Nested objects go through SafeDeepEquals
        /// and most lists through UnorderedDeepEquals, both called as extension methods so a null
        /// receiver reaches them without throwing here; aliasIds uses SafeDeepEquals rather than
        /// the unordered form.
        /// </summary>
        public bool DeepEquals(Asset v)
        {
            return
                this.id == v.id &&
                this.rev == v.rev &&
                this.created == v.created &&
                this.modified == v.modified &&
                this.assetType == v.assetType &&
                this.category == v.category &&
                this.owner == v.owner &&
                this.metadata.SafeDeepEquals(v.metadata) &&
                this.associations.UnorderedDeepEquals(v.associations) &&
                this.clips.UnorderedDeepEquals(v.clips) &&
                this.edl.SafeDeepEquals(v.edl) &&
                this.relations.UnorderedDeepEquals(v.relations) &&
                this.attachments.UnorderedDeepEquals(v.attachments) &&
                this.projectId == v.projectId &&
                this.aliasOf == v.aliasOf &&
                this.aliasIds.SafeDeepEquals(v.aliasIds);
        }

        /// <summary>
        /// Strings, enums and dates are copied as is since they are immutable or value types; each
        /// nested object and list is cloned through the null-conditional operator, so a null stays
        /// null and the copy gets its own instances of those children.
        /// </summary>
        public Asset DeepClone()
        {
            return new Asset
            {
                id = this.id,
                rev = this.rev,
                created = this.created,
                modified = this.modified,
                assetType = this.assetType,
                category = this.category,
                owner = this.owner,
                metadata = this.metadata?.DeepClone(),
                associations = this.associations?.DeepCloneList(),
                clips = this.clips?.DeepCloneList(),
                edl = this.edl?.DeepClone(),
                relations = this.relations?.DeepCloneList(),
                attachments = this.attachments?.DeepCloneList(),
                projectId = this.projectId,
                aliasOf = this.aliasOf,
                aliasIds = this.aliasIds?.DeepClone(),
            };
        }

        [SwaggerDescription("ID of the asset. If the id is not defined when posting a new asset, it will be newly assigned.")]
        public string? id { get; set; }

        [SwaggerDescription("Revision of the asset. Generated in the asset store. Used to detect conflicts.")]
        public string? rev { get; set; }

        [SwaggerDescription("Created date of the asset. When posting a new asset, it will be newly assigned.")]
        [SwaggerReadOnly]
        public DateTime? created { get; set; }
        
        [SwaggerDescription("Last modified date of the asset. Generated in the asset store.")]
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        [SwaggerDescription("Asset Type")]
        public AssetType? assetType { get; set; }
        
        [SwaggerDescription("Asset Category")]
        public AssetCategory? category { get; set; }
        
        [SwaggerDescription("User Id of the asset owner")]
        [SwaggerReadOnly]
        public string? owner { get; set; }

        [SwaggerDescription("Metadata of the asset")]
        public Metadata? metadata { get; set; }

        [SwaggerDescription("Asssociations contained in the asset")]
        public List<Association>? associations { get; set; }

        [SwaggerDescription("Clips contained in the asset")]
        public List<Clip>? clips { get; set; }

        [SwaggerDescription("EDL data if the asset have edl infomation.")]
        public GenericObject? edl { get; set; }

        [SwaggerDescription("Relationships with other assets.")]
        public List<Relation>? relations { get; set; }
        /// <summary>
        /// Unlike its neighbours this list has no SwaggerDescription, though DeepEquals and
        /// DeepClone still cover it.
        /// </summary>
        public List<Attachment>? attachments { get; set; }

        [SwaggerDescription("ID of the project that contains this asset.")]
        [SwaggerReadOnly]
        public string? projectId { get; set; }

        public string? aliasOf { get; set; }

        [SwaggerReadOnly]
        public List<string>? aliasIds { get; set; }

        #region IAssetDocument

        /// <summary>
        /// Assets carry only one metadata object, so Original is always null and every metadata
        /// read or write through the interface lands on Alternative, which is backed by metadata.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original
        {
            get { return null; }
        }
        
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get { return this.metadata; }
            set { this.metadata = value; }
        }

        [SwaggerIgnore]
        [JsonIgnore]
        public bool IsProject
        {
            get
            {
                // A null assetType compares unequal to both constants, so an asset with no type
                // reports false; for example AssetType.ProjectTemplate yields true.
                return assetType == AssetType.Project || assetType == AssetType.ProjectTemplate;
            }
        }

        /// <summary>
        /// Parameter key used to store the plug-in match name.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public static string PlugInMatchNameKey => "plugIn.matchName";

        /// <summary>
        /// Parameter key used to store SmartBin parameters.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public static string SmartBinParameterKey => "smartBin.parameter";

        #endregion
    }

    #region MergeAssets

    public class MergeAssetsRequest
    {
        public List<string>? assetIds { get; set; }
    }

    #endregion

    #region CheckAssetUpdate

    public class CheckAssetUpdateItem
    {
        public string? id { get; set; }
        public string? uri { get; set; }

        public string? rev { get; set; }
        public DateTime? modified { get; set; }
    }

    /// <summary>
    /// Mirrors CheckAssetUpdateItem and adds an ids list alongside the single id.
    /// </summary>
    public class CheckAssetUpdateResultItem
    {
        public string? id { get; set; }
        public List<string>? ids { get; set; }
        public string? uri { get; set; }

        public string? rev { get; set; }
        public DateTime? modified { get; set; }
    }

    public class CheckAssetUpdateRequest
    {
        public List<CheckAssetUpdateItem>? assets { get; set; }
    }
    
    public class CheckAssetUpdateResult
    {
        public List<CheckAssetUpdateResultItem>? assets { get; set; }
    }

    #endregion

    #region AssetSearch

    /// <summary>
    /// Adds no members to List&lt;SearchDataSchema&gt;; the subclass is what carries the schema
    /// filter attribute, which a closed generic list type could not.
    /// </summary>
    [SwaggerSchemaFilter(typeof(AssetSearchDataSchemaListSchemaFilter))]
    public class AssetSearchDataSchemaList : List<SearchDataSchema>
    {
    }

    /// <summary>
    /// Empty subclasses like this one give each search endpoint its own named request and result
    /// type while inheriting all fields from the shared search base classes.
    /// </summary>
    public class AssetSearchRequest : SearchRequest
    {
    }

    public class AssetSearchResult : SearchResult
    {
        public List<Asset>? assets { get; set; }
    }

    public class AssetSearchGroupRequest : SearchGroupRequest
    {

    }

    public class AssetSearchGroupResult : SearchGroupResult
    {
    }
    
    #endregion

    #region ClipSearch

    /// <summary>
    /// Same pattern as AssetSearchDataSchemaList, carrying the clip-specific schema filter instead.
    /// </summary>
    [SwaggerSchemaFilter(typeof(ClipSearchDataSchemaListSchemaFilter))]
    public class ClipSearchDataSchemaList : List<SearchDataSchema>
    {
    }

    public class ClipSearchRequest : SearchRequest
    {
    }

    public class ClipSearchResult : SearchResult
    {
        public List<Clip>? clips { get; set; }
    }

    public class ClipSearchGroupRequest : SearchGroupRequest
    {

    }

    public class ClipSearchGroupResult : SearchGroupResult
    {
    }

    #endregion

    #region Reorder

    [SwaggerSchemaFilter(typeof(ReorderRequestFilter))]
    public class ReorderRequest
    {
        public string? rev { get; set; }
        public string? destinationId { get; set; }
        public List<string>? sourceIds { get; set; }
    }
    
    public class OrderChange
    {
        public List<string>? ids { get; set; }

        public string? assetId { get; set; }
        public string? assetRev { get; set; }
    }
    #endregion
}
