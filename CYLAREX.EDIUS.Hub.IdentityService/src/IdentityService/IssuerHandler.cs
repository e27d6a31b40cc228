using Microsoft.AspNetCore.Http;
using OpenIddict.Server;
using OpenIddict.Validation;
using System;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class IssuerServerHandler<T> : IOpenIddictServerHandler<T> where T : OpenIddictServerEvents.BaseContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public IssuerServerHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public ValueTask HandleAsync(T context)
        {
            UriBuilder url = new(context.Issuer);
            url.Path = "/edius-hub/identity/v1/".Trim('/');

            // The request's host, which Startup's forwarded-headers middleware sets from X-Forwarded-Host
            // only when the request comes from a trusted proxy (the gateway on this machine).
            string[] parts = _httpContextAccessor.HttpContext.Request.Host.Value.Split(':');
            if (parts.Length == 2)
            {
                url.Host = parts[0];
                url.Port = ushort.Parse(parts[1]);
            }

            context.Issuer = url.Uri;

            return default;
        }
    }

    public class IssuerValidationHandler<T> : IOpenIddictValidationHandler<T> where T : OpenIddictValidationEvents.BaseContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public IssuerValidationHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public ValueTask HandleAsync(T context)
        {
            UriBuilder url = new(context.Issuer);
            url.Path = "/edius-hub/identity/v1/".Trim('/');

            // The request's host, which Startup's forwarded-headers middleware sets from X-Forwarded-Host
            // only when the request comes from a trusted proxy (the gateway on this machine).
            string[] parts = _httpContextAccessor.HttpContext.Request.Host.Value.Split(':');
            if (parts.Length == 2)
            {
                url.Host = parts[0];
                url.Port = ushort.Parse(parts[1]);
            }

            context.Issuer = url.Uri;

            return default;
        }
    }
}
