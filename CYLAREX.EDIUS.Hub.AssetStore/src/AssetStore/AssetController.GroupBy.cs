/*
 * Adds the grouping search action. It copies the request body into a search ParameterSet, turning
 * the body's query into a search operation and copying groupBy and the paging values. It then
 * returns the service's group-by result as 200 OK.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    partial class AssetController
    {
        /// <summary>
        /// The route sits beside the plain "_search" route and takes the same kind of query, but it
        /// adds groupBy.
        /// </summary>
        [HttpPost("_search/group")]
        [SwaggerOperation(
            OperationId = "GroupBy",
            Summary = "Group assets"
            )]
        [SwaggerResponse(200, Type = typeof(Models.AssetSearchGroupResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(SearchGroupByOperationFilter))]
        public async Task<IActionResult> SearchGroupBy(
            [FromBody] AssetSearchGroupRequest searchReq,
            CancellationToken cancellation)
        {
            // Paging defaults match SearchAssets: offset 0 and, when omitted, the repository's default count.
            var paramSet = new Models.Search.ParameterSet()
            {
                query = searchReq.query?.ToSearchOperation(),
                groupBy = searchReq.groupBy,
                startAt = searchReq.startAt ?? 0,
                maxResults = searchReq.maxResults ?? 0,
            };

            // Unlike SearchAssets, this action copies no orderBy into the parameter set and builds
            // no GetDocumentOptions, so retrieveMetadataName has no effect here.
            var res = await assetSvc.AssetSearchGroupBy(paramSet, cancellation).ConfigureAwait(false);

            return Ok(res);
        }
    }
}
