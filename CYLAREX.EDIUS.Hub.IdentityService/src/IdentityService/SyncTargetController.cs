/*
 * Exposes read-only sync target lookups under "edius-hub/identity/v1/syncTargets". The controller
 * sends and accepts JSON. Each action awaits the injected service and returns its result with 200.
 * Both actions are grouped in the "v1internal" Swagger document.
 */
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    [ApiController]
    [Route("edius-hub/identity/v1/syncTargets")]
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
        /// Looks up a single sync target by the host in the route.
        /// </summary>
        [SwaggerOperation(OperationId = "GetSyncTarget")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncTarget), 200)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncTarget([FromRoute] string targetHost)
        {
            var result = await _syncSvc.GetSyncTarget(targetHost).ConfigureAwait(false);

            return Ok(result);
        }


        /// <summary>
        /// Returns all sync targets as one collection.
        /// </summary>
        [SwaggerOperation(OperationId = "GetSyncTargets")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncTarget>), 200)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncTargets()
        {
            var result = await _syncSvc.GetSyncTargets().ConfigureAwait(false);

            return Ok(result);
        }
    }
}
