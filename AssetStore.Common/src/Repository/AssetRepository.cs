/*
 * Defines the storage layer behind the services. An async repository handles initialization,
 * reads, queries, counts, searches and sync bookkeeping. A synchronous batch context is handed to
 * the action given to InBatchAsync. Document creates, updates and deletes appear only on the batch
 * context, so any such write must run inside InBatchAsync. Flag enums tune how documents are
 * fetched, saved and deleted, and SubDocType picks which embedded kind FindSubDocument looks up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public interface IAssetRepository : IDisposable
    {
        Task Initialize(InitializeParams param);
        /// <summary>
        /// The callback is a plain Action, not a Func returning Task. An async lambda passed here
        /// becomes async void, so InBatchAsync cannot await its awaited steps; batch work should
        /// use the synchronous IBatchContext calls.
        /// </summary>
        Task InBatchAsync(Action<IBatchContext> action, CancellationToken cancellation = default);

        /// <summary>
        /// GetDocFlags combine bitwise: NoThrowNotFound (1) with IgnoreAlias (2) gives 3, and None
        /// (0) sets neither.
        /// </summary>
        Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, GetDocFlags flags, CancellationToken cancellation = default) where T : class, IDocument;
        Task<List<DocumentResult<T>>> GetDocumentsAsync<T>(IList<string> docIds, GetDocFlags flags, CancellationToken cancellation = default) where T : class, IDocument;

        /// <summary>
        /// QueryIdsAsync and QueryModelsAsync take the same expression and paging arguments. The
        /// first returns only ids and the second returns full models.
        /// </summary>
        Task<List<string>> QueryIdsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument;
        Task<List<T>> QueryModelsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument;

        Task<CountResult> CountAsync<T>(QueryExpressionSet exp, CancellationToken cancellation = default) where T : class, IAssetDocument;

        Task<List<SearchDataSchema>> GetAssetSearchSchemasAsync();
        Task<AssetSearchResult> SearchAssetsAsync(Models.Search.ParameterSet searchParams, CancellationToken cancellation = default);
        Task<AssetSearchGroupResult> SearchAssetsGroupByAsync(Models.Search.ParameterSet searchParams, CancellationToken cancellation = default);
        Task<List<SearchDataSchema>> GetClipSearchSchemasAsync();
        /// <summary>
        /// mergeWithParent is a nullable bool that defaults to null, so an unset value stays
        /// distinct from false.
        /// </summary>
        Task<ClipSearchResult> SearchClipsAsync(Models.Search.ParameterSet searchParams, bool? mergeWithParent = default, CancellationToken cancellation = default);
        Task<ClipSearchGroupResult> SearchClipsGroupByAsync(Models.Search.ParameterSet searchParams, CancellationToken cancellation = default);
        Task<SearchGroupResult> SearchUriConflictsAsync(Models.Search.ParameterSet searchParams, CancellationToken cancellation = default);

        /// <summary>
        /// The kind is one of the five SubDocType values, and it is paired with the sub-document's
        /// own id.
        /// </summary>
        Task<SubDocumentResult> FindSubDocumentAsync(SubDocType subDocType, string subDocId, CancellationToken cancellation = default);

        Task<List<Association>> QueryAssociationsAsync(QueryFromAssociation exp, int? start, int? count, CancellationToken cancellation = default);
        Task<CountResult> CountAssociationsAsync(QueryFromAssociation exp, CancellationToken cancellation = default);

        Task<List<Clip>> QueryClipsAsync(QueryFromClip exp, int? start, int? count, CancellationToken cancellation = default);
        Task<CountResult> CountClipsAsync(QueryFromClip exp, CancellationToken cancellation = default);

        Task<List<Marker>> QueryMarkersAsync(QueryFromMarker exp, int? start, int? count, CancellationToken cancellation = default);
        Task<CountResult> CountMarkersAsync(QueryFromMarker exp, CancellationToken cancellation = default);

        Task<MetadataSchemaList> GetMetadataSchemasAsync(bool? custom);

        Task<SyncContext> GetSyncContextAsync(string targetHost);
        Task<List<SyncContext>> EnumSyncContextsAsync();
        Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param);
        Task DeleteSyncContextAsync(string targetHost);

        Task<SyncTarget> GetSyncTargetAsync(string targetHost);
        Task<List<SyncTarget>> EnumSyncTargetsAsync();
    }

    [Flags]
    public enum DeleteDocFlags
    {
        None,
        Purge = 0x1,
    }

    [Flags]
    public enum GetDocFlags
    {
        None,
        NoThrowNotFound = 0x1,
        IgnoreAlias = 0x2,
    }

    [Flags]
    public enum SaveDocFlags
    {
        None,
        PreserveModified = 0x1,
    }

    public enum SubDocType
    {
        Association,
        Clip,
        Marker,
        Attachment,
        AttachmentBlob,
    }

    /// <summary>
    /// Offers synchronous versions of the repository reads, plus all document writes, and a
    /// settable Modified time held on the context rather than on each call.
    /// </summary>
    public interface IBatchContext
    {
        public DateTime Modified { get; set; }

        public DocumentResult<T> GetDocument<T>(
            string docId, GetDocFlags flags) where T : class, IDocument;

        public List<DocumentResult<T>> GetDocuments<T>(
            IList<string> docIds, GetDocFlags flags) where T : class, IDocument;

        /// <summary>
        /// Each tuple pairs a document id with its stored database document and the new model, so
        /// preprocessing sees both side by side.
        /// </summary>
        public void PreprocessToBatch<T>(
            IList<(string docId, IDbDocument dbDoc, T model)> toBeUpdated) where T : class, IDocument;

        public void CheckRelationTo(string docId);

        public CountResult PurgeTombstones();

        /// <summary>
        /// Takes the same arguments as IAssetService.CheckAssetUpdate, except that the token is
        /// optional here.
        /// </summary>
        public CheckAssetUpdateResult CheckAssetUpdate(
            CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation = default);

        List<string> QueryIds<T>(
            QueryExpressionSet exp, int? start, int? count) where T : class, IAssetDocument;

        List<T> QueryModels<T>(
            QueryExpressionSet exp, int? start, int? count) where T : class, IAssetDocument;

        CountResult Count<T>(
            QueryExpressionSet exp) where T : class, IAssetDocument;

        /// <summary>
        /// Asset search here returns ids only. SearchUnusedAliasIds also returns numTotalRecords, a
        /// total kept separate from the returned page of ids.
        /// </summary>
        List<string> SearchAssetIds(Models.Search.ParameterSet searchParams);

        (List<string> ids, int numTotalRecords) SearchUnusedAliasIds(Models.Search.ParameterSet searchParams);
        List<string> SearchUnusedGeneratorIds(IList<string> sourceIds);

        SubDocumentResult FindSubDocument(SubDocType subDocType, string subDocId);

        List<Association> QueryAssociations(QueryFromAssociation exp, int? start, int? count);
        List<Clip> QueryClips(QueryFromClip exp, int? start, int? count);
        List<Marker> QueryMarkers(QueryFromMarker exp, int? start, int? count);

        /// <summary>
        /// Create and update take SaveDocFlags, which defaults to None. Update also needs the
        /// stored IDbDocument and returns the operation result with the resulting model.
        /// </summary>
        IDbOperationResult CreateDocument<T>(T model, SaveDocFlags flags = default) where T : class, IDocument;
        (IDbOperationResult, T) UpdateDocument<T>(IDbDocument dbDoc, T model, SaveDocFlags flags = default) where T : class, IDocument;
        /// <summary>
        /// Delete has two forms: one with an already fetched IDbDocument and model, and one by id
        /// alone that also returns the model. Neither gives DeleteDocFlags a default.
        /// </summary>
        IDbOperationResult DeleteDocument<T>(IDbDocument dbDoc, T model, DeleteDocFlags flags) where T : class, IDocument;
        (IDbOperationResult, T) DeleteDocument<T>(string docId, DeleteDocFlags flags) where T : class, IDocument;
        /// <summary>
        /// Takes several expression sets and returns a tuple for each result, holding the original
        /// model and the model after the operation.
        /// </summary>
        List<(IDbOperationResult, T orig, T post)> FindOrCreate<T>(IList<QueryExpressionSet> qes, T model, SaveDocFlags flags = default) where T : class, IAssetDocument;

        MetadataSchemaList GetMetadataSchemas(bool? custom);
        /// <summary>
        /// Takes the same nullable custom filter that GetMetadataSchemas uses.
        /// </summary>
        MetadataSchemaList PatchCustomMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq, bool? custom);
    }
}
