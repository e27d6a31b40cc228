/*
 * Exposes the health-check endpoints inherited from the base controller under
 * api/v{version}/HealthChecks, for example api/v1/HealthChecks, grouped as v1 in the API
 * description.
 */
using CYLAREX.Job.Extensions;
using CYLAREX.PS.Components.PP;
using CYLAREX.Render;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using XREService.Controllers;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// HealthChecks API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class HealthChecksController : XREHealthCheckController
    {
        ILogger<HealthChecksController> _logger;

        /// <summary>
        /// Only the logger is kept here. The base is built through its parameterless constructor.
        /// </summary>
        public HealthChecksController(
            ILogger<HealthChecksController> logger,
            IOptions<HubServerSettings> optHubServer)
        {
            _logger = logger;
        }
    }
}
