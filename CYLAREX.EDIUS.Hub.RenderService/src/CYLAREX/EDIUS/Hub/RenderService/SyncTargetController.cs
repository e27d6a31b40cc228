/*
 * Exposes read-only internal HTTP endpoints under the syncTargets route. They return one sync
 * target by host or all of them, each forwarding to the sync target service and wrapping its
 * result in Ok. The class-level attributes declare JSON for both requests and responses.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    [ApiController]
    [Route("edius-hub/render/v1/syncTargets")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class SyncTargetController : ControllerBase
    {
        private readonly ILogger<SyncTargetController> _logger;
        private ISyncTargetService _syncSvc;

        public SyncTargetController(ILogger<SyncTargetController> logger, ISyncTargetService syncSvc)
        {
            _logger = logger;
            _syncSvc = syncSvc;
        }

        /// <summary>
        /// Gets sync target by targetHost.
        /// </summary>
        /// <param name="targetHost"></param>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "GetSyncTarget")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncTarget), StatusCodes.Status200OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncTarget([FromRoute] string targetHost)
        {
            // With the default formatters, a null result from the service becomes 204 No Content,
            // not 404.
            var item = await _syncSvc.GetSyncTarget(targetHost).ConfigureAwait(false);
            return Ok(item);
        }
        /// <summary>
        /// Gets render service sync targets.
        /// </summary>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "GetSyncTargets")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncTarget>), StatusCodes.Status200OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncTargets()
        {
            // Returns whatever collection the service provides, unfiltered.
            var items = await _syncSvc.GetSyncTargets().ConfigureAwait(false);
            return Ok(items);
        }
    }
}
