/*
 * Serves the HTTP API for sleep records keyed by Guid, passing each request to the sleep service.
 * GetSleepExists first checks whether any sleep exists. If none does and a positive timeout is
 * given, it waits for one, and the wait stops if the client disconnects. ExtendSleep turns errors
 * from the service into 400 or 404 responses; other actions answer from null or non-null results.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    ///<summary>
    /// Sleeps controller
    ///</summary>
    [ApiController]
    [Route("edius-hub/render/v1/sleeps")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class SleepsController : ControllerBase
    {
        /// <summary>
        /// All sleep state lives behind this service; the controller only reads and forwards it.
        /// </summary>
        private readonly ISleepService _sleepService;
        private readonly ILogger _logger;

        ///<summary>
        /// Initialises sleepds controller
        ///</summary>
        public SleepsController(ISleepService sleepService, ILogger<SleepsController> logger)
        {
            _sleepService = sleepService;
            _logger = logger;
        }

        [HttpGet("{id}")]
        [SwaggerOperation(OperationId = "GetSleep")]
        [ProducesResponseType(typeof(Sleep), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<Sleep>> GetSleep([FromRoute] System.Guid id)
        {
            // A route value that is not a valid Guid fails binding, so the id never reaches the
            // service in that case.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var sleep = await _sleepService.GetSleep(id);
            if (sleep == null)
            {
                return NotFound();
            }

            return Ok(sleep);
        }

        [HttpGet("count")]
        [SwaggerOperation(OperationId = "GetSleepCount")]
        [ProducesResponseType(typeof(int), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<int>> GetSleepCount()
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The count is returned as-is with 200; there is no not-found case.
            var count = await _sleepService.GetSleepCount();
            return Ok(count);
        }

        [HttpGet("exists")]
        [SwaggerOperation(OperationId = "GetSleepExists")]
        [ProducesResponseType(typeof(bool), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<bool>> GetSleepExists([FromQuery] int? timeout)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var count = await _sleepService.GetSleepCount();
            // Fast path: if any sleep already exists, the answer is true straight away and no
            // waiting happens.
            if (count > 0)
            {
                return Ok(true);
            }

            // A missing, zero or negative timeout means do not wait, so with no sleeps present the
            // answer is false. For example, timeout=0 gives false and timeout=5 goes on to wait.
            if (timeout == null || timeout <= 0)
            {
                return Ok(false);
            }

            // RequestAborted ends the wait when the client disconnects. The result of the wait
            // becomes the response body.
            var exists = await _sleepService.WaitForSleepAsync(timeout.Value, HttpContext.RequestAborted);
            return Ok(exists);
        }

        [HttpPost()]
        [SwaggerOperation(OperationId = "PostSleep")]
        [ProducesResponseType(typeof(Sleep), (int)HttpStatusCode.Created)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.MethodNotAllowed)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<Sleep>> PostSleep([FromBody][Required] Sleep sleep)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // This guard returns a bare 400 if a null body gets past [Required] and model
            // validation.
            if (sleep == null)
            {
                return BadRequest();
            }

            var createdSleep = await _sleepService.PostSleep(sleep);
            // The Location header points at GetSleep and uses the id the service assigned to the
            // new sleep.
            return CreatedAtAction(nameof(GetSleep), new { id = createdSleep.id }, createdSleep);
        }

        [HttpPost("{id}/extend")]
        [SwaggerOperation(OperationId = "ExtendSleep")]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> ExtendSleep([FromRoute] System.Guid id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                await _sleepService.ExtendSleep(id);
            }
            catch (EHubException hubEx)
            {
                // Only two hub error codes are mapped: InvalidArg becomes 400 and NotFound becomes
                // 404.
                if (hubEx.Error == EHubError.InvalidArg)
                {
                    return BadRequest();
                }
                if (hubEx.Error == EHubError.NotFound)
                {
                    return NotFound();
                }
                // Other hub errors are rethrown. A throw inside a catch clause is not caught by
                // the catch clause that follows, so these errors leave the action unhandled.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a 400 with a ModelState entry keyed by the action's
                // name. The inner exception's message is used when there is one; for example, an
                // exception wrapping one with message M reports M.
                ModelState.AddModelError(nameof(ExtendSleep), ex.InnerException?.Message ?? ex.Message);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [HttpDelete("{id}")]
        [SwaggerOperation(OperationId = "DeleteSleep")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<IActionResult> DeleteSleep([FromRoute] System.Guid id)
        {
            // There is no ModelState check here; the action returns 200 once the service call
            // completes.
            await _sleepService.DeleteSleep(id);
            return Ok();
        }
    }
}
