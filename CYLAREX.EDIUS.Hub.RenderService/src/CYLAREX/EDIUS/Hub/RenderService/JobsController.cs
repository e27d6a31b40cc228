/*
 * Serves the HTTP API for render jobs: each action checks the bound input, passes it to the job
 * service and turns the result into a status code. The controller keeps no job state of its own;
 * only the injected services carry state between requests. Reads, search, counting, create, patch,
 * delete and cancel are single calls to IJobService. RequestJobs works in two steps: it first asks
 * the job service for jobs for an engine, then records those job IDs against that engine in the
 * engine holder. NotifyJob and GetJob treat a null result from the service as not found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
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
    /// Jobs controller
    ///</summary>
    [ApiController]
    [Route("edius-hub/render/v1/jobs")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class JobsController : ControllerBase
    {
        /// <summary>
        /// Every job read and write goes through this service; the actions only map its results to
        /// responses.
        /// </summary>
        private readonly IJobService _jobService;
        /// <summary>
        /// Used only by RequestJobs, to record which jobs an engine has just taken.
        /// </summary>
        private readonly IEngineHolder _engineHolder;
        private readonly ILogger _logger;

        ///<summary>
        /// Initialises tasks controller
        ///</summary>
        public JobsController(IJobService jobService, IEngineHolder engineHolder, ILogger<JobsController> logger)
        {
            _jobService = jobService;
            _engineHolder = engineHolder;
            _logger = logger;
        }

        [HttpGet]
        [SwaggerOperation(OperationId = "GetJobs")]
        [ProducesResponseType(typeof(IEnumerable<Job>), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        public async Task<ActionResult<IEnumerable<Job>>> GetJobs(
                                                            [FromQuery] string filter,
                                                            [FromQuery] string orderBy,
                                                            [FromQuery] int? startAt,
                                                            [FromQuery] int? maxResults)
        {
            // Unlike SearchJobs, no paging defaults are filled in here: an omitted startAt or
            // maxResults reaches the service as null, and filter and orderBy are passed through as
            // raw strings.
            return await _jobService.GetJobs(filter, orderBy, startAt, maxResults);
        }

        [HttpPost("search")]
        [SwaggerOperation(OperationId = "SearchJobs")]
        [ProducesResponseType(typeof(JobSearchResult), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        public async Task<IActionResult> SearchJobs([FromBody] JobSearchRequest searchReq)
        {
            // The search body's optional paging is filled in here: a missing startAt becomes 0 and
            // a missing maxResults becomes 50.
            var searchParams = new Models.Search.ParameterSet()
            {
                query = searchReq.query?.ToSearchOperation(),
                orderBy = searchReq.orderBy?.ToSearchOrderBy(),
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 50,
            };

            // The service result is returned as-is with 200; this action has no not-found or
            // model-state branch.
            var results = await _jobService.PostSearchJobs(searchParams).ConfigureAwait(false);
            return Ok(results);
        }

        [HttpGet("count")]
        [SwaggerOperation(OperationId = "CountJobs")]
        [ProducesResponseType(typeof(int), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        public async Task<int> GetJobsCount([FromQuery] string filter)
        {
            // A plain int return is wrapped by the framework as a 200 response, so any failure
            // here can only surface as an exception thrown by the service.
            return await _jobService.GetJobsCount(filter);
        }

        [HttpGet("{id}")]
        [SwaggerOperation(OperationId = "GetJob")]
        [ProducesResponseType(typeof(Job), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<ActionResult<Job>> GetJob([FromRoute] string id)
        {
            // With [ApiController], a binding failure normally gets a 400 before the action runs;
            // this check returns the same ModelState errors if the action is reached anyway.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var job = await _jobService.GetJob(id);
            // The service signals a missing job with null, which becomes 404 rather than a 200
            // with an empty body.
            if (job == null)
            {
                return NotFound();
            }

            return Ok(job);
        }

        [HttpPost("bulk")]
        [SwaggerOperation(OperationId = "CreateJobs")]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.MethodNotAllowed)]
        public async Task<IActionResult> PostJobs([FromBody][Required] IEnumerable<Job> jobs)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // An empty array binds and passes validation, so it is rejected here with a bare 400;
            // for example, a body of [] never reaches PostJobs.
            if (!jobs.Any())
            {
                return BadRequest();
            }

            await _jobService.PostJobs(jobs);
            return NoContent();
        }

        [HttpPost]
        [SwaggerOperation(OperationId = "CreateJob")]
        [ProducesResponseType(typeof(Job), (int)HttpStatusCode.Created)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.MethodNotAllowed)]
        public async Task<ActionResult<Job>> PostJob([FromBody][Required] Job job)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var newJob = await _jobService.PostJob(job);
            // The Location header is built from the GetJob route using the id the service
            // assigned, so this relies on PostJob returning the stored job; a null result would
            // throw here.
            return CreatedAtAction(nameof(GetJob), new { id = newJob.id }, newJob);
        }

        [HttpDelete("{id}")]
        [SwaggerOperation(OperationId = "DeleteJob")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> DeleteJob([FromRoute] string id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The action returns 200 as soon as the service call completes; any other outcome must
            // come from an exception raised by the service.
            await _jobService.DeleteJob(id);
            return Ok();
        }

        [HttpPatch("{id}")]
        [SwaggerOperation(OperationId = "PatchJob")]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [Consumes("application/json-patch+json", "application/json")]
        public async Task<IActionResult> PatchJob(
                                                [FromRoute] string id,
                                                [FromBody][Required] JsonPatchDocument<Job> patch)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The patch document goes to the service unapplied, so errors from applying the
            // operations are not written into this controller's ModelState.
            await _jobService.PatchJob(id, patch);
            return NoContent();
        }

        [HttpPost("request")]
        [SwaggerOperation(OperationId = "RequestJobs")]
        [ProducesResponseType(typeof(List<Job>), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NoContent)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<List<Job>>> RequestJobs(
                                                            [FromBody][Required] string engine,
                                                            [FromQuery] string filter,
                                                            [FromQuery] string channel,
                                                            [FromQuery] int? maxCount)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The call passes channel before filter, an order that differs from this action's
            // parameter list. Because the engine name is bound from the body, the request body is
            // a JSON string literal.
            var jobs = await _jobService.RequestJobs(engine, channel, filter, maxCount);
            // Only null means there is nothing to hand out. An empty list is not null, so it still
            // updates the engine with no job contexts and returns 200 with [].
            if (jobs == null)
            {
                return NoContent();
            }

            // The engine is recorded only after the service has returned its jobs. If this update
            // throws, the caller gets an error even though the jobs were already fetched.
            // DateTime.UtcNow is read separately for each job and for the engine, so the
            // timestamps can differ slightly. For example, jobs a and b give an EngineInfo whose
            // jobContexts hold a and b.
            await _engineHolder.UpdateEngine(new EngineInfo()
            {
                name = engine,
                jobContexts = jobs.Select(x => new JobContext()
                {
                    jobId = x.id,
                    updated = DateTime.UtcNow
                }).ToList(),
                updated = DateTime.UtcNow
            });

            return Ok(jobs);
        }

        [HttpPost("{id}/cancel")]
        [SwaggerOperation(OperationId = "CancelJob")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> CancelJob([FromRoute] string id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Like DeleteJob, this answers 200 once the service returns; a job that is not found
            // has to show up as an exception from the service.
            await _jobService.CancelJob(id);
            return Ok();
        }

        [HttpPost("bulk/cancel")]
        [SwaggerOperation(OperationId = "CancelJobs")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> CancelJobs([FromBody] IEnumerable<string> ids)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Unlike PostJobs, the id list is not marked [Required] and is not checked for
            // emptiness, so an empty list is passed to the service as-is.
            await _jobService.CancelJobs(ids);
            return Ok();
        }

        [HttpPost("{id}/notify")]
        [SwaggerOperation(OperationId = "NotifyJob")]
        [ProducesResponseType(typeof(NotifyResponse), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.BadRequest)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public async Task<ActionResult<NotifyResponse>> NotifyJob([FromRoute] string id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await _jobService.NotifyJob(id);
            // A null response means the service found no job with this id, so the caller gets 404.
            if (response == null)
            {
                return NotFound();
            }

            return Ok(response);
        }
    }
}
