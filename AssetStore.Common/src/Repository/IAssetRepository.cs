/*
 * Repository-side query and result types. QueryExpressionSet is the shared base holding DocId and
 * AssetType, and each subclass adds the filters for one query kind. The static factories build
 * common queries from plain nullable values. DocumentResult and SubDocumentResult pair a model
 * with the IDbDocument it was read from, and disposing them disposes that document.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public abstract class QueryExpressionSet
    {
        public QueryOpeValue<string> DocId { get; set; }
        public QueryOpeValue<AssetType> AssetType { get; set; }

        /// <summary>
        /// The factories set only the fields they take as parameters; DocId and the other filters
        /// stay null.
        /// </summary>
        public static QueryFromAsset Asset(AssetType? assetType) => new QueryFromAsset()
        {
            AssetType = assetType.ToQueryOpeValue(),
        };

        public static QueryFromAssociation Association(string associationUri, AssociationType? associationType, string fileId, string diskId) => new QueryFromAssociation()
        {
            AssociationUri = associationUri.ToQueryOpeValue(),
            AssociationType = associationType.ToQueryOpeValue(),
            FileId = fileId.ToQueryOpeValue(),
            DiskId = diskId.ToQueryOpeValue(),
        };

        public static QueryFromRelation Relation(string relationUri, RelationType? relationType, AssetType? assetType) => new QueryFromRelation()
        {
            RelationUri = relationUri.ToQueryOpeValue(),
            RelationType = relationType.ToQueryOpeValue(),
            AssetType = assetType.ToQueryOpeValue(),
        };
    }

    public class QueryFromAsset : QueryExpressionSet
    {
        public GenericObject Edl { get; set; }
    }

    public class QueryFromRelation : QueryExpressionSet
    {
        public QueryOpeValue<string> RelationUri { get; set; }
        public QueryOpeValue<RelationType> RelationType { get; set; }
    }

    public class QueryFromAssociation : QueryExpressionSet
    {
        public QueryOpeValue<string> AssociationId { get; set; }
        public QueryOpeValue<string> AssociationUri { get; set; }
        public QueryOpeValue<AssociationType> AssociationType { get; set; }
        public QueryOpeValue<string> FileId { get; set; }
        public QueryOpeValue<string> DiskId { get; set; }
    }

    public class QueryFromClip : QueryExpressionSet
    {
        public QueryOpeValue<string> ClipId { get; set; }
        public QueryOpeValue<string> ClipSourceId { get; set; }
        public QueryOpeValue<ClipType> ClipType { get; set; }
    }

    public class QueryFromMarker : QueryExpressionSet
    {
        public QueryOpeValue<string> AssociationId { get; set; }
        public QueryOpeValue<string> ClipId { get; set; }
        public QueryOpeValue<string> MarkerId { get; set; }
        public QueryOpeValue<MarkerType> MarkerType { get; set; }
    }

    /// <summary>
    /// Dispose is null-safe, so a result without a database document can still sit in a using
    /// block.
    /// </summary>
    public class DocumentResult<T> : IDisposable
    {
        public IDbDocument dbDoc { get; set; }
        public T model { get; set; }
        public void Dispose() => dbDoc?.Dispose();
    }

    [SuppressMessage("Design", "CA1034", Justification = "Repository API")]
    [SuppressMessage("Performance", "CA1815", Justification = "Repository API")]
    public class SubDocumentResult : IDisposable
    {
        public IDbDocument DbDoc { get; set; }
        public Asset Asset { get; set; }
        public SubDocType SubDocType { get; set; }
        public bool? originalMarker { get; set; }
        public List<Marker> Markers { get; set; }
        public IMetadataHolder MetadataHolder { get; set; }
        public IAttachmentHolder AttachmentHolder { get; set; }
        public Attachment Attachment { get; set; }
        /// <summary>
        /// -1 means no sub-document index has been assigned, since a valid index starts at 0.
        /// </summary>
        public int SubDocIdx { get; set; } = -1;

        public void Dispose() => DbDoc?.Dispose();
    }
}
