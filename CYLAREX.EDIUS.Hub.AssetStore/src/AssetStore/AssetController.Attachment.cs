/*
 * Adds two POST actions to the asset controller: one creates an attachment under an asset, and an
 * internal one checks assets for updates. Each action forwards the bound request to the shared
 * assetSvc field and wraps the result, as 201 Created with a Location URL for the attachment and
 * as 200 OK for the check.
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
        #region /assets/{assetId}/attachments
        [SwaggerOperation(OperationId = "CreateAttachmentInAsset")]
        [HttpPost("{assetId}/attachments")]
        [ProducesResponseType(typeof(Attachment), 201)]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [ProducesResponseType(404)]
        [SwaggerOperationFilter(typeof(AttachmentRequestOperationFilter))]
        public async Task<IActionResult> CreateAttachment(
            [FromRoute] string assetId,
            [FromQuery, SwaggerParameter("Specifies the datetime to apply to 'modified' when updating assets.")] DateTime? modified,
            [FromBody] Attachment attachment,
            CancellationToken cancellation)
        {
            // The named arguments set only modified and the token, so this endpoint has no
            // preserveModified switch, unlike CreateAsset and the bulk endpoint.
            UpdateDocumentOptions updOpt = new(
                modified: modified,
            cancellation: cancellation);

            // The returned attachment is used without a null check, so the service must supply it
            // with its id set.
            var newAttachment = await assetSvc.CreateAttachment(assetId, attachment, updOpt).ConfigureAwait(false);

            // The Location is built with GetCreatedUrl from the attachment id alone. The owning
            // asset id does not appear in that call.
            return Created(this.GetCreatedUrl(newAttachment.id), newAttachment);
        }
        #endregion

        #region /assets/_check-update
        /// <summary>
        /// ApiExplorer places this action in the v1internal group, so Swagger lists it in that
        /// document and not in the default one.
        /// </summary>
        [HttpPost("_check-update")]
        [ApiExplorerSettings(GroupName = "v1internal")]
        [SwaggerOperation(
            OperationId = "CheckAssetUpdate",
            Summary = ""
            )]
        [SwaggerResponse(200, Type = typeof(Models.CheckAssetUpdateResult))]
        [ProducesResponseType(400)]
        [SwaggerResponse(401)]
        [SwaggerOperationFilter(typeof(CheckAssetUpdateOperationFilter))]
        public async Task<IActionResult> CheckAssetUpdate(
            [FromQuery] bool? retrieveUri,
            [FromBody] CheckAssetUpdateRequest request,
            CancellationToken cancellation)
        {
            // A missing retrieveUri is treated as false.
            var response = await assetSvc.CheckAssetUpdate(request, retrieveUri.GetValueOrDefault(), cancellation);

            return Ok(response);
        }

        #endregion
    }
}
