/*
 * Contracts for a client of the asset store: asset listing, search, URI-conflict search and
 * merging, plus a ping to test communication. IAssetStoreClient joins these with the shared
 * web-service client base, and a separate startup contract carries an Initialize step that takes a
 * stopping token.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic; 
using System.Threading;
using System.Threading.Tasks;
using PostAssetSearchRequestQueryParams = System.Collections.Generic.Dictionary<string, string>;
using GetAssetsQueryParams = System.Collections.Generic.Dictionary<string, string>;

#nullable enable

namespace CYLAREX.EDIUS.Hub
{
    public interface IAssetStoreApiAssets
    {
        /// <summary>
        /// Every parameter defaults to null or default, so callers name only the filters they need.
        /// </summary>
        Task<List<Asset>> GetAssets(string? associationId = null,
                                    string? clipId = null,
                                    string? markerId = null,
                                    string? assetType = null,
                                    string? associationUri = null,
                                    string? associationType = null,
                                    string? fileId = null,
                                    string? diskId = null,
                                    string? relationUri = null,
                                    string? relationType = null,
                                    bool? retrieveMetadataName = null,
                                    int? startAt = null,
                                    int? maxResults = null,
                                    CancellationToken cancellation = default);
        /// <summary>
        /// Unlike GetAssets, retrieveMetadataName and the token have no defaults here and must be
        /// passed.
        /// </summary>
        Task<AssetSearchResult> SearchAssets(AssetSearchRequest searchReq, bool? retrieveMetadataName, CancellationToken cancellation);
        Task<SearchGroupResult> SearchUriConflicts(SearchQuery searchReq, CancellationToken cancellation);
        /// <summary>
        /// Takes one merge request and returns a single Asset.
        /// </summary>
        Task<Asset> MergeAssets(MergeAssetsRequest merge, CancellationToken cancellation);
    }

    public interface IAssetStoreApiManagement
    {
        /// <summary>
        /// Test communication with the hub
        /// </summary>
        Task Ping(CancellationToken cancellation);
    }

    /// <summary>
    /// Has no members of its own; it gathers the web-client, asset and management contracts into
    /// one type.
    /// </summary>
    public interface IAssetStoreClient : IWebServiceClientBase, IAssetStoreApiAssets, IAssetStoreApiManagement
    {
    }

    public interface IAssetStoreClientStartup
    {
        Task Initialize(CancellationToken stoppingToken);
    }
}
