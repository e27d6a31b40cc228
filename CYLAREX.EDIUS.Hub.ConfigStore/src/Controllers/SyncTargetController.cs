/*
 * Exposes read-only HTTP GET endpoints for sync targets: one fetches a single target by the host
 * in the route, the other lists all targets. Each action awaits the injected ISyncTargetService
 * and wraps its result in Ok, adding no validation or error handling of its own. Both are listed
 * in the "v1internal" Swagger group.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;
using Swashbuckle.AspNetCore.Annotations;
using CfgHub = CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.Controllers;

[ApiController]
[Route("edius-hub/config/v1/syncTargets")]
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

    [SwaggerOperation(OperationId = "GetSyncTarget")]
    [HttpGet("{targetHost}")]
    [ProducesResponseType(typeof(CfgHub.SyncTarget), 200)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncTarget([FromRoute] string targetHost)
    {
        // The targetHost route value goes to the service unchanged, and any exception it throws
        // propagates out of the action.
        return Ok(await _syncSvc.GetSyncTarget(targetHost).ConfigureAwait(false));
    }

    [SwaggerOperation(OperationId = "GetSyncTargets")]
    [HttpGet()]
    [ProducesResponseType(typeof(IEnumerable<CfgHub.SyncTarget>), 200)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncTargets()
    {
        return Ok(await _syncSvc.GetSyncTargets().ConfigureAwait(false));
    }
}
