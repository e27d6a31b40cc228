/*
 * Sets the request and 200 response examples for the URI conflict search. The request queries
 * assets whose original association URI starts with the URI of the C:\ root. The response is a
 * grouped result: each group holds its value as a one-element JSON array and a count.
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
	public class SearchUriConflictsOperationFilter : AssetSearchExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			// Request and response are handled independently; an operation lacking either body
			// still gets the other example.
			if (operation.TryGetJsonRequestBody(out var reqMedia))
			{
				var req = new SearchQuery
				{
					startAt = 0,
					maxResults = 10,
					query = new Models.Search.Condition
					{
						ope = Models.Search.Operator.StartsWith,
						name = "association:Original:uri",
						value = UriService.PathToUri(@"C:\").ToString().ObjectToJsonElement(),
					}.ToJsonElement(),
				};
				reqMedia.Example = req.ModelToOpenApi();
			}

			if (operation.TryGetJsonResponse(200, out var rspMedia))
			{
				var result = new AssetSearchGroupResult
				{
					startAt = 0,
					total = 2,
					results = new List<SearchGroupItem>
					{
						new SearchGroupItem
						{
							value = new JsonElement[] {
								UriService.PathToUri(@"C:\VideoMedia.mxf").ToString().ObjectToJsonElement()
							},
							count = 2,
						},
						new SearchGroupItem
						{
							value = new JsonElement[] {
								UriService.PathToUri(@"C:\VideoMedia2.mxf").ToString().ObjectToJsonElement()
							},
							count = 2,
						},
					}
				};

				rspMedia.Example = result.ModelToOpenApi();
			}
		}
	}
}
