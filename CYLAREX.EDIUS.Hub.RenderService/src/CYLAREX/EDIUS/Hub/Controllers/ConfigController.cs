/*
 * Exposes the Render Service's single configuration record over HTTP GET, PUT and PATCH. Every
 * action is routed to the fixed ConfigModelDefinition.CONFIG_ID in the injected model service, so
 * callers never choose which record they read or change. The controller keeps no state beyond the
 * injected service and logger. The write actions check ModelState, hand the work to the service,
 * and answer 204 with no body.
 */
using System;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    [Area("config")]
    [ApiController]
    [Route("edius-hub/render/v1/config")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ConfigController : ControllerBase
    {
        /// <summary>
        /// Every read and write of the configuration goes through this service, always with the
        /// fixed config id.
        /// </summary>
        private readonly IModelService<CYLAREX.EDIUS.Hub.Models.Config> _configService;
        private readonly ILogger _logger;

        public ConfigController(
            IModelService<CYLAREX.EDIUS.Hub.Models.Config> configService,
            ILogger<ConfigController> logger
        )
        {
            _configService = configService;
            _logger = logger;
        }

        /// <summary>
        /// Gets the current configuration set for the Render Service.
        /// </summary>
        /// <returns>Returns the service configuration, including global variables and job channels.</returns>
        [SwaggerOperation(OperationId = "GetConfig")]
		[ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(CYLAREX.EDIUS.Hub.Models.Config))]
        [ProducesResponseType(400)]
        public async Task<CYLAREX.EDIUS.Hub.Models.Config> GetConfig()
        {
            // Whatever the service returns for the fixed id, including null, is sent back
            // unchanged. This action has no not-found branch of its own.
            var result = await _configService.GetModel(Hub.Models.ConfigModelDefinition.CONFIG_ID);
            return result;
        }

        /// <summary>
        /// Updates the Configuration for the Render Service.
        /// </summary>
        /// <returns>No Response. HTTP 204.</returns>
        [SwaggerOperation(OperationId = "UpdateConfig")]
		[ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPut]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> PutConfig([FromBody] CYLAREX.EDIUS.Hub.Models.Config newConfig)
        {
            // With [ApiController], an invalid model normally gets an automatic 400 before the
            // action runs, so this check only matters if that behaviour is turned off.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Any id sent in the body is overwritten with the string form of the fixed config id.
            // This keeps the stored id matching the key that PutModel is called with.
            newConfig.id = Hub.Models.ConfigModelDefinition.CONFIG_ID.ToString();

            await _configService.PutModel(Hub.Models.ConfigModelDefinition.CONFIG_ID, newConfig);

            return NoContent();
        }

        /// <summary>
        /// Patches the Configuration for the Render Service.
        /// </summary>
        /// <returns>No Response. HTTP 204.</returns>
        [SwaggerOperation(OperationId = "PatchConfig")]
		[ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPatch()]
        [Consumes("application/json-patch+json", "application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> PatchConfig([FromBody] JsonPatchDocument<CYLAREX.EDIUS.Hub.Models.Config> patch)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The patch operations go to the service unapplied. This controller does not look at
            // them, so deciding which paths may change is left to PatchModel.
            await _configService.PatchModel(Hub.Models.ConfigModelDefinition.CONFIG_ID, patch);

            return NoContent();
        }
    }
}
