/*
 * Routes the jobs endpoints of the base controller to api/v{version}/Jobs. It changes one
 * behaviour: which exceptions raised while sending a command are reported as handled.
 */
using System;
using System.Net.NetworkInformation;
using System.Transactions;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using CYLAREX.Render;
using CYLAREX.PS.Components.PP;
using HP.Render.Plan;
using HP.Render.Plan.Model;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.OpenApi;
using CYLAREX.Ps.Components.Core;
using XREService.Controllers;
using XREService.Logging;
using XREService.Models;
using HP.Render.Logging.TraceableLogger;
using HP.Render.Logging;
using CYLAREX.EDIUS.Hub.Models.EFKTrace;
using CYLAREX.Job.Extensions;
using StringExtensions = CYLAREX.EDIUS.Hub.Models.StringExtensions;
using CYLAREX.EDIUS.Hub.Models.Search.Operations;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// API For Jobs
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public partial class JobsController : XREJobsController
    {
        /// <summary>
        /// Takes the same dependency set as JobContextsController and forwards it to the base
        /// unchanged, in the same order.
        /// </summary>
        public JobsController(
            ILogger<JobsController> logger,
            IOptions<HubServerSettings> optHubServer,
            IOptions<RenderSettings> optRender,
            IJobArrangeService jobArrangeService,
            IEngineHolder engineHolder)
            : base(logger, optHubServer, optRender, jobArrangeService, engineHolder)
        {
        }
        /// <summary>
        /// Returns true for exactly two message shapes: text starting with "Connection timed out
        /// -", or text containing "failed because client disconnected". For example, "Connection
        /// timed out - 30s" gives true, while "Connection timed out" without the dash gives false,
        /// and both checks are case-sensitive.
        /// </summary>
        protected override bool HandleSendCmdError(Exception e)
        {
            return e.Message.StartsWith("Connection timed out -") || e.Message.Contains("failed because client disconnected");
        }
    }
}
