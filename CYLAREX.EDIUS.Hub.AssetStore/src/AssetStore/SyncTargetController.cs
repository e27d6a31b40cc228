/*
 * Provides read-only internal (v1internal) endpoints for sync targets: one lists them all and one
 * fetches a single target by host. Both delegate to ISyncTargetService and return its result with
 * 200.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore;

[ApiController]
[Route("edius-hub/asset/v1/syncTargets")]
[Produces("application/json")]
[Consumes("application/json")]
public class SyncTargetController : ControllerBase
{
    private readonly ILogger<SyncTargetController> logger;
    private ISyncTargetService syncSvc;

    public SyncTargetController(
        ILogger<SyncTargetController> logger, ISyncTargetService syncSvc
    )
    {
        this.logger = logger;
        this.syncSvc = syncSvc;
    }

    /// <summary>
    /// targetHost is taken from the route as is. Any 404 for an unknown host depends on the
    /// service.
    /// </summary>
    [HttpGet("{targetHost}")]
    [SwaggerOperation(OperationId = nameof(GetSyncTarget))]
    [ProducesResponseType(typeof(SyncTarget), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncTarget([FromRoute] string targetHost)
    {
        var syncTarget = await syncSvc.GetSyncTarget(targetHost).ConfigureAwait(false);
        return Ok(syncTarget);
    }

    /// <summary>
    /// Returns every sync target from the service with no filtering or paging.
    /// </summary>
    [HttpGet()]
    [SwaggerOperation(OperationId = nameof(GetSyncTargets))]
    [ProducesResponseType(typeof(IEnumerable<SyncTarget>), StatusCodes.Status200OK)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncTargets()
    {
        var syncTargets = await syncSvc.GetSyncTargets().ConfigureAwait(false);
        return Ok(syncTargets);
    }
}
