/*
 * Accepts a redirect address if it matches one of the application's registered redirect URIs, with
 * the address's non-default port ignored when the registered URI points at this machine. For each
 * registered URI it parses both strings, strips the port from the address under three host
 * conditions, then compares the result to the registered URI without regard to case. The first
 * match returns true. An empty list or no match returns false.
 */
using OpenIddict.Abstractions;
using OpenIddict.Core;
using Microsoft.AspNetCore.Authentication;
using OpenIddict.Server;
using System.Collections.Immutable;
using System.Linq;
using System;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public sealed class CustomApplicationManager<TApplication> : OpenIddictApplicationManager<TApplication> where TApplication : class
    {
        public CustomApplicationManager(IOpenIddictApplicationCache<TApplication> cache, ILogger<CustomApplicationManager<TApplication>> logger, IOptionsMonitor<OpenIddictCoreOptions> options, IOpenIddictApplicationStore<TApplication> store)
            : base(cache, logger, options, store)
        {
        }

        public override async ValueTask<bool> ValidateRedirectUriAsync(TApplication application, string address, CancellationToken cancellationToken)
        {
            var redirectUris = await Store.GetRedirectUrisAsync(application, cancellationToken);
            foreach(var reuri in redirectUris)
            {
                // This is reset for each registered URI, so port stripping done for an earlier URI
                // does not carry over to the next comparison.
                string targetString = address;
                Uri targetUri = new Uri(targetString);
                Uri redirectUri = new Uri(reuri);

                Func<Uri, string, string> createURL = (Uri uri, string s) => {
                    string baseUrl = uri.GetLeftPart(UriPartial.Authority);
                    var urlWithoutBase = s.Substring(baseUrl.Length);
                    string port = String.Format(":{0}", uri.Port);
                    if (baseUrl.EndsWith(port))
                        baseUrl = baseUrl.Substring(0, baseUrl.Length - port.Length);
                    s = baseUrl + urlWithoutBase;
                    return s;
                };

                // If the address is loopback on a custom port and the registered URI is loopback
                // on the default port, the port is dropped so the two can compare equal.
                if (targetUri.IsLoopback && !targetUri.IsDefaultPort && redirectUri.IsLoopback && redirectUri.IsDefaultPort)
                    targetString = createURL(targetUri, targetString);

                // The port is also dropped when the registered host equals one of this machine's
                // IP addresses, compared as strings.
                var ipAddrs = EHServiceUtility.ServiceDiscoveryHelper.GetIPAddress();
                ipAddrs.ToList().ForEach(p =>
                {
                    if (redirectUri.Host == p.ToString())
                        targetString = createURL(targetUri, targetString);
                });

                string localHostName = EHServiceUtility.ServiceDiscoveryHelper.GetHostName();
                // This comparison ignores case, since the registered host and the local host name
                // may differ only in case.
                if (string.Equals(redirectUri.Host, localHostName, StringComparison.OrdinalIgnoreCase))
                    targetString = createURL(targetUri, targetString);

                if (string.Equals(reuri, targetString, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
