/*
 * Exposes the metadata schema list under edius-hub/asset/v1/metadata/schemas with Bearer
 * authentication. GET reads the schemas through IMetadataService, and PATCH applies a
 * MetadataSchemaArrayPatchRequest to them. Both actions forward their input to the injected
 * service and return its result with 200.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ApiController]
    [Route("edius-hub/asset/v1/metadata")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class MetadataController : ControllerBase
    {
        readonly ILogger<MetadataController> logger;

        IMetadataService metadataSvc;

        public MetadataController(ILogger<MetadataController> logger, IMetadataService metadataSvc)
        {
            this.logger = logger;
            this.metadataSvc = metadataSvc;
        }

        [Route("schemas")]
        [ProducesResponseType(typeof(MetadataSchemaList), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [HttpPatch, SwaggerOperation(OperationId = "PatchMetadataSchemas")]
        public async Task<IActionResult> PatchSchemas([FromBody] MetadataSchemaArrayPatchRequest patchReq)
        {
            // The patch request is passed to the service whole, and the schema list it returns is
            // sent back.
            var retObj = await this.metadataSvc.PatchMetadataSchemas(patchReq).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("schemas")]
        [ProducesResponseType(typeof(MetadataSchemaList), StatusCodes.Status200OK)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [HttpGet, SwaggerOperation(OperationId = "GetMetadataSchemas")]
        public async Task<IActionResult> GetSchemas([FromQuery] bool? isCustom)
        {
            // isCustom is forwarded as a nullable bool, so an omitted query value reaches the
            // service as null.
            var retObj = await this.metadataSvc.GetMetadataSchemas(isCustom).ConfigureAwait(false);
            return Ok(retObj);
        }
    }
}
