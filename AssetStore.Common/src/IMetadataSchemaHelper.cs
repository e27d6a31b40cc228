/*
 * Manages the combined built-in and custom metadata schemas and the search data schemas derived
 * from them. Initialize takes the built-in schemas, the custom schema document and the delegates
 * that build search schemas. UpdateCustomSchema takes a new custom document, and both return the
 * resulting schema list.
 */
using System;
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
	/// <summary>
	/// MetadataSchemaListを管理、テレメトリ送信時のschemaId/propertyKeyからNameを取得する場合はこのヘルパーを使用する
	/// </summary>
	public interface IMetadataSchemaHelper
	{
		List<MetadataSchema> Initialize(IEnumerable<MetadataSchema> builtInSchemas, MetadataSchemaDocument customSchema, IList<GetSearchDataSchemaListDelegate> getSearchDataSchemaList);
		List<MetadataSchema> UpdateCustomSchema(MetadataSchemaDocument customSchema);

		MetadataSchemaList GetMetadataSchemaList(bool? isCustom);
		/// <summary>
		/// onPatched is called with the patched custom document and the resulting schema list.
		/// </summary>
		MetadataSchemaList PatchCustomMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq, bool? isCustom, System.Action<MetadataSchemaDocument, List<MetadataSchema>> onPatched);

		List<SearchDataSchema> GetSearchSchemas(int index);
		/// <summary>
		/// Looks up one search schema by index and propertyKey, and returns null when no schema
		/// matches.
		/// </summary>
		SearchDataSchema? FindSearchSchema(int index, string propertyKey);
	}
}
