/*
 * Sets the application/json request example for project creation to ProjectInRequest with a fixed
 * project name. Operations whose request body lacks that media type are left unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class CreateProjectOperationFilter : AssetExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.RequestBody.Content.TryGetValue("application/json", out var media))
			{
				media.Example = ProjectInRequest("News-2020-0202");
			}
		}
	}
}
