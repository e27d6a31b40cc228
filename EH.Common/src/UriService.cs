using System.Net;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// The URIs of the Hub services (Asset Store, Asset Admin Engine): media files as "file://&lt;host&gt;/&lt;path&gt;" URIs and assets
    /// as URNs under "urn:edius:assetid:" (the form relations use).
    /// </summary>
    public class UriService : IUriService
    {
        public string AssetUrnPrefix => "urn:edius:assetid:";

        public string GetLocalHostName() => Dns.GetHostName().ToLowerInvariant();

        public Uri PathToUri(string path, string hostname = null)
        {
            // A UNC path names its host itself.
            if (path.StartsWith(@"\\"))
                return new Uri("file:" + path.Replace('\\', '/'));
            return new Uri($"file://{hostname ?? GetLocalHostName()}/{path.Replace('\\', '/').TrimStart('/')}");
        }

        public (string path, string hostname) UriToPath(string uri_str)
        {
            var uri = new Uri(uri_str);
            var path = Uri.UnescapeDataString(uri.AbsolutePath);
            // "/C:/dir/file" is a drive path; anything else stays a rooted path.
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':')
                path = path[1..].Replace('/', '\\');
            return (path, string.IsNullOrEmpty(uri.Host) ? null : uri.Host);
        }

        public string NormalizeUri(string uri)
            => Uri.TryCreate(uri, UriKind.Absolute, out var u) ? u.AbsoluteUri : uri;

        public int CompareUri(string uri1, string uri2)
            => string.Compare(NormalizeUri(uri1), NormalizeUri(uri2), StringComparison.OrdinalIgnoreCase);

        public string CreateTLSequenceUri(string projectUri, string tlseqId) => $"{projectUri}#{tlseqId}";

        public string UriToAssetId(string uri)
            => uri != null && uri.StartsWith(AssetUrnPrefix) ? uri[AssetUrnPrefix.Length..] : null;

        public string AssetIdToUri(string assetId) => AssetUrnPrefix + assetId;
    }
}
