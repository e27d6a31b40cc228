/*
 * Exposes a health-check endpoint that returns 200 with no body whenever a request reaches it. It
 * runs no checks of its own, so this code never produces the declared 503.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    [ApiController]
    [Route("edius-hub/render/v1/service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceController : ControllerBase
    {
        /// <summary>
        /// Checks the service health, returning 200 if OK.
        /// </summary>
        [HttpGet("healthcheck")]
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType(200)]
        [ProducesResponseType(503)]
		[ApiExplorerSettings(GroupName = "v1internal")]
        public IActionResult HealthCheck()
        {
            return Ok();
        }
    }
}
