/*
 * Routes the system-information endpoints of the base controller to
 * api/v{version}/SystemInformation, for example api/v1/SystemInformation. The class is declared
 * partial, and this part adds only the constructor, which hands the logger and hub server settings
 * to the base unchanged.
 */
using Microsoft.AspNetCore.Mvc;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.OpenApi;
using CYLAREX.Ps.Components.Core;
using XREService.Controllers;
using HP.Render.Logging.TraceableLogger;
using HP.Render.Logging;
using CYLAREX.EDIUS.Hub.Models.EFKTrace;
using CYLAREX.Job.Extensions;
using EHServiceUtility;
using XREService.Models;
using CYLAREX.PS.Components.PP;
using System.Net.NetworkInformation;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// System's API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public partial class SystemInformationController : XRESystemInformationController
    {
        public SystemInformationController(
            ILogger<SystemInformationController> logger,
            IOptions<HubServerSettings> optHubServer
            )
            : base(logger, optHubServer)
        {
        }
    }
}
