/*
 * Declares the asset-level service. It combines generic Asset document operations with relation,
 * metadata and attachment holding. It adds find-or-create, bulk requests, queries, counts,
 * searches, merges, handling of unused aliases, cleanup and update checks. Most reads take
 * GetDocumentOptions and most writes take UpdateDocumentOptions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public interface IAssetService : IDocumentService<Asset>, IRelationHolderService, IMetadataHolderService, IAttachmentHolderService
	{
		/// <summary>
		/// Returns the assets found for the expression and a flag that tells whether the model was
		/// created instead.
		/// </summary>
		Task<(List<Asset> resultAssets, bool created)> FindOrCreate(QueryAssetsExpressionSet exp, Asset model, UpdateDocumentOptions updOpt);
		Task<AssetBulkResponse>	BulkOperation( AssetBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt );
		Task<List<Asset>>       QueryAssets( QueryAssetsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt );
		Task<CountResult>       CountAssets(QueryAssetsExpressionSet exp, CancellationToken cancellation = default);

		Task<List<SearchDataSchema>>	GetAssetSearchSchemas();
		Task<AssetSearchResult>			SearchAssets( ParameterSet searchParams, GetDocumentOptions getOpt );
		Task<AssetSearchGroupResult>	AssetSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation = default);
		Task<SearchGroupResult>	        SearchUriConflicts( ParameterSet searchParams );
		Task<Asset>		                MergeAssets(MergeAssetsRequest mergeRequest);
		/// <summary>
		/// Searching unused aliases returns the matches, while compacting them returns only a
		/// CountResult.
		/// </summary>
		Task<SearchResult>              SearchUnusedAliases(ParameterSet searchParams);
		Task<CountResult>				CompactUnusedAliases(ParameterSet searchParams);

		/// <summary>
		/// olderThan is the cutoff time passed to the cleanup, and the outcome is reported as a
		/// CountResult.
		/// </summary>
		Task<CountResult>                   CleanupAssets(DateTime olderThan, CancellationToken cancellation = default);
		/// <summary>
		/// retrieveUri is passed through with the request, and the cancellation token has no
		/// default here, so callers must supply one.
		/// </summary>
		Task<CheckAssetUpdateResult>		CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation);
	}
}
