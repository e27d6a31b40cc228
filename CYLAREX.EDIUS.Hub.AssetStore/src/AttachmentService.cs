/*
 * Adds, reads, replaces and removes attachments stored inside asset documents, and reports each
 * write as a change record. Every write goes the same way: find the holder and its attachment list
 * inside the asset, update the list and stamp `modified` with the batch timestamp, write the whole
 * asset document through the batch context, then build a change from the operation result and push
 * it. Update and delete run this inside one `InBatchAsync` call and find the attachment through
 * `_GetAttachment`. The helper class runs the same steps for adding an attachment to a
 * caller-supplied holder.
 */
using System;
using EH.Models;

namespace CYLAREX.EDIUS.Hub
{
  public class AttachmentServiceHelper : ChangeNotifyHelper
  {
    /// <summary>
    /// These are get-only with no initializer, so they are null here unless a derived class
    /// overrides them.
    /// </summary>
    protected virtual Repository.IAssetRepository assetRepo { get; }
    protected virtual IAssetModelService modelSvc { get; }

    protected Models.Attachment CreateAttachment(Repository.IBatchContext context, Models.Asset asset, Models.IAttachmentHolder atth, Repository.IDbDocument dbDoc, Models.Attachment attachment)
    {
      // Passes a null metadata holder, so only the attachment holder's `modified` is stamped.
      return CreateAttachment(context, asset, atth, null, dbDoc, attachment);
    }

    protected Models.Attachment CreateAttachment(Repository.IBatchContext context, Models.Asset asset, Models.IAttachmentHolder atth, Models.IMetadataHolder? mdh, Repository.IDbDocument dbDoc, Models.Attachment attachment)
    {
      // check existence
      if (atth.attachments?.Exists(x => x.id == attachment.id) ?? false)
      {
        throw new EHubException(EHubError.RevisionUnmatch, "Attachment '" + attachment.id + "' already exists.");
      }

      modelSvc.SetupNewAttachment(attachment, context.Modified);

      if (mdh != null)
      {
        mdh.modified = context.Modified;
      }
      atth.modified = context.Modified;
      atth.attachments ??= new List<Models.Attachment>();
      atth.attachments.Add(attachment);
      // `Item1` is the operation result for the written asset, which the change record carries.
      var repoResult = context.UpdateDocument(dbDoc, asset).Item1;

      // push
      attachment.content = null;
      var changes = attachment.AddAssetInfo(asset, atth, mdh).GetChangeOne(Models.ChangeOperation.add, repoResult, attachment.id);
      PushChanges(changes);

      return attachment;
    }
  }

  public class AttachmentService : ChangeNotifyHelper, IAttachmentService
  {
    /// <summary>
    /// These overrides supply the logger and buffer that `ChangeNotifyHelper.PushChanges` uses.
    /// </summary>
    protected override Microsoft.Extensions.Logging.ILogger logger { get; }
    protected override IChangeBuffer changeBuffer { get; }

    protected Repository.IAssetRepository assetRepo;
    protected IAssetModelService modelSvc;

    public AttachmentService(
        Microsoft.Extensions.Logging.ILogger<AttachmentService> logger,
        Repository.IAssetRepository assetRepo,
        IAssetModelService modelSvc,
        IChangeBuffer changeBuffer
      )
    {
      this.logger = logger;
      this.assetRepo = assetRepo;
      this.modelSvc = modelSvc;
      this.changeBuffer = changeBuffer;
    }

    /// <summary>
    /// Throws NotFound for a negative index, so callers can index the holder's attachment list
    /// directly.
    /// </summary>
    private Repository.SubDocumentResult _GetAttachment(Repository.IBatchContext context, string attachmentId)
    {
      var subordinatedResult = context.FindSubDocument(CYLAREX.EDIUS.Hub.Repository.SubDocType.Attachment, attachmentId);
      if (subordinatedResult.SubDocIdx < 0)
      {
        throw new EHubException(EHubError.NotFound, "Attachment '" + attachmentId + "' is not found.");
      }

      return subordinatedResult;
    }

    public async Task<Models.Attachment> GetAttachment(string attachmentId, CancellationToken cancellation = default)
    {
      // The result is disposed when the method returns, but the attachment object is taken out of
      // it before then.
      using var subordinatedResult = await assetRepo.FindSubDocumentAsync(CYLAREX.EDIUS.Hub.Repository.SubDocType.Attachment, attachmentId, cancellation).ConfigureAwait(false);
      if (subordinatedResult.SubDocIdx < 0)
      {
        throw new EHubException(EHubError.NotFound, "Attachment '" + attachmentId + "' is not found.");
      }

      var resultAttachment = subordinatedResult.AttachmentHolder.attachments![subordinatedResult.SubDocIdx];
      resultAttachment.AddAssetInfo(subordinatedResult.Asset, subordinatedResult.AttachmentHolder, subordinatedResult.MetadataHolder);

      return resultAttachment;
    }

    public async Task<(string?, Stream)> GetAttachmentContent(string attachmentId, CancellationToken cancellation = default)
    {
      // This looks up the blob sub-document and checks `Attachment` for null instead of checking
      // an index.
      using var subordinatedResult = await assetRepo.FindSubDocumentAsync(CYLAREX.EDIUS.Hub.Repository.SubDocType.Blob, attachmentId, cancellation).ConfigureAwait(false);
      if (subordinatedResult.Attachment == null)
      {
        throw new EHubException(EHubError.NotFound, "Attachment '" + attachmentId + "' is not found.");
      }

      // A missing blob holder gives `Stream.Null`, so the stream is never null; the content type
      // may be null.
      return (subordinatedResult.Attachment.contentType, subordinatedResult.Attachment.blobHolder?.GetBlob() ?? Stream.Null);
    }

    public async Task<Models.Attachment> UpdateAttachment(Models.Attachment attachment, UpdateDocumentOptions updOpt)
    {
      // The whole replacement runs in one batch, and `updOpt.Modified` becomes `context.Modified`.
      await assetRepo.InBatchAsync(updOpt.Modified, context =>
      {
        using var subordinatedResult = _GetAttachment(context, attachment.id);

        // The revision is checked only when the caller sends one, so null or empty skips it; for
        // example, a sent "3" against a stored "4" throws.
        if (!String.IsNullOrEmpty(attachment.assetRev) && (subordinatedResult.Asset.rev != attachment.assetRev))
        {
          throw new EHubException(EHubError.RevisionUnmatch, "Revision '" + attachment.assetRev + "' is not matched.");
        }

        modelSvc.SetupExistingAttachment(attachment, context.Modified);

        attachment.modified =
        subordinatedResult.AttachmentHolder.modified = context.Modified;
        // The caller's object replaces the stored one whole at the found index; fields it leaves
        // unset are not merged from the old entry.
        subordinatedResult.AttachmentHolder.attachments![subordinatedResult.SubDocIdx] = attachment;

        if (subordinatedResult.MetadataHolder != null)
        {
          subordinatedResult.MetadataHolder.modified = context.Modified;
        }

        var repoResult = context.UpdateDocument(subordinatedResult.DbDoc, subordinatedResult.Asset).Item1;

        // push
        attachment.content = null;
        var changes = attachment.AddAssetInfo(subordinatedResult.Asset, subordinatedResult.AttachmentHolder, subordinatedResult.MetadataHolder).GetChangeOne(Models.ChangeOperation.update, repoResult, attachment.id);
        PushChanges(changes);
      }, updOpt.Cancellation).ConfigureAwait(false);

      return attachment;
    }

    public async Task<Models.AttachmentDeleteResult> DeleteAttachment(string attachmentId, UpdateDocumentOptions updOpt)
    {
      // This is only assigned inside the batch lambda.
      Models.AttachmentDeleteResult result = null!;

      await assetRepo.InBatchAsync(updOpt.Modified, context =>
      {
        using var subordinatedResult = _GetAttachment(context, attachmentId);

        // The entry is captured before `RemoveAt`, so its fields can still build the change and
        // the result.
        var attachment = subordinatedResult.AttachmentHolder.attachments![subordinatedResult.SubDocIdx];
        subordinatedResult.AttachmentHolder.modified = context.Modified;
        subordinatedResult.AttachmentHolder.attachments!.RemoveAt(subordinatedResult.SubDocIdx);

        if (subordinatedResult.MetadataHolder != null)
        {
          subordinatedResult.MetadataHolder.modified = context.Modified;
        }

        var repoResult = context.UpdateDocument(subordinatedResult.DbDoc, subordinatedResult.Asset).Item1;

        // push
        var changes = attachment.AddAssetInfo(subordinatedResult.Asset, subordinatedResult.AttachmentHolder, subordinatedResult.MetadataHolder).GetChangeOne(Models.ChangeOperation.delete, repoResult, attachmentId);
        PushChanges(changes);

        result = new Models.AttachmentDeleteResult()
        {
          associationId = attachment.associationId,
          clipId = attachment.clipId,
          markerId = attachment.markerId,
          assetId = attachment.assetId,
          assetRev = attachment.assetRev,
        };
      }, updOpt.Cancellation).ConfigureAwait(false);

      return result!;
    }
  }
}
