/*
 * Serves asset change notifications over authenticated HTTP: one action reads changes, the other
 * accepts new ones. WaitChanges turns query parameters into a subscription on the message-service
 * channel named by the channel provider, then returns the decoded changes with a cursor for the
 * next call. PublishChange only pushes the posted change into the shared change buffer and returns
 * without touching the message service.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json;
using static CYLAREX.EDIUS.Hub.MessageServiceUtil;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ApiController]
    [Route($"edius-hub/asset/v1/changes")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class ChangeController : ControllerBase
    {

        readonly ILogger<ChangeController> logger;
        IMessageService msgSvc;
        IChangeBuffer changeBuffer;
        string channel;

        public ChangeController(ILogger<ChangeController> logger, IChangeChannelProvider<AssetChangeTag> channelProvider, IMessageService msgSvc, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.msgSvc = msgSvc;
            this.changeBuffer = changeBuffer;
            // The channel name is read once per controller instance.
            channel = channelProvider.Channel;
        }

        [SwaggerOperation(OperationId = "WaitChanges")]
        [HttpGet("_wait")]
        [ProducesResponseType(typeof(QueueResult<Change>), 200)]
        [SwaggerResponse(401)]
        [ApiExplorerSettings(GroupName = "v1internal")] // Only show in internal swagger option
        public async Task<IActionResult> WaitChanges([FromQuery] string? since, [FromQuery] int? timeout, [FromQuery] string? changeType, [FromQuery] string? changeOperation, [FromQuery] int? maxResults, CancellationToken cancellationToken)
        {
            // A missing or empty filter becomes a wildcard, so changeType "asset" with no
            // operation subscribes to "asset.*", and no filters gives "*.*".
            if (string.IsNullOrEmpty(changeType)) changeType = "*";
            if (string.IsNullOrEmpty(changeOperation)) changeOperation = "*";
            var subscribeRequest = new SubscribeRequest
            {
                subject = $"{changeType!}.{changeOperation!}",
                sequence = since,
                timeout = timeout,
                maxResults = maxResults,
            };
            var originatorId = HttpContext.GetOriginatorId();
            // With an originator id present, results are further narrowed by the query built from
            // it; otherwise only the subject filters apply.
            if (!string.IsNullOrEmpty(originatorId))
                subscribeRequest.query = GetOriginatorQuery(originatorId).ToJsonElement();

            // The result is disposed at the end of the method, so ToList below decodes every
            // message before that happens.
            using var res = await msgSvc.Subscribe(channel, subscribeRequest, cancellationToken).ConfigureAwait(false);
            var queueResult = new QueueResult<Change>()
            {
                results = res.messages.Select(x => x.data.Deserialize<Change>()!).ToList(),
                nextSince = res.nextSequence
            };
            return Ok(queueResult);
        }

        [HttpPost]
        [SwaggerOperation(OperationId = "PublishChange")]
        [SwaggerResponse(200)]
        [SwaggerResponse(401)]
        [ApiExplorerSettings(GroupName = "v1internal")] // Only show in internal swagger option
        public IActionResult PublishChange([FromBody] Change change)
        {
            changeBuffer.Push(change);
            return Ok();
        }
    }
}
