/*
 * Exposes the queue REST endpoints under edius-hub/queue/v1/queues, and every endpoint requires a
 * Bearer token. Each action forwards straight to the injected IQueueService and only turns its
 * result into an HTTP response: a null queue becomes 404, a created queue becomes 201 with its
 * location, and a delete becomes 204. The queue name travels as the last path segment, so get,
 * delete and update share one route and are told apart by HTTP verb. JSON is the only body type
 * accepted and produced.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    [ApiController]
    [Route("edius-hub/queue/v1/queues")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class QueueController : ControllerBase
    {
        private readonly ILogger<QueueController> _logger;
        /// <summary>
        /// All reads and writes go through this service; the controller keeps no queue state of its
        /// own.
        /// </summary>
        private readonly IQueueService _queueService;

        public QueueController(IQueueService queueService, ILogger<QueueController> logger)
        {
            _queueService = queueService;
            _logger = logger;
        }

        /// <summary>
        /// Get list of queues.
        /// </summary>
        /// <returns>list of queues as schema Queue</returns>
        [HttpGet]
        [SwaggerOperation(OperationId = "GetQueues", Summary = "Get list of queues", Description = "Get list of queues which include both default queues and custom queue.")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IEnumerable<Queue>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        public async Task<ActionResult<IEnumerable<Queue>>> GetQueues()
        {
            // The service result is wrapped directly, so the response is 200 with whatever
            // sequence comes back, including an empty one.
            return new ActionResult<IEnumerable<Queue>>(await _queueService.GetQueues());
        }

        /// <summary>
        /// Get a queue.
        /// </summary>
        /// <returns>queue as schema Queue</returns>
        [HttpGet("{queueName}")]
        [SwaggerOperation(OperationId = "GetQueue", Summary = "Get a queue", Description = "Get a queue as specifing queue name.")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Queue))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<ActionResult<Queue>> GetQueue([FromRoute] string queueName)
        {
            Queue? queue = await _queueService.GetQueue(queueName);
            // A null from the service means no queue has that name, and the action answers 404
            // instead of 200 with an empty body.
            if (queue == null)
            {
                return NotFound();
            }

            return Ok(queue);
        }

        /// <summary>
        /// Create a new Queue.
        /// </summary>
        /// <returns>queue as schema Queue</returns>
        /// <remarks>
        /// Create a new Queue. 
        /// "name", "schemas" are necessary.
        /// "schemas" is not able to modify after created.
        /// "name" will be a part of api path and cannot use some charactors like this -> 
        ///  _ \ ' | ` ^ " &lt; &gt; ) ( } { ] [ ; / ? : @ &amp; = + $ , % # and space.
        /// </remarks>  
        [HttpPost]
        [SwaggerOperation(OperationId = "CreateQueue", Summary = "Create a new Queue",
            Description = "Create a new Queue. \"name\", \"schemas\" are necessary.\"schemas\" is not able to modify after created.\"name\" will be a part of api path and cannot use some charactors like this ->  _ \\ ' | ` ^ \" < > ) ( } { ] [ ; / ? : @ & = + $ , % # and space.")]
        [ProducesResponseType(StatusCodes.Status201Created, Type = typeof(Queue))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status405MethodNotAllowed)]
        [SwaggerOperationFilter(typeof(CreateQueueOperationFilter))]
        public async Task<ActionResult<Queue>> PostQueue([FromBody, Required] Queue queue)
        {
            // Apart from [Required] rejecting a missing body, the controller does no checking of
            // name or schemas and passes the posted queue on as is.
            var res = await _queueService.PostQueue(queue);
            // The location URL is built from the name on the queue the service returns, not the
            // one that was posted.
            return Created(this.GetCreatedUrl(res.name), res);
        }

        /// <summary>
        /// Delete queue.
        /// </summary>
        /// <returns>nothing</returns>
        [HttpDelete("{queueName}")]
        [SwaggerOperation(OperationId = "DeleteQueue", Summary = "Delete queue", Description = "Delete queue as specifing queue name.")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> DeleteQueue([FromRoute] string queueName)
        {
            await _queueService.DeleteQueue(queueName);
            // No lookup result is checked here, so 204 is sent whenever the awaited delete returns
            // without throwing.
            return NoContent();
        }

        /// <summary>
        /// Update queue settings.
        /// </summary>
        /// <returns>queue as schema Queue</returns>
        /// <remarks>
        /// Update queue settings by update queue parameter.
        /// Only "daysKeepHistory" can be updated.
        /// </remarks>
        [HttpPost("{queueName}")]
        [SwaggerOperation(OperationId = "UpdateQueue", Summary = "Update queue settings", Description = "Update queue settings by update queue parameter.Only \"daysKeepHistory\" can be updated.")]
        [Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Queue))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<ActionResult<Queue>> UpdateQueue([FromRoute] string queueName, [FromBody, Required] UpdateQueue updateQueue)
        {
            var res = await _queueService.UpdateQueue(queueName, updateQueue);
            // A null result means the named queue was not found and is reported as 404; otherwise
            // the updated queue is returned with 200.
            if (res == null)
            {
                return NotFound();
            }
            return Ok(res);
        }
    }
}
