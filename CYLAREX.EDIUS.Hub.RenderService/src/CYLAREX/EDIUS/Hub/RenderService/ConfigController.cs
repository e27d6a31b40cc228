/*
 * Exposes the single stored Config document over HTTP: GET reads it, PUT replaces it, and PATCH
 * applies a JSON Patch. Each action passes the fixed ConfigModelDefinition.CONFIG_ID to the
 * injected IModelService<Config>. The key is never taken from the request, so the controller only
 * ever addresses that one document. Exceptions from the service are not caught here and are left
 * to the request pipeline.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    [Area("config")]
    [ApiController]
    [Route("edius-hub/render/v1/config")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ConfigController : ControllerBase
    {
        private readonly IModelService<Config> _configService;
        private readonly ILogger _logger;

        public ConfigController(
            IModelService<Config> configService,
            ILogger<ConfigController> logger)
        {
            _configService = configService;
            _logger = logger;
        }

        [SwaggerOperation(OperationId = "GetConfig")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet]
        [ProducesResponseType(typeof(Config), 200)]
        [ProducesResponseType(400)]
        public async Task<Config> GetConfig()
        {
            // The model is returned directly, so ASP.NET Core serializes it as the 200 response
            // body.
            return await _configService.GetModel(ConfigModelDefinition.CONFIG_ID);
        }

        [SwaggerOperation(OperationId = "UpdateConfig")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPut]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> PutConfig([FromBody] Config newConfig)
        {
            // With [ApiController], an invalid body already produces an automatic 400 before the
            // action runs. This check matters only if that behavior is turned off.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Overwrites any id sent in the body, so the stored model's id always matches the key
            // it is saved under.
            newConfig.id = ConfigModelDefinition.CONFIG_ID.ToString();

            await _configService.PutModel(ConfigModelDefinition.CONFIG_ID, newConfig);
            return NoContent();
        }

        [SwaggerOperation(OperationId = "PatchConfig")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPatch]
        [Consumes("application/json-patch+json", "application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> PatchConfig([FromBody] JsonPatchDocument<Config> patch)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Patch operations are applied by the service to the document stored under the fixed
            // id, not to a body sent in full.
            await _configService.PatchModel(ConfigModelDefinition.CONFIG_ID, patch);
            return NoContent();
        }
    }
}
