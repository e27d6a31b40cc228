/*
 * Sets the application/json request example for clip creation from BuildClipInRequest as built.
 * Unlike ClipSchemaFilter, it does not first run the clip through the asset model service.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class CreateClipOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json", out var media))
			{
				var clip = BuildClipInRequest();
				media.Example = clip.ModelToOpenApi();
			}
		}
	}
}
