using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using OpenIddict.Server;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class IssuerEventHandler<T> : IOpenIddictServerHandler<T> where T : OpenIddictServerEvents.BaseContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public IssuerEventHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public ValueTask HandleAsync(T context)
        {
            UriBuilder uri = new(context.Issuer);
            uri.Path = "/edius-hub/identity/v1/".Trim('/');
            // The request's host, which Startup's forwarded-headers middleware sets from X-Forwarded-Host
            // only when the request comes from a trusted proxy (the gateway on this machine).
            if (_httpContextAccessor.HttpContext!.Request.Host.Value!.Split(':') is string[] hostSegs
                    && hostSegs.Length == 2)
            {
                uri.Host = hostSegs[0];
                uri.Port = (int)ushort.Parse(hostSegs[1]);
            }
            context.Issuer = uri.Uri;
            return ValueTask.CompletedTask;
        }
    }
}
