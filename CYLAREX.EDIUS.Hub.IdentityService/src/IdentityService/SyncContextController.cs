/*
 * Exposes the sync context service as an HTTP API under "syncContexts", with create, read, list
 * and delete operations. Each action awaits the service and returns its result unchanged, with no
 * checks in the controller. Create takes the body as a SyncRequest. Delete returns 204 with no
 * body. Every operation is grouped in the "v1internal" Swagger document.
 */
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    [Route("syncContexts")]
    [ApiController]
    public class SyncContextController : ControllerBase
    {
        private readonly ILogger<SyncContextController> _logger;

        /// <summary>
        /// Is injected by the constructor and used by every action.
        /// </summary>
        private ISyncContextService _syncSvc;

        public SyncContextController(ILogger<SyncContextController> logger, ISyncContextService syncSvc)
        {
            _logger = logger;
            _syncSvc = syncSvc;
        }

        /// <summary>
        /// Looks up a sync context by the route's target host.
        /// </summary>
        [SwaggerOperation(OperationId = "GetSyncContext")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncContext), 200)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncContext([FromRoute] string targetHost)
        {
            var result = await _syncSvc.GetSyncContext(targetHost).ConfigureAwait(false);

            return Ok(result);
        }

        /// <summary>
        /// Lists all sync contexts as a collection.
        /// </summary>
        [SwaggerOperation(OperationId = "GetSyncContexts")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncContext>), 200)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncContexts()
        {
            var result = await _syncSvc.GetSyncContexts().ConfigureAwait(false);

            return Ok(result);
        }

        /// <summary>
        /// Passes the request body to the service and returns the context it creates.
        /// </summary>
        [SwaggerOperation(OperationId = "CreateSyncContext")]
        [HttpPost]
        [ProducesResponseType(typeof(SyncContext), 200)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> CreateSyncContext([FromBody] SyncRequest syncReq)
        {
            var result = await _syncSvc.CreateSyncContext(syncReq).ConfigureAwait(false);

            return Ok(result);
        }

        /// <summary>
        /// Deletes the sync context for the given host and returns 204 with no body.
        /// </summary>
        [SwaggerOperation(OperationId = "DeleteSyncContext")]
        [HttpDelete("{targetHost}")]
        [ProducesResponseType(204)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> DeleteSyncContext([FromRoute] string targetHost)
        {
            await _syncSvc.DeleteSyncContext(targetHost).ConfigureAwait(false);
            return NoContent();
        }
    }
}
