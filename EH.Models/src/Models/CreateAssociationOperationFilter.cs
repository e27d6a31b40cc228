/*
 * Sets the application/json request example for association creation from
 * BuildAssociationInRequest, converted with ModelToOpenApi. Operations without that media type are
 * left unchanged, and no setup step runs.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class CreateAssociationOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json", out var media))
			{
				var assoc = BuildAssociationInRequest();
				media.Example = assoc.ModelToOpenApi();
			}
		}
	}
}
