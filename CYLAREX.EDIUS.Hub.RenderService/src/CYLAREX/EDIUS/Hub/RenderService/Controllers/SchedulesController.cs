/*
 * Routes the schedule endpoints of the base controller to api/v{version}/Schedules, grouped as v1
 * in the API description.
 */
using CYLAREX.Job.Extensions;
using CYLAREX.PS.Components.PP;
using CYLAREX.Render;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http;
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
    /// Schedules API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class SchedulesController : XRESchedulesController
    {
        /// <summary>
        /// Besides the logger and settings, the base receives the schedule arrange service, which
        /// the container must be able to resolve or the controller cannot be created.
        /// </summary>
        public SchedulesController(
            ILogger<SchedulesController> logger,
            IOptions<HubServerSettings> optHubServer,
            IScheduleArrangeService scheduleArrangeService)
            : base(logger, optHubServer, scheduleArrangeService)
        {
        }
    }
}
