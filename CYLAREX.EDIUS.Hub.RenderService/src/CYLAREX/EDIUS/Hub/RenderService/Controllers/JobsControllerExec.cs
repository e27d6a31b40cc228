using System.Net.NetworkInformation;
using System.Transactions;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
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
using CYLAREX.EDIUS.Exec;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// API For Jobs
    /// </summary>
    public partial class JobsController : XREJobsController
    {
    }
}
