/*
 * Supplies the reorder request example: a revision, a destination ID and two source IDs. The
 * source IDs are the same two that MoveClipRequestFilter uses as clipIds.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class ReorderRequestFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				// All values are fixed literals, and no ID service or setup step is involved.
				var req = new ReorderRequest
				{
					rev = "1-dadc1f1025504de4b61cfdac50cf6ea6",
					destinationId = "bde4a4aa6a394980aa445878f2ebe923",
					sourceIds = new List<string>
					{
						"61493f8fcd8743e9b21963e23389b61b",
						"f142cd25c2a24db8af07d26f39ddd382",
					}
				};
				schema.Example = req.ModelToOpenApi();
			}
		}
	}
}
