using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using Swashbuckle.AspNetCore.Annotations;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    #pragma warning disable CS1591
    [Route("edius-hub/config/v1/configurations")]
    [ApiController]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class ConfigurationController : ControllerBase
    {
        private readonly ILogger<ConfigurationController> _logger;
        private readonly IConfigService _config;

        public ConfigurationController(ILogger<ConfigurationController> logger, IConfigService config)
        {
            _logger = logger;
            _config = config;
        }

        private string GetUser()
        {
            if (Request.Headers.TryGetValue("Impersonate-User", out StringValues userName))
            {
                if (!String.IsNullOrEmpty(userName))
                {
                    // Only a service-side program (a client credentials token, whose subject is the
                    // client itself) may act for another user.
                    var client = User.FindFirst("client_id")?.Value;
                    if (String.IsNullOrEmpty(client) || client != User.FindFirst("sub")?.Value)
                    {
                        throw new EHubException(EHubError.NotAllowed);
                    }
                    return userName;
                }
            }

            var user = User.FindFirst("sub")?.Value;
            if(String.IsNullOrEmpty(user))
            {
                throw new EHubException(EHubError.Unauthorized);
            }
            return user;
        }

        /// <summary>
        /// Create a new configuration
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the default configuration after creating the new configuration</responses>
        /// <response code="201">Returns the default configuration after creating the new configuration</response>     
        /// <response code="400">Bad request.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "CreateConfiguration")]
        [HttpPost("")]
        [ProducesResponseType(typeof(ConfigurationResource), 201)]
        [ProducesResponseType(400)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> CreateConfiguration([FromBody] ConfigurationRequest model)
        {
            var user = GetUser();
            var result = await _config.CreateConfiguration(user, model).ConfigureAwait(false);
            return Created(Request.Path.Value + "/" + result.id, result);
        }

        /// <summary>
        /// Get a configuration by configuration id
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the configuration requested by configuration ID</responses>
        /// <response code="200">Returns the configuration requested by configuration ID</response>     
        /// <response code="400">Bad request.</response>     
        /// <response code="404">No configuration meeting the requested ID was found.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "GetConfiguration")]
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ConfigurationResource), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(401)]
        public IActionResult GetConfiguration(string id)
        {
            var user = GetUser();
            var resource = _config.GetConfiguration(user, id);
            return Ok(resource);
        }

        /// <summary>
        /// Replace a configuration with a new configurarion.  Revision must match the current
        /// saved revision else a conflict error will occur.
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the new saved configuration</responses>
        /// <response code="200">Returns the new saved configuration</response>     
        /// <response code="400">Bad request.</response>     
        /// <response code="409">Configuration update with wrong revision.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "UpdateConfiguration")]
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ConfigurationResource), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(409)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> UpdateConfiguration(string id, [FromBody] ConfigurationResource model)
        {
            var user = GetUser();
            var result = await _config.UpdateConfiguration(user, id, model).ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Notes: Due to limitations with Swagger UI this function's documentation is a bit odd.
        /// Patches a configuration based on array vs value in the configuration's JSON. pointers 
        /// are expected to be a and array of keys. "configuration/logging/logLevel/[ADF]" instead of 
        /// "configuration/logging/logLevel/A". {id}= Is the path to the configuration being patched. 
        /// {rev}= Is the revision of the configuration to patch. {patch}= The array of patch operations 
        /// to perform and add/remove/replace the configuration's JSON.
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns the results of the patch operation.</responses>
        /// <response code="200">Returns the results of the patch operation.</response>     
        /// <response code="400">Bad request issue with the JSON in the patch.</response>     
        /// <response code="404">No configuration meeting the requested ID was found.</response>     
        /// <response code="409">Configuration update with wrong revision.</response>     
        /// <response code="401">Not authorized.</response>   
        // Swagger is not handling our json-patch mediatype correctly when ModelBindingAttribute set to [FromBody]
        //    across the board.  So we ApiExplorerSetting ignore, swagger.v1.json is correctly defined so we are 
        //    good there.
        [ApiExplorerSettings(IgnoreApi=true)]
        [SwaggerOperation(OperationId = "PatchConfiguration")]
        [HttpPatch("{id}")]
        [Consumes("application/json-patch+json")]
        [ProducesResponseType(typeof(ConfigurationResource), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> PatchConfiguration(
            [FromRoute] string id, 
            [FromQuery] string rev,
            [FromBody] JsonElement patch)
        {
            var user = GetUser();
            var result = await _config.PatchConfiguration(user, id, rev, patch).ConfigureAwait(false);
            return Ok(result);
        }

        /// <summary>
        /// Delete a configuration by configuration id
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <responses>Returns when deletion is successful or error if unsuccessful</responses>
        /// <response code="204">No Content when deletion is successful</response>     
        /// <response code="400">Bad request.</response>     
        /// <response code="404">No configuration meeting the requested ID was found.</response>     
        /// <response code="409">Configuration delete with wrong revision.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "DeleteConfiguration")]
        [HttpDelete("{id}")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> DeleteConfiguration(string id)
        {
            var user = GetUser();
            await _config.DeleteConfiguration(user, id).ConfigureAwait(false);
            return NoContent();
        }

        /// <summary>
        /// Return configuration structures
        /// </summary>
        /// <remarks>
        /// Allows filtering of configurations by configurationType, classId and workspace.
        /// </remarks>
        /// <responses>Returns the selected configurations.  If no configurations are found
        /// returns empty array (200 succeeds with no configuration data).</responses>
        /// <response code="200">Returns the configurations requested.</response>     
        /// <response code="401">Not authorized.</response>
        [SwaggerOperation(OperationId = "GetConfigurations")]
        [HttpGet("")]
        [ProducesResponseType(typeof(IEnumerable<ConfigurationResource>), 200)]
        public IActionResult GetConfigurations(
            [FromQuery(Name="configurationType")] ConfigurationType? configurationType,
            [FromQuery]  string classId,
            [FromQuery(Name="environment")]  string workspace)
        {
            var user = GetUser();
            var result = _config.GetConfigurations(user, configurationType, classId, workspace);
            return Ok(result);
        }

        /// <summary>
        /// Create/Update/Delete a bulk request of configurations atomically.
        /// </summary>
        /// <remarks>
        /// Creates/Updates/Deletes a bulk request of configurations atomically.
        /// 
        /// docs = A list of documents to process. If not provided, action will default to CREATE
        /// all_or_nothing = If set to False, then documents are executed on a best-try/best-effort basis.
        /// 
        /// operation = The action to be taken with the configuration document. 
        /// 
        /// CREATE: Create the configuration for every document. Any errors in any document in the bulk 
        /// request results in failure for any StatusCode 2xx responses. Error responses are in the order 
        /// of the request list.
        ///  UPDATE: Update the configuration for every document (Deprecated: use REPLACE). Any errors in
        ///  any document in the bulk request results in failure for any StatusCode 2xx responses. 
        ///  Error responses are in the order of the request list.
        ///  REPLACE: Update the configuration, replacing the entire configuration (rev is required).     
        ///  PATCH: Update the configuration using a json-patch (rev is required).
        ///  DELETE: Delete the configuration for every document (rev is required).
        ///  
        /// sid = Specifies a configuration to perform an action with (overrides the common_fields.id field)
        /// rev = Configuration rev for Deletion and Patching (overrides the common_fields.rev field)
        /// configuration = Configuration data for create, update
        /// patch = Patch data for Patch operation 
        /// 
        /// response code 207 = Generally returned if there are no global errors with the request, but an operation in the bulk
        /// request failed.  The caller must take care to review the result array values to detect any 
        /// operation failures (4xx or 5xx error codes).
        /// 
        /// all_or_nothing = True: This bulk request will be considered a single, unified operation. If a single 
        /// error occurs in the request, The entire bulk request will be failed. 
        /// all_or_nothing = False: This bulk request will be considered multiple individual operations. If an 
        /// error occurs in any one request, it will not fail the entire bulk request, all other requests in the 
        /// bulk request that do not result in an error will be completed.
        /// </remarks>
        /// <responses>Returns the results of the bulk operation for each document processed.</responses>
        /// <response code="200">Returns the results of the bulk operation for each document processed.</response>     
        /// <response code="400">Bad request.</response>     
        /// <response code="404">No configuration meeting the requested ID was found.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "ConfigurationBulkOperation")]
        [HttpPost("_bulk")]
        [ProducesResponseType(typeof(ConfigurationBulkResponse), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> ConfigurationBulkOperation([FromBody] ConfigurationBulkRequest bulkReq)
        {
            var user = GetUser();

            var result = await _config.ConfigurationBulkOperation(user, bulkReq).ConfigureAwait(false);

            return Ok(result);
        }

        /// <summary>
        /// Replace or remove keys from a database array.
        /// </summary>
        /// <remarks>
        /// Database must be an array (not object) type, use PATCH request to alter other fields of a document.
        /// 
        /// op | Value parameter required
        /// remove | No
        /// replace | Yes
        /// add | Yes
        /// 
        /// add - the values be with the database array or record warnings indices range from 0 to length of the array.
        /// Use index '-' to add to the end of the list. A subsequent replace index that matches the add index will be ignored as duplicate.
        /// replace - any index can be replaced. Use the index '-' to replace the last element in the list.
        /// remove - the indices to remove
        /// If the same index exists in add/replace/remove then it is ignored.
        /// 
        /// </remarks>
        /// <responses>Replaces or removes keys from a database array.</responses>
        /// <response code="200">Returns the results of the path replacement operation.</response>     
        /// <response code="400">Bad request issue with the JSON patch.</response>     
        /// <response code="404">No database document meeting the requested ID was found.</response>     
        /// <response code="409">Database document with wrong revision number.</response>     
        /// <response code="401">Not authorized.</response>   
        [SwaggerOperation(OperationId = "PatchKeys")]
        [HttpPatch("{id}/keys")]
        [ProducesResponseType(typeof(KeyArrayPatchResult), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> PatchKeys([FromRoute] string id,
            [FromBody] KeyArrayPatchRequest patch)
        {
            var user = GetUser();
            var result = await _config.PatchKeys(user, id, patch).ConfigureAwait(false);
            return Ok(result);
        }


    }

}
