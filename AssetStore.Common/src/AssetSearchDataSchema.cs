/*
 * Declares the contract that builds search data schemas from metadata schemas: one list for assets
 * and one for clips.
 */
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub
{
	public delegate List<SearchDataSchema> GetSearchDataSchemaListDelegate(IList<MetadataSchema> schemas);


	public interface IAssetSearchDataSchemaHelper
	{
		List<SearchDataSchema>  InitAssetSearchDataSchemaList(IList<MetadataSchema> allSchemas);
		List<SearchDataSchema>  InitClipSearchDataSchemaList(IList<MetadataSchema> allSchemas);
	}
}
