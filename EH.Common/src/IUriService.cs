/*
 * Converts between paths, URIs and asset ids: it maps a path and an optional host name to a Uri
 * and back, normalizes and compares URI strings, and builds a URI from a project URI and a
 * tlseqId.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    public interface IUriService
    {
        string GetLocalHostName();

        Uri PathToUri(string path, string hostname = null);

        (string path, string hostname) UriToPath(string uri_str);

        string NormalizeUri(string uri);
        int CompareUri(string uri1, string uri2);

        string CreateTLSequenceUri(string projectUri, string tlseqId);


        string AssetUrnPrefix { get; }

        string UriToAssetId(string uri);
        string AssetIdToUri(string assetId);
    }
}
