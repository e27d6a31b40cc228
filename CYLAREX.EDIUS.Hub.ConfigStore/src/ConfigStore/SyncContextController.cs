#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    /// <summary>
    /// No Produces or Consumes attribute is set on this controller, so the app's configured
    /// formatters decide the request and response media types.
    /// </summary>
    [Route("edius-hub/config/v1/syncContexts")]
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
        /// Get a specific Sync Context
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the Sync Context requested</responses>
        /// <response code="200">Returns the Sync Context requested</response>     
        [SwaggerOperation(OperationId = "GetSyncContext")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncContext), 200)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> GetSyncContext([FromRoute] string targetHost)
        {
            // The service result is passed on unchanged. Under the default no-content formatter, a
            // null result becomes 204 rather than 404.
            var result = await _syncSvc.GetSyncContext(targetHost).ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Get all Sync Contexts
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the Sync Context list</responses>
        /// <response code="200">Returns the Sync Context list</response>     
        [SwaggerOperation(OperationId = "GetSyncContexts")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncContext>), 200)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> GetSyncContexts()
        {
            // ASP.NET Core has no synchronization context, so ConfigureAwait(false) does not
            // change where these continuations run.
            var result = await _syncSvc.GetSyncContexts().ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Create a new Sync Context
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the sync context after creating the new sync context</responses>
        /// <response code="200">Returns the sync context after creating the new sync context</response>     
        [SwaggerOperation(OperationId = "CreateSyncContext")]
        [HttpPost]
        [ProducesResponseType(typeof(SyncContext), 200)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> CreateSyncContext([FromBody] SyncRequest syncReq)
        {
            // With ApiController, a missing or unbindable body is rejected with 400 by default
            // before this action runs, so syncReq arrives bound.
            var result = await _syncSvc.CreateSyncContext(syncReq).ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Delete a specific sync context
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns 204 on successfully deleting sync context</responses>
        /// <response code="204">No Content when sync context deletion is successful</response>     
        [SwaggerOperation(OperationId = "DeleteSyncContext")]
        [HttpDelete("{targetHost}")]
        [ProducesResponseType(204)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> DeleteSyncContext([FromRoute] string targetHost)
        {
            // 204 is returned whenever the service call completes without throwing. Any exception
            // from the service surfaces through the pipeline instead.
            await _syncSvc.DeleteSyncContext(targetHost).ConfigureAwait(false);
            return NoContent();
        }

    }
}
