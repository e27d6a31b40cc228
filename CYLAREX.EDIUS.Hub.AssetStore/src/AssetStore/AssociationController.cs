using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

/// <summary>
/// Bearer-authenticated JSON endpoints for associations between assets and other resources, plus
/// their metadata properties and attachments. Each action hands its work to the association
/// service, and failures surface as exceptions thrown from that service. Only PatchAssociation
/// overrides the class-level JSON content type.
/// </summary>
[ApiController]
[Route("edius-hub/asset/v1/associations")]
[Produces("application/json")]
[Consumes("application/json")]
[Authorize(AuthenticationSchemes = "Bearer")]
public class AssociationController : ControllerBase
{
	/// <summary>
	/// The logger is stored, but no action here writes to it.
	/// </summary>
	private readonly ILogger<AssociationController> _logger;
	private IUriService uriSvc;
	private IAssociationService assocSvc;

	/// <summary>
	/// Both services are injected per request. The metadata and attachment actions cast the
	/// association service to other interfaces, so the registered implementation must also provide
	/// those.
	/// </summary>
	public AssociationController(
		ILogger<AssociationController> logger, IUriService uriSvc,
		IAssociationService assocSvc) : base()
	{
		this._logger = logger;
		this.uriSvc = uriSvc;
		this.assocSvc = assocSvc;
	}

	/// 
	/// Create an association.
	/// 
	/// A target asset ID.
	/// A date to be set to modified
	/// An association object
	/// Cancellation token
	/// 
	/// A Created response includes a Location field and the created association object.
	/// When invalid input exists, a Bad Request response is returned.
	/// When updater version (etag) in the association object is not equal to revision(rev) in a stored asset,
	/// a Conflict response is returned.
	/// 
	[SwaggerOperation(OperationId = "CreateAssociation")]
	[HttpPost("")]
	[ProducesResponseType(typeof(Association), StatusCodes.Status201Created)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[SwaggerOperationFilter(typeof(CreateAssociationOperationFilter))]
	public async Task<IActionResult> CreateAssociation(
		[FromQuery, Required] string assetId,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		[FromBody] Association association, CancellationToken cancellation)
	{
		// The modified value is passed on unchanged. A null value leaves the choice of timestamp
		// to the service.
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var created = await this.assocSvc.CreateAssociation(assetId, association, options).ConfigureAwait(false);
		// The Location header is built from the id the service assigned, not from any id sent in
		// the body.
		return Created(this.GetCreatedUrl(created.id), created);
	}

	/// 
	/// Check existence of an association.
	/// 
	/// An association ID
	/// 
	/// An OK response shows the association exists, 
	/// a Not Found response shows asset does not exist.
	/// 
	[SwaggerOperation(OperationId = "ExistAssociation")]
	[HttpHead("{associationId}")]
	[ProducesResponseType(StatusCodes.Status200OK)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	public async Task<IActionResult> ExistAssociation([FromRoute] string associationId)
	{
		// HEAD responses carry no body, so the result is only the status code: 200 when the
		// association exists, 404 when it does not.
		var exist = await this.assocSvc.ExistAssociation(associationId).ConfigureAwait(false);
		if (!exist)
		{
			return NotFound();
		} else
		{
			return Ok();
		}
	}

	/// 
	/// Get an association
	/// 
	/// Association ID
	/// Whether to retrieve name of MetadataProperty. (default: false)
	/// 
	/// An Ok response includes the association.
	/// 
	[SwaggerOperation(OperationId = "GetAssociation")]
	[HttpGet("{associationId}")]
	[ProducesResponseType(typeof(Association), StatusCodes.Status200OK)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	public async Task<IActionResult> GetAssociation(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
	{
		// Only the metadata-name flag is set. This call passes no cancellation token, unlike the
		// list and bulk calls.
		var options = new GetDocumentOptions(null, retrieveMetadataName);
		var retrieved = await this.assocSvc.GetAssociation(associationId, options).ConfigureAwait(false);
		return Ok(retrieved);
	}

	/// 
	/// Update an association
	/// 
	/// Association ID
	/// A date to be set to modified
	/// An association object
	/// Cancellation token
	/// 
	/// An Ok response includes the updated association object.
	/// When a specified association ID and an association ID in the body are mismatched, 
	/// a Bad Request response . 
	/// When updater version (etag) in the association object is not equal to revision(rev) in a stored asset,
	/// a Conflict response is returned.
	/// 
	[SwaggerOperation(OperationId = "UpdateAssociation")]
	[HttpPut("{associationId}")]
	[ProducesResponseType(typeof(Association), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[ProducesResponseType(StatusCodes.Status409Conflict)]
	public async Task<IActionResult> UpdateAssociation(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		[FromBody] Association association, CancellationToken cancellation)
	{
		// A body without an id takes the id from the route. This lets clients omit it on PUT.
		if (string.IsNullOrEmpty(association.id))
		{
			association.id = associationId;
		}
		// After defaulting, a body id that differs from the route id is rejected as invalid input.
		// For example, route "a1" with body id "b2" fails, while an empty body id becomes "a1" and
		// passes.
		if (associationId != association.id)
		{
			throw new EHubException(EHubError.InvalidArg, $"Association id '{association.id}' is not matched.");
		}

		// The revision check that leads to a Conflict response happens inside the service, not in
		// this controller.
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var updated = await this.assocSvc.UpdateAssociation(association, options).ConfigureAwait(false);
		return Ok(updated);
	}

	/// 
	/// Partially update association.
	/// 
	/// Association ID
	/// An association revision (this should be currently stored one and will be replaced by newer version)
	/// A date to be set to modified
	/// JSON patch specified by RFC 6902
	/// Cancellation token
	/// 
	/// An Ok response includes updated association.
	/// 
	[SwaggerOperation(OperationId = "PatchAssociation")]
	[HttpPatch("{associationId}")]
	[Consumes("application/json-patch+json")]
	[ProducesResponseType(typeof(Association), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[ProducesResponseType(StatusCodes.Status409Conflict)]
	[SwaggerOperationFilter(typeof(PatchAssociationOperationFilter))]
	public async Task<IActionResult> PatchAssociation(
		[FromRoute] string associationId,
		[FromQuery] string rev,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		[FromBody] JsonElement patch, CancellationToken cancellation)
	{
		// The patch body is forwarded as a raw JsonElement. The rev query value is passed to the
		// service together with it, and the service applies the document and compares the
		// revision.
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var updated = await this.assocSvc.PatchAssociation(associationId, rev, patch, options).ConfigureAwait(false);
		return Ok(updated);
	}

	/// 
	/// Delete an association
	/// 
	/// Association ID
	/// A date to be set to modified
	/// Cancellation token
	/// 
	[SwaggerOperation(OperationId = "DeleteAssociation")]
	[HttpDelete("{associationId}")]
	[ProducesResponseType(StatusCodes.Status204NoContent)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[ProducesResponseType(StatusCodes.Status409Conflict)]
	public async Task<IActionResult> DeleteAssociation(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		CancellationToken cancellation)
	{
		// A successful delete returns 204 with no body. A missing or conflicting association is
		// reported by the service's exception.
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		await this.assocSvc.DeleteAssociation(associationId, options).ConfigureAwait(false);
		return NoContent();
	}

	/// Asset ID
	/// Asset type
	/// Association URI
	/// Association type
	/// File ID
	/// Disk ID
	/// Whether to retrieve name of MetadataProperty. (default: false)
	/// The index number of the first association to list. 
	/// Default is 0. (first association)
	/// The max number of associations returned in the result.
	/// Default is 100.
	/// Cancellation token
	[SwaggerOperation(OperationId = "GetAssociations")]
	[HttpGet("")]
	[ProducesResponseType(typeof(IEnumerable<Association>), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	public async Task<IActionResult> FindAssociations(
		[FromQuery] string? assetId,
		[FromQuery] string? assetType,
		[FromQuery] string? associationUri,
		[FromQuery] string? associationType,
		[FromQuery] string? fileId,
		[FromQuery] string? diskId,
		[FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
		[FromQuery] int? startAt, [FromQuery] int? maxResults, CancellationToken cancellation)
	{
		// Each query filter that is null or absent is converted by ToQueryOpeValue. The typed
		// overloads take the enum type, so asset and association type strings are parsed against
		// those enums.
		var exprSet = new QueryAssociationsExpressionSet()
		{
			AssetId = assetId.ToQueryOpeValue(),
			AssetType = assetType.ToQueryOpeValue<AssetType>(),
			AssociationUri = associationUri.ToQueryOpeValue(),
			AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
			FileId = fileId.ToQueryOpeValue(),
			DiskId = diskId.ToQueryOpeValue(),
		};
		// Defaults for startAt and maxResults are applied by the service when null, not here. The
		// parameter docs describe them as 0 and 100.
		var options = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
		// Paging values go through unchanged, so negative or oversized values are left to the
		// service to accept or reject.
		var found = await this.assocSvc.QueryAssociations(exprSet, startAt, maxResults, options)
			.ConfigureAwait(false);

		return Ok(found);
	}

	/// Asset ID
	/// Asset type
	/// Association URI
	/// Association type
	/// File ID
	/// Disk ID
	[SwaggerOperation(OperationId = "CountAssociations")]
	[HttpGet("_count")]
	[ProducesResponseType(typeof(CountResult), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	public async Task<IActionResult> CountAssociations(
		[FromQuery] string? assetId,
		[FromQuery] string? assetType,
		[FromQuery] string? associationUri,
		[FromQuery] string? associationType,
		[FromQuery] string? fileId,
		[FromQuery] string? diskId)
	{
		// This builds the same filter set as FindAssociations, so a count matches the list for
		// identical query parameters. If a filter is added to one, it should be added to the
		// other.
		var exprSet = new QueryAssociationsExpressionSet()
		{
			AssetId = assetId.ToQueryOpeValue(),
			AssetType = assetType.ToQueryOpeValue<AssetType>(),
			AssociationUri = associationUri.ToQueryOpeValue(),
			AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
			FileId = fileId.ToQueryOpeValue(),
			DiskId = diskId.ToQueryOpeValue(),
		};
		// No cancellation token is passed here, so a count runs to completion even if the client
		// disconnects.
		var result = await this.assocSvc.CountAssociations(exprSet).ConfigureAwait(false);
		return Ok(result);
	}

	/// Bulk request object
	/// Whether to retrieve name of MetadataProperty. (default: false)
	/// A date to be set to modified
	/// Cancellation token
	[SwaggerOperation(OperationId = "AssociationBulkOperation")]
	[HttpPost("_bulk")]
	[ProducesResponseType(typeof(AssociationBulkResponse), StatusCodes.Status200OK)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	public async Task<IActionResult> AssociationBulkOperation(
		[FromBody] AssociationBulkRequest? bulkReq,
		[FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		CancellationToken cancellation)
	{
		// Reads and writes within the bulk request share one cancellation token. Its options are
		// built separately because the service takes read and update options apart.
		var getOptions = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
		var updateOptions = new UpdateDocumentOptions(modified, cancellation: cancellation);
		// The bulk request may be null, since the parameter is nullable. Handling of an empty or
		// missing body is left to the service.
		var result = await this.assocSvc.BulkOperation(bulkReq, getOptions, updateOptions).ConfigureAwait(false);
		return Ok(result);
	}

	#region IMetadataHolderService
	/// <param name="associationId">Association ID</param>
	/// <param name="retrieveMetadataName">Whether to retrieve name of MetadataProperty. (default: false)</param>
	[HttpGet("{associationId}/metadata/properties"), SwaggerOperation(OperationId = "GetMetadataPropertiesInAssociation", Summary = "Get metadata properties")]
	[SwaggerResponse(200, Type = typeof(MetadataPropArrayPatchResult))]
	[SwaggerResponse(401), ProducesResponseType(StatusCodes.Status404NotFound)]
	public async Task<IActionResult> GetMetadataProperties(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
	{
		var options = new GetDocumentOptions(null, retrieveMetadataName);
		var got = await this.assocSvc.GetMetadataProperties(
			associationId, options).ConfigureAwait(false);
		return Ok(got);
	}

	/// <param name="associationId">Association ID</param>
	/// <param name="retrieveMetadataName">Whether to retrieve name of MetadataProperty. (default: false)</param>
	/// <param name="modified">A date to be set to modified</param>
	/// <param name="patchReq">Metadata properties patch request</param>
	[HttpPatch("{associationId}/metadata/properties"), SwaggerOperation(OperationId = "PatchMetadataPropertiesInAssociation", Summary = "Patch metadata properties")]
	[SwaggerResponse(200, Type = typeof(MetadataPropArrayPatchResult))]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(401), ProducesResponseType(StatusCodes.Status404NotFound)]
	[ProducesResponseType(StatusCodes.Status409Conflict)]
	public async Task<IActionResult> PatchMetadataProperties(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		[FromBody] MetadataPropArrayPatchRequest patchReq)
	{
		var options = new GetDocumentOptions(null, retrieveMetadataName);
		// The modified value is passed as its own argument, not inside update options, and no
		// cancellation token reaches this call.
		var patched = await this.assocSvc.PatchMetadataProperties(
			associationId, patchReq, modified, options).ConfigureAwait(false);
		return Ok(patched);
	}
	#endregion

	#region IAttachmentHolderService
	/// Association ID
	/// A date to be set to modified
	/// Attachment object
	/// Cancellation token
	[SwaggerOperation(OperationId = "CreateAttachmentInAssociation")]
	[HttpPost("{associationId}/attachments")]
	[ProducesResponseType(typeof(Attachment), StatusCodes.Status201Created)]
	[ProducesResponseType(StatusCodes.Status400BadRequest)]
	[SwaggerResponse(StatusCodes.Status401Unauthorized)]
	[ProducesResponseType(StatusCodes.Status404NotFound)]
	[SwaggerOperationFilter(typeof(AttachmentRequestOperationFilter))]
	public async Task<IActionResult> CreateAttachment(
		[FromRoute] string associationId,
		[FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
		[FromBody] Attachment attachment, CancellationToken cancellation)
	{
		var options = new UpdateDocumentOptions(modified, cancellation: cancellation);
		var created = await this.assocSvc.CreateAttachment(associationId, attachment, options).ConfigureAwait(false);

		// The Location header is built with this controller's own helper, using the new attachment
		// id, even though attachments are served by a different route.
		return Created(this.GetCreatedUrl(created.id), created);
	}
	#endregion IAttachmentHolderService
}
