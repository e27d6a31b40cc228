/*
 * Exposes internal HTTP endpoints under the syncContexts route to read, create and delete sync
 * contexts keyed by target host. Each action hands its input straight to the sync context service
 * and wraps the result, Ok for reads and creation and NoContent for deletion. No checks happen
 * here, so missing entries and errors depend on the service.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Every action is in the v1internal API explorer group, so it appears only in that group's
    /// generated document.
    /// </summary>
    [Route("edius-hub/render/v1/syncContexts")]
    [ApiController]
    public class SyncContextController : ControllerBase
    {
        private readonly ILogger<SyncContextController> _logger;
        private ISyncContextService _syncSvc;

        public SyncContextController(ILogger<SyncContextController> logger, ISyncContextService syncSvc)
        {
            _logger = logger;
            _syncSvc = syncSvc;
        }

        /// <summary>
        /// Gets sync context by targetHost.
        /// </summary>
        /// <param name="targetHost"></param>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "GetSyncContext")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncContext), StatusCodes.Status200OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncContext([FromRoute] string targetHost)
        {
            // targetHost is the route segment. If the service returns null, ASP.NET Core's default
            // output formatters turn Ok(null) into a 204 No Content response rather than a 200
            // with a body.
            var item = await _syncSvc.GetSyncContext(targetHost).ConfigureAwait(false);
            return Ok(item);
        }
        /// <summary>
        /// Gets sync contexts.
        /// </summary>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "GetSyncContexts")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncContext>), StatusCodes.Status200OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> GetSyncContexts()
        {
            // Returns the service's collection as given, with no filtering or paging here.
            var items = await _syncSvc.GetSyncContexts().ConfigureAwait(false);
            return Ok(items);
        }
        /// <summary>
        /// Creates a sync context.
        /// </summary>
        /// <param name="syncReq"></param>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "CreateSyncContext")]
        [HttpPost]
        [ProducesResponseType(typeof(SyncContext), StatusCodes.Status200OK)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> CreateSyncContext([FromBody] SyncRequest syncReq)
        {
            // The body is bound from JSON, and under ApiController an invalid model state is
            // answered with 400 before this line runs.
            var item = await _syncSvc.CreateSyncContext(syncReq).ConfigureAwait(false);
            return Ok(item);
        }
        /// <summary>
        /// Deletes sync context by targetHost
        /// </summary>
        /// <param name="targetHost"></param>
        /// <returns></returns>
        [SwaggerOperation(OperationId = "DeleteSyncContext")]
        [HttpDelete("{targetHost}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> DeleteSyncContext([FromRoute] string targetHost)
        {
            // Responds 204 only after the service call completes; service exceptions propagate to
            // the pipeline instead of being mapped to a status code here.
            await _syncSvc.DeleteSyncContext(targetHost).ConfigureAwait(false);
            return NoContent();
        }

    }
}
