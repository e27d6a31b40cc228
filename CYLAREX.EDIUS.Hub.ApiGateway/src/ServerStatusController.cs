/*
 * Serves the hub server's status over HTTP. GET returns a snapshot of the helper's server status,
 * stamped with a hash digest, the host name and uptimes, and PATCH applies partial changes to that
 * status through the helper. GET also supports long-polling: when the caller's `since` equals the
 * current digest, it subscribes to status changes and waits until a status with a different digest
 * arrives, the timeout elapses or the request is cancelled. The server-only check sits in the HTTP
 * actions, while the `[NonAction]` overloads do the work without it.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [ApiController]
    [Route("edius-hub/apigw/v1/serverstatus")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServerStatusController : ControllerBase, IApiGatewayServerStatus
    {
        private readonly ILogger<ServerStatusController> logger;
        IApiGatewayServiceHelper2 apigwHelper;
        IHashService hashSvc;

        public ServerStatusController(
            ILogger<ServerStatusController> logger,
            IApiGatewayServiceHelper2 apigwHelper,
            IHashService hashSvc)
        {
            this.logger = logger;
            this.apigwHelper = apigwHelper;
            this.hashSvc = hashSvc;
        }

        [HttpGet]
        [SwaggerOperation(OperationId = "GetServerStatus")]
        [ProducesResponseType(typeof(HubServerStatusResponse), (int)HttpStatusCode.OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> _GetServerStatus(
            [FromQuery] string since,
            [FromQuery] int? timeout,
            CancellationToken cancellation)
        {
            // Only the routed action makes this check, so code that calls the public
            // `GetServerStatus` overload directly runs without it.
            if (!apigwHelper.IsRunningOnServer)
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");

            var r = await GetServerStatus(since, timeout, cancellation);
            return Ok(r);
        }

        [NonAction]
        public async Task<HubServerStatusResponse> GetServerStatus(
            string since, int? timeout, CancellationToken cancellation)
        {
            // The digest is computed before `hostName` and the uptime fields are set, so those
            // later assignments cannot change it. The subscription callback repeats the same
            // order, which keeps its digests comparable with `since`.
            var svrStat = HubServerStatusResponse.Create(apigwHelper.ServerStatus);
            svrStat.digest = hashSvc.GetHash(svrStat);
            svrStat.hostName = apigwHelper.MachineName;

            // An empty `since`, or one that differs from the current digest, returns the snapshot
            // at once with no waiting.
            if (!string.IsNullOrEmpty(since) && since == svrStat.digest)
            {
                // With an initial count of 0, `WaitAsync` blocks until the subscription callback
                // releases the semaphore.
                using var sem = new SemaphoreSlim(0);
                // Disposing this subscription when the block exits stops further callbacks into
                // the disposed semaphore.
                using var _ = apigwHelper.ServerStatusProperty.Subscribe(currentValue =>
                {
                    var temp = HubServerStatusResponse.Create(currentValue);
                    temp.digest = hashSvc.GetHash(temp);
                    temp.hostName = apigwHelper.MachineName;
                    // A new value replaces `svrStat` only when its digest differs from the one the
                    // caller already holds.
                    if (temp.digest != since) {
                        svrStat = temp;
                        sem.Release();
                    }
                });
                // The timeout is in milliseconds and defaults to 1 ms. For example,
                // `timeout=30000` waits up to 30 s. The wait's result is ignored, so on timeout
                // the original snapshot is returned. Cancellation throws
                // `OperationCanceledException` instead.
                await sem.WaitAsync(timeout ?? 1, cancellation).ConfigureAwait(false);
            }

            // Both tick values are divided by 1000 before the subtraction. For example,
            // `CurrentTicks` 5,000,000 and `StartupTicks` 2,000,000 give `systemUptime` 5000 and
            // `uptime` 3000.
            svrStat.systemUptime = apigwHelper.CurrentTicks / 1000;
            svrStat.uptime = svrStat.systemUptime - apigwHelper.StartupTicks / 1000;
            return svrStat;
        }

        [HttpPatch]
        [SwaggerOperation(OperationId = "PatchServerStatus")]
        [ProducesResponseType(typeof(HubServerStatusResponse), (int)HttpStatusCode.OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> PatchServerStatus(
            [FromBody] HubServerStatusPatch patch)
        {
            if (!apigwHelper.IsRunningOnServer)
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");

            // `CancellationToken.None` is passed, so an aborted request does not stop the patch.
            var r = await PatchServerStatus(patch, CancellationToken.None);
            return Ok(r);
        }

        [NonAction]
        public Task<HubServerStatusResponse> PatchServerStatus(
            HubServerStatusPatch patch, CancellationToken cancellation)
        {
            // The helper's synchronous patch runs on the thread pool. The cancellation token is
            // not consulted.
            return Task.Run(() =>
            {
                // The helper runs this lambda against its status object and returns the resulting
                // status, which becomes the response.
                var status = apigwHelper.PatchServerStatus(stat =>
                {
                    stat.ApplyPatch(patch.uriConflictResolverEnabled, x => x.uriConflictResolverEnabled);
                    stat.ApplyPatch(patch.dnsRegisterServiceEnabled, x => x.dnsRegisterServiceEnabled);
                    stat.ApplyPatch(patch.syncLicenseRetrieved, x => x.syncLicenseRetrieved);
                    stat.ApplyPatch(patch.syncToLocalEnabled, x => x.syncToLocalEnabled);
                    stat.ApplyPatch(patch.syncToPrimaryEnabled, x => x.syncToPrimaryEnabled);
                    stat.ApplyPatch(patch.nlbNodeStatus, x => x.nlbNodeStatus);

                    // When `floatingLicenseServer` is absent from the patch, this lambda makes no
                    // calls on the license server fields.
                    if (patch.floatingLicenseServer != null)
                    {
                        var flsPatch = patch.floatingLicenseServer;
                        stat.floatingLicenseServer.ApplyPatch(flsPatch.available, x => x.available);
                        stat.floatingLicenseServer.ApplyPatch(flsPatch.licenses, x => x.licenses);
                    }

                    if (patch.localServices != null)
                    {
                        // Each service sub-patch may be null. `?.` then passes null into
                        // `ApplyPatch` rather than skipping the call.
                        var assetStorePatch = patch.localServices.assetStore;
                        stat.localServices.assetStore.ApplyPatch(assetStorePatch?.syncActive, x => x.syncActive);
                        stat.localServices.assetStore.ApplyPatch(assetStorePatch?.syncToPrimaryActive, x => x.syncToPrimaryActive);

                        var configStorePatch = patch.localServices.configStore;
                        stat.localServices.configStore.ApplyPatch(configStorePatch?.syncActive, x => x.syncActive);
                        stat.localServices.configStore.ApplyPatch(configStorePatch?.syncToPrimaryActive, x => x.syncToPrimaryActive);

                        var identityServicePatch = patch.localServices.identityService;
                        stat.localServices.identityService.ApplyPatch(identityServicePatch?.syncActive, x => x.syncActive);
                        stat.localServices.identityService.ApplyPatch(identityServicePatch?.syncToPrimaryActive, x => x.syncToPrimaryActive);
    
                        var renderServicePatch = patch.localServices.renderService;
                        stat.localServices.renderService.ApplyPatch(renderServicePatch?.syncActive, x => x.syncActive);
                        stat.localServices.renderService.ApplyPatch(renderServicePatch?.syncToPrimaryActive, x => x.syncToPrimaryActive);
    
                        var syncServicePatch = patch.localServices.syncService;
                        // For `syncService`, only `available` is patchable.
                        stat.localServices.syncService.ApplyPatch(syncServicePatch?.available, x => x.available);
                    }
                });

                // Unlike GET, the PATCH response carries a digest but no host name or uptime
                // values.
                var svrStat = HubServerStatusResponse.Create(status);
                svrStat.digest = hashSvc.GetHash(svrStat);
                return svrStat;
            });

        }
    }
}
