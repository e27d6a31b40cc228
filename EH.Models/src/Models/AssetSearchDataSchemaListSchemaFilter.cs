/*
 * Supplies the example for the asset search data-schema list: a list with one entry that describes
 * the sortable string field asset:metadata:name and the seven operators it accepts.
 * SearchAssetsOperationFilter queries and sorts on the same key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class AssetSearchDataSchemaListSchemaFilter : AssetSearchExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			// Schemas that are not concrete OpenApiSchema instances get no example and are left
			// unchanged.
			if (schema != null)
			{
				var list = new AssetSearchDataSchemaList
				{
					new SearchDataSchema
					{
						name = "Name",
						key = "asset:metadata:name",
						type = SearchDataType.String,
						isSortable = true,
						operators = new List<Operator>
						{
							Operator.Eq,
							Operator.Ne,
							Operator.Contains,
							Operator.Exists,
							Operator.EndsWith,
							Operator.StartsWith,
							Operator.In,
						},
					},
				};

				schema.Example = list.ModelToOpenApi();
			}
		}
	}
}
