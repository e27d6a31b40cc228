/*
 * Filter sets for querying assets, relations, associations, clips and markers, where each subclass
 * adds fields for one kind of document on top of the shared DocId and AssetType. The static Asset,
 * Association and Relation methods on the base class build three of the subclasses. The clip and
 * marker sets have no factory here and are filled through their setters.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    /// <summary>
    /// Null filter fields add no condition; the factories turn each nullable argument into a query
    /// value through ToQueryOpeValue.
    /// </summary>
    public abstract class QueryExpressionSet
    {
        /// <summary>
        /// Declared on the base, so every subclass can combine a document id filter with its own
        /// fields.
        /// </summary>
        public QueryOpeValue<string>? DocId { get; set; }
        public QueryOpeValue<AssetType>? AssetType { get; set; }

        /// <summary>
        /// Only AssetType is set; DocId and Edl are left for the caller to assign.
        /// </summary>
        public static QueryFromAsset Asset(AssetType? assetType)
            => new() { AssetType = assetType.ToQueryOpeValue() };

        /// <summary>
        /// All four association fields are optional, so passing only fileId filters on file alone.
        /// </summary>
        public static QueryFromAssociation Association(string? associationUri, AssociationType? associationType, string? fileId, string? diskId)
            => new()
            {
                AssociationUri = associationUri.ToQueryOpeValue(),
                AssociationType = associationType.ToQueryOpeValue(),
                FileId = fileId.ToQueryOpeValue(),
                DiskId = diskId.ToQueryOpeValue()
            };

        /// <summary>
        /// AssetType here filters the related assets, stored in the base class field.
        /// </summary>
        public static QueryFromRelation Relation(string? relationUri, RelationType? relationType = null, AssetType? assetType = null)
            => new()
            {
                RelationUri = relationUri.ToQueryOpeValue(),
                RelationType = relationType.ToQueryOpeValue(),
                AssetType = assetType.ToQueryOpeValue()
            };
    }

    public class QueryFromAsset : QueryExpressionSet
    {
        public GenericObject? Edl { get; set; }
    }

    public class QueryFromRelation : QueryExpressionSet
    {
        /// <summary>
        /// Relation fills both of these plus the inherited AssetType.
        /// </summary>
        public QueryOpeValue<string>? RelationUri { get; set; }
        public QueryOpeValue<RelationType>? RelationType { get; set; }
    }

    public class QueryFromAssociation : QueryExpressionSet
    {
        /// <summary>
        /// Association never sets AssociationId or DocId, so a caller filtering by id must assign
        /// them after the factory returns.
        /// </summary>
        public QueryOpeValue<string>? AssociationId { get; set; }
        public QueryOpeValue<string>? AssociationUri { get; set; }
        public QueryOpeValue<AssociationType>? AssociationType { get; set; }
        public QueryOpeValue<string>? FileId { get; set; }
        public QueryOpeValue<string>? DiskId { get; set; }
    }

    public class QueryFromClip : QueryExpressionSet
    {
        public QueryOpeValue<string>? ClipId { get; set; }
        public QueryOpeValue<string>? ClipSourceId { get; set; }
        public QueryOpeValue<ClipType>? ClipType { get; set; }
    }

    public class QueryFromMarker : QueryExpressionSet
    {
        /// <summary>
        /// A marker set can narrow by parent association or clip as well as by the marker's own id.
        /// </summary>
        public QueryOpeValue<string>? AssociationId { get; set; }
        public QueryOpeValue<string>? ClipId { get; set; }
        public QueryOpeValue<string>? MarkerId { get; set; }
        public QueryOpeValue<MarkerType>? MarkerType { get; set; }
    }
}
