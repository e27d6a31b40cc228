/*
 * Exposes clips over HTTP under edius-hub/asset/v1/clips: create, existence check, read, replace,
 * JSON patch, delete, filtered listing and counting, bulk changes, metadata properties,
 * attachments, search, grouping and reordering. Each action gathers route, query and body values,
 * wraps the per-call settings in UpdateDocumentOptions for writes (the modified time and the
 * request's cancellation token) or GetDocumentOptions for reads (the metadata-name and
 * merge-with-parent flags), and forwards them to the one injected IClipService. The controller
 * keeps no per-request state of its own; both fields are set once in the constructor. The only
 * error paths it raises itself are the 404 from the HEAD check and the id-mismatch exception in
 * UpdateClip, so every other failure must come from the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    /// <summary>
    /// Every action requires a Bearer token, and request bodies are bound as JSON unless an action
    /// narrows the content type itself.
    /// </summary>
    [ApiController]
    [Route("edius-hub/asset/v1/clips")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class ClipController : ControllerBase
    {
        private readonly ILogger<ClipController> logger;
        /// <summary>
        /// Every action delegates to this service; it is assigned only in the constructor.
        /// </summary>
        private IClipService clipSvc;

        /// <summary>
        /// Both dependencies come from ASP.NET Core dependency injection when a request is routed
        /// here, so a new controller instance holds them for that request only.
        /// </summary>
        public ClipController(ILogger<ClipController> logger, IClipService clipSvc)
        {
            this.logger = logger;
            this.clipSvc = clipSvc;
        }

        // CREATE
        [SwaggerOperation(OperationId = "CreateClip")]
        [HttpPost("")]
        [ProducesResponseType(typeof(Clip), StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerOperationFilter(typeof(CreateClipOperationFilter))]
        public async Task<IActionResult> CreateClip(
            [FromQuery][Required] string assetId,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] Clip clip,
            System.Threading.CancellationToken cancellation)
        {
            // assetId is marked Required, so model validation rejects a request without it before
            // this runs. The modified value goes into the options unchanged, even when null. The
            // cancellation token is bound by ASP.NET Core to the request's abort signal.
            var _clip = await this.clipSvc.CreateClip(assetId, clip, new UpdateDocumentOptions(modified: modified, cancellation: cancellation)).ConfigureAwait(false);

            // Location is derived from the created clip's id, so the service must return a clip
            // with its id set.
            return Created(this.GetCreatedUrl(_clip.id), _clip);
        }

        // EXIST
        [SwaggerOperation(OperationId = "ExistClip")]
        [HttpHead("{clipId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> ExistClip([FromRoute] string clipId)
        {
            // HEAD responds with status only; a false result maps to 404 and no body is written in
            // either case.
            var exist = await this.clipSvc.ExistClip(clipId).ConfigureAwait(false);

            // The service gives a plain boolean, so any lookup failure other than absence surfaces
            // as an exception, not as 404.
            if (!exist)
            {
                // NotFound with no object writes an empty 404, matching the status-only contract
                // of HEAD.
                return NotFound();
            }

            // Ok with no value gives an empty 200.
            return Ok();
        }

        // GET
        [SwaggerOperation(OperationId = "GetClip")]
        [HttpGet("{clipId}")]
        [ProducesResponseType(typeof(Clip), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> GetClip(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
        {
            // No 404 is raised here, so a missing clip must be reported by the service.
            var _clip = await this.clipSvc.GetClip(clipId, new GetDocumentOptions(getMetadataName: retrieveMetadataName)).ConfigureAwait(false);

            // Unlike the write actions, this read passes no cancellation token, and a null
            // retrieveMetadataName reaches GetDocumentOptions as null, leaving the false default
            // to that type or the service.
            return Ok(_clip);
        }

        // UPDATE
        [SwaggerOperation(OperationId = "UpdateClip")]
        [HttpPut("{clipId}")]
        [ProducesResponseType(typeof(Clip), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        public async Task<IActionResult> UpdateClip(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] Clip clip,
            System.Threading.CancellationToken cancellation)
        {
            // A body that omits the id takes it from the route, so clients may send the clip
            // without repeating its id.
            if (string.IsNullOrEmpty(clip.id))
            {
                // For example, PUT to clips/abc with a body whose id is null or empty proceeds
                // with id "abc". This writes into the bound body object itself, so the value sent
                // to the service carries the route id.
                clip.id = clipId;
            }

            // This runs after the fill-in above, so it only fails when the body names a different
            // clip than the route; the clip is then never passed to the service.
            if (clipId != clip.id)
            {
                // For example, route "abc" with body id "xyz" throws here with
                // EHubError.InvalidArg and the message names "xyz".
                throw new EHubException(EHubError.InvalidArg, $"Clip id '{clip.id}' is not matched.");
            }

            // Only the clip is passed, not clipId separately, so the service identifies the clip
            // solely by the id checked above.
            var _clip = await this.clipSvc.UpdateClip(clip, new UpdateDocumentOptions(modified: modified, cancellation: cancellation)).ConfigureAwait(false);

            // The response body is the clip returned by the service, not the request body, so
            // fields the service sets are seen by the client.
            return Ok(_clip);
        }

        // PATCH
        [SwaggerOperation(OperationId = "PatchClip")]
        [HttpPatch("{clipId}")]
        [ProducesResponseType(typeof(Clip), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        [Consumes("application/json-patch+json")]
        [SwaggerOperationFilter(typeof(PatchClipOperationFilter))]
        public async Task<IActionResult> PatchClip(
            [FromRoute] string clipId,
            [FromQuery] string rev,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] JsonElement patch,
            System.Threading.CancellationToken cancellation)
        {
            // The rev query value is passed through as given; any revision check and the 409
            // response are left to the service.
            var _clip = await this.clipSvc.PatchClip(clipId, rev, patch, new UpdateDocumentOptions(modified: modified, cancellation: cancellation)).ConfigureAwait(false);

            // The body is bound as a raw JsonElement, with this action's own Consumes of
            // application/json-patch+json taking the place of the class-wide JSON type; the patch
            // document is not parsed or checked here and goes to the service as received.
            return Ok(_clip);
        }

        // DELETE
        [SwaggerOperation(OperationId = "DeleteClip")]
        [HttpDelete("{clipId}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        public async Task<IActionResult> DeleteClip(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            System.Threading.CancellationToken cancellation)
        {
            // No clip is returned from the delete call; the controller only awaits it, so a
            // failure there propagates as an exception and the 204 below is never sent.
            await this.clipSvc.DeleteClip(clipId, new UpdateDocumentOptions(modified: modified, cancellation: cancellation)).ConfigureAwait(false);

            // NoContent writes a 204 with no body.
            return NoContent();
        }

        // QUERY
        [SwaggerOperation(OperationId = "GetClips")]
        [HttpGet("")]
        [ProducesResponseType(typeof(IEnumerable<Clip>), StatusCodes.Status200OK)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> FindClips(
            [FromQuery] string assetId,
            [FromQuery] string assetType,
            [FromQuery] string sourceId,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromQuery] int? startAt,
            [FromQuery] int? maxResults,
            System.Threading.CancellationToken cancellation)
        {
            // Each filter is converted even when the query value is absent, so the service
            // receives the full set and decides how an unset filter narrows the result.
            var queries = new QueryClipsExpressionSet
            {
                AssetId = assetId.ToQueryOpeValue(),
                AssetType = assetType.ToQueryOpeValue<AssetType>(),
                SourceId = sourceId.ToQueryOpeValue(),
            };

            // Passing startAt and maxResults through as nullable leaves their defaults to the
            // service.
            var clips = await this.clipSvc.QueryClips(queries, startAt, maxResults, new GetDocumentOptions(getMetadataName: retrieveMetadataName, cancellation: cancellation)).ConfigureAwait(false);

            // The result is returned as-is; paging values stay null when absent, unlike Search,
            // which turns them into 0.
            return Ok(clips);
        }

        // COUNT
        [SwaggerOperation(OperationId = "CountClips")]
        [HttpGet("_count")]
        [ProducesResponseType(typeof(CountResult), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        public async Task<IActionResult> CountClips(
            [FromQuery] string assetId,
            [FromQuery] string assetType,
            [FromQuery] string sourceId)
        {
            // This builds the same filter set as FindClips, so a count matches the list for the
            // same query values.
            var queries = new QueryClipsExpressionSet
            {
                AssetId = assetId.ToQueryOpeValue(),
                AssetType = assetType.ToQueryOpeValue<AssetType>(),
                SourceId = sourceId.ToQueryOpeValue(),
            };

            // Counting takes neither a cancellation token nor metadata options, so it runs to
            // completion even if the client disconnects.
            var count = await this.clipSvc.CountClips(queries).ConfigureAwait(false);

            // The count object from the service is serialized directly as the 200 body.
            return Ok(count);
        }

        // BULK
        [SwaggerOperation(OperationId = "ClipBulkOperation")]
        [HttpPost("_bulk")]
        [ProducesResponseType(typeof(ClipBulkResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        public async Task<IActionResult> ClipBulkOperation(
            [FromBody] ClipBulkRequest bulkReq,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            System.Threading.CancellationToken cancellation)
        {
            // Read and write options share one cancellation token, so cancelling the request stops
            // both sides of the bulk operation.
            var resp = await this.clipSvc.BulkOperation(bulkReq,
                getOpt: new GetDocumentOptions(getMetadataName: retrieveMetadataName, cancellation: cancellation),
                updOpt: new UpdateDocumentOptions(modified: modified, cancellation: cancellation)).ConfigureAwait(false);

            // The response is sent with 200 whenever the service returns without throwing; the
            // controller does not look inside it.
            return Ok(resp);
        }

        // GET Metadata Properties
        [HttpGet("{clipId}/metadata/properties")]
        [SwaggerOperation(OperationId = "GetMetadataPropertiesInClip", Summary = "Get metadata properties")]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(MetadataPropArrayPatchResult))]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> GetMetadataProperties(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Whether to merge with source asset's properties. (default: false)")] bool? mergeWithParent,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
        {
            // Both flags are passed as nullable, so an omitted query value reaches the options as
            // null; no cancellation token is supplied for this read.
            var result = await this.clipSvc.GetMetadataProperties(clipId, new GetDocumentOptions(mergeWithParent: mergeWithParent, getMetadataName: retrieveMetadataName)).ConfigureAwait(false);

            // The properties returned by the service form the 200 body without further shaping.
            return Ok(result);
        }

        // PATCH Metadata Properties
        [HttpPatch("{clipId}/metadata/properties")]
        [SwaggerOperation(OperationId = "PatchMetadataPropertiesInClip", Summary = "Patch metadata properties")]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(MetadataPropArrayPatchResult))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status409Conflict)]
        public async Task<IActionResult> PatchMetadataProperties(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Whether to merge with source asset's properties. (default: false)")] bool? mergeWithParent,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromBody] MetadataPropArrayPatchRequest patchReq
        )
        {
            // No cancellation token is given here, so a patch already under way continues even if
            // the client disconnects.
            var result = await this.clipSvc.PatchMetadataProperties(clipId, patchReq, null,
            getOpt: new GetDocumentOptions(mergeWithParent: mergeWithParent, getMetadataName: retrieveMetadataName)).ConfigureAwait(false);

            // The result of the patch, shaped by the same merge and metadata-name flags as the
            // read action, is the 200 body.
            return Ok(result);
        }

        // CREATE ATTACHMENT
        [SwaggerOperation(OperationId = "CreateAttachmentInClip")]
        [HttpPost("{clipId}/attachments")]
        [ProducesResponseType(typeof(Attachment), StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [SwaggerOperationFilter(typeof(AttachmentRequestOperationFilter))]
        public async Task<IActionResult> CreateAttachment(
            [FromRoute] string clipId,
            [FromQuery][SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] Attachment attachment,
            System.Threading.CancellationToken cancellation)
        {
            // Here modified is passed by position rather than by name.
            var _attachment = await this.clipSvc.CreateAttachment(clipId, attachment,
            new UpdateDocumentOptions(modified, cancellation: cancellation)).ConfigureAwait(false);

            // The Location is built from the attachment id, not the clip id.
            return Created(this.GetCreatedUrl(_attachment.id), _attachment);
        }

        // Search schemas
        [HttpGet("_search/schemas")]
        [SwaggerOperation(OperationId = "GetClipSearchSchemas", Summary = "Get clip search schemas")]
        [ProducesResponseType(typeof(ClipSearchDataSchemaList), StatusCodes.Status200OK)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        public async Task<IActionResult> GetSearchSchemas()
        {
            // The schema list needs no clip, filters or options, so the call takes no arguments.
            var schemas = await this.clipSvc.GetClipSearchSchemas().ConfigureAwait(false);

            // The schema list from the service is returned unchanged.
            return Ok(schemas);
        }

        // SEARCH
        [HttpPost("_search")]
        [SwaggerOperation(OperationId = "SearchClips", Summary = "Search clips")]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(ClipSearchResult))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperationFilter(typeof(SearchClipsOperationFilter))]
        public async Task<IActionResult> Search(
            [FromBody] ClipSearchRequest searchReq,
            [FromQuery][SwaggerParameter("Whether to merge with source asset's properties. (default: false)")] bool? mergeWithParent,
            [FromQuery][SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            System.Threading.CancellationToken cancellation)
        {
            // Convert request to inner model
            var set = new Models.Search.ParameterSet
            {
                query = searchReq.query?.ToSearchOperation(),
                orderBy = ((Models.SearchRequest)searchReq).orderBy?.ToSearchOrderBy(),
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 0,
            };

            // Here the set reaches the service with paging already resolved, for example startAt
            // null and maxResults 50 become 0 and 50, so the service always sees integers where
            // FindClips would pass nulls. query and orderBy stay null when the request omits them,
            // because the conversions are called only through the null-conditional operator. The
            // orderBy value is read through the Models.SearchRequest view of the request.
            var result = await this.clipSvc.SearchClips(set, new GetDocumentOptions(mergeWithParent: mergeWithParent, getMetadataName: retrieveMetadataName, cancellation: cancellation)).ConfigureAwait(false);

            // The search result object from the service is returned as the 200 body.
            return Ok(result);
        }

        // SEARCH GROUP BY
        [HttpPost("_search/group")]
        [SwaggerOperation(OperationId = "ClipGroupBy", Summary = "Group clips")]
        [SwaggerResponse(StatusCodes.Status200OK, Type = typeof(ClipSearchGroupResult))]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        [SwaggerOperationFilter(typeof(ClipSearchGroupByOperationFilter))]
        public async Task<IActionResult> SearchGroupBy([FromBody] ClipSearchGroupRequest searchReq, CancellationToken cancellation)
        {
            // Grouping uses the same paging defaults as search, with groupBy in place of orderBy.
            var set = new Models.Search.ParameterSet
            {
                query = searchReq.query?.ToSearchOperation(),
                groupBy = searchReq.groupBy,
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 0,
            };

            // Grouping passes the bare cancellation token instead of a GetDocumentOptions, so no
            // merge or metadata-name setting applies to grouped results.
            var result = await this.clipSvc.ClipSearchGroupBy(set, cancellation).ConfigureAwait(false);

            // The grouped result from the service is returned unchanged as the 200 body.
            return Ok(result);
        }

        // REORDER
        [HttpPost("_reorder")]
        [SwaggerOperation(OperationId = "ReorderClips", Summary = "Reorder clips", Description = "Reorder clips in a Bin Asset. Move clips specified by \"sourceIds\" to the position specified by \"destinationId\". Set \"destinationId\" to null or empty to move to the end.")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [SwaggerResponse(StatusCodes.Status401Unauthorized)]
        public async Task<IActionResult> ReorderClips([FromBody] ReorderRequest reorder, CancellationToken cancellation)
        {
            // Per the operation description, a null or empty destinationId moves the clips to the
            // end; that case is handled inside the service.
            await this.clipSvc.ReorderClips(reorder, cancellation).ConfigureAwait(false);

            // Reordering returns nothing to the client; a 204 is sent only after the service call
            // finishes without throwing.
            return NoContent();
        }
    }
}
