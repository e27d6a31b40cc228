/*
 * HTTP API for render jobs: list, search, count, fetch, create singly or in bulk, delete, patch,
 * cancel and notify. Each action delegates to the injected IJobService. RequestJobs is the only
 * action that uses a second service. After the job service hands jobs to an engine, it records on
 * IEngineHolder which job ids that engine now holds. Most actions check ModelState first, and the
 * service decides everything else. Exceptions from the services are not caught here.
 */
using System.ComponentModel.DataAnnotations;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    [ApiController]
    [Route("edius-hub/render/v1/jobs")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class JobsController : ControllerBase
    {
        private readonly IJobService _jobService;
        /// <summary>
        /// Updated only by RequestJobs, with the engine name and the jobs it was just given.
        /// </summary>
        private readonly IEngineHolder _engineHolder;
        private readonly ILogger _logger;

        public JobsController(
            IJobService jobService,
            IEngineHolder engineHolder,
            ILogger<JobsController> logger
        )
        {
            _jobService = jobService;
            _engineHolder = engineHolder;
            _logger = logger;
        }

        [SwaggerOperation(OperationId = "GetJobs")]
        [HttpGet()]
        [ProducesResponseType(200, Type = typeof(System.Collections.Generic.IEnumerable<CYLAREX.EDIUS.Hub.Models.Job>))]
        [ProducesResponseType(400)]
        public async Task<ActionResult<System.Collections.Generic.IEnumerable<CYLAREX.EDIUS.Hub.Models.Job>>> GetJobs([FromQuery] string? filter, [FromQuery] string? orderBy, [FromQuery] int? startAt, [FromQuery] int? maxResults)
        {
            // Query values go to the service as raw strings and nullable ints, so parsing the
            // filter and order and applying paging defaults happen there.
            var docs = await _jobService.GetJobs(filter, orderBy, startAt, maxResults);
            return docs;
        }

        [SwaggerOperation(OperationId = "SearchJobs")]
        [HttpPost("search")]
        [ProducesResponseType(typeof(JobSearchResult), 200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> SearchJobs([FromBody] JobSearchRequest searchReq)
        {
            // Turns the request body into a ParameterSet. Missing paging values default to startAt
            // 0 and maxResults 50; for example, a body with only a query searches the first 50
            // matches. A missing query or orderBy stays null.
            var searchParams = new ParameterSet
            {
                query = searchReq.query?.ToSearchOperation(),
                orderBy = searchReq.orderBy?.ToSearchOrderBy(),
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 50
            };

            var jobs = await _jobService.PostSearchJobs(searchParams).ConfigureAwait(false);
            return Ok(jobs);
        }

        [SwaggerOperation(OperationId = "CountJobs")]
        [HttpGet("count")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(400)]
        public async Task<int> GetJobsCount([FromQuery] string? filter)
        {
            // Only the filter affects the count; there is no paging here.
            var count = await _jobService.GetJobsCount(filter);
            return count;
        }

        [SwaggerOperation(OperationId = "GetJob")]
        [HttpGet("{id}")]
        [ProducesResponseType(200, Type = typeof(CYLAREX.EDIUS.Hub.Models.Job))]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<ActionResult<CYLAREX.EDIUS.Hub.Models.Job>> GetJob([FromRoute] string id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var job = await _jobService.GetJob(id);

            // A null job from the service becomes 404. Delete, patch and cancel have no such check
            // and rely on the service instead.
            if (job == null)
            {
                return NotFound();
            }

            return Ok(job);
        }

        [SwaggerOperation(OperationId = "CreateJobs")]
        [HttpPost("bulk")]
        [ProducesResponseType(204)]
        [ProducesResponseType(400)]
        [ProducesResponseType(405)]
        public async Task<IActionResult> PostJobs([FromBody][Required] IEnumerable<CYLAREX.EDIUS.Hub.Models.Job> jobs)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // [Required] rejects only a missing body, and an empty array passes validation. An
            // empty array is therefore rejected here with a bare 400 before the service is called.
            if (!jobs.Any())
            {
                return BadRequest();
            }

            await _jobService.PostJobs(jobs);

            return NoContent();
        }

        [SwaggerOperation(OperationId = "CreateJob")]
        [HttpPost()]
        [ProducesResponseType(201, Type = typeof(CYLAREX.EDIUS.Hub.Models.Job))]
        [ProducesResponseType(400)]
        [ProducesResponseType(405)]
        public async Task<ActionResult<CYLAREX.EDIUS.Hub.Models.Job>> PostJob([FromBody][Required] CYLAREX.EDIUS.Hub.Models.Job job)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var result = await _jobService.PostJob(job);

            // Answers 201 with a Location pointing at GetJob. It uses the job returned by the
            // service, so the id it links to is the one the service assigned.
            return CreatedAtAction("GetJob", new { id = result.id }, result);
        }

        /// <summary>
        /// Deletes a job.
        /// </summary>
        /// <param name="id">The ID of the job.</param>
        /// <returns>OK (HTTP 200).</returns>
        [SwaggerOperation(OperationId = "DeleteJob")]
        [HttpDelete("{id}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> DeleteJob([FromRoute] string id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Apart from the ModelState 400, this always answers 200; any other outcome has to
            // come from an exception thrown by the service.
            await _jobService.DeleteJob(id);

            return Ok();
        }

		/// <summary>
		/// Patches a job.
		/// </summary>
		/// <param name="id">The ID of the job.</param>
		/// <param name="patch">The JSON patch document.</param>
		/// <returns>No content (HTTP 204).</returns>
		[SwaggerOperation(OperationId = "PatchJob")]
		[HttpPatch("{id}")]
		[Consumes("application/json-patch+json", "application/json")]
		[ProducesResponseType(204)]
		[ProducesResponseType(400)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> PatchJob([FromRoute] string id, [FromBody][Required] JsonPatchDocument<CYLAREX.EDIUS.Hub.Models.Job> patch)
		{
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

			// The patch document is handed to the service unapplied; this controller does not
			// check its operations or paths.
			await _jobService.PatchJob(id, patch);

			return NoContent();
		}

		/// <summary>
		/// Requests one or more jobs to render.
		/// </summary>
		/// <param name="engine">The requesting engine.</param>
		/// <param name="filter">An optional filter expression to request a specific job.</param>
		/// <param name="channel">An optional render channel to request from. Uses a default channel if not specified.</param>
		/// <param name="maxCount">If provided, sets the max number of jobs to request.</param>
		/// <returns>Returns the request job(s).</returns>
		[SwaggerOperation(OperationId = "RequestJobs")]
		[HttpPost("request")]
		[ProducesResponseType(200, Type = typeof(System.Collections.Generic.List<CYLAREX.EDIUS.Hub.Models.Job>))]
		[ProducesResponseType(204)]
		[ProducesResponseType(400)]
		[ApiExplorerSettings(GroupName = "v1internal")]
		public async Task<ActionResult<System.Collections.Generic.List<CYLAREX.EDIUS.Hub.Models.Job>>> RequestJobs(
            [FromBody][Required] string engine,
			[FromQuery] string? filter,
			[FromQuery] string? channel,
			[FromQuery] int? maxCount)
		{
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

			// The service takes channel before filter, which is the reverse of this action's
			// parameter order.
			var jobs = await _jobService.RequestJobs(engine, channel, filter, maxCount);

            // Only a null result means nothing was handed out and gives 204. An empty list
            // continues, records an engine entry with no job contexts, and returns 200 with an
            // empty array.
            if (jobs == null)
            {
                return NoContent();
            }

            // Records that the engine now holds each returned job. DateTime.UtcNow is read once
            // per job and again for the engine, so these timestamps can differ slightly.
            await _engineHolder.UpdateEngine(new EngineInfo
			{
				name = engine,
				jobContexts = jobs.Select(x => new JobContext { jobId = x.id, updated = DateTime.UtcNow }).ToList(),
				updated = DateTime.UtcNow
			});

			return Ok(jobs);
		}

		/// <summary>
		/// Cancels a job. Any rendering process still working on this job will be stopped.
		/// </summary>
		/// <param name="id">The ID of the job.</param>
		/// <returns>OK (HTTP 200).</returns>
		[SwaggerOperation(OperationId = "CancelJob")]
		[HttpPost("{id}/cancel")]
		[ProducesResponseType(200)]
		[ProducesResponseType(400)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> CancelJob([FromRoute] string id)
		{
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

			await _jobService.CancelJob(id);

			return Ok();
		}

		/// <summary>
		/// Cancels multiple jobs. Any rendering process still working on any of these jobs will be stopped.
		/// </summary>
		/// <param name="ids">The IDs of the jobs.</param>
		/// <returns>OK (HTTP 200).</returns>
		[SwaggerOperation(OperationId = "CancelJobs")]
		[HttpPost("bulk/cancel")]
		[ProducesResponseType(200)]
		[ProducesResponseType(400)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> CancelJobs([FromBody] IEnumerable<string> ids)
		{
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

			// The whole id collection goes to the service in one call; this action does not check
			// for an empty or duplicate list.
			await _jobService.CancelJobs(ids);

			return Ok();
		}

		/// <summary>
		/// [INTERNAL] Notify a job's completion callback.
		/// </summary>
		/// <param name="id">The ID of the job.</param>
        /// <returns>Completion Response, or 404 if job not found.</returns>
		[SwaggerOperation(OperationId = "NotifyJob")]
		[HttpPost("{id}/notify")]
		[ProducesResponseType(200, Type = typeof(NotifyResponse))]
		[ProducesResponseType(400)]
		[ProducesResponseType(404)]
		[ApiExplorerSettings(GroupName = "v1internal")]
		public async Task<ActionResult<NotifyResponse>> NotifyJob([FromRoute] string id)
		{
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

            var response = await _jobService.NotifyJob(id);

            // A null from the service means the job was not found, so it becomes 404; any other
            // response is returned as 200.
            if (response == null)
            {
                return NotFound();
            }
            else
            {
                return Ok(response);
            }
		}
    }
}
