/*
 * Exposes attachment records over HTTP on a route that requires bearer authentication, handing
 * each request to the injected attachment service. Each action converts route, query and body
 * input into a single service call and wraps the result in a response. Content reads stream the
 * service's data with the MIME type it reports. Update and delete pass the optional modified
 * timestamp and the request's cancellation token through UpdateDocumentOptions. The only error
 * this controller raises itself is the EHubException thrown when the body id and route id of an
 * update disagree.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

[ApiController]
[Route("edius-hub/asset/v1/attachments")]
[Produces("application/json")]
[Consumes("application/json")]
[Authorize(AuthenticationSchemes = "Bearer")]
public class AttachmentController : ControllerBase
{
	private readonly ILogger<AttachmentController> _logger;
	private IAttachmentService attachSvc;

	public AttachmentController(ILogger<AttachmentController> logger, IAttachmentService attachSvc) : base()
	{
		this._logger = logger;
		this.attachSvc = attachSvc;
	}

	/// 
	/// Get content of the attachment
	/// 
	[HttpGet("{attachmentId}/content")]
	[SwaggerOperation(OperationId = "GetAttachmentContent", Summary = "Get content of the attachment")]
	[ProducesResponseType(StatusCodes.Status200OK)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[SwaggerOperationFilter(typeof(SwaggerBlobResponseFilter))]
	public async Task<IActionResult> GetAttachmentContent([FromRoute] string attachmentId, CancellationToken cancellation)
	{
		var (mimeType, stream) = await attachSvc.GetAttachmentContent(attachmentId, cancellation).ConfigureAwait(false);
		// File takes ownership of the returned stream and disposes it after the response body is
		// written, so the service must hand back an open, readable stream.
		return File(stream, mimeType);
	}

	[HttpGet("{attachmentId}")]
	[SwaggerOperation(OperationId = "GetAttachment", Summary = "Find an attachment")]
	[ProducesResponseType(typeof(Attachment), StatusCodes.Status200OK)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	public async Task<IActionResult> GetAttachment([FromRoute] string attachmentId, CancellationToken cancellation)
	{
		var attach = await attachSvc.GetAttachment(attachmentId, cancellation).ConfigureAwait(false);
		return Ok(attach);
	}

	[HttpPut("{attachmentId}")]
	[SwaggerOperation(OperationId = "UpdateAttachment", Summary = "Update an existing attachment")]
	[ProducesResponseType(typeof(Attachment), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[ProducesResponseType(StatusCodes.Status409Conflict)]
	[SwaggerOperationFilter(typeof(AttachmentRequestOperationFilter))]
	public async Task<IActionResult> UpdateAttachment([FromRoute] string attachmentId, [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified, [FromBody] Attachment attachment, CancellationToken cancellation)
	{
		// A body without an id takes the route id, so clients may omit it; for example, PUT
		// .../attachments/a1 with no id in the body updates a1.
		if(string.IsNullOrEmpty(attachment.id))
		{
			attachment.id = attachmentId;
		}
		// A non-empty body id that differs from the route id throws InvalidArg instead of updating
		// the other record; for example, route a1 with body id a2 is rejected before the service
		// is called.
		if(attachment.id != attachmentId)
		{
			throw new CYLAREX.EDIUS.Hub.EHubException(CYLAREX.EDIUS.Hub.EHubError.InvalidArg, $"Attachment id '{attachment.id}' is not matched.");
		}
		// A null modified value is passed through unchanged. The cancellation token is passed by
		// name to skip any parameters between them.
		var uOpts = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var updated = await attachSvc.UpdateAttachment(attachment, uOpts).ConfigureAwait(false);
		return Ok(updated);
	}

	/// Attachment ID
	/// A date to be set to modified
	[HttpDelete("{attachmentId}")]
	[SwaggerOperation(OperationId = "DeleteAttachment", Summary = "Delete an attachment")]
	[ProducesResponseType(typeof(AttachmentDeleteResult), StatusCodes.Status200OK)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	public async Task<IActionResult> DeleteAttachment(
		[FromRoute] string attachmentId,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		CancellationToken cancellation)
	{
		// Unlike the usual No Content reply to a delete, this action returns the service's
		// AttachmentDeleteResult with 200 OK.
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var delResult = await attachSvc.DeleteAttachment(attachmentId, options)
			.ConfigureAwait(false);
		return Ok(delResult);
	}
}
