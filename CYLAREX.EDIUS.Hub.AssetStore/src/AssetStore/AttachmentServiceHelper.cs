/*
 * Adds a new attachment to an asset inside a batch. It rejects a duplicate id, lets the model
 * service set up the attachment, and stamps the holders with the batch time. It then appends the
 * attachment, writes the owning asset and publishes a Create change. Subclasses provide assetRepo
 * and modelSvc by overriding these virtual properties.
 */
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class AttachmentServiceHelper: ChangeNotifyHelper
{
    protected virtual IAssetRepository assetRepo { get; }
    protected virtual IAssetModelService modelSvc { get; }

    protected Attachment CreateAttachment(IBatchContext context,
        Asset asset, IAttachmentHolder atth, IDbDocument dbDoc, Attachment attachment)
    {
        // With no metadata holder passed, only the attachment holder is timestamped.
        return CreateAttachment(context, asset, atth, null, dbDoc, attachment);
    }

    protected Attachment CreateAttachment(IBatchContext context, 
        Asset asset, IAttachmentHolder atth, IMetadataHolder? mdh, IDbDocument dbDoc, Attachment attachment)
    {
        // A null list counts as having no duplicates. An existing id throws Conflict before
        // anything is changed.
        if (atth.attachments?.Exists(x => x.id == attachment.id) ?? false)
        {
            throw new EHubException(EHubError.Conflict,
                $"Attachment '{attachment.id}' already exists.");
        }

        modelSvc.SetupNewAttachment(attachment, context.Modified);
        if (mdh != null)
        {
            mdh.modified = context.Modified;
        }
        atth.modified = context.Modified;
        // The list is created on the first attachment.
        atth.attachments ??= new();
        atth.attachments.Add(attachment);

        var (result, _) = context.UpdateDocument<Asset>(dbDoc, asset);

        // Notify changes
        attachment.content = null;
        var changes = attachment.AddAssetInfo(asset, atth, mdh)
            .GetChangeOne(ChangeOperation.Create, result, attachment.id);

        PushChanges(changes);

        return attachment;
    }
}
