/*
 * Serves asset change notifications over HTTP to bearer-authenticated callers, with one long-poll
 * read and one publish action. WaitChanges builds a subscription subject from optional type and
 * operation filters and narrows it to the caller's originator when one is present. It awaits the
 * message service on the channel fixed at construction, then returns the decoded changes with a
 * cursor for the next poll. PublishChange passes the posted change to the injected buffer and
 * returns 200 once Push returns.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Claims;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
	[ApiController]
	[Route("edius-hub/asset/v1/changes")]
	[Produces("application/json")]
	[Consumes("application/json")]
	[Authorize(AuthenticationSchemes = "Bearer")]
	public class ChangeController : ControllerBase
	{
		private readonly ILogger<ChangeController> logger;
		private IMessageService msgSvc;
		private IChangeBuffer changeBuffer;
		private string channel;

		public ChangeController(
			ILogger<ChangeController> logger,
			IChangeChannelProvider<AssetChangeTag> channelProvider,
			IMessageService msgSvc,
			IChangeBuffer changeBuffer)
		{
			this.logger = logger;
			this.msgSvc = msgSvc;
			this.changeBuffer = changeBuffer;
			// The channel is read once here, and every WaitChanges call subscribes on it.
			this.channel = channelProvider.Channel;
		}

		[SwaggerOperation(OperationId = "WaitChanges")]
		[HttpGet("_wait")]
		[ProducesResponseType(typeof(QueueResult<Change>), 200)]
		[SwaggerResponse(401)]
		[ApiExplorerSettings(GroupName = "v1internal")]
		public async Task<IActionResult> WaitChanges(
			[FromQuery]string? since, [FromQuery]int? timeout,
			[FromQuery]string? changeType, [FromQuery]string? changeOperation,
			[FromQuery]int? maxResults,
			CancellationToken cancellationToken)
		{
			// A missing or empty filter becomes "*", so no filters gives the subject "*.*", and
			// changeType "asset" alone gives "asset.*".
			if (string.IsNullOrEmpty(changeType))
				changeType = "*";
			if (string.IsNullOrEmpty(changeOperation))
				changeOperation = "*";

			var request = new SubscribeRequest
			{
				subject = changeType + "." + changeOperation,
				sequence = since,
				timeout = timeout,
				maxResults = maxResults
			};
			var originatorId = this.HttpContext.GetOriginatorId();
			if (!string.IsNullOrEmpty(originatorId))
			{
				// The originator-based query is attached as JSON only when the request carries an
				// originator id.
				request.query = MessageService.GetOriginatorQuery(originatorId).ToJsonElement();
			}

			var r = await this.msgSvc.Subscribe(this.channel, request, cancellationToken).ConfigureAwait(false);
			using (r)
			{
				// ToList decodes every message before the using block disposes r, so nothing reads
				// the messages after disposal.
				var queueResult = new QueueResult<Change>
				{
					results = r.messages.Select(x => {
						return x.data.Deserialize<Change>();
					}).ToList(),
					nextSince = r.nextSequence
				};
				return Ok(queueResult);
			}
		}
		[HttpPost]
		[SwaggerOperation(OperationId = "PublishChange")]
		[SwaggerResponse(200)]
		[SwaggerResponse(401)]
		[ApiExplorerSettings(GroupName = "v1internal")]
		public IActionResult PublishChange([FromBody] Change change)
		{
			this.changeBuffer.Push(change);
			return this.Ok();
		}
}
}
