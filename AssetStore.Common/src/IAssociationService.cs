/*
 * Covers the association lifecycle. An association is created under an asset id, and is then
 * addressed by its own id for existence checks, reads, updates, JSON patches and deletes. Query,
 * count and bulk calls round it out, and metadata and attachment handling come from the holder
 * contracts it extends.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IAssociationService : IMetadataHolderService, IAttachmentHolderService
    {
        /// <summary>
        /// The owning asset id is passed separately from the association model.
        /// </summary>
        Task<Association> CreateAssociation(string assetId, Association association, UpdateDocumentOptions updOpt);
        Task<bool> ExistAssociation(string associationId);
        Task<Association> GetAssociation(string associationId, GetDocumentOptions getOpt);
        Task<Association> UpdateAssociation(Association association, UpdateDocumentOptions updOpt);
        Task<Association> PatchAssociation(string associationId, string rev, JsonElement patch, UpdateDocumentOptions updOpt);
        Task DeleteAssociation(string associationId, UpdateDocumentOptions updOpt);

        Task<List<Association>> QueryAssociations(QueryAssociationsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt);
        Task<CountResult> CountAssociations(QueryAssociationsExpressionSet exp);

        Task<AssociationBulkResponse> BulkOperation(AssociationBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt);
    }
}
