/*
 * Sets the application/json-patch+json example for asset patching to one replace of /name with
 * SampleAssetName. It is wrapped in an array because a JSON Patch document is a list of
 * operations.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class PatchAssetOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json-patch+json", out var media))
			{
				media.Example = new object[] { CommonExample.BuildJsonPatch("replace", "/name", SampleAssetName) }.ModelToOpenApi();
			}
		}
	}
}
