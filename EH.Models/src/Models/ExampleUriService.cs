/*
 * Fixed, host-independent URI rules for example data. Local paths become file URIs, asset ids
 * become URNs, and comparisons go through URI normalization.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// IUriService for the Swagger examples: file URIs on host "localhost", asset URNs under
    /// "urn:edius:assetid:".
    /// </summary>
    public class ExampleUriService : IUriService
    {
        public string AssetUrnPrefix => "urn:edius:assetid:";

        public string GetLocalHostName() => "localhost";

        public Uri PathToUri(string path, string hostname = null)
            => new Uri($"file://{hostname ?? GetLocalHostName()}/{path.Replace('\\', '/')}");

        public (string path, string hostname) UriToPath(string uri_str)
        {
            var uri = new Uri(uri_str);
            // The inverse of PathToUri: the leading slash is dropped, slashes turn back into
            // backslashes, and the host is taken from the URI.
            return (uri.LocalPath.TrimStart('/').Replace('/', '\\'), uri.Host);
        }

        public string NormalizeUri(string uri) => new Uri(uri).AbsoluteUri;

        public int CompareUri(string uri1, string uri2)
            => string.Compare(NormalizeUri(uri1), NormalizeUri(uri2), StringComparison.OrdinalIgnoreCase);

        public string CreateTLSequenceUri(string projectUri, string tlseqId) => $"{projectUri}#{tlseqId}";

        /// <summary>
        /// Returns null when uri lacks the prefix.
        /// </summary>
        public string UriToAssetId(string uri) => uri.StartsWith(AssetUrnPrefix) ? uri[AssetUrnPrefix.Length..] : null;

        public string AssetIdToUri(string assetId) => AssetUrnPrefix + assetId;
    }
}
