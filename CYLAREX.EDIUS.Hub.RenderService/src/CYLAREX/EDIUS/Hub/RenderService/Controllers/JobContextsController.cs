/*
 * Publishes the job-context endpoints of the base controller at api/v{version}/JobContexts, for
 * example api/v1/JobContexts. All behaviour lives in the base class; this partial class supplies
 * only the routing and the dependencies, and its other part declares no members.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.EFKTrace;
using HP.Render.Logging;
using HP.Render.Logging.TraceableLogger;
using HP.Render.Plan.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Transactions;
using XREService.Controllers;
using XREService.Logging;
using XREService.Models;
using CYLAREX.Job.Extensions;
using CYLAREX.EDIUS.Hub.Models.Search;
using StringExtensions = CYLAREX.EDIUS.Hub.Models.StringExtensions;
using CYLAREX.EDIUS.Hub.Models.Search.Operations;
namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// JobChecker API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public partial class JobContextsController : XREJobContextsController
    {
        /// <summary>
        /// Forwards the logger, hub server and render settings, job arrange service and engine
        /// holder to the base unchanged and in the same order.
        /// </summary>
        public JobContextsController(
            ILogger<JobContextsController> logger,
            IOptions<HubServerSettings> optHubServer,
            IOptions<RenderSettings> optRender,
            IJobArrangeService jobArrangeService,
            IEngineHolder engineHolder)
            : base(logger, optHubServer, optRender, jobArrangeService, engineHolder)
        {
        }
    }
}
