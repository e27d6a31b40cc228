/*
 * Serves user lookup, listing, counting, deletion and bulk operations under "users". Every action
 * requires a token accepted by the OpenIddict validation scheme. Each action passes its route,
 * query or body values to IUserService and returns the result with 200, except delete, which
 * returns 204. The status codes the service can produce are declared in ProducesResponseType.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;
using OpenIddict.Validation.AspNetCore;

namespace CYLAREX.EDIUS.Hub.IdentityService
{

    [Route("users")]
    [ApiController]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class UserController : ControllerBase
    {
        private readonly IUserService _userSvc;

        public UserController(IUserService userSvc)
        {
            _userSvc = userSvc;
        }

        /// <summary>
        /// Returns 200 with the service's result for this id.
        /// </summary>
        [Authorize(AuthenticationSchemes = OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme)]
        [SwaggerOperation(OperationId = "GetUser")]
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(User), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> GetUser([FromRoute] string id)
        {
            var result = await _userSvc.GetUserAsync(id).ConfigureAwait(false);

            return Ok(result);
        }

        /// <summary>
        /// Only this action is placed in the "v1internal" Swagger group; the other actions fall
        /// back to the default group.
        /// </summary>
        [Authorize(AuthenticationSchemes = OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme)]
        [SwaggerOperation(OperationId = "DeleteUser")]
        [HttpDelete("{id}")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [ProducesResponseType(401)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> DeleteUser([FromRoute] string id)
        {
            await _userSvc.DeleteUserAsync(id);

            return NoContent();
        }


        /// <summary>
        /// startAt and maxResults are optional query values, passed through as null when absent so
        /// the service chooses the paging.
        /// </summary>
        [Authorize(AuthenticationSchemes = OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme)]
        [SwaggerOperation(OperationId = "GetUsers")]
        [HttpGet]
        [ProducesResponseType(typeof(IEnumerable<User>), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> GetUsers([FromQuery] int? startAt, [FromQuery] int? maxResults)
        {
            var result = await _userSvc.GetUsersAsync(startAt: startAt, maxResults: maxResults).ConfigureAwait(false);

            return Ok(result);
        }


        /// <summary>
        /// The literal "_count" segment takes routing precedence over "{id}", so GET users/_count
        /// reaches this action rather than GetUser.
        /// </summary>
        [Authorize(AuthenticationSchemes = OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme)]
        [SwaggerOperation(OperationId = "CountUsers")]
        [HttpGet("_count")]
        [ProducesResponseType(typeof(CountResult), 200)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> CountUsers()
        {
            var result = await _userSvc.CountUsersAsync().ConfigureAwait(false);

            return Ok(result);
        }


        /// <summary>
        /// Runs the batch of user operations described in the body and returns the service's
        /// per-request response.
        /// </summary>
        [Authorize(AuthenticationSchemes = OpenIddictValidationAspNetCoreDefaults.AuthenticationScheme)]
        [SwaggerOperation(OperationId = "UserBulkOperation")]
        [HttpPost("_bulk")]
        [ProducesResponseType(typeof(UserBulkResponse), 200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(401)]
        public async Task<IActionResult> UserBulkOperation([FromBody] UserBulkRequest bulkReq)
        {
            var result = await _userSvc.UserBulkOperationAsync(bulkReq).ConfigureAwait(false);
            return Ok(result);
        }
    }
}
