/*
 * Exposes internal (v1internal) endpoints for sync contexts keyed by target host, forwarding each
 * call to ISyncContextService. Reads and creation return 200 with the service result, and deletion
 * returns 204. No authorization attribute is applied here, and no action passes a cancellation
 * token to the service.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore;

[ApiController]
[Route("edius-hub/asset/v1/syncContexts")]
[Produces("application/json")]
[Consumes("application/json")]
public class SyncContextController : ControllerBase
{
    private readonly ILogger<SyncContextController> logger;
    /// <summary>
    /// Holds all sync-context logic; each action here only translates its result into an HTTP
    /// response.
    /// </summary>
    private ISyncContextService syncSvc;

    public SyncContextController(
        ILogger<SyncContextController> logger, ISyncContextService syncSvc
    )
    {
        this.logger = logger;
        this.syncSvc = syncSvc;
    }

    /// <summary>
    /// targetHost comes straight from the route segment. The declared 404 is not produced here and
    /// depends on the service.
    /// </summary>
    [HttpGet("{targetHost}")]
    [SwaggerOperation(OperationId = nameof(GetSyncContext))]
    [ProducesResponseType(typeof(SyncContext), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncContext([FromRoute] string targetHost)
    {
        var syncContext = await syncSvc.GetSyncContext(targetHost).ConfigureAwait(false);
        return Ok(syncContext);
    }

    /// <summary>
    /// Returns the full collection from the service with 200; there are no filters or paging.
    /// </summary>
    [HttpGet()]
    [SwaggerOperation(OperationId = nameof(GetSyncContexts))]
    [ProducesResponseType(typeof(IEnumerable<SyncContext>), StatusCodes.Status200OK)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetSyncContexts()
    {
        var assets = await syncSvc.GetSyncContexts().ConfigureAwait(false);
        return Ok(assets);
    }

    /// <summary>
    /// Creation answers 200 rather than 201 and sends back whatever the service returns for the
    /// SyncRequest.
    /// </summary>
    [HttpPost()]
    [SwaggerOperation(OperationId = nameof(CreateSyncContext))]
    [ProducesResponseType(typeof(SyncContext), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> CreateSyncContext(
        [FromBody] SyncRequest syncReq
    )
    {
        var message = await syncSvc.CreateSyncContext(syncReq).ConfigureAwait(false);
        return Ok(message);
    }

    /// <summary>
    /// Answers 204 with no body once the service finishes deleting the context for targetHost.
    /// </summary>
    [HttpDelete("{targetHost}")]
    [SwaggerOperation(OperationId = nameof(DeleteSyncContext))]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> DeleteSyncContext([FromRoute] string targetHost)
    {
        await syncSvc.DeleteSyncContext(targetHost).ConfigureAwait(false);
        return NoContent();
    }
}
