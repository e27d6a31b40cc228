/*
 * Reads and patches the metadata properties of a resource by id, returning a patch result that may
 * be null.
 */
using System;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public interface IMetadataHolderService
    {
        public Task<MetadataPropArrayPatchResult?> GetMetadataProperties(string resId, GetDocumentOptions getOpt);

        public Task<MetadataPropArrayPatchResult?> PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt);

        /// <summary>
        /// Default overloads accept a parentId but ignore it and forward to the id-only methods;
        /// implementers needing the parent must override them.
        /// </summary>
        public Task<MetadataPropArrayPatchResult?> GetMetadataProperties(string resId, string parentId, GetDocumentOptions getOpt)
        {
            return GetMetadataProperties(resId, getOpt);
        }

        public Task<MetadataPropArrayPatchResult?> PatchMetadataProperties(string resId, string parentId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt)
        {
            return PatchMetadataProperties(resId, patchReq, modified, getOpt);
        }
    }
}
