/*
 * Routes the system-announcement endpoints of the base controller to
 * api/v{version}/SystemAnnouncements, grouped as v1. All behaviour comes from the base, which
 * receives the logger and hub server settings.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.AspNetCore.Mvc;
using HP.Render.Logging.TraceableLogger;
using Microsoft.Extensions.Options;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.Job.Extensions;
using XREService.Controllers;
using HP.Render.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.OpenApi;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// SystemAnnouncements API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class SystemAnnouncementsController : XRESystemAnnouncementsController
    {
        public SystemAnnouncementsController(
            ILogger<SystemAnnouncementsController> logger,
            IOptions<HubServerSettings> optHubServer)
            : base(logger, optHubServer)
        {
        }
    }
}
