/*
 * Sets the application/json-patch+json example for marker patching to one replace of /comment with
 * SampleMarkerName. It is wrapped in an array because a JSON Patch document is a list of
 * operations.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class PatchMarkerOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json-patch+json", out var media))
			{
				media.Example = new object[] { CommonExample.BuildJsonPatch("replace", "/comment", SampleMarkerName) }.ModelToOpenApi();
			}
		}
	}
}
