/*
 * Reads caller identity from the request: the authenticated subject, which is cleared for service
 * callers, and an optional originator header.
 */
using Microsoft.AspNetCore.Http;

namespace CYLAREX.EDIUS.Hub;

public static class SecurityExtensions
{
    public static string? GetSidFromJwt(this HttpContext context)
    {
        if (context is not null)
        {
            // A missing or empty sub claim is Unauthorized. A scope claim that has ehub_service
            // among its space-separated entries yields null instead of the subject. A null context
            // also gives null.
            var sid = context.User.FindFirst("sub")?.Value;
            if (string.IsNullOrEmpty(sid))
            {
                throw new EHubException(EHubError.Unauthorized);
            }
            var scope = context.User.FindFirst("scope")?.Value ?? string.Empty;
            var isService = scope.Split(' ').Any(x => x == "ehub_service");
            if (isService)
            {
                // service to service, no id restrictions
                return null;
            }
            return sid;
        }
        return null;
    }

    public static string? GetOriginatorId(this HttpContext context)
    {
        // Only the first header value is used.
        if (context is not null && context.Request.Headers.TryGetValue("X-Originator-Id", out var values) && values.Count > 0)
        {
            return values[0];
        }
        return null;
    }
}
