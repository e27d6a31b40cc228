/*
 * Swagger operation filter that adds example bodies to the check-asset-update operation. The
 * request example lists one asset with a revision and a modified time one day before the sample
 * time. The 200 response example lists that same asset with a revision and the sample time itself.
 * Each example is set only when the operation has a JSON request body or a JSON 200 response.
 */
using Microsoft.OpenApi;
using System.Diagnostics.CodeAnalysis;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region CheckAssetUpdateOperationFilter
    [ExcludeFromCodeCoverage]
    public class CheckAssetUpdateOperationFilter : AssetExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // The ID is drawn once, outside both branches, so the request and the response refer
            // to the same asset.
            var es = new AssetExampleIDService();
            var ID = es.CreateNewAssetID();
            if (operation.TryGetJsonRequestBody(out var req)){
                var b = new CheckAssetUpdateRequest()
                {
                    assets = new()
                    {
                        new()
                        {
                            id = ID,
                            rev = es.CreateNewAssetRevision(),
                            modified = SampleDateTime.AddDays(-1),
                        },
                    },
                };
                req.Example = b.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                var result = new CheckAssetUpdateResult()
                {
                    assets = new()
                    {
                        new CheckAssetUpdateResultItem()
                        {
                            // The response revision comes from a second call to the service, and
                            // its modified time is one day later than the time in the request.
                            id = ID,
                            rev = es.CreateNewAssetRevision(),
                            modified = SampleDateTime,
                        },
                    },
                };

                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion
}
