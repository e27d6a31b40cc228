/*
 * Health check endpoint under the message service route. It is listed only in the internal API
 * document group and answers 200 whenever a request reaches it.
 */
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.MessageService;

[ApiController]
[Route("edius-hub/message/v1/service")]
[Produces("application/json")]
[Consumes("application/json")]
public class ServiceController : ControllerBase
{
    [HttpGet("healthcheck")]
    [SwaggerOperation(OperationId = "HealthCheck")]
    [ProducesResponseType(200)]
    [ProducesResponseType(503)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public IActionResult HealthCheck()
    {
        // The action has no checks of its own; a 200 only shows that the request got through the
        // middleware pipeline.
        return Ok();
    }
}
