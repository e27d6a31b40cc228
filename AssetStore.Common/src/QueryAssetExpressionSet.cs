/*
 * Public query parameter sets for assets, associations, clips, markers and projects. The
 * AssetStoreExtensions conversions read them to build repository QueryExpressionSet objects, and
 * which fields are non-null decides the query kind.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Relation fields take priority over association fields, then ClipId, then MarkerId, when this
    /// set is converted. Edl is used only when none of those are set.
    /// </summary>
    public class QueryAssetsExpressionSet
    {
        public QueryOpeValue<string> AssetId { get; set; }
        public QueryOpeValue<string> AssociationId { get; set; }
        public QueryOpeValue<string> ClipId { get; set; }
        public QueryOpeValue<string> MarkerId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }
        public GenericObject Edl { get; set; }
        public QueryOpeValue<string> AssociationUri { get; set; }
        public QueryOpeValue<AssociationType> AssociationType { get; set; }
        public QueryOpeValue<string> FileId { get; set; }
        public QueryOpeValue<string> DiskId { get; set; }
        public QueryOpeValue<string> RelationUri { get; set; }
        public QueryOpeValue<RelationType> RelationType { get; set; }
    }

    public class QueryAssociationsExpressionSet
    {
        public QueryOpeValue<string> AssetId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }
        public QueryOpeValue<string> AssociationUri { get; set; }
        public QueryOpeValue<AssociationType> AssociationType { get; set; }
        public QueryOpeValue<string> FileId { get; set; }
        public QueryOpeValue<string> DiskId { get; set; }
    }

    public class QueryClipsExpressionSet
    {
        public QueryOpeValue<string> AssetId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }
        public QueryOpeValue<string> SourceId { get; set; }
        public QueryOpeValue<ClipType> ClipType { get; set; }
    }

    public class QueryMarkersExpressionSet
    {
        public QueryOpeValue<string> AssetId { get; set; }
        public QueryOpeValue<string> AssociationId { get; set; }
        public QueryOpeValue<string> ClipId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }
        public QueryOpeValue<MarkerType> MarkerType { get; set; }
        /// <summary>
        /// A nullable flag that the marker conversion does not copy into the repository query.
        /// </summary>
        public bool? MergeWithParent { get; set; }
    }

    /// <summary>
    /// Setting RelationUri or RelationType turns this into a relation query; otherwise the
    /// association fields are used.
    /// </summary>
    public class QueryProjectsExpressionSet
    {
        public QueryOpeValue<string> AssetId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }
        public QueryOpeValue<string> AssociationUri { get; set; }
        public QueryOpeValue<AssociationType> AssociationType { get; set; }
        public QueryOpeValue<string> RelationUri { get; set; }
        public QueryOpeValue<RelationType> RelationType { get; set; }
    }
}
