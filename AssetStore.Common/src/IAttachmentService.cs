/*
 * Works on attachments by their own id: it reads the record or the content, updates it and deletes
 * it.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IAttachmentService
    {
        Task<Attachment> GetAttachment(string attachmentId, CancellationToken cancellation = default);
        /// <summary>
        /// Returns the media type and the content stream together as a named tuple.
        /// </summary>
        Task<(string MediaType, Stream Content)> GetAttachmentContent(string attachmentId, CancellationToken cancellation = default);
        Task<Attachment> UpdateAttachment(Attachment attachment, UpdateDocumentOptions updOpt);
        Task<AttachmentDeleteResult> DeleteAttachment(string attachmentId, UpdateDocumentOptions updOpt);
    }
}
