using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public interface IRelationHolderService
	{
		/// <summary>
		/// resId may be an asset, project or bin id.
		/// </summary>
		Task<RelationArrayPatchResult>            GetRelations(string resId /*asset_id or project_id or bin_id*/);
		/// <summary>
		/// Returns the same result type as GetRelations, so callers can read the relations back
		/// after a patch.
		/// </summary>
		Task<RelationArrayPatchResult>            PatchRelations(string resId /*asset_id or project_id or bin_id*/, RelationArrayPatchRequest patchReq);
	}
}
