/*
 * Declares the service that reads metadata schemas, optionally narrowed by isCustom, and applies
 * patches to them.
 */
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;



namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// メタデータのサービス
	/// </summary>
	public interface IMetadataService
	{
		Task<MetadataSchemaList>  GetMetadataSchemas(bool? isCustom);
		Task<MetadataSchemaList>  PatchMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq);
	}
}
