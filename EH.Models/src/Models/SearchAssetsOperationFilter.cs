/*
 * Sets both the request and the 200 response examples for asset search. The request asks for the
 * first 10 assets whose name equals Sample and whose original association URI matches a sample
 * file path, ordered by name ascending. The response shows one such asset. Both share the name and
 * uri locals, so the example result satisfies the example query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Nodes;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class SearchAssetsOperationFilter : AssetSearchExample, IOperationFilter
	{
		public void Apply(OpenApiOperation operation, OperationFilterContext context)
		{
			var name = "Sample";
			var uri = UriService.PathToUri(@"C:\VideoMedia.mxf").ToString();

			// Request and response are handled independently, so if either body is absent only the
			// other gets an example.
			if (operation.TryGetJsonRequestBody(out var reqMedia))
			{
				var req = new AssetSearchRequest
				{
					startAt = 0,
					maxResults = 10,
					query = new Combination
					{
						ope = Models.Search.Operator.And,
						children = new List<Operation>
						{
							new Condition
							{
								ope = Models.Search.Operator.Eq,
								name = "asset:metadata:name",
								value = name.ObjectToJsonElement(),
							},
							new Condition
							{
								ope = Models.Search.Operator.Eq,
								name = "association:Original:uri",
								value = uri.ObjectToJsonElement(),
							}
						}
					}.ToJsonElement(),
					orderBy = new object[]
					{
						new Dictionary<string, object>
						{
							{ "asset:metadata:name", Models.Search.Direction.Asc },
						},
					}.ObjectToJsonElement(),
				};

				reqMedia.Example = req.ModelToOpenApi();
			}

			if (operation.TryGetJsonResponse(200, out var rspMedia))
			{
				var asset = new Asset
				{
					rev = "1-4139d9fda1af4a48b96ef6d472de65bd",
					assetType = AssetType.Media,
					metadata = new Metadata
					{
						properties = new List<MetadataProperty>
						{
							BuildMdProp("name", MetadataType.String, name),
						}
					},
					associations = new List<Association>
					{
						new Association
						{
							type = AssociationType.Original,
							state = AssociationState.Ready,
							uri = uri,
						}
					},
				};
				var example = new AssetSearchExampleIDService();
				// The asset goes through the asset model service with the search ID service and
				// SampleDateTime before it is wrapped, so the example shows it after setup.
				GetAssetModelService(example).SetupNewAsset<Asset>(asset, SampleDateTime, AssetModelSetupFlags.None);

				var result = new AssetSearchResult
				{
					startAt = 0,
					total = 1,
					assets = new List<Asset>
					{
						asset,
					}
				};
				rspMedia.Example = result.ModelToOpenApi();
			}
		}
	}
}
