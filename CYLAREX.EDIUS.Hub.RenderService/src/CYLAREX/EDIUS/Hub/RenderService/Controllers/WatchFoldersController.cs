/*
 * Routes the watch-folder endpoints of the base controller to api/v{version}/WatchFolders, for
 * example api/v1/WatchFolders, and supplies the logger and hub server settings that the base
 * constructor takes.
 */
using System.ComponentModel.DataAnnotations;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYLAREX.Job.Extensions;
using Microsoft.AspNetCore.JsonPatch;
using EHRenderWatchLib;
using Microsoft.OpenApi;
using XREService.Controllers;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search.Operations;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// WatchFolders API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class WatchFoldersController : XREWatchFoldersController
    {
        public WatchFoldersController(
            ILogger<WatchFoldersController> logger,
            IOptions<HubServerSettings> optHubServer)
            : base(logger, optHubServer)
        {
        }
    }
}
