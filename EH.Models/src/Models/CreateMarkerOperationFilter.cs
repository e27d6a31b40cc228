/*
 * Sets the application/json request example for marker creation from BuildMarkerInRequest as
 * built. Unlike MarkerSchemaFilter, it does not first run the marker through the asset model
 * service.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class CreateMarkerOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json", out var media))
			{
				var marker = BuildMarkerInRequest();
				media.Example = marker.ModelToOpenApi();
			}
		}
	}
}
