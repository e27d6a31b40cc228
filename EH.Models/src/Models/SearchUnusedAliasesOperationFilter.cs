/*
 * Sets examples for two alias maintenance operations that take the same paged search query,
 * starting at 0 with up to 10 results. The search operation answers with a page holding one alias
 * asset that points at another asset through aliasOf. The compact operation answers with only a
 * count.
 */
using Microsoft.OpenApi;
using System.Diagnostics.CodeAnalysis;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region SearchUnusedAliasesOperationFilter
    [ExcludeFromCodeCoverage]
    public class SearchUnusedAliasesOperationFilter : AssetSearchExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            if (operation.TryGetJsonRequestBody(out var req)){
                var search = new SearchQuery()
                {
                    startAt = 0,
                    maxResults = 10,
                };
                req.Example = search.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // The asset has no type, metadata or associations; only identity, times and
                // aliasOf are shown for an alias entry.
                var asset = new Asset()
                {
                    id = "bff152667fde48dbad8a5abcc26fc165",
                    rev = "2-4bc581b7889843c9bab90f131479905a",
                    created = SampleDateTime,
                    modified = SampleDateTime,
                    aliasOf = "1739926e44ea41d9a521f2126533dc53"
                };
                // total is 1 to match the single asset in the page.
                var result = new AssetSearchResult()
                {
                    startAt = 0,
                    total = 1,
                    assets = [asset]
                };

                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion

    #region CompactUnusedAliasesOperationFilter
    [ExcludeFromCodeCoverage]
    public class CompactUnusedAliasesOperationFilter : AssetSearchExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            if (operation.TryGetJsonRequestBody(out var req))
            {
                // Same paging as the search request, so both operations accept identical query
                // bodies.
                var search = new SearchQuery()
                {
                    startAt = 0,
                    maxResults = 10,
                };
                req.Example = search.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // Only a total is returned, here 1, matching the one alias in the search example.
                var result = new CountResult()
                {
                    total = 1
                };

                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion
}
