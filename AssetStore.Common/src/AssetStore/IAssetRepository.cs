/*
 * Declares the asynchronous asset repository contract and the enums and operation interfaces its
 * calls use. Documents are read one at a time or in bulk by id, with GetDocFlags changing how a
 * miss or an alias is handled. Typed queries take a QueryExpressionSet with optional paging, and
 * searches take a ParameterSet. InBatchAsync hands an IBatchContext to a caller's action so that
 * several synchronous reads and writes run in one batch. Sync contexts and targets are keyed by
 * target host name, and the repository is IDisposable, so its owner disposes it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// このリポジトリがサポートしている想定タイプ
	/// </summary>
	public enum DocOperationType
	{
		/// <summary>
		/// Find and FindOrCreate stand beside the plain CRUD kinds, so one request can look a
		/// document up or create it when it is missing.
		/// </summary>
		Get, Create, Update, Patch, Delete,
		Find,
		FindOrCreate
	}

	/// <summary>
	/// Marks a request with the kind of operation it stands for; ope is settable, so the kind can
	/// be assigned after construction.
	/// </summary>
	public interface DocOperation
	{
		DocOperationType   ope { get; set; }
	}

	/// <summary>
	/// All three result slots are nullable, so one result can carry a single outcome, a list of
	/// outcomes, or a separate list for documents handled as aliases.
	/// </summary>
	public interface DocResult : DocOperation
	{
		IDbOperationResult? repoResult { get; set; }
		List<IDbOperationResult>? repoResults { get; set; }
		List<IDbOperationResult>? aliasRepoResults { get; set; }
	}

	/// <summary>
	/// GetDocumentAsync()/GetDocumentsAsync()のフラグ
	/// </summary>
	[Flags]
	public enum GetDocFlags
	{
		/// <summary>
		/// Values are bit flags and combine with '|': NoThrowNotFound | IgnoreAlias gives 0x03,
		/// which sets both behaviours.
		/// </summary>
		None		    = 0x00,
		NoThrowNotFound	= 0x01,     // not foundが発生しても例外を返さない
		IgnoreAlias		= 0x02,		// エイリアスとして処理しない
	}

	/// <summary>
	/// SaveXxxxXxxx()のフラグ
	/// </summary>
	[Flags]
	public enum SaveDocFlags
	{
		None = 0x0,
		PreserveModified = 0x01,
	}

	/// <summary>
	/// Purge is the only non-zero flag, so None means the delete is requested without Purge.
	/// </summary>
	[Flags]
	public enum DeleteDocFlags
	{
		None  = 0x00,
		Purge = 0x01,       // 物理削除
	}

	/// <summary>
	/// Names the kinds of document that FindSubDocumentAsync can look up by id.
	/// </summary>
	public enum SubDocType
	{
		Association,
		Clip,
		Marker,
		Attachment,
		AttachmentBlob,
	}

	/// <summary>
	/// A bulk request only has to expose its per-document operations as a sequence over id-holding
	/// types.
	/// </summary>
	public interface BulkRequest<T> where T : IIDHolder
	{
		IEnumerable<DocOperation<T>> GetDocOperations();
	}

	/// <summary>
	/// アセットリポジトリのインターフェース
	/// </summary>
	public interface IAssetRepository : IDisposable
	{
		Task Initialize(InitializeParams param);

		/// <summary>
		/// The action is synchronous and receives the batch context, so work inside the batch goes
		/// through IBatchContext's non-async methods.
		/// </summary>
		Task InBatchAsync(Action<IBatchContext> action, CancellationToken cancellation = default);

		Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, GetDocFlags flags = GetDocFlags.None, CancellationToken cancellation = default) where T : class, IDocument ;
		/// <summary>
		/// Unlike the single-document call, flags has no default here, so every caller must pass
		/// it, even as None.
		/// </summary>
		Task<List<DocumentResult<T>>> GetDocumentsAsync<T>(IList<string> docIds, GetDocFlags flags, CancellationToken cancellation = default) where T : class, IDocument ;

		/// <summary>
		/// These calls require IAssetDocument, which is narrower than the IDocument the get calls
		/// accept; start and count are nullable paging values.
		/// </summary>
		Task<List<string>>                  QueryIdsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument ;
		Task<List<T>>                       QueryModelsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument ;
		Task<CountResult>                   CountAsync<T>(QueryExpressionSet exp, CancellationToken cancellation = default) where T : class, IAssetDocument ;

		Task<List<SearchDataSchema>>        GetAssetSearchSchemasAsync();
		Task<AssetSearchResult>  SearchAssetsAsync(ParameterSet searchParams, CancellationToken cancellation = default);
		Task<AssetSearchGroupResult>  SearchAssetsGroupByAsync(ParameterSet searchParams, CancellationToken cancellation = default);
		Task<List<SearchDataSchema>>        GetClipSearchSchemasAsync();
		/// <summary>
		/// mergeWithParent is a nullable bool that defaults to null, so callers can leave it
		/// unspecified.
		/// </summary>
		Task<ClipSearchResult> SearchClipsAsync(ParameterSet searchParams, bool? mergeWithParent = default, CancellationToken cancellation = default);
		Task<ClipSearchGroupResult> SearchClipsGroupByAsync(ParameterSet searchParams, CancellationToken cancellation = default);

		Task<SearchGroupResult> SearchUriConflictsAsync(ParameterSet searchParams, CancellationToken cancellation = default);
		/// <summary>
		/// Looks up one sub-document by its id within the kind chosen by subDocType.
		/// </summary>
		Task<SubDocumentResult>	FindSubDocumentAsync(SubDocType subDocType, string subDocId, CancellationToken cancellation = default);

		Task<List<Association>>	            QueryAssociationsAsync(QueryFromAssociation exp, int? start, int? count, CancellationToken cancellation = default);
		Task<CountResult>                   CountAssociationsAsync(QueryFromAssociation exp, CancellationToken cancellation = default);

		Task<List<Clip>>                    QueryClipsAsync(QueryFromClip exp, int? start, int? count, CancellationToken cancellation = default);
		Task<CountResult>                   CountClipsAsync(QueryFromClip exp, CancellationToken cancellation = default);

		Task<List<Marker>>                  QueryMarkersAsync(QueryFromMarker exp, int? start, int? count, CancellationToken cancellation = default);
		Task<CountResult>                   CountMarkersAsync(QueryFromMarker exp, CancellationToken cancellation = default);

		/// <summary>
		/// custom is a nullable bool, so callers have three values to choose from: true, false or
		/// null.
		/// </summary>
		Task<MetadataSchemaList>		    GetMetadataSchemasAsync(bool? custom);

		/// <summary>
		/// Sync contexts are created, read and deleted by target host name, and the create call
		/// also takes SyncContextParams.
		/// </summary>
		Task<SyncContext>		        GetSyncContextAsync(string targetHost);
		Task<List<SyncContext>>		    EnumSyncContextsAsync();
		Task<SyncContext>               CreateSyncContextAsync(string targetHost, SyncContextParams param);
		Task                            DeleteSyncContextAsync( string targetHost );

		Task<SyncTarget>		    GetSyncTargetAsync(string targetHost);
		Task<List<SyncTarget>>		EnumSyncTargetsAsync();
	}
}
