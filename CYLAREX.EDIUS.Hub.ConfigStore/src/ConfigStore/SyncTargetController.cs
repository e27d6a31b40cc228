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
    /// Every action here is limited to JSON: responses are produced as application/json, and
    /// request bodies must be application/json.
    /// </summary>
    [Route("edius-hub/config/v1/syncTargets")]
    [ApiController]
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
        /// Get a specific Sync Target
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the Sync Target requested</responses>
        /// <response code="200">Returns the Sync Target requested</response>     
        [SwaggerOperation(OperationId = "GetSyncTarget")]
        [HttpGet("{targetHost}")]
        [ProducesResponseType(typeof(SyncTarget), 200)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> GetSyncTarget([FromRoute] string targetHost)
        {
            // The service result is returned unchanged. Under the default no-content formatter, a
            // null result becomes 204 rather than 404.
            var result = await _syncSvc.GetSyncTarget(targetHost).ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Get all Sync Targets
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the Sync Target list</responses>
        /// <response code="200">Returns the Sync Target list</response>     
        [SwaggerOperation(OperationId = "GetSyncTargets")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<SyncTarget>), 200)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public async Task<IActionResult> GetSyncTargets()
        {
            // The whole collection goes back in one response with no paging or filtering. An empty
            // collection still yields 200.
            var result = await _syncSvc.GetSyncTargets().ConfigureAwait(false);
            return Ok(result);
        }

    }
}
