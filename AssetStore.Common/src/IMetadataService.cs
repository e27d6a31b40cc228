/*
 * Reads and patches lists of metadata schemas.
 */
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMetadataService
    {
        /// <summary>
        /// isCustom is a nullable filter, so callers can pass true, false or leave it unset.
        /// </summary>
        Task<MetadataSchemaList> GetMetadataSchemas(bool? isCustom);
        Task<MetadataSchemaList> PatchMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq);
    }
}
