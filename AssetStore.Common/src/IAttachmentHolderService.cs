/*
 * Gives any service that owns attachments one call to create an attachment under a resource
 * identified by resId.
 */
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IAttachmentHolderService
    {
        Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt);
    }
}
