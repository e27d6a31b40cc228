/*
 * Swagger operation filters that add example bodies to two clip search operations. The first
 * builds a request that joins a name-contains condition and an exact match on the original
 * association URI with And, sorted by name ascending. Its 200 response holds one clip set up
 * against one media asset. The second builds a request that groups by name and a response listing
 * two groups with their counts. In both, each example is set only when the operation has a JSON
 * request body or a JSON 200 response.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

using CYLAREX.EDIUS.Hub.Models.Search;
using static CYLAREX.EDIUS.Hub.Models.Search.Operator;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region SearchClipsOperationFilter
    [ExcludeFromCodeCoverage]
    public class SearchClipsOperationFilter : AssetSearchExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // The same name is used in the Contains condition and as the clip's name property, so
            // the clip in the response matches the query.
            var name = "Sample";
            // Computed once so the query condition and the original association in the response
            // carry the same URI, which is what a match on that key looks like.
            var uri = UriService.PathToUri(SampleMediaUri).ToString();

            if (operation.TryGetJsonRequestBody(out var req))
            {
                // query and orderBy are turned into JSON elements before they are assigned, so the
                // request model holds them as raw JSON and not as typed search objects.
                var search = new ClipSearchRequest()
                {
                    startAt = 0,
                    maxResults = 10,

                    // 'where'
                    query = new Combination()
                    {
                        ope = And,
                        children = new()
                        {
                            new Condition { ope = Contains, name = Constants.Search.Clip.NameKey, value = name.ObjectToJsonElement() },
                            new Condition { ope = Eq, name = Constants.Search.Clip.OriginalAssociationUriKey, value = uri.ObjectToJsonElement() },
                        }
                    }.ToJsonElement(),

                    // ascending name
                    orderBy = new List<Dictionary<string, Search.Direction>>
                    {
                        new() { [Constants.Search.Clip.NameKey] = Search.Direction.Asc }
                    }.ObjectToJsonElement()
                };

                req.Example = search.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // No ID is set here. SetupNewAsset is expected to supply it from the example ID
                // service.
                var asset = new Asset()
                {
                    assetType = AssetType.Media,
                    associations = new()
                    {
                        new()
                        {
                            type = AssociationType.Original,
                            state = AssociationState.Ready,
                            uri = uri
                        }
                    }
                };

                // The clip's name goes in through BuildMdProp under the clip name property
                // constant, the same value the request searches on.
                var clip = new Clip()
                {
                    clipType = ClipType.Media,
                    metadata = new()
                    {
                        properties = new()
                        {
                            BuildMdProp(Constants.Search.Clip.Properties.Name, MetadataType.String, name)
                        },
                    },
                };

                // The same service is passed to both setup calls, so the asset and the clip draw
                // IDs from one sequence. The asset must be set up first, because the clip is set
                // up against it.
                var es = new AssetSearchExampleIDService();
                GetAssetModelService(es).SetupNewAsset(asset, SampleDateTime, AssetModelSetupFlags.None);
                GetAssetModelService(es).SetupNewClip(clip, asset, SampleDateTime);

                // total is 1 to agree with the single entry in clips. That entry is the clip with
                // its asset's information added by AddAssetInfo.
                var result = new ClipSearchResult()
                {
                    startAt = 0,
                    total = 1,
                    clips = new() { clip.AddAssetInfo(asset) },
                };

                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion

    #region ClipSearchGroupByOperationFilter
    [ExcludeFromCodeCoverage]
    public class ClipSearchGroupByOperationFilter : AssetSearchExample, IOperationFilter
    {
        /// <summary>
        /// The request keeps clips whose name contains "Sam" and groups them by that one key, so
        /// each result value is a one-element array.
        /// </summary>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            if (operation.TryGetJsonRequestBody(out var req))
            {
                // The query here is a bare Condition with no Combination around it.
                var search = new AssetSearchGroupRequest()
                {
                    startAt = 0,
                    maxResults = 10,

                    query = new Condition()
                    {
                        ope = Contains,
                        name = Constants.Search.Clip.NameKey,
                        value = "Sam".ObjectToJsonElement(),
                    }.ToJsonElement(),

                    groupBy = new()
                    {
                        Constants.Search.Clip.NameKey,
                    },
                };
                req.Example = search.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // total counts groups, not clips, so it is 2 even though the counts add up to 3.
                var result = new AssetSearchGroupResult()
                {
                    startAt = 0,
                    total = 2,
                    results = new()
                    {
                        new() { value = new []{ "Sample".ObjectToJsonElement() }, count = 1 },
                        new() { value = new []{ "Sample1".ObjectToJsonElement() }, count = 2 },
                    },
                };

                // Both group values start with "Sam", so each one satisfies the request's Contains
                // condition.
                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion
}
