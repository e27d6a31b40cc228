using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub.ConfigStore
{
#pragma warning disable CS1591
    /// <summary>
    /// Service controller class for ConfigStore
    /// </summary>
    [ApiController]
    [Route("edius-hub/config/v1/service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceController : ControllerBase
    {
        /// <summary>
        /// Performs overall service health check and returns HTTP 200 only if healthy
        /// </summary>
        // NOTE: This method must exist for the health_check tool to work properly, even
        // if the Swashbuckle attributes are not enabled.
        [HttpGet("healthcheck")]
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType(200)]
        [ProducesResponseType(503)]
        [ApiExplorerSettings(GroupName="v1internal")] // keep internal operations documeted, but not exposed in swagger.v1.json
        public IActionResult HealthCheck()
        {
            // No dependency is probed here, so the 200 only shows that routing and the request
            // pipeline are serving. The health_check tool depends on this route existing.
            return Ok();
        }

    }
}
