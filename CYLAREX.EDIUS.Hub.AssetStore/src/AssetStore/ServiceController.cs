/*
 * Serves service-level endpoints without the Bearer authorization attribute that ProjectController
 * carries. HealthCheck answers 200 whenever the action runs, while GetServiceStatus delegates to
 * the injected IMaintenanceStatus and returns its ServiceStatus.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore;

[ApiController]
[Route("edius-hub/asset/v1/service")]
[Produces("application/json")]
[Consumes("application/json")]
public class ServiceController : ControllerBase
{
    private IMaintenanceStatus maintenanceStatus;

    public ServiceController(IMaintenanceStatus maintenanceStatus)
    {
        this.maintenanceStatus = maintenanceStatus;
    }

    [HttpGet("healthcheck")]
    [SwaggerOperation(OperationId = nameof(HealthCheck))]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public IActionResult HealthCheck()
    {
        return Ok();
    }

    [HttpGet]
    [SwaggerOperation(OperationId = nameof(GetServiceStatus))]
    [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(ServiceStatus))]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> GetServiceStatus(
        [FromQuery] string since,
        [FromQuery] int? timeout,
        CancellationToken cancellationToken)
    {
        // A missing timeout is sent as 0, and since is passed on as raw query text without parsing
        // here.
        var status = await maintenanceStatus.GetServiceStatusAsync(since, timeout ?? 0, cancellationToken);
        return Ok(status);
    }
}
