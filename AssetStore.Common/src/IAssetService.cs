/*
 * Declares the asset operations a service exposes on top of the generic document, relation,
 * metadata and attachment contracts it inherits. It adds find-or-create, bulk work, paged queries,
 * counting, search with schema discovery and grouping, merging, unused-alias search and
 * compaction, cleanup by age and update checks. Queries take an expression set, while searches
 * take a parameter set.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IAssetService : IDocumentService<Asset>, IRelationHolderService, IMetadataHolderService, IAttachmentHolderService
    {
        /// <summary>
        /// The result pairs the asset list with an unnamed bool, so the implementation defines what
        /// that flag reports.
        /// </summary>
        Task<(List<Asset>, bool)> FindOrCreate(QueryAssetsExpressionSet exp, Asset model, UpdateDocumentOptions updOpt);

        Task<AssetBulkResponse> BulkOperation(AssetBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt);

        /// <summary>
        /// Start and count are nullable, so a caller can omit either one.
        /// </summary>
        Task<List<Asset>> QueryAssets(QueryAssetsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt);
        Task<CountResult> CountAssets(QueryAssetsExpressionSet exp, CancellationToken cancellation = default);

        Task<List<SearchDataSchema>> GetAssetSearchSchemas();
        Task<AssetSearchResult> SearchAssets(ParameterSet searchParams, GetDocumentOptions getOpt);
        Task<AssetSearchGroupResult> AssetSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation = default);
        Task<SearchGroupResult> SearchUriConflicts(ParameterSet searchParams);

        Task<Asset> MergeAssets(MergeAssetsRequest mergeRequest);

        Task<SearchResult> SearchUnusedAliases(ParameterSet searchParams);
        Task<CountResult> CompactUnusedAliases(ParameterSet searchParams);

        Task<CountResult> CleanupAssets(System.DateTime olderThan, CancellationToken cancellation = default);

        Task<CheckAssetUpdateResult> CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation);
    }
}
