/*
 * Exposes the marker REST API under edius-hub/asset/v1/markers, accepting and returning JSON and
 * requiring Bearer authentication. Each action turns route, query and body values into one call on
 * the injected IMarkerService and wraps the result in an HTTP result: 201 Created for new markers
 * and attachments, 204 for deletes, and 200 or 404 for the rest. The controller keeps no
 * per-request state. Its own logic is choosing which service method to call from which query
 * parameters are non-empty, and rejecting invalid combinations by throwing EHubException with
 * EHubError.InvalidArg.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ApiController]
    [Route("edius-hub/asset/v1/markers")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class MarkerController : ControllerBase
    {
        readonly ILogger<MarkerController> logger;

        /// <summary>
        /// Every action delegates its marker persistence or query work here; the service is
        /// assigned once in the constructor by dependency injection.
        /// </summary>
        IMarkerService markerSvc;

        public MarkerController(ILogger<MarkerController> logger, IMarkerService markerSvc)
        {
            this.logger = logger;
            this.markerSvc = markerSvc;
        }

        [Route("")]
        [HttpPost]
        [SwaggerResponse(StatusCodes.Status201Created, "Returns the newly created marker", typeof(Marker))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperation(OperationId = "CreateMarker", Summary = "Create a new marker", Description = "Either assetId, associationId, or clipId have to be passed for indicating where to create marker."), SwaggerOperationFilter(typeof(CreateMarkerOperationFilter))]
        public async Task<IActionResult> CreateMarker([FromQuery] string assetId, [FromQuery] string associationId, [FromQuery] string clipId, [FromBody] Marker marker)
        {
            Marker created;
            // The first non-empty id wins, in the order assetId, associationId, clipId. For
            // example, assetId=a1 with clipId=c1 creates the marker in asset a1 and ignores
            // clipId.
            if (!string.IsNullOrEmpty(assetId))
            {
                created = await markerSvc.CreateMarkerInAsset(assetId, marker).ConfigureAwait(false);
            }
            else if (!string.IsNullOrEmpty(associationId))
            {
                created = await markerSvc.CreateMarkerInAssociation(associationId, marker).ConfigureAwait(false);
            }
            else if (!string.IsNullOrEmpty(clipId))
            {
                created = await markerSvc.CreateMarkerInClip(clipId, marker).ConfigureAwait(false);
            }
            else
            {
                // Reached only when all three ids are null or empty.
                throw new EHubException(EHubError.InvalidArg, "Either assetId, associationId, or clipId is need to be specified.");
            }
            // created.id is asserted non-null with ! because the Created location is built from it
            // alone, and the created marker is returned as the body.
            return Created(this.GetCreatedUrl(created.id!), created);
        }

        [Route("{markerId}")]
        [HttpHead]
        [SwaggerResponse(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperation(OperationId = "ExistMarker", Summary = "Check existence of a marker")]
        public async Task<IActionResult> ExistMarker([FromRoute] string markerId)
        {
            // A HEAD request carries no body, so the answer is only the status: 404 when the
            // service reports the marker absent, otherwise 200.
            bool exists = await markerSvc.ExistMarker(markerId).ConfigureAwait(false);
            if (!exists)
            {
                return NotFound();
            }
            return Ok();
        }

        [Route("{markerId}")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(Marker))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperation(OperationId = "GetMarker", Summary = "Find a marker by ID")]
        public async Task<IActionResult> GetMarker([FromRoute] string markerId)
        {
            // This action has no not-found branch of its own; it returns whatever GetMarker
            // yields.
            Marker retObj = await markerSvc.GetMarker(markerId).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("{markerId}")]
        [HttpPut]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(Marker))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [SwaggerOperation(OperationId = "UpdateMarker", Summary = "Update an existing marker")]
        public async Task<IActionResult> UpdateMarker([FromRoute] string markerId, [FromBody] Marker marker)
        {
            // The route id is authoritative: a body without an id adopts it, and a body whose id
            // differs is rejected. For example, PUT .../markers/m1 with body id m2 throws
            // InvalidArg, while an empty body id becomes m1.
            if (string.IsNullOrEmpty(marker.id))
            {
                marker.id = markerId;
            }
            else if (markerId != marker.id)
            {
                throw new EHubException(EHubError.InvalidArg, "Marker id '" + marker.id + "' is not matched.");
            }
            // At this point marker.id always equals markerId, so the service receives a single
            // consistent identifier.
            Marker retObj = await markerSvc.UpdateMarker(marker).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("{markerId}")]
        [HttpPatch]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(Marker))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [Consumes("application/json-patch+json")]
        [SwaggerOperation(OperationId = "PatchMarker", Summary = "Patch an existing marker"), SwaggerOperationFilter(typeof(PatchMarkerOperationFilter))]
        public async Task<IActionResult> PatchMarker([FromRoute] string markerId, [FromQuery] string? rev, [FromBody] JsonElement patch)
        {
            // The JSON Patch body is passed unparsed as a JsonElement, and rev goes along
            // unchanged even when it is null.
            Marker retObj = await markerSvc.PatchMarker(markerId, rev, patch).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("{markerId}")]
        [HttpDelete]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status204NoContent)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [SwaggerOperation(OperationId = "DeleteMarker", Summary = "Delete a marker")]
        public async Task<IActionResult> DeleteMarker([FromRoute] string markerId, [FromQuery, SwaggerParameter("If true, either assetId or clipId have to be passed. (default: false)")] bool? mergeWithParent, [FromQuery, SwaggerParameter("If assetId is passed, a marker which has 'deleted' flag will be added in `Asset.metadata.markers` of specified asset.")] string? assetId, [FromQuery, SwaggerParameter("If clipId is passed, a marker which has 'deleted' flag will be added in `Clip.metadata.markers` of specified clip.")] string? clipId)
        {
            // Only an explicit true selects the parent-merge path; null and false both fall
            // through to the plain delete.
            if (mergeWithParent == true)
            {
                // If both ids are given, assetId takes precedence and clipId is ignored.
                if (!string.IsNullOrEmpty(assetId))
                {
                    await markerSvc.DeleteMarkerInAsset(assetId, markerId).ConfigureAwait(false);
                }
                else if (!string.IsNullOrEmpty(clipId))
                {
                    await markerSvc.DeleteMarkerInClip(clipId, markerId).ConfigureAwait(false);
                }
                else
                {
                    throw new EHubException(EHubError.InvalidArg, "Either assetId or clipId is need to be specified when mergeWithParent is true.");
                }
            }
            else
            {
                // A plain delete must not name a parent. Supplying assetId or clipId without
                // mergeWithParent=true is rejected rather than silently ignored.
                if (string.IsNullOrEmpty(assetId) && string.IsNullOrEmpty(clipId))
                {
                    await markerSvc.DeleteMarker(markerId).ConfigureAwait(false);
                }
                else
                {
                    throw new EHubException(EHubError.InvalidArg, "assetId or clipId is not allowed to be specified when mergeWithParent is false.");
                }
            }
            return NoContent();
        }

        [Route("")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status200OK, "Returns array of markers", typeof(IEnumerable<Marker>))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperation(OperationId = "GetMarkers", Summary = "Find markers", Description = "Either assetId, associationId, or clipId have to be passed for indicating where to search marker.")]
        public async Task<IActionResult> FindMarkers([FromQuery] string? assetId, [FromQuery] string? associationId, [FromQuery] string? clipId, [FromQuery] string? assetType, [FromQuery] string? markerType, [FromQuery, SwaggerParameter("Whether to merge with parent markers. (default: false)")] bool? mergeWithParent, [FromQuery] int? startAt, [FromQuery] int? maxResults)
        {
            // Each string filter goes through ToQueryOpeValue, with the typed overloads using
            // AssetType and MarkerType. mergeWithParent is copied as a nullable bool without
            // conversion.
            var queryParams = new QueryMarkersExpressionSet()
            {
                AssetId = assetId.ToQueryOpeValue(),
                AssociationId = associationId.ToQueryOpeValue(),
                ClipId = clipId.ToQueryOpeValue(),
                AssetType = assetType.ToQueryOpeValue<AssetType>(),
                MarkerType = markerType.ToQueryOpeValue<MarkerType>(),
                MergeWithParent = mergeWithParent,
            };
            // Paging values stay outside the expression set and are forwarded as given, including
            // null.
            var retObj = await markerSvc.QueryMarkers(queryParams, startAt, maxResults).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("_count")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status200OK, "Returns marker count", typeof(CountResult))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperation(OperationId = "CountMarkers", Summary = "Get marker count", Description = "Semantic of parameters are the same as GetMarkers.")]
        public async Task<IActionResult> CountMarkers([FromQuery] string? assetId, [FromQuery] string? associationId, [FromQuery] string? clipId, [FromQuery] string? assetType, [FromQuery] string? markerType, [FromQuery, SwaggerParameter("Whether to merge with parent markers. (default: false)")] bool? mergeWithParent)
        {
            // Builds the same expression set as FindMarkers, so counts correspond to its filters.
            // Any change to one filter mapping should be made in both actions.
            var queryParams = new QueryMarkersExpressionSet()
            {
                AssetId = assetId.ToQueryOpeValue(),
                AssociationId = associationId.ToQueryOpeValue(),
                ClipId = clipId.ToQueryOpeValue(),
                AssetType = assetType.ToQueryOpeValue<AssetType>(),
                MarkerType = markerType.ToQueryOpeValue<MarkerType>(),
                MergeWithParent = mergeWithParent,
            };
            var retObj = await markerSvc.CountMarkers(queryParams).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("_bulk")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(MarkerBulkResponse))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [SwaggerOperation(OperationId = "MarkerBulkOperation", Summary = "Bulk operation for markers")]
        public async Task<IActionResult> MarkerBulkOperation([FromBody] MarkerBulkRequest bulkReq)
        {
            // The whole MarkerBulkRequest goes to the service in a single call, and the 200
            // response carries the service's result.
            var retObj = await markerSvc.BulkOperation(bulkReq).ConfigureAwait(false);
            return Ok(retObj);
        }

        [Route("{markerId}/attachments")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status201Created, Type = typeof(Attachment))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [SwaggerOperation(OperationId = "CreateAttachmentInMarker", Summary = "Add a new attachment"), SwaggerOperationFilter(typeof(AttachmentRequestOperationFilter))]
        public async Task<IActionResult> CreateAttachment([FromRoute] string markerId, [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified, [FromBody] Attachment attachment, CancellationToken cancellation)
        {
            // The optional modified timestamp and the request's CancellationToken are bundled into
            // UpdateDocumentOptions, so the service receives both through one argument.
            var option = new UpdateDocumentOptions(modified: modified, cancellation: cancellation);
            var created = await markerSvc.CreateAttachment(markerId, attachment, option).ConfigureAwait(false);
            // As in CreateMarker, the Location is built from the created attachment's id, and the
            // attachment is returned as the body.
            return Created(this.GetCreatedUrl(created.id!), created);
        }
    }
}
