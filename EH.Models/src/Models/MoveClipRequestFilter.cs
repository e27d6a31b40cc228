/*
 * Supplies the move-clip request schema example: a revision string plus one operation that moves
 * two clip IDs into a destination bin. All values are fixed literals.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class MoveClipRequestFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				var req = new MoveClipRequest
				{
					rev = "1-0d4ef6a7ab6a42969a34319c12da02a3",
					operations = new List<MoveClipOperation>
					{
						new MoveClipOperation
						{
							// This destination matches the bin ID in
							// ProjectElementArrayPatchResultFilter, and the two clip IDs match the
							// sourceIds in ReorderRequestFilter.
							destinationBinId = "158f09249f2c47818004478c3982b51f",
							clipIds = new List<string>
							{
								"61493f8fcd8743e9b21963e23389b61b",
								"f142cd25c2a24db8af07d26f39ddd382",
							}
						}
					}
				};
				schema.Example = req.ModelToOpenApi();
			}
		}
	}
}
