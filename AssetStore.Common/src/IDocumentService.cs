/*
 * Generic create, exists, get, update, patch and delete contract for a type T, which must be a
 * class implementing IAssetDocument. It also carries relation reads and patches through
 * IRelationHolderService.
 */
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IDocumentService<T> : IRelationHolderService where T : class, IAssetDocument
    {
        Task<T> CreateDocument(T model, UpdateDocumentOptions updOpt);
        Task<bool> ExistDocument(string docId);
        Task<T> GetDocument(string docId, GetDocumentOptions getOpt);
        /// <summary>
        /// The isUpdated flag comes back with the document, so callers can branch on it without
        /// comparing models.
        /// </summary>
        Task<(T doc, bool isUpdated)> UpdateDocument(T model, UpdateDocumentOptions updOpt);
        Task<T> PatchDocument(string docId, string docRev, JsonElement patch, UpdateDocumentOptions updOpt);
        Task DeleteDocument(string docId, CancellationToken cancellation = default);
    }
}
