/*
 * Reads, updates and deletes single attachments that live inside asset documents. Reads go
 * straight to the repository. Updates and deletes run inside InBatchAsync: they find the
 * attachment's sub-document through the batch context and change the holder's list in place. They
 * then write the whole owning asset with UpdateDocument and publish one change through
 * PushChanges. A negative sub-document index, or a null Attachment for blob reads, is reported as
 * NotFound.
 */
using System.Threading;
using System.IO;

using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class AttachmentService: ChangeNotifyHelper, IAttachmentService
{
    protected IAssetRepository assetRepo;
    protected IAssetModelService modelSvc;

    /// <summary>
    /// These overrides give the ChangeNotifyHelper base the logger and buffer that PushChanges
    /// uses.
    /// </summary>
    protected override ILogger logger { get; }
    protected override IChangeBuffer changeBuffer { get; }

    public AttachmentService(ILogger<AttachmentService> logger, IAssetRepository assetRepo, IAssetModelService modelSvc
        , IChangeBuffer changeBuffer)
    {
        this.logger = logger;
        this.assetRepo = assetRepo;
        this.modelSvc = modelSvc;
        this.changeBuffer = changeBuffer;
    }

    /// <summary>
    /// This lookup is scoped to the batch and shared by update and delete. The caller disposes the
    /// returned result, as both callers do with using.
    /// </summary>
    private SubDocumentResult _GetAttachment(IBatchContext context, string attachmentId)
    {
        var atth = context.FindSubDocument(SubDocType.Attachment, attachmentId);

        if (atth.SubDocIdx < 0)
        {
            throw new EHubException(EHubError.NotFound, $"Attachment '{attachmentId}' is not found.");
        }

        return atth;
    }

    public async Task<Attachment> GetAttachment(string attachmentId, CancellationToken cancellation)
    {
        using var atth = await assetRepo.FindSubDocumentAsync(SubDocType.Attachment, attachmentId, cancellation)
            .ConfigureAwait(false);

        if (atth.SubDocIdx < 0)
        {
            throw new EHubException(EHubError.NotFound, $"Attachment '{attachmentId}' is not found.");
        }

        // The index refers to the holder's attachments list. AddAssetInfo attaches owning-asset
        // details to the returned object.
        var attachment = atth.AttachmentHolder.attachments![atth.SubDocIdx];
        attachment.AddAssetInfo(atth.Asset, atth.AttachmentHolder, atth.MetadataHolder);

        return attachment;
    }

    public async Task<(string mimeType, Stream content)> 
        GetAttachmentContent(string attachmentId, CancellationToken cancellation)
    {
        // Blob lookups signal a miss through a null Attachment, not through a negative index.
        using var atth = await assetRepo.FindSubDocumentAsync(SubDocType.AttachmentBlob, attachmentId, cancellation)
            .ConfigureAwait(false);

        if (atth.Attachment == null) 
        {
            throw new EHubException(EHubError.NotFound, $"Attachment '{attachmentId}' is not found.");
        }
        // When the attachment has no blob holder, the method returns an empty Stream.Null instead
        // of throwing.
        return (atth.Attachment.contentType, atth.Attachment.blobHolder?.GetBlob() ?? Stream.Null);
    }

    public async Task<Attachment> UpdateAttachment(Attachment attachment, UpdateDocumentOptions updOpt)
    {
        await assetRepo.InBatchAsync(updOpt.Modified, context =>
        {
            using var atth = _GetAttachment(context, attachment.id);

            // Revision check
            if (!string.IsNullOrEmpty(attachment.assetRev))
            {
                if (atth.Asset.rev != attachment.assetRev)
                {
                    throw new EHubException(EHubError.Conflict,
                        $"Revision '{attachment.assetRev}' is not matched.");
                }
            }

            // The attachment, its holder and any metadata holder all get the same batch timestamp.
            modelSvc.SetupExistingAttachment(attachment, context.Modified);
            attachment.modified = context.Modified;
            atth.AttachmentHolder.modified = context.Modified;

            // Replace the item.
            atth.AttachmentHolder.attachments![atth.SubDocIdx] = attachment;

            if (atth.MetadataHolder != null)
            {
                atth.MetadataHolder.modified = context.Modified;
            }

            // The whole owning asset is written. Its result feeds the change record built below.
            var (result, _) = context.UpdateDocument<Asset>(atth.DbDoc, atth.Asset);

            // Notify changes
            attachment.content = null;
            var changes = attachment.AddAssetInfo(atth.Asset, atth.AttachmentHolder, atth.MetadataHolder)
                .GetChangeOne(ChangeOperation.Update, result, attachment.id);

            PushChanges(changes);
        }, updOpt.Cancellation).ConfigureAwait(false);

        return attachment;
    }

    public async Task<AttachmentDeleteResult> DeleteAttachment(string attachmentId, UpdateDocumentOptions updOpt)
    {
        // This is assigned inside the batch callback. The null-forgiving return assumes the
        // callback ran to completion.
        AttachmentDeleteResult? result = null;

        await assetRepo.InBatchAsync(updOpt.Modified, context =>
        {
            using var atth = _GetAttachment(context, attachmentId);

            // The attachment is captured before RemoveAt, so its ids stay available for the
            // notification and the result.
            var attachment = atth.AttachmentHolder.attachments![atth.SubDocIdx];

            atth.AttachmentHolder.modified = context.Modified;
            atth.AttachmentHolder.attachments.RemoveAt(atth.SubDocIdx);
            if (atth.MetadataHolder != null)
            {
                atth.MetadataHolder.modified = context.Modified;
            }

            var (opResult, _) = context.UpdateDocument<Asset>(atth.DbDoc, atth.Asset);

            // Notify changes.
            var changes = attachment.AddAssetInfo(atth.Asset, atth.AttachmentHolder, atth.MetadataHolder)
                .GetChangeOne(ChangeOperation.Delete, opResult, attachmentId);

            PushChanges(changes);

            result = new AttachmentDeleteResult
            {
                associationId = attachment.associationId,
                clipId = attachment.clipId,
                markerId = attachment.markerId,
                assetId = attachment.assetId,
                assetRev = attachment.assetRev
            };
        }, updOpt.Cancellation).ConfigureAwait(false);

        return result!;
    }
}
