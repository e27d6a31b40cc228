/*
 * Exposes the hub server settings over HTTP: a GET that can long-poll for a change and a PATCH
 * that moves the primary server role and spreads the patch to other servers. Both actions refuse
 * to run off the hub server. They delegate to public methods marked NonAction, which also serve as
 * the IApiGatewayServerSettings implementation. Every response carries a digest computed by the
 * hash service over the settings. A client sends that digest back as since to wait for the next
 * change.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;
using System.Text.Json;
using Swashbuckle.AspNetCore.Annotations;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;


namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [ApiController]
    [Route("edius-hub/apigw/v1/serversettings")]
    [Produces(MediaTypeNames.Application.Json)]
    [Consumes(MediaTypeNames.Application.Json)]
    public class ServerSettingsController : ControllerBase, IApiGatewayServerSettings
    {
        private readonly ILogger<ServerSettingsController> logger;
        IOptionsMonitor<HubServerSettings> optHubServer;
        IHashService hashSvc;
        IApiGatewayServiceHelper apigwHelper;
        IApiGatewayClientFactory apigwClientFactory;

        public ServerSettingsController(ILogger<ServerSettingsController> logger, IOptionsMonitor<HubServerSettings> optHubServer, IHashService hashSvc, IApiGatewayServiceHelper apigwHelper, IApiGatewayClientFactory apigwClientFactory)
        {
            this.logger = logger;
            this.hashSvc = hashSvc;
            this.apigwHelper = apigwHelper;
            this.apigwClientFactory = apigwClientFactory;
            this.optHubServer = optHubServer;
        }

        [HttpGet()]
        [ProducesResponseType(typeof(HubServerSettingsResponse), 200)]
        [SwaggerOperation(OperationId = "GetServerSettings")] // Note: Affect Ocelot
        public async Task<IActionResult> _GetServerSettings([FromQuery] string? since, [FromQuery] int? timeout, CancellationToken cancellation)
        {
            if (!apigwHelper.IsRunningOnServer)
            {
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");
            }

            var svrSttg = await GetServerSettings(since, timeout, cancellation);
            return Ok(svrSttg);
        }

        [NonAction]
        public async Task<HubServerSettingsResponse> GetServerSettings(string? since, int? timeout, CancellationToken cancellation)
        {
            var svrSttg = HubServerSettingsResponse.Create(this.optHubServer.CurrentValue);
            svrSttg.digest = hashSvc.GetHash(svrSttg);

            if (!string.IsNullOrEmpty(since) && since == svrSttg.digest)
            {
                // The semaphore starts at zero, so WaitAsync blocks until the change listener
                // releases it.
                using (var sem = new SemaphoreSlim(0))
                {
                    // The listener ignores notifications whose digest still equals since.
                    // Disposing the registration at the end of the using block stops later changes
                    // from touching the result.
                    using (this.optHubServer.OnChange(currentValue =>
                    {
                        var tmp = HubServerSettingsResponse.Create(currentValue);
                        tmp.digest = hashSvc.GetHash(tmp);

                        if (tmp.digest != since)
                        {
                            svrSttg = tmp;
                            sem.Release();
                        }
                    }))
                    {
                        // WaitAsync with an int takes milliseconds, so a missing timeout waits 1
                        // ms. On timeout the unchanged settings are returned. Cancellation throws
                        // instead.
                        await sem.WaitAsync(timeout ?? 1, cancellation).ConfigureAwait(false);
                    }
                }
            }

            return svrSttg;
        }

        [HttpPatch()]
        [ProducesResponseType(typeof(HubServerSettingsResponse), 200)]
        [SwaggerOperation(OperationId = "PatchServerSettings")] // Note: Affect Ocelot
        public async Task<IActionResult> PatchServerSettings([FromBody] HubServerSettingsPatch patch)
        {
            if (!apigwHelper.IsRunningOnServer)
            {
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");
            }

            var svrSttg = await PatchServerSettings(patch, CancellationToken.None);
            return Ok(svrSttg);
        }

        [NonAction]
        public async Task<HubServerSettingsResponse> PatchServerSettings(HubServerSettingsPatch patch, CancellationToken cancellation)
        {
            var svrSttg = HubServerSettingsResponse.Create(this.optHubServer.CurrentValue);

            // ValueKind default is Undefined, meaning the property was not in the body, while an
            // explicit JSON null is rejected.
            if (patch.primaryServerId.ValueKind != default)
            {
                if (patch.primaryServerId.ValueKind == JsonValueKind.Null)
                {
                    throw new EHubException(EHubError.InvalidArg);
                }

                var patch_primaryServerId = patch.primaryServerId.GetString();

                // An empty string skips the lookup, so it is accepted as a value that clears the
                // primary. A non-empty ID must match an entry in servers.
                if (!string.IsNullOrEmpty(patch_primaryServerId) && svrSttg.FindByServerId(patch_primaryServerId) == null)
                {
                    throw new EHubException(EHubError.InvalidArg, $"primaryServerId '{patch_primaryServerId}' is not found in 'servers'.");
                }

                if (patch_primaryServerId != svrSttg.primaryServerId)
                {
                    // ps) To avoid no-primary, TransferServerSettings first, and then patch local one.
                    logger.LogWarning($"Changing primary server to '{patch_primaryServerId}'");

                    var thisServer = svrSttg.FindByHostName(apigwHelper.MachineName);

                    // Update Hub Server Settings file to be primaryServerId
                    if (patch_primaryServerId == thisServer?.serverId || string.IsNullOrEmpty(patch_primaryServerId))
                    {
                        // Update settings file first since timeout is not known
                        apigwHelper.PatchServerSettingsFile(jobj =>
                        {
                            jobj["primaryServerId"] = patch_primaryServerId;
                        });

                        // Send to others
                        await TransferServerSettingsIgnoreError(svrSttg, patch, cancellation).ConfigureAwait(false);
                    }
                    else
                    {
                        // Send to new primary first for possible timeout
                        await TransferServerSettings(svrSttg, patch, cancellation).ConfigureAwait(false);

                        // Update settings file later
                        apigwHelper.PatchServerSettingsFile(jobj =>
                        {
                            jobj["primaryServerId"] = patch_primaryServerId;
                        });
                    }

                    // The response reflects the new primary and gets its digest only after this
                    // assignment.
                    svrSttg.primaryServerId = patch_primaryServerId;
                }
                else
                {
                    // Send to others
                    await TransferServerSettingsIgnoreError(svrSttg, patch, cancellation).ConfigureAwait(false);
                }
            }

            svrSttg.digest = hashSvc.GetHash(svrSttg);
            return svrSttg;
        }

        /// <summary>
        /// Failures are logged as warnings and swallowed, so the PATCH still returns 200.
        /// </summary>
        private async Task TransferServerSettingsIgnoreError(HubServerSettings sttg, HubServerSettingsPatch patch, CancellationToken cancellation)
        {
            try
            {
                await TransferServerSettings(sttg, patch, cancellation).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Actually, no backgroup progress. but simply ignore error.
                logger.LogWarning(ex, "");
            }
        }

        private async Task TransferServerSettings(HubServerSettings sttg, HubServerSettingsPatch patch, CancellationToken cancellation)
        {
            // The patch is forwarded through the client factory only when IsMyRequest is false for
            // the incoming request. Otherwise the method does nothing.
            if (!ApiGatewayClientFactory.IsMyRequest(Request))
            {
                try
                {
                    await apigwClientFactory.TransferServerSettings(sttg, patch, apigwHelper.MachineName, cancellation).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Any failure becomes an Internal EHubException with the original as its inner
                    // exception.
                    throw new EHubException(EHubError.Internal, "Failed to transfer server settings to other servers", ex);
                }
            }
        }
    }
}
