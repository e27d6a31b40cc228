/*
 * Contract for reading and patching the metadata property array of a resource by id.
 */
using System;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMetadataHolderService
    {
        Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt);
        Task<MetadataPropArrayPatchResult> PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt);

        /// <summary>
        /// The default implementations ignore parentId and forward to the overloads without it, so
        /// implementers override these only when the parent matters.
        /// </summary>
        Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, string parentId, GetDocumentOptions getOpt) { return GetMetadataProperties(resId, getOpt); }
        Task<MetadataPropArrayPatchResult> PatchMetadataProperties(string resId, string parentId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt) { return PatchMetadataProperties(resId, patchReq, modified, getOpt); }
    }
}
