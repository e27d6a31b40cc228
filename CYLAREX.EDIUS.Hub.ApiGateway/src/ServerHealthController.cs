/*
 * Reports whether the hub server's dependencies are up, as a problem-details body with status 200
 * or 503. The action first grants a grace period after system and service startup. After that it
 * walks a fixed table of monitored components taken from the helper's ServerStatus and marks each
 * one down when IsContinuing reports its availability as false for a timeout. All down components
 * go into one Detail text and one error log entry.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;
using System.Text;
using System.Text.Json;
using Swashbuckle.AspNetCore.Annotations;


namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [ApiController]
    [Route("edius-hub/apigw/v1/serverhealth")]
    [Produces(MediaTypeNames.Application.Json)]
    [Consumes(MediaTypeNames.Application.Json)]
    public class ServerHealthController : ControllerBase
    {
        private readonly ILogger<ServerHealthController> logger;
        IApiGatewayServiceHelper2 apigwHelper;
        Microsoft.Extensions.Options.IOptionsMonitor<ApiGatewaySettings> optApigwSttg;

        public ServerHealthController(ILogger<ServerHealthController> logger, IApiGatewayServiceHelper2 apigwHelper, Microsoft.Extensions.Options.IOptionsMonitor<ApiGatewaySettings> optApigwSttg)
        {
            this.logger = logger;
            this.apigwHelper = apigwHelper;
            this.optApigwSttg = optApigwSttg;
        }

        [HttpGet()]
        [ProducesResponseType(typeof(EHubProblemDetails), 200)]
        [ProducesResponseType(typeof(EHubProblemDetails), 503)]
        [SwaggerOperation(OperationId = "GetServerHealth")] // Note: Affect Ocelot
        public IActionResult Get()
        {
            if (!apigwHelper.IsRunningOnServer)
            {
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");
            }

            var ignoreSystemStartup = optApigwSttg.CurrentValue.GetIgnoreServerDownAtSystemStartup();
            var ignoreServiceStartup = optApigwSttg.CurrentValue.GetIgnoreServerDownAtServiceStartup();
            var now = apigwHelper.CurrentTicks;

            // Within the grace period no component is checked. For example, with StartupTicks
            // 1000, an ignore-at-service-startup value of 500 and CurrentTicks 1400, 1400 < 1500
            // holds, so 200 is returned even if components are down. The system-startup value is
            // compared with now directly and is not added to anything.
            if (now < ignoreSystemStartup || now < apigwHelper.StartupTicks + ignoreServiceStartup)
            {
                // Skip checking server health
                return new ObjectResult(new EHubProblemDetails
                {
                    Status = StatusCodes.Status200OK,
                });
            }

            EHubProblemDetails? apipd = null;
            StringBuilder? logStr = null;
            int timeout = optApigwSttg.CurrentValue.GetServerDownTimeout();
            var status = apigwHelper.ServerStatus;
            // Each row holds a component's timed availability, its display name and an optional
            // timeout of its own. Only the render service row supplies a timeout; the others fall
            // back to the shared server-down timeout. A row whose status branch is missing carries
            // null.
            foreach (var x in new (HubTimedValue<bool?>?, string, int?)[]
            {
                (status.floatingLicenseServer?.availableWeb, "Floating License Server", null),
                (status.syncGateway?.available, "Sync Gateway", null),
                (status.couchbaseServer?.assetStore?.available, "Couchbase Server: Asset Store Bucket", null),
                (status.couchbaseServer?.configStore?.available, "Couchbase Server: Config Store Bucket", null),
                (status.couchbaseServer?.identityService?.available, "Couchbase Server: Identity Service Bucket", null),
                (status.couchbaseServer?.renderService?.available, "Couchbase Server: Render Service Bucket", null),
                (status.localServices?.assetStore?.available, "EH Asset Store", null),
                (status.localServices?.configStore?.available, "EH Config Store", null),
                (status.localServices?.identityService?.available, "EH Identity Service", null),
                (status.localServices?.renderService?.available, "EH Render Service", optApigwSttg.CurrentValue.serverDownTimeoutForRenderService),
                (status.localServices?.apiGateway?.available, "EH API Gateway", null),
                (status.localServices?.applicationHost?.available, "EH Application Host", null),
                (status.localServices?.messageService?.available, "EH Message Service", null),
                (status.localServices?.queueService?.available, "EH Queue Service", null),
                (status.localServices?.assetAdminEngine?.available, "EH Asset Admin Engine", null),
                (status.localServices?.syncService?.available, "EH Sync Service", null),
            })
            {
                // A null row makes the comparison with true fail, so components without status are
                // not reported down.
                if (x.Item1?.IsContinuing(false, x.Item3 ?? timeout) == true)
                {
                    // The 503 body is created on the first down component, and each later one
                    // appends its line. Two failures give "Sync Gateway is down." and "EH Queue
                    // Service is down.", each ending in a newline.
                    apipd ??= new() { Status = StatusCodes.Status503ServiceUnavailable, Detail = string.Empty, };
                    apipd.Detail += $"{x.Item2} is down.\n";

                    // The log adds value, count and the since and expiry times in local time,
                    // which the response body leaves out.
                    logStr ??= new StringBuilder().AppendLine($"GetServerHealth:");
                    var v = x.Item1.Value;
                    logStr.AppendLine($"{x.Item2}: {v.value} ({v.count} times) ({v.since?.ToLocalTime()})~({v.expiry?.ToLocalTime()})");
                }
            }

            if (apipd != null)
            {
                // logStr is set in the same branch as apipd, so it is non-null whenever apipd is.
                logger.LogError(logStr!.ToString());
                return new ObjectResult(apipd)
                {
                    StatusCode = StatusCodes.Status503ServiceUnavailable
                };
            }

            return new ObjectResult(new EHubProblemDetails
            {
                Status = StatusCodes.Status200OK,
            });
        }
    }
}
