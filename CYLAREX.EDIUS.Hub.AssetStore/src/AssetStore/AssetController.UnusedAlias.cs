/*
 * Offers three asset maintenance endpoints. Two internal ones take a search query, convert it to a
 * parameter set, and either list unused aliases or compact them through the asset service. A third
 * deletes assets by modification date. Each returns the service result as 200 OK.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    partial class AssetController
    {
        [HttpPost("_search/unused-aliases")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [SwaggerOperation(
            OperationId = "SearchUnusedAliases",
            Summary = ""
            )]
        [SwaggerResponse(200, Type = typeof(Models.AssetSearchResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(SearchUnusedAliasesOperationFilter))]
        public async Task<IActionResult> SearchUnusedAliases(
            [FromBody] SearchQuery searchReq)
        {

            var paramSet = searchReq.ToParameterSet(1);

            var res = await assetSvc.SearchUnusedAliases(paramSet);

            return Ok(res);
        }

        /// <summary>
        /// Takes the same SearchQuery body and conversion as the search endpoint, but the service
        /// reports a count rather than the matching assets.
        /// </summary>
        [HttpPost("_compact/unused-aliases")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [SwaggerOperation(
            OperationId = "CompactUnusedAliases",
            Summary = ""
            )]
        [SwaggerResponse(200, Type = typeof(Models.CountResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(CompactUnusedAliasesOperationFilter))]
        public async Task<IActionResult> CompactUnusedAliases(
            [FromBody] SearchQuery searchReq)
        {
            var paramSet = searchReq.ToParameterSet(1);

            var res = await assetSvc.CompactUnusedAliases(paramSet);

            return Ok(res);
        }

        /// <summary>
        /// Has no v1internal group setting, unlike its neighbours. Its CancellationToken is bound
        /// by ASP.NET Core to request abortion and is forwarded to the service.
        /// </summary>
        [HttpPost("_cleanup")]
        [SwaggerOperation(
            OperationId = "CleanupAssets",
            Summary = "",
            Description = "Delete assets with 'modified' value prior to the specified date."
            )]
        [SwaggerResponse(200, Type = typeof(Models.CountResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        public async Task<IActionResult> CleanupAssets(
            [FromQuery, Required] DateTime? olderThan,
            CancellationToken cancellation)
        {
            // Value is read without a null check, so a null olderThan that got past Required
            // validation would throw InvalidOperationException here.
            var res = await assetSvc.CleanupAssets(olderThan!.Value, cancellation);

            return Ok(res);
        }
    }
}
