/*
 * Wraps the asset store's HTTP API in typed methods. Each method builds a URI from BaseUrl, sends
 * a GET, or a POST with a JSON body, lets ThrowIfHttpFailed check the status, then turns the
 * response body into the result type. BaseUrl, httpClient, ThrowIfHttpFailed and GetResponse all
 * come from WebServiceClientBase, and the constructors only pass their arguments on to it. Every
 * call disposes its response once the body has been read. GetAssets puts its optional filters into
 * the query string, while the search and merge calls send their request object as the body.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public class AssetStoreClient : WebServiceClientBase, IAssetStoreClient, IAssetStoreApiManagement, IAssetStoreApiAssets
{
    /// <summary>
    /// Passes null for the HttpClient, so the base class decides which client this instance uses.
    /// </summary>
    public AssetStoreClient(string baseUrl) : base(baseUrl, null)
    {
    }

    public AssetStoreClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
    {
    }

    public async Task Ping(CancellationToken cancellation)
    {
        // Ping sends no query and reads no body, so success simply means ThrowIfHttpFailed
        // returned without throwing.
        Uri uri = new Uri(BaseUrl + "/heartbeat");
        using var response = await httpClient.GetAsync(uri, cancellation);
        await ThrowIfHttpFailed(response);
    }

    /// <summary>
    /// Every filter is optional and a null one is left out of the query entirely. The parameters
    /// are added in a fixed order that does not follow the signature, since retrieveMetadataName
    /// comes last.
    /// </summary>
    public async Task<List<Asset>> GetAssets(string? associationId, string? clipId, string? markerId,
        string? assetType, string? associationUri, string? associationType, string? fileId, string? diskId,
        string? relationUri, string? relationType, bool? retrieveMetadataName,
        int? startAt, int? maxResults, CancellationToken cancellation)
    {
        // String values are URL encoded, so an '&', '=' or '#' inside a value does not change
        // the query.
        List<string> qp = new();
        if (associationId != null)
        {
            qp.Add($"associationId={Uri.EscapeDataString(associationId)}");
        }
        if (clipId != null)
        {
            qp.Add($"clipId={Uri.EscapeDataString(clipId)}");
        }
        if (markerId != null)
        {
            qp.Add($"markerId={Uri.EscapeDataString(markerId)}");
        }
        if (assetType != null)
        {
            qp.Add($"assetType={Uri.EscapeDataString(assetType)}");
        }
        if (associationUri != null)
        {
            qp.Add($"associationUri={Uri.EscapeDataString(associationUri)}");
        }
        if (associationType != null)
        {
            qp.Add($"associationType={Uri.EscapeDataString(associationType)}");
        }
        if (fileId != null)
        {
            qp.Add($"fileId={Uri.EscapeDataString(fileId)}");
        }
        if (diskId != null)
        {
            qp.Add($"diskId={Uri.EscapeDataString(diskId)}");
        }
        if (relationUri != null)
        {
            qp.Add($"relationUri={Uri.EscapeDataString(relationUri)}");
        }
        if (relationType != null)
        {
            qp.Add($"relationType={Uri.EscapeDataString(relationType)}");
        }
        if (startAt != null)
        {
            // Integer values need no escaping and are written as they are.
            qp.Add($"startAt={startAt.Value}");
        }
        if (maxResults != null)
        {
            qp.Add($"maxResults={maxResults.Value}");
        }
        if (retrieveMetadataName != null)
        {
            // The bool goes in unescaped as "True" or "False".
            qp.Add($"retrieveMetadataName={retrieveMetadataName.Value}");
        }
        // An empty query is sent when no filter is given. Example: clipId "c1", maxResults 10 gives
        // "clipId=c1&maxResults=10".
        string queryOpts = string.Join("&", qp);
        Uri uri = new Uri(BaseUrl + $"/assets?{queryOpts}");
        using var response = await httpClient.GetAsync(uri, cancellation);
        await ThrowIfHttpFailed(response);
        // The whole body is read into a byte array and deserialized as UTF-8 JSON. The '!' only
        // silences the nullable warning and does not check the value.
        return (await response.Content.ReadAsByteArrayAsync()).DeserializeJsonUtf8Bytes<List<Asset>>()!;
    }

    public async Task<AssetSearchResult> SearchAssets(AssetSearchRequest searchReq, bool? retrieveMetadataName, CancellationToken cancellation)
    {
        // The '?' goes in up front whether or not a parameter follows, which the length decrement
        // below relies on.
        StringBuilder sb = new StringBuilder(BaseUrl).Append("/assets/_search?");
        if (retrieveMetadataName != null)
        {
            // The bool prints as "True" or "False".
            sb.Append("retrieveMetadataName=").Append(retrieveMetadataName.Value).Append("&");
        }
        // Drops the trailing '&', or the '?' when no parameter was added, giving
        // ".../assets/_search".
        --sb.Length;
        Uri uri = new Uri(sb.ToString());
        // The request is serialized with SerializeToJsonString and sent as UTF-8 with an
        // application/json content type. The other POST calls build their bodies the same way.
        StringContent reqBody = new StringContent(searchReq.SerializeToJsonString(), Encoding.UTF8, "application/json");
        // ConfigureAwait(false) on each await here lets continuations run without returning to the
        // caller's synchronization context.
        using var response = await httpClient.PostAsync(uri, reqBody, cancellation).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        // Deserializing the body is left to the base class's GetResponse.
        return await GetResponse<AssetSearchResult>(response).ConfigureAwait(false);
    }

    public async Task<SearchGroupResult> SearchUriConflicts(SearchQuery searchReq, CancellationToken cancellation)
    {
        // This endpoint takes no query options, so the search query travels only in the POST body.
        Uri uri = new Uri(BaseUrl + "/assets/_search/uri-conflicts");
        StringContent reqBody = new StringContent(searchReq.SerializeToJsonString(), Encoding.UTF8, "application/json");
        using var response = await httpClient.PostAsync(uri, reqBody, cancellation).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        return await GetResponse<SearchGroupResult>(response).ConfigureAwait(false);
    }

    public async Task<Asset> MergeAssets(MergeAssetsRequest merge, CancellationToken cancellation)
    {
        Uri uri = new Uri(BaseUrl + "/assets/_merge");
        StringContent reqBody = new StringContent(merge.SerializeToJsonString(), Encoding.UTF8, "application/json");
        using var response = await httpClient.PostAsync(uri, reqBody, cancellation).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        // Returns the Asset that the service sends back for the merge request.
        return await GetResponse<Asset>(response).ConfigureAwait(false);
    }
}
