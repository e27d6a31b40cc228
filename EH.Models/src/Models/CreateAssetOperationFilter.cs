/*
 * Sets the asset creation request example to AssetInRequest with SampleAssetName. Only the
 * application/json media type gets it; other content types keep their examples.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class CreateAssetOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json", out var media))
			{
				media.Example = AssetInRequest(SampleAssetName);
			}
		}
	}
}
