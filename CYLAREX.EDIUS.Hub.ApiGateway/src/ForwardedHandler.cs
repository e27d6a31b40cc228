/*
 * Outgoing HTTP handler for forwarded requests. It copies the incoming request's Host, including
 * any port, into an X-Forwarded-Host header on the request being forwarded.
 */
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class ForwardedHandler : DelegatingHandler
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public ForwardedHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // This needs an active HttpContext; outside a request the accessor returns null and
            // this line throws.
            var host = _httpContextAccessor.HttpContext.Request.Host.Value;
            // Add appends, so a request that already carries X-Forwarded-Host ends up with an
            // extra value.
            request.Headers.Add("X-Forwarded-Host", host);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
