using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.QueueService;

/// <summary>
/// Every action here needs a valid JWT Bearer token; the route's queueName selects which named
/// queue the job service works on.
/// </summary>
[ApiController]
[Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
[Route("edius-hub/queue/v1/queues/{queueName}/jobs")]
[Consumes("application/json")]
[Produces("application/json")]
public class QueueJobController(
    IQueueJobService queueJobService,
    IEngineHolder engineHolder,
    ILogger<QueueJobController> logger) : Controller
{
    private readonly ILogger _logger = logger;
    private readonly IQueueJobService _queueJobService = queueJobService;
    private readonly IEngineHolder _engineHolder = engineHolder;

    /// <summary>
    /// Get list of jobs
    /// </summary>
    /// <remarks>
    /// Get list of jobs as specifing "queue"."startAt" and "maxResults" can be used to get jobs in specified area.
    /// </remarks>
    [HttpGet]
    [ProducesResponseType(typeof(IEnumerable<QueueJob>), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [SwaggerOperation(OperationId = "GetJobs", Summary = "Get list of jobs", Description = "Get list of jobs as specifing \"queue\".\"startAt\" and \"maxResults\" can be used to get jobs in specified area.")]
    public async Task<ActionResult<IEnumerable<QueueJob>>> GetJobs(
        [FromRoute] string queueName,
        [FromQuery] int? startAt,
        [FromQuery] int? maxResults
        )
    {
        // Null startAt and maxResults are passed through unchanged, so their defaults are chosen
        // by the job service, not here.
        return await _queueJobService.GetJobs(queueName, startAt, maxResults);
    }

    /// <summary>
    /// Get a job
    /// </summary>
    /// <remarks>
    /// Get a job as specifing queue name and id.
    /// </remarks>
    [HttpGet("{id}")]
    [ProducesResponseType(typeof(QueueJob), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [SwaggerOperation(OperationId = "GetJob", Summary = "Get a job", Description = "Get a job as specifing queue name and id.")]
    public async Task<ActionResult<Job>> GetJob(
        [FromRoute] string queueName,
        [FromRoute] string id
        )
    {
        // A null or non-QueueJob result from the service is reported as 404 rather than as an
        // empty 200.
        if (await _queueJobService.GetJob(queueName, id) is QueueJob job)
        {
            return Ok(job);
        }
        else
        {
            return NotFound();
        }
    }

    /// <summary>
    /// Create a new job
    /// </summary>
    /// <remarks>
    /// Create a new job under speficied queue.
    /// job's parameter should be followed queue's schema.
    /// </remarks>
    [HttpPost]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status405MethodNotAllowed)]
    [ProducesResponseType(typeof(QueueJob), StatusCodes.Status201Created)]
    [SwaggerOperation(OperationId = "CreateJob", Summary = "Create a new job", Description = "Create a new job under speficied queue.job's parameter should be followed queue's schema.")]
    [SwaggerOperationFilter(typeof(CreateQueueJobOperationFilter))]
    public async Task<IActionResult> PostJob(
        [FromRoute] string queueName,
        [FromBody, Required] QueueJob job)
    {
        // Kept as a guard even with [Required] on the body, so a null job never reaches the
        // service.
        if (job == null)
        {
            return BadRequest();
        }

        var newJob = await _queueJobService.PostJob(queueName, job);
        // The Location header is built from the id the service returned, not from any id in the
        // request body.
        return Created(this.GetCreatedUrl(newJob.id), newJob);
    }

    /// <summary>
    /// Delete a job.
    /// </summary>
    /// <remarks>
    /// Delete a job under specified queue.
    /// </remarks>
    [HttpDelete("{id}")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [SwaggerOperation(OperationId = "DeleteJob", Summary = "Delete a job.", Description = "Delete a job under specified queue.")]
    public async Task<IActionResult> DeleteJob(
        [FromRoute] string queueName,
        [FromRoute] string id)
    {
        // This action always answers 200 once the service call returns; whether a missing job
        // gives 404 depends on the service throwing.
        await _queueJobService.DeleteJob(queueName, id);
        return Ok();
    }

    /// <summary>
    /// Update job by paramters.
    /// </summary>
    /// <remarks>
    /// Update job by paramters under specified queue.
    /// "message" paramter should be set only when update "state" parameter.
    /// </remarks>
    [HttpPost("{id}")]
    [ProducesResponseType(typeof(QueueJob), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [SwaggerOperation(OperationId = "UpdateJob", Summary = "Update job by paramters.", Description = "Update job by paramters under specified queue.\"message\" paramter should be set only when update \"state\" parameter.")]
    public async Task<ActionResult<QueueJob>> UpdateJob(
        [FromRoute] string queueName,
        [FromRoute] string id,
        [FromBody, Required] UpdateJob updateJob)
    {
        // A null result means the job was not found in this queue and becomes 404.
        if (await _queueJobService.UpdateJob(queueName, id, updateJob) is QueueJob job)
        {
            return Ok(job);
        }
        else
        {
            return NotFound();
        }
    }

    /// <summary>
    /// Request job
    /// </summary>
    /// <remarks>
    /// This api is called by engine process so that perform job's process.<br />
    /// If set "timeout", there is possibiity that response will not return until timeout.<br />
    /// The returned jobs will be marked as engine is performing and they are not get by this api from another engine. 
    /// </remarks>
    [HttpPost("_request")]
    [ProducesResponseType(typeof(IEnumerable<QueueJob>), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [SwaggerOperation(OperationId = "RequestJob", Summary = "Request job", Description = "This api is called by engine process so that perform job's process.If set \"timeout\", there is possibiity that response will not return until timeout.The returned jobs will be marked as engine is performing and they are not get by this api from another engine. ")]
    public async Task<ActionResult<IEnumerable<QueueJob>>> RequestJob(
        [FromRoute] string queueName,
        [FromBody, Required] string engine,
        [FromQuery] int? maxCount,
        [FromQuery] int? timeout,
        CancellationToken cancellationToken)
    {
        // An absent maxCount asks for one job and an absent timeout means 0, which is passed as-is
        // to the service; the token lets a waiting request end when the client disconnects.
        var jobs = await _queueJobService.RequestJob(
            queueName,
            engine,
            maxCount ?? 1,
            timeout ?? 0,
            cancellationToken);

        // Only a null result gives 204; an empty list still goes on to update the engine and
        // returns 200 with an empty array.
        if (jobs == null)
        {
            return NoContent();
        }
        else
        {
            // The engine record is updated only after jobs are handed out, listing every returned
            // job with this queue's name, so a later notify can be tied to the engine.
            await _engineHolder.UpdateEngine(
                new EngineInfo()
                {
                    name = engine,
                    jobContexts = jobs
                        .Select(x => new JobContext()
                        {
                            queueName = queueName,
                            jobId = x.id,
                            updated = DateTime.UtcNow,
                        }).ToList(),
                    updated = DateTime.UtcNow,
                });

            return Ok(jobs);
        }
    }

    /// <summary>
    /// Search jobs
    /// </summary>
    /// <remarks>
    /// Search jobs with search parameters.
    /// </remarks>
    [HttpPost("_search")]
    [ProducesResponseType(typeof(QueueJobSearchResult), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [SwaggerOperation(OperationId = "SearchJobs", Summary = "Search jobs", Description = "Search jobs with search parameters.")]
    [SwaggerOperationFilter(typeof(SearchQueueJobOperationFilter))]
    public async Task<IActionResult> SearchJobs(
        [FromRoute] string queueName,
        [FromBody] QueueJobSearchRequest searchReq)
    {
        // Missing startAt becomes 0 and missing maxResults becomes 50, so a body with neither
        // returns the first 50 matches.
        var parameterSet = new ParameterSet()
        {
            query = searchReq.query?.ToSearchOperation(),
            orderBy = searchReq.orderBy?.ToSearchOrderBy(),
            startAt = searchReq.startAt.GetValueOrDefault(),
            maxResults = searchReq.maxResults.GetValueOrDefault(50),
        };
        var result = await _queueJobService.SearchJob(queueName, parameterSet).ConfigureAwait(false);
        return Ok(result);
    }

    /// <summary>
    /// Notify job
    /// </summary>
    /// <remarks>
    /// Engine should notify about specified job is under control and still processing.<br />
    /// Jobs without notification for more than 5 minutes are automatically changed to the appropriate status.
    /// </remarks>
    [HttpPost("{id}/notify")]
    [ProducesResponseType(typeof(QueueJob), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [SwaggerResponse(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [SwaggerOperation(OperationId = "NotifyJob", Summary = "Notify job", Description = "Engine should notify about specified job is under control and still processing.Jobs without notification for more than 5 minutes are automatically changed to the appropriate status.")]
    public async Task<ActionResult<QueueJob>> NotifyJob(
        [FromRoute] string queueName,
        [FromRoute] string id)
    {
        // Notify refreshes the job's liveness; null from the service means no such job and becomes
        // 404.
        if (await _queueJobService.NotifyJob(queueName, id) is QueueJob job)
        {
            return Ok(job);
        }
        else
        {
            return NotFound();
        }
    }
}
