/*
 * Exposes assets over REST under edius-hub/asset/v1/assets, and every action requires a Bearer
 * token and uses JSON unless the action overrides it. Each action turns route, query and body
 * values into a QueryAssetsExpressionSet or a search ParameterSet, plus GetDocumentOptions for
 * reads or UpdateDocumentOptions for writes. It then awaits one IAssetService call and maps the
 * result to a status code. Actions that can create (create, find-or-create, PUT) return 201 with a
 * Location from GetCreatedUrl and return 200 otherwise. GetAssets and SearchAssets are public
 * NonAction methods, so their HTTP actions and direct callers share one path for building queries.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ApiController]
    [Route("edius-hub/asset/v1/assets")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public partial class AssetController : ControllerBase, IAssetStoreApiAssets
    {
        private readonly ILogger<AssetController> logger;
        /// <summary>
        /// Assigned only in the constructor. Every action in each partial part of the controller
        /// calls through this field.
        /// </summary>
        private IAssetService assetSvc;

        /// <summary>
        /// ASP.NET Core dependency injection supplies both arguments for each controller instance.
        /// </summary>
        public AssetController(
            ILogger<AssetController> logger,
            IAssetService assetSvc
            )
        {
            this.logger = logger;
            this.assetSvc = assetSvc;
        }

        #region /assets

        /// <summary>
        /// With no route template, this POST maps to the controller route itself.
        /// </summary>
        [HttpPost]
        [SwaggerOperation(
            OperationId = "CreateAsset",
            Summary = "Create a new asset",
            Description = $"""
                If "id" in the request body is not specified, it will be newly generated.
                """
            )]
        [SwaggerResponse(201, Type = typeof(Asset), Description = "Returns the newly created asset")]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(CreateAssetOperationFilter))]
        public async Task<IActionResult> CreateAsset(
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")] bool? preserveModified,
            [FromBody, SwaggerRequestBody("Asset to be created")] Asset asset,
            CancellationToken cancellation)
        {
            // A null modified or preserveModified is passed on as is, and the service decides the
            // defaults.
            UpdateDocumentOptions updOpt = new(modified, preserveModified, cancellation);
            var newAsset = await assetSvc.CreateDocument(asset, updOpt).ConfigureAwait(false);

            // The Location URL is built from the id the service returned, because the body's id
            // may have been empty and generated during creation.
            return Created(this.GetCreatedUrl(newAsset.id), newAsset);
        }

        /// <summary>
        /// Both the 200 and the 201 response are declared as an asset list, which matches both
        /// branches at the end of the method.
        /// </summary>
        [HttpPost("_find-or-create")]
        [SwaggerOperation(
            OperationId = "FindOrCreateAsset",
            Summary = "Find assets or create a new asset",
            Description =
                "If an asset is found, the 'state' and 'original' fields of the association with type value of 'Original' will be updated to the specified values.<br>" +
                "Otherwise, a new asset will be created.<br>" +
                "Each query parameters are not required but error returns if there is not any parameters. " +
                "Query parameters are evaluated as following expression:<br>" +
                "assetId OR (associationUri AND associationType AND fileId AND diskId) OR edl")]
        [SwaggerResponse(200, Type = typeof(IEnumerable<Asset>), Description = "Returns existing assets")]
        [SwaggerResponse(201, Type = typeof(IEnumerable<Asset>), Description = "Returns the newly created asset")]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(CreateAssetOperationFilter))]
        public async Task<IActionResult> FindOrCreateAsset(
            [FromQuery] string? associationUri,
            [FromQuery] string? associationType,
            [FromQuery] string? fileId,
            [FromQuery] string? diskId,
            [FromQuery] string? assetId,
            [FromQuery] bool? useEdl,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")] bool? preserveModified,
            [FromBody, SwaggerRequestBody("Asset to be created")] Asset asset,
            CancellationToken cancellation)
        {
            // Each non-null query value becomes one operand. The OR/AND grouping in the operation
            // description is applied by the service, not here.
            var queryParam = new QueryAssetsExpressionSet()
            {
                AssociationUri = associationUri.ToQueryOpeValue(),
                AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
                FileId = fileId.ToQueryOpeValue(),
                DiskId = diskId.ToQueryOpeValue(),
                AssetId = assetId.ToQueryOpeValue(),
            };

            // The EDL operand comes from the request body rather than the query string, and only
            // when useEdl is true. A null useEdl counts as false.
            if (useEdl.GetValueOrDefault())
            {
                // When useEdl is true, the asset to be created also supplies the lookup value for
                // the EDL operand.
                queryParam.Edl = asset.edl;
            }

            // The same modified and preserveModified handling as CreateAsset applies to whichever
            // path the service takes.
            UpdateDocumentOptions updOpt = new(modified, preserveModified, cancellation);
            // The asset is both the template for a new asset and, on the create path, the source
            // of the Location id below.
            var result = await assetSvc.FindOrCreate(queryParam, asset, updOpt).ConfigureAwait(false);

            // Created answers 201 and found answers 200. Both return the asset list so clients
            // handle one body shape.
            if (result.created)
            {
                // The Location uses asset.id from the request body, not an id taken from
                // result.assets. This URL therefore depends on the service setting the id on the
                // body object it was given.
                return Created(this.GetCreatedUrl(asset.id), result.resultAssets);
            }
            else
            {
                // Found assets produce no Location header, because nothing new was created.
                return Ok(result.resultAssets);
            }
        }

        #endregion

        #region /assets/{assetId}
        /// <summary>
        /// Because this is a HEAD route, clients can test for an asset without transferring its
        /// body.
        /// </summary>
        [SwaggerOperation(OperationId = "ExistAsset")]
        [HttpHead("{assetId}")]
        [ProducesResponseType(200)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> ExistAsset(
            [FromRoute, Required] string assetId)
        {
            // HEAD returns only a status, 200 when the asset exists and 404 when it does not, so
            // no body is sent.
            var result = await assetSvc.ExistDocument(assetId).ConfigureAwait(false);

            if (!result)
            {
                return NotFound();
            }
            else
            {
                return Ok();
            }
        }

        /// <summary>
        /// This action takes no CancellationToken, and the options are built without one, so an
        /// aborted request does not reach the service through these options.
        /// </summary>
        [SwaggerOperation(OperationId = "GetAsset")]
        [HttpGet("{assetId}")]
        [ProducesResponseType(typeof(Asset), 200)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> GetAsset(
            [FromRoute, Required] string assetId,
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
        {
            // Passing null for the first option leaves merging with the parent association unset.
            // Only GetMetadataProperties offers that option.
            var option = new GetDocumentOptions(null, retrieveMetadataName);
            // The asset is returned with no null check. A 404 therefore arises only if the service
            // call fails instead of returning.
            var asset = await assetSvc.GetDocument(assetId, option).ConfigureAwait(false);

            return Ok(asset);
        }

        /// <summary>
        /// The id checks must run before the service call, so the service sees a body whose id
        /// equals the route id.
        /// </summary>
        [SwaggerOperation(OperationId = "UpdateAsset")]
        [HttpPut("{assetId}")]
        [ProducesResponseType(typeof(Asset), 200)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        public async Task<IActionResult> UpdateAsset(
            [FromRoute, Required] string assetId,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] Asset asset,
            CancellationToken cancellation)
        {
            // A body without an id takes the id from the route, so clients may omit it on PUT.
            if (string.IsNullOrEmpty(asset.id))
            {
                // Example: route "a1" with an empty body id becomes "a1" here and then passes the
                // comparison below.
                asset.id = assetId;
            }

            // A body id that differs from the route id is rejected as InvalidArgument instead of
            // silently writing a different asset.
            if (asset.id != assetId)
            {
                // Example: route "a1" with body id "a2" reaches this throw. Nothing has been
                // written yet because the service call comes later.
                throw new EHubException(EHubError.InvalidArg, $"Asset id '{asset.id}' is not matched.");
            }

            // Unlike create and bulk, PUT does not take preserveModified, so only the modified
            // override reaches the service.
            UpdateDocumentOptions updOpt = new(
                modified: modified,
            cancellation: cancellation);
            // PUT can also create. The created flag selects 201 or 200 below.
            var (updAsset, created) = await assetSvc.UpdateDocument(asset, updOpt).ConfigureAwait(false);

            if (created)
            {
                // After the checks above, asset.id equals assetId, so the Location points to the
                // route that was used.
                return Created(this.GetCreatedUrl(asset.id), updAsset);
            }
            else
            {
                return Ok(updAsset);
            }
        }

        /// <summary>
        /// The Consumes attribute overrides the controller-wide application/json for this action,
        /// so the body must be sent as application/json-patch+json.
        /// </summary>
        [SwaggerOperation(OperationId = "PatchAsset")]
        [HttpPatch("{assetId}")]
        [Consumes("application/json-patch+json")]
        [ProducesResponseType(typeof(Asset), 200)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        [SwaggerOperationFilter(typeof(PatchAssetOperationFilter))]
        public async Task<IActionResult> PatchAsset(
            [FromRoute, Required] string assetId,
            [FromQuery] string? rev,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] JsonElement patch,
            CancellationToken cancellation)
        {
            // As with PUT, only modified and the token are set in the options.
            UpdateDocumentOptions updOpt = new(
                modified: modified,
            cancellation: cancellation);

            // rev is optional in the query, and the null-forgiving operator only silences the
            // compiler. A null rev still reaches PatchDocument.
            var asset = await assetSvc.PatchDocument(assetId, rev!, patch, updOpt).ConfigureAwait(false);

            // PATCH has no create path, so it returns only 200 with the patched asset.
            return Ok(asset);
        }

        /// <summary>
        /// Unlike the write actions above, the delete takes no modified option.
        /// </summary>
        [SwaggerOperation(OperationId = "DeleteAsset")]
        [HttpDelete("{assetId}")]
        [ProducesResponseType(204)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        public async Task<IActionResult> DeleteAsset(
            [FromRoute, Required] string assetId,
            CancellationToken cancellation)
        {
            // The call's result is not used. Reaching the next line means the delete completed
            // without throwing.
            await assetSvc.DeleteDocument(assetId, cancellation).ConfigureAwait(false);

            // On success, DELETE answers 204 with an empty body.
            return NoContent();
        }

        #endregion

        #region /assets, /assets/_count
        /// <summary>
        /// The empty template maps GET onto the collection route. The OperationId is GetAssets
        /// while the action is named FindAssets.
        /// </summary>
        [SwaggerOperation(OperationId = "GetAssets")]
        [HttpGet("")]
        [ProducesResponseType(typeof(IEnumerable<Asset>), 200)]
        [SwaggerResponse(401)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> FindAssets(
            [FromQuery] string? associationId,
            [FromQuery] string? clipId,
            [FromQuery] string? markerId,
            [FromQuery] string? assetType,
            [FromQuery] string? associationUri,
            [FromQuery] string? associationType,
            [FromQuery] string? fileId,
            [FromQuery] string? diskId,
            [FromQuery] string? relationUri,
            [FromQuery] string? relationType,
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromQuery] int? startAt,
            [FromQuery] int? maxResults,
            CancellationToken cancellation)
        {
            // The HTTP action delegates to the public GetAssets so the IAssetStoreApiAssets
            // implementation and the route share one query-building path.
            var assets = await GetAssets(associationId, clipId, markerId, assetType, associationUri, associationType, fileId, diskId, relationUri, relationType, retrieveMetadataName, startAt, maxResults, cancellation).ConfigureAwait(false);

            // Whatever GetAssets yields, including null, is sent with status 200.
            return Ok(assets);
        }

        /// <summary>
        /// Builds the full filter set, including association, clip and marker ids, which
        /// CountAssets does not accept. A null value for paging leaves its default to the service.
        /// </summary>
        [NonAction]
        public Task<List<Asset>?> GetAssets(
            string? associationId,
            string? clipId,
            string? markerId,
            string? assetType,
            string? associationUri,
            string? associationType,
            string? fileId,
            string? diskId,
            string? relationUri,
            string? relationType,
            bool? retrieveMetadataName,
            int? startAt,
            int? maxResults,
            CancellationToken cancellation)
        {
            // String filters go through ToQueryOpeValue, and the three typed filters use its
            // generic form with AssociationType, RelationType and AssetType. relationUri alone
            // first passes through CorrectNull with the controller's HttpContext and its parameter
            // name.
            var queryParam = new QueryAssetsExpressionSet()
            {
                AssociationId = associationId.ToQueryOpeValue(),
                ClipId = clipId.ToQueryOpeValue(),
                MarkerId = markerId.ToQueryOpeValue(),
                AssociationUri = associationUri.ToQueryOpeValue(),
                AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
                FileId = fileId.ToQueryOpeValue(),
                DiskId = diskId.ToQueryOpeValue(),
                RelationUri = relationUri.CorrectNull(HttpContext, nameof(relationUri)).ToQueryOpeValue(),
                RelationType = relationType.ToQueryOpeValue<RelationType>(),
                AssetType = assetType.ToQueryOpeValue<AssetType>()
            };

            // Passing null as the first option leaves merging with the parent unset, as in
            // GetAsset. Here the token travels inside the options.
            var option = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
            // The task is returned without an await, so this method needs no async state machine
            // and FindAssets does the awaiting. startAt and maxResults stay nullable here, whereas
            // SearchAssets turns null into 0.
            return assetSvc.QueryAssets(queryParam, startAt, maxResults, option);
        }

        /// <summary>
        /// This action takes no paging or retrieveMetadataName, because it returns only a
        /// CountResult.
        /// </summary>
        [SwaggerOperation(OperationId = "CountAssets")]
        [HttpGet("_count")]
        [ProducesResponseType(typeof(CountResult), 200)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        public async Task<IActionResult> CountAssets(
            [FromQuery] string? assetType,
            [FromQuery] string? associationUri,
            [FromQuery] string? associationType,
            [FromQuery] string? fileId,
            [FromQuery] string? diskId,
            [FromQuery] string? relationUri,
            [FromQuery] string? relationType,
            CancellationToken cancellation)
        {
            // Count supports only a subset of GetAssets' filters. AssociationId, ClipId and
            // MarkerId are never set here.
            var queryParam = new QueryAssetsExpressionSet()
            {
                AssociationUri = associationUri.ToQueryOpeValue(),
                AssociationType = associationType.ToQueryOpeValue<AssociationType>(),
                FileId = fileId.ToQueryOpeValue(),
                DiskId = diskId.ToQueryOpeValue(),
                RelationUri = relationUri.CorrectNull(HttpContext, nameof(relationUri)).ToQueryOpeValue(),
                RelationType = relationType.ToQueryOpeValue<RelationType>(),
                AssetType = assetType.ToQueryOpeValue<AssetType>()
            };

            // The token is passed directly rather than inside an options object.
            var result = await assetSvc.CountAssets(queryParam, cancellation).ConfigureAwait(false);

            return Ok(result);
        }

        #endregion

        #region /assets/_bulk
        /// <summary>
        /// One 200 response carries the AssetBulkResponse for the whole request. No per-item status
        /// code is set here.
        /// </summary>
        [SwaggerOperation(OperationId = "AssetBulkOperation")]
        [HttpPost("_bulk")]
        [ProducesResponseType(typeof(AssetBulkResponse), 200)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        public async Task<IActionResult> AssetBulkOperation(
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromQuery, SwaggerParameter("Whether to preserve 'modified' property specified within each model as is.")] bool? preserveModified,
            [FromBody] AssetBulkRequest bulkReq,
            CancellationToken cancellation)
        {
            // Bulk operations get both read options and write options because one request can mix
            // reads and writes.
            var getOpt = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
            // preserveModified is supported here as in CreateAsset, unlike PUT and PATCH.
            var updOpt = new UpdateDocumentOptions(modified, preserveModified, cancellation);

            // Both option objects share the same cancellation token.
            AssetBulkResponse bulkRes = await assetSvc.BulkOperation(bulkReq, getOpt, updOpt).ConfigureAwait(false);

            return Ok(bulkRes);
        }
        #endregion

        #region /assets/{assetId}/metadata/properties
        /// <summary>
        /// No CancellationToken is bound, so neither the options nor the call receives one.
        /// </summary>
        [HttpGet("{assetId}/metadata/properties")]
        [SwaggerOperation(
            OperationId = "GetMetadataPropertiesInAsset",
            Summary = "Get metadata properties"
            )]
        [SwaggerResponse(200, Type = typeof(MetadataPropArrayPatchResult))]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> GetMetadataProperties(
            [FromRoute] string assetId,
            [FromQuery, SwaggerParameter("Whether to merge with association's properties whose type is 'Original'. (default: false)")] bool? mergeWithParent,
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName)
        {
            // mergeWithParent is honoured only on these metadata property endpoints.
            var option = new GetDocumentOptions(mergeWithParent, retrieveMetadataName);
            // The result type matches the PATCH response below, so clients read one shape from
            // both metadata endpoints.
            var res = await assetSvc.GetMetadataProperties(assetId, option).ConfigureAwait(false);

            return Ok(res);
        }

        /// <summary>
        /// This PATCH uses the controller default of application/json, not the JSON Patch media
        /// type used by PatchAsset.
        /// </summary>
        [HttpPatch("{assetId}/metadata/properties")]
        [SwaggerOperation(
            OperationId = "PatchMetadataPropertiesInAsset",
            Summary = "Patch metadata properties"
            )]
        [SwaggerResponse(200, Type = typeof(MetadataPropArrayPatchResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        public async Task<IActionResult> PatchMetadataProperties(
            [FromRoute] string assetId,
            [FromQuery, SwaggerParameter("Whether to merge with association's properties whose type is 'Original'. (default: false)")] bool? mergeWithParent,
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] MetadataPropArrayPatchRequest patchReq)
        {
            // This call passes modified separately rather than through UpdateDocumentOptions, and
            // no cancellation token is forwarded.
            var option = new GetDocumentOptions(mergeWithParent, retrieveMetadataName);

            // mergeWithParent and retrieveMetadataName also shape the returned properties after
            // the patch.
            var res = await assetSvc.PatchMetadataProperties(assetId, patchReq, modified, option).ConfigureAwait(false);

            return Ok(res);
        }
        #endregion

        #region /assets/{assetId}/relations
        /// <summary>
        /// The relations endpoints take only the asset id and, for PATCH, the body. No read or
        /// write options are built.
        /// </summary>
        [HttpGet("{assetId}/relations")]
        [SwaggerOperation(OperationId = "GetRelations")]
        [ProducesResponseType(typeof(RelationArrayPatchResult), 200)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> GetRelations(
            [FromRoute] string assetId)
        {
            // Like the other actions, this returns the result as 200 without a null check.
            var res = await assetSvc.GetRelations(assetId).ConfigureAwait(false);

            return Ok(res);
        }

        /// <summary>
        /// The result type matches GET relations, so both relation endpoints return one shape.
        /// </summary>
        [HttpPatch("{assetId}/relations")]
        [SwaggerOperation(OperationId = "PatchRelations")]
        [ProducesResponseType(typeof(RelationArrayPatchResult), 200)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [ProducesResponseType(409)]
        public async Task<IActionResult> PatchRelations(
            [FromRoute] string assetId,
            [FromBody] RelationArrayPatchRequest patchReq)
        {
            // No modified value or cancellation token reaches the relations patch.
            var res = await assetSvc.PatchRelations(assetId, patchReq).ConfigureAwait(false);

            return Ok(res);
        }
        #endregion

        #region /assets/_search
        /// <summary>
        /// Unlike the search actions, this GET takes no parameters.
        /// </summary>
        [SwaggerOperation(OperationId = "GetSearchSchemas")]
        [HttpGet("_search/schemas")]
        [ProducesResponseType(typeof(AssetSearchDataSchemaList), 200)]
        [SwaggerResponse(401)]
        public async Task<IActionResult> GetSearchSchemas()
        {
            // The schema list is returned with status 200.
            var schemas = await assetSvc.GetAssetSearchSchemas().ConfigureAwait(false);

            return Ok(schemas);
        }

        /// <summary>
        /// This POST shares the "_search" prefix with the GET schemas route and the POST group
        /// route.
        /// </summary>
        [HttpPost("_search")]
        [SwaggerOperation(
            OperationId = "SearchAssets",
            Summary = "Search assets"
            )]
        [SwaggerResponse(200, Type = typeof(AssetSearchResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(SearchAssetsOperationFilter))]
        public async Task<IActionResult> Search(
            [FromQuery, SwaggerParameter("Whether to retrieve name of MetadataProperty. (default: false)")] bool? retrieveMetadataName,
            [FromBody] AssetSearchRequest searchReq,
            CancellationToken cancellation)
        {
            // Calling through SearchAssets keeps this route and direct callers on the same
            // conversion of the parameter set.
            var res = await this.SearchAssets(searchReq, retrieveMetadataName, cancellation).ConfigureAwait(false);

            return Ok(res);

        }

        /// <summary>
        /// NonAction keeps this public method out of routing while still letting other code call
        /// the search logic directly.
        /// </summary>
        [NonAction]
        public Task<AssetSearchResult> SearchAssets(
            AssetSearchRequest searchReq,
            bool? retrieveMetadataName,
            CancellationToken cancellation)
        {
            // A null query or orderBy stays null through the ?. operator. A missing startAt or
            // maxResults becomes 0, so a body without maxResults sends maxResults = 0 to the
            // service.
            var paramSet = new ParameterSet()
            {
                query = searchReq.query?.ToSearchOperation(),
                orderBy = searchReq.orderBy?.ToSearchOrderBy(),
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 0,
            };

            // The token reaches the service only inside these options, because SearchAssets on the
            // service takes no separate token.
            var option = new GetDocumentOptions(null, retrieveMetadataName, cancellation);
            // As in GetAssets, the service task is returned without an await.
            return assetSvc.SearchAssets(paramSet, option);
        }

        #endregion
    }
}
