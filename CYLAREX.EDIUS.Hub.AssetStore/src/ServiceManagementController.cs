/*
 * Serves a health-check endpoint for the asset store API: a GET to "edius-hub/asset/v1/heartbeat"
 * calls the interface Ping, which does no work, and then answers 200 OK.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.AssetStore;

namespace CYLAREX.EDIUS.Hub
{
    [ApiController]
    [Route("edius-hub/asset/v1/")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceManagementController : ControllerBase, IAssetStoreApiManagement
    {
        private IServiceProvider svcProvider;

        public ServiceManagementController(IServiceProvider svcProvider)
        {
            this.svcProvider = svcProvider;
        }

        // IAssetStoreApiManagement.Ping()
        public Task Ping(CancellationToken cancellation)
        {
            // Nothing to do, so an already-completed task is returned and awaiting it finishes at
            // once.
            return Task.CompletedTask;
        }

        // APIs

        [SwaggerOperation(OperationId = nameof(Ping))]
        [HttpGet("heartbeat")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> Ping()
        {
            // CancellationToken.None means the request's abort signal is not passed on.
            await this.Ping(CancellationToken.None);

            // Status 200 with an empty body.
            return Ok();
        }
    }
}
