/*
 * Answers the health check with an empty 200 whenever a request reaches this action; it checks no
 * dependencies, so the 503 it lists is never returned from here. The endpoint is listed only in
 * the internal API document group.
 */
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    [ApiController]
    [Route("edius-hub/render/v1/service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceController : ControllerBase
    {
        [HttpGet("healthcheck")]
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.ServiceUnavailable)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public IActionResult HealthCheck()
        {
            return Ok();
        }
    }
}
