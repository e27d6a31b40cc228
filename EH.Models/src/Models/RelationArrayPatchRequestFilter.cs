/*
 * Supplies the relation array patch request example: a revision plus two array patches, an upsert
 * of a media relation and a removal. Each relation is built with BuildRelation from an asset ID
 * drawn from RelationArrayExampleIDService.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class RelationArrayPatchRequestFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				var idService = new RelationArrayExampleIDService();
				var req = new RelationArrayPatchRequest
				{
					rev = "1-0d4ef6a7ab6a42969a34319c12da02a3",
					patches = new List<ArrayPatch<Relation>>
					{
						new ArrayPatch<Relation>
						{
							// The two CreateNewAssetID calls run in list order, so the upsert gets
							// the first ID returned and the removal the second. The removal passes
							// null for the relation type.
							ope = ArrayPatchOperation.Upsert,
							value = BuildRelation(idService.CreateNewAssetID(), RelationType.Media, null, null),
						},
						new ArrayPatch<Relation>
						{
							ope = ArrayPatchOperation.Remove,
							value = BuildRelation(idService.CreateNewAssetID(), null, null, null),
						},
					}
				};
				schema.Example = req.ModelToOpenApi();
			}
		}
	}
}
