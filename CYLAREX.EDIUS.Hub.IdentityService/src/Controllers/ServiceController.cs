/*
 * Serves an internal health check: a GET to service/healthcheck returns 200 OK with no body and
 * does not inspect any other part of the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;

using Swashbuckle.AspNetCore.Annotations;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using OpenIddict.Abstractions;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    /// <summary>
    /// The route prefix joins the action template, so the endpoint path is service/healthcheck and
    /// it appears under the v1internal API group.
    /// </summary>
    [Route("service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [ApiController]
    public class ServiceController : ControllerBase
    {
        /// <summary>
        /// 헬스체크
        /// </summary>
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [HttpGet("healthcheck")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public IActionResult HealthCheck() => Ok();
    }
}
