/*
 * Routes the preset endpoints of the base controller to api/v{version}/Presets, grouped as v1 in
 * the API description.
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
using System.Net.NetworkInformation;
using XREService.Controllers;

namespace CYLAREX.EDIUS.Hub.RenderService.Controllers
{
    /// <summary>
    /// Presets API
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "v1")]
    public class PresetsController : XREPresetsController
    {
        /// <summary>
        /// This field keeps a reference to the same logger that is also passed to the base
        /// constructor.
        /// </summary>
        ILogger<PresetsController> _logger;
        public PresetsController(
            ILogger<PresetsController> logger,
            IOptions<HubServerSettings> optHubServer)
            : base(logger, optHubServer)
        {
            _logger = logger;
        }
    }
}
