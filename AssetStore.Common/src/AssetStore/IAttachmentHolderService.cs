/*
 * Lets every service whose documents carry attachments create one under a resource id, returning a
 * nullable Attachment.
 */
using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public interface IAttachmentHolderService
	{
		Task<Attachment?>                       CreateAttachment(string resId /*asset_id or association_id or clip_id*/, Attachment attachment, UpdateDocumentOptions updOpt);
	}
}
