/*
 * Declares the clip service, which also holds metadata and attachments. Clips are created under an
 * asset and then handled by clip id. It adds bulk requests, clip search with its own search
 * schemas, grouped search and reordering.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// クリップサービスのインターフェース
	/// </summary>
	public interface IClipService : IMetadataHolderService, IAttachmentHolderService
	{
		/// <summary>
		/// The clip is created under the asset given by assetId, and the nullable return allows no
		/// clip to come back.
		/// </summary>
		Task<Clip?>	                    CreateClip( string assetId, Clip clip, UpdateDocumentOptions updOpt );
		Task<bool>                      ExistClip( string clipId );
		Task<Clip?>	                    GetClip( string clipId, GetDocumentOptions getOpt );
		Task<Clip>	                    UpdateClip( Clip clip, UpdateDocumentOptions updOpt );
		/// <summary>
		/// Patching needs the clip's current revision and a JSON patch element.
		/// </summary>
		Task<Clip>	                    PatchClip(string clipId, string rev, JsonElement patch, UpdateDocumentOptions updOpt);
		Task				            DeleteClip( string clipId, UpdateDocumentOptions updOpt );
		Task<List<Clip>>		        QueryClips( QueryClipsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt );
		Task<CountResult>	            CountClips( QueryClipsExpressionSet exp );

		Task<ClipBulkResponse>	        BulkOperation( ClipBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt );

		Task<List<SearchDataSchema>>	GetClipSearchSchemas();
		/// <summary>
		/// Search takes a ParameterSet and GetDocumentOptions and returns a ClipSearchResult.
		/// </summary>
		Task<ClipSearchResult>			    SearchClips( ParameterSet searchParams, GetDocumentOptions getOpt );
		Task<ClipSearchGroupResult>		    ClipSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation = default);

		/// <summary>
		/// Reordering takes a ReorderRequest and returns no result.
		/// </summary>
		Task                                ReorderClips(ReorderRequest reorder, CancellationToken cancellation = default);
	}
}
