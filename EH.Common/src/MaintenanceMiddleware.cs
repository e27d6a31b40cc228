/*
 * While the shared maintenance status reports the service as unavailable, answers requests with
 * 503 and a JSON problem body whose detail is the status's UnavailableReason. Requests whose path
 * matches one of the exclusion predicates built in the constructor still pass through. Once the
 * status is available, every request goes straight to the next middleware.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CYLAREX.EDIUS.Hub
{
    public class MaintenanceMiddleware
    {
        protected readonly RequestDelegate next;
        protected readonly IMaintenanceStatus status;
        private delegate bool IsExcluded(HttpContext context);
        private List<IsExcluded> excluded = new();
        private string servicePathEnd = "/service";
        private string servicePathContain = "/service/";
        public MaintenanceMiddleware(
            RequestDelegate next,
            IMaintenanceStatus status
        )
        {
            this.next = next;
            this.status = status;

            this.excluded.Add(context => context.Request.Path.HasValue &&
                context.Request.Path.Value.Contains("/swagger")
            );
            this.excluded.Add(context => context.Request.Path.HasValue &&
                context.Request.Path.Value.Contains("/webclient/")
            );
            // Path ending with "/service" or containing "/service/" passes, so "/api/service" and
            // "/api/service/x" pass but "/api/services" does not.
            this.excluded.Add(context => context.Request.Path.HasValue &&
                (context.Request.Path.Value.EndsWith(servicePathEnd) ||
                    context.Request.Path.Value.Contains(servicePathContain)
                )
            );
        }
        public Task InvokeAsync(HttpContext context)
        {
            // Checked first, so the exclusion predicates run only during maintenance.
            if (status.IsAvailable)
                return this.next(context);
            if (excluded.Any(x => x(context)))
                return next(context);
            context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
            context.Response.ContentType = "application/json";
            ProblemDetails problem = new()
            {
                Title = "Service is not ready",
                Detail = status.UnavailableReason,
            };
            string str = problem.SerializeToJsonString();
            return context.Response.WriteAsync(str);
        }
    }
}
