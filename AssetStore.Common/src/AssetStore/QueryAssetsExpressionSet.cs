/*
 * Groups the optional conditions of an asset query by field, each a QueryOpeValue of that field's
 * value type, except Edl.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class QueryAssetsExpressionSet
    {
        public QueryOpeValue<string>? AssetId { get; set; }
        public QueryOpeValue<string>? AssociationId { get; set; }
        public QueryOpeValue<string>? ClipId { get; set; }
        public QueryOpeValue<string>? MarkerId { get; set; }
        public QueryOpeValue<AssetType>? AssetType { get; set; }
        /// <summary>
        /// Edl is a GenericObject rather than a QueryOpeValue, so its condition has no typed form
        /// here.
        /// </summary>
        public GenericObject? Edl { get; set; }
        public QueryOpeValue<string>? AssociationUri { get; set; }
        public QueryOpeValue<AssociationType>? AssociationType { get; set; }
        public QueryOpeValue<string>? FileId { get; set; }
        public QueryOpeValue<string>? DiskId { get; set; }
        public QueryOpeValue<string>? RelationUri { get; set; }
        public QueryOpeValue<RelationType>? RelationType { get; set; }
    }
}
