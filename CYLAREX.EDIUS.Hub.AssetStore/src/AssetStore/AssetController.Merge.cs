/*
 * Exposes an internal POST endpoint that merges several assets into one. The routed action
 * forwards the request body to a NonAction overload, which hands it straight to the asset service
 * and returns the resulting asset as 200 OK.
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
        [HttpPost("_merge")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [SwaggerOperation(
            OperationId = "MergeAssets",
            Summary = "Merge assets into single asset"
            )]
        [SwaggerResponse(200, Type = typeof(Models.Asset))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(MergeAssetsOperationFilter))]
        public async Task<IActionResult> MergeAssets([FromBody] MergeAssetsRequest merge)
        {
            var asset = await MergeAssets(merge, CancellationToken.None);

            return Ok(asset);
        }

        /// <summary>
        /// NonAction keeps this overload out of routing, so code can call it without an HTTP
        /// request.
        /// </summary>
        [NonAction]
        public Task<Models.Asset> MergeAssets(MergeAssetsRequest merge, CancellationToken cancellation)
        {
            return assetSvc.MergeAssets(merge);
        }
    }
}
