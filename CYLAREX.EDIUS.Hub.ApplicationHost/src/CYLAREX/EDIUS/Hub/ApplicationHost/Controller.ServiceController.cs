using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    /// <summary>
    /// Define an interface for the services.
    /// </summary>
    [ApiController] 
    [Route("edius/v1/service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceController : ControllerBase
    {
        /// <summary>
        /// The service health check.
        /// <returns>The HttpResponse indicating the success of the health check.</returns>
        /// </summary>
        [HttpGet("healthcheck")]
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public IActionResult HealthCheck()
        {
            // Only ever returns 200; the 503 declared above is never produced here.
            return Ok();
        }
    }
}
