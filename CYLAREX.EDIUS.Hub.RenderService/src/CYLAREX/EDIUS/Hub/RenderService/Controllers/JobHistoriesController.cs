/*
 * Routes the job-history endpoints of the base controller to api/v{version}/JobHistories, for
 * example api/v1/JobHistories.
 */
using Microsoft.AspNetCore.Mvc;
using System.Security.Cryptography;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Options;
using System.Text.Json;
using CYLAREX.Job.Extensions;
using Microsoft.AspNetCore.JsonPatch;
using XREService.Controllers;
using HP.Render.Logging.TraceableLogger;
using HP.Render.Logging;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// JobHistories API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class JobHistoriesController : XREJobHistoriesController
    {
        /// <summary>
        /// Nothing is stored here; the logger and hub server settings go straight to the base.
        /// </summary>
        public JobHistoriesController(
            ILogger<JobHistoriesController> logger,
            IOptions<HubServerSettings> optHubServer)
            : base(logger, optHubServer)
        {
        }
    }
}
