using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService;

/// <summary>
/// Has no [Authorize], so the health check answers without a token.
/// </summary>
[ApiController]
[Route("edius-hub/queue/v1/service")]
[Consumes("application/json")]
[Produces("application/json")]
public class ServiceController : ControllerBase
{
    /// <summary>
    /// Check if the service is available.
    /// </summary>
    /// <remarks>
    /// The response from this API is confirmed to be 200. There is no need to return additional JSON from this API.
    /// </remarks>
    [HttpGet("healthcheck")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
    [SwaggerOperation(OperationId = "HealthCheck")]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public IActionResult HealthCheck()
    {
        // Returns an empty 200; reaching this action is itself the health signal.
        return Ok();
    }
}
