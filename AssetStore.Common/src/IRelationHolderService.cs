/*
 * Lets a service read and patch the relations of a resource by its id. Both calls return a
 * RelationArrayPatchResult.
 */
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IRelationHolderService
    {
        Task<RelationArrayPatchResult> GetRelations(string resId);
        Task<RelationArrayPatchResult> PatchRelations(string resId, RelationArrayPatchRequest patchReq);
    }
}
