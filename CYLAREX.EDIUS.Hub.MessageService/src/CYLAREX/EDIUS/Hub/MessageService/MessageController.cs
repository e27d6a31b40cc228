using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.ModelBinders;
using CYLAREX.EDIUS.Hub.Models;

using CYLAREX.EDIUS.Hub.Logging;

namespace CYLAREX.EDIUS.Hub.MessageService;

/// <summary>
/// Controller for publishing to and reading from named channels; every route rejects channel names
/// that start with an underscore.
/// </summary>
[ApiController]
[Route("edius-hub/message/v1/messages")]
[Produces("application/json")]
[Consumes("application/json")]
public class MessageController : ControllerBase
{
    #region private properties
    private readonly ILogger<MessageController> logger;

    private IMessageService msgSvc;
    #endregion

    public MessageController(ILogger<MessageController> logger, IMessageService msgSvc)
    {
        this.logger = logger;
        this.msgSvc = msgSvc;
    }

    /// <summary>
    /// Names beginning with '_' are refused so a channel cannot collide with the "_bulk" and
    /// "_subscribe" route segments; a null channel would throw here before the check.
    /// </summary>
    private void _ValidateChannelName(string channel)
    {
        if (channel.StartsWith('_'))
            throw new EHubException(EHubError.InvalidArg, "channel is not allowed: " + channel);
    }

    /// <summary>
    /// Publish a message. If the subject is null or empty, this will use subject's HTTP Header value.
    /// </summary>
    /// <param name="channel">A message will be sent to this channel parameter.</param>
    /// <param name="subject">Application name or something that other services can determine the contents of the message.</param>
    /// <param name="messageData">A message body.</param>
    /// <param name="cancellationToken">
    /// A cancellationToken for interrupting the publishing proces. If this cancellationToken is canceled, 
    /// it could return before the publishing the messages completes.
    /// </param>
    [SwaggerOperation(OperationId = "Publish")]
    [HttpPost("{channel}")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400)]
    [SwaggerOperationFilter(typeof(PublishOperationFilter))]
    public async Task<IActionResult> Publish(
        [FromRoute] string channel,
        [FromQuery] string subject,
        [FromBodyGzipAttribute] RawJsonValue messageData,
        CancellationToken cancellationToken)
    {
        // The disposer wraps the body before validation, so the buffered message is released even
        // when the channel check or publish throws.
        using (var _ = new ScopedDisposer(messageData))
        {
            _ValidateChannelName(channel);
            // A null or empty query subject falls back to the "subject" HTTP header, per the
            // summary above.
            subject = ControllerExtension.CorrectNull(
                subject, HttpContext, "subject");
            // The null argument is passed in place of the originator query that Subscribe builds;
            // publishing attaches none here.
            await msgSvc.Publish(channel, subject, messageData, null, cancellationToken);
            return Ok();
        }
    }

    /// <summary>
    /// Publich bulk messages.
    /// </summary>
    /// <param name="channel">A message will be sent to this channel parameter.</param>
    /// <param name="messages">A requested body of the HTTP.</param>
    /// <param name="cancellationToken">
    /// A cancellationToken for interrupting the publishing proces. If this cancellationToken is canceled, 
    /// it could return before the publishing the messages completes.
    /// </param>
    [SwaggerOperation(OperationId = "BulkPublish")]
    [HttpPost("{channel}/_bulk")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400)]
    public async Task<IActionResult> BulkPublish(
        [FromRoute] string channel,
        [FromBodyGzipAttribute] PublishRequest messages,
        CancellationToken cancellationToken)
    {
        // Disposes the bulk request on every exit path, including a rejected channel name.
        using (var _ = new ScopedDisposer(messages))
        {
            _ValidateChannelName(channel);
            await msgSvc.Publish(channel, messages, cancellationToken);
            return Ok();
        }
    }

    /// <summary>
    /// Subscribe a channel.
    /// </summary>
    [SwaggerOperation(OperationId = "Subscribe")]
    [HttpGet("{channel}")]
    [ProducesResponseType(typeof(SubscribeResult), 200)]
    [ProducesResponseType(400)]
    public async Task<IActionResult> Subscribe(
        [FromRoute] string channel,
        [FromQuery] string subject,
        [FromQuery] string sequence,
        [FromQuery] int? timeout,
        [FromQuery] int? maxResults,
        CancellationToken cancellationToken)
    {
        // Validation runs before anything is read from the service, so a reserved name yields the
        // 400 path without touching storage.
        _ValidateChannelName(channel);
        subject = ControllerExtension.CorrectNull(
            subject, HttpContext, "subject");
        var request = new SubscribeRequest
        {
            subject = subject,
            sequence = sequence,
            timeout = timeout,
            maxResults = maxResults
        };
        // When the caller carries an originator id, its own messages are left out by a query
        // built from it.
        var originatorId = SecurityExtensions.GetOriginatorId(HttpContext);
        if (!string.IsNullOrEmpty(originatorId))
        {
            request.query = MessageServiceUtil.GetOriginatorQuery(originatorId).ToJsonElement();
        }
        // The result is disposed as soon as it has been serialized into the response stream.
        using (var result = await msgSvc.Subscribe(channel, request, cancellationToken))
            return await SubscribeResult(result, cancellationToken);
    }

    /// <summary>
    /// Subscribe the channel by query. This is an unofficial API for an inner purpose, this is no SSE. Then this returns JSON string.
    /// </summary>
    [SwaggerOperation(OperationId = "SubscribeWithQuery")]
    [HttpPost("{channel}/_subscribe")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400)]
    [ApiExplorerSettings(GroupName = "v1internal")]
    public async Task<IActionResult> SubscribeWithQuery(
        [FromRoute] string channel,
        [FromBody] SubscribeRequest subscRequest,
        CancellationToken cancellationToken
    )
    {
        // Unlike Subscribe, the caller's query is used as sent and no originator filter is added.
        _ValidateChannelName(channel);
        using (var result = await msgSvc.Subscribe(channel, subscRequest, cancellationToken))
            return await SubscribeResult(result, cancellationToken);
    }

    /// <summary>
    /// Serializes the whole result into a stream first so the response is sent as a single JSON
    /// file rather than an event stream.
    /// </summary>
    private async Task<IActionResult> SubscribeResult(SubscribeResult result, CancellationToken cancellationToken)
    {
        var ms = await result.SerializeToJsonStreamAsync(cancellationToken);
        return File(ms, "application/json");
    }
}
