/*
 * Serves the subscription endpoints of the render hub API, and each action forwards to the
 * injected subscription service. Every action that takes a route id or a body first returns 400
 * with the binding errors when model binding failed. It then calls the service once and turns the
 * result into a status code. No state is kept between requests; the only fields are the injected
 * service and logger. A created subscription comes back as 201 with a route to the single-item
 * GET, and the change endpoints pass their optional query values through untouched.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    [ApiController]
    [Route("edius-hub/render/v1/subscriptions")]
  
    [Produces("application/json")]
    [Consumes("application/json")]
    public class SubscriptionsController : ControllerBase
    {
        /// <summary>
        /// Every action delegates to this service; the controller itself adds only validation and
        /// status-code mapping.
        /// </summary>
        private readonly ISubscriptionService _subscriptionService;
        private readonly ILogger _logger;

        public SubscriptionsController(ISubscriptionService subscriptionService, ILogger<SubscriptionsController> logger)
        {
            _subscriptionService = subscriptionService;
            _logger = logger;
        }

        /// <summary>
        /// Get all existing subscriptions
        /// </summary>
        [SwaggerOperation(OperationId = "GetSubscriptions")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Subscription>>> GetSubscriptions()
        {
            var subscriptions = await _subscriptionService.QuerySubscriptions();
            // ToList enumerates the service result inside the action, so the response is built
            // from a concrete list.
            return subscriptions.ToList();
        }

        /// <summary>
        /// Get a subscription by id. 
        /// </summary>
        /// <param name="id">The id of the subscription to retreive.</param>
        [SwaggerOperation(OperationId = "GetSubscription")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet("{id}")]
        [ProducesResponseType(200, Type=typeof(Subscription))]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<ActionResult<Subscription>> GetSubscription([FromRoute]Guid id)
        {
            // A route id that cannot be bound as a Guid leaves ModelState invalid, so the action
            // returns 400 before the service is called.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var subscription = await _subscriptionService.GetSubscription(id);

            // A null result from the service is answered with 404.
            if (subscription == null)
            {
                return NotFound();
            }

            return Ok(subscription);
        }


        /// <summary>
        /// Creates a subscription through the service and answers 201. Both the response body and
        /// the id in the Location route come from the object the service returns, not from the
        /// posted one.
        /// </summary>
        [SwaggerOperation(OperationId = "CreateSubscription")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPost]
        [ProducesResponseType(201, Type = typeof(Subscription))]
        [ProducesResponseType(201, Type = typeof(Subscription))]
        [ProducesResponseType(400)]
        public async Task<ActionResult<Subscription>> PostSubscription([FromBody]Subscription subscription)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // A missing or empty JSON body binds to null and is rejected here before it reaches
            // the service.
            if (subscription == null)
                return BadRequest();
            
            var subscriptionExisted = await _subscriptionService.PostSubscription(subscription);

            // The Location header is resolved from GetSubscription's route template with this id,
            // giving edius-hub/render/v1/subscriptions/{id}.
            return CreatedAtAction("GetSubscription", new { id = subscriptionExisted.id }, subscriptionExisted); 
        }


        /// <summary>
        /// Delete a subscription by id.
        /// </summary>
        /// <param name="id">The id of the subscription to be deleted.</param>
        [SwaggerOperation(OperationId = "DeleteSubscription")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpDelete("{id}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> DeleteSubscription([FromRoute]Guid id)
        {
            // The action answers 200 as soon as the service call completes. It has no null or
            // not-found branch, so whatever the service throws propagates out of the action.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _subscriptionService.DeleteSubscription(id);
           
            return Ok();
        }

        /// <summary>
        /// Maps service outcomes to status codes: success gives 204, and an EHubException whose
        /// Error is notfound gives 404. Any other exception gives 400 with its message stored under
        /// the key ExtendSubscription, and that includes an EHubException with a different error.
        /// </summary>
        [SwaggerOperation(OperationId = "ExtendSubscription")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpPost("{id}/extend")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> ExtendSubscription([FromRoute]Guid id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                await _subscriptionService.ExtendSubscription(id);
            }
            catch (EHubException er) when (er.Error == EHubError.notfound)
            {
                return NotFound();
            }
            catch (Exception ex)
            {
                // This reads the inner exception's message, or the exception's own message when
                // there is no inner exception.
                ModelState.AddModelError("ExtendSubscription", ex.InnerException?.Message ?? ex.Message);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [SwaggerOperation(OperationId = "CountChanges")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet("{id}/changes/count")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<ActionResult<int>> GetChangesCount([FromRoute]Guid id, [FromQuery]long? sinceChangeId)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // sinceChangeId is optional and is passed on as null when the query omits it; this
            // action does not interpret it.
            var count = await _subscriptionService.GetChangeCount(id, sinceChangeId);
            
            return Ok(count);
        }


        [SwaggerOperation(OperationId = "GetChanges")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [HttpGet("{id}/changes")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<JobChange>))]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<ActionResult<IEnumerable<JobChange>>> GetChanges([FromRoute]Guid id, [FromQuery]long? sinceChangeId, [FromQuery]int? startAt, [FromQuery]int? maxResults)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // All filters and paging values go to the service unchanged; no defaults or limits for
            // startAt and maxResults are applied in this action.
            var changes = await _subscriptionService.GetChanges(id, sinceChangeId, startAt, maxResults);
            
            
            return Ok(changes);
        }
    }
}
