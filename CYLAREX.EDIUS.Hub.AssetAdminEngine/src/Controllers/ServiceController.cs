/*
 * Exposes an internal health-check endpoint for the asset admin service; it checks no dependency
 * and returns 200 OK whenever the request reaches it.
 */
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine.Controllers;

[ApiController]
[Produces("application/json")]
[Consumes("application/json")]
[Route("edius-hub/asset-admin/v1/service")]
public class ServiceController : ControllerBase
{
    /// <summary>
    /// ヘルスチェック
    /// </summary>
    [HttpGet("healthcheck")]
    [SwaggerOperation(OperationId = "HealthCheck")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public IActionResult HealthCheck()
    {
        return Ok();
    }
}
