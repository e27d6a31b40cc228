/*
 * Declares the attachment service, which reads, updates and deletes attachments by id. Creation
 * goes through IAttachmentHolderService on the owning resource.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// アタッチメントサービスのインターフェース
	/// </summary>
	public interface IAttachmentService
	{
		Task<Attachment?>                       GetAttachment(string attachmentId, CancellationToken cancellation = default);
		/// <summary>
		/// Returns the MIME type together with the content as a Stream, so the caller gets both in
		/// one call.
		/// </summary>
		Task<(string mimeType, Stream content)>					GetAttachmentContent(string attachmentId, CancellationToken cancellation = default);
		Task<Attachment>						UpdateAttachment(Attachment attachment, UpdateDocumentOptions updOpt);
		/// <summary>
		/// Deletion reports an AttachmentDeleteResult rather than nothing.
		/// </summary>
		Task<AttachmentDeleteResult>			DeleteAttachment(string attachmentId, UpdateDocumentOptions updOpt);
	}
}
