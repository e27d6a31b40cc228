/*
 * Supplies the relation array patch result example: a revision and one media relation built from
 * the first asset ID of a fresh RelationArrayExampleIDService. Unlike the request example,
 * BuildRelation gets SampleDateTime as its last argument instead of null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class RelationArrayPatchResultFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				var idService = new RelationArrayExampleIDService();
				var result = new RelationArrayPatchResult
				{
					rev = "2-15ddaa34c8ba4765ad8fd5d5568e516a",
					results = new List<Relation>
					{
						BuildRelation(idService.CreateNewAssetID(), RelationType.Media, null, SampleDateTime),
					}
				};
				schema.Example = result.ModelToOpenApi();
			}
		}
	}
}
