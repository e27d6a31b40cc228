/*
 * Routes the queue endpoints of the base controller to api/v{version}/Queues, for example
 * api/v1/Queues, and forwards its logger and hub server settings to the base constructor.
 */
using CYLAREX.Job.Extensions;
using CYLAREX.PS.Components.PP;
using CYLAREX.Render;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi;
using System.ComponentModel.DataAnnotations;
using XREService.Controllers;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// Queues API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class QueuesController : XREQueuesController
    {
        public QueuesController(
            ILogger<QueuesController> logger,
            IOptions<HubServerSettings> optHubServer)
            : base(logger, optHubServer)
        {
        }
    }
}
