/*
 * Builds Swagger examples for a group-by search operation: a request that groups assets by name
 * under a StartsWith condition, and a 200 response listing two groups with their counts. The
 * request body and the response are filled independently, each only when TryGetJsonRequestBody or
 * TryGetJsonResponse finds a JSON entry for it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class SearchGroupByOperationFilter : AssetSearchExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			if (operation.TryGetJsonRequestBody(out var reqMedia))
			{
				// A StartWith prefix of "Sam" matches both group values, Sample and Sample1.
				var req = new AssetSearchGroupRequest
				{
					startAt = 0,
					maxResults = 10,
					query = new Models.Search.Condition
					{
						ope = Models.Search.Operator.StartsWith,
						name = "asset:metadata:name",
						value = "Sam".ObjectToJsonElement(),
					}.ToJsonElement(),
					groupBy = new List<string> { "asset:metadata:name" },
				};
				reqMedia.Example = req.ModelToOpenApi();
			}

			// Only the 200 response gets an example, and other status codes are left as they are.
			if (operation.TryGetJsonResponse(200, out var rspMedia))
			{
				// total is 2, matching the two group items, while their counts add up to 3 assets.
				var result = new AssetSearchGroupResult
				{
					startAt = 0,
					total = 2,
					results = new List<SearchGroupItem>
					{
						new SearchGroupItem
						{
							// Each value array holds one element per groupBy key; one key here
							// gives one element each.
							value = new JsonElement[] { "Sample".ObjectToJsonElement() },
							count = 1,
						},
						new SearchGroupItem
						{
							value = new JsonElement[] { "Sample1".ObjectToJsonElement() },
							count = 2,
						},
					}
				};

				rspMedia.Example = result.ModelToOpenApi();
			}
		}
	}
}
