/*
 * Exposes an internal POST endpoint that searches for URI conflicts. The routed action passes the
 * request body to a NonAction overload, which converts the query to a parameter set and delegates
 * to the asset service, and the grouped result comes back as 200 OK.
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
        [HttpPost("_search/uri-conflicts")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [SwaggerOperation(
            OperationId = "SearchUriConflicts",
            Summary = "Search conflicts of uri"
            )]
        [SwaggerResponse(200, Type = typeof(Models.AssetSearchGroupResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(SearchUriConflictsOperationFilter))]
        public async Task<IActionResult> SearchUriConflicts(
            [FromBody] SearchQuery searchReq)
        {
            // CancellationToken.None is passed, so a client disconnect does not cancel the search.
            var res = await SearchUriConflicts(searchReq, CancellationToken.None);

            return Ok(res);
        }

        /// <summary>
        /// NonAction keeps this overload out of routing, so code can call it directly.
        /// </summary>
        [NonAction]
        public Task<SearchGroupResult> SearchUriConflicts(SearchQuery searchReq, CancellationToken cancellation)
        {
            var searchParam = searchReq.ToParameterSet(1);

            return assetSvc.SearchUriConflicts(searchParam);
        }
    }
}
