/*
 * Sets request and 200-response examples for the project-update check. Four asset IDs (project,
 * timeline sequence, bin, smart bin) are created once and shared by both examples, so the response
 * describes the same items the request lists. The request gives each item a modified time one day
 * before SampleDateTime. The response returns each item with SampleDateTime and a fresh revision,
 * showing the server copy as newer.
 */
using Microsoft.OpenApi;
using System.Diagnostics.CodeAnalysis;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region CheckProjectUpdateOperationFilter
    [ExcludeFromCodeCoverage]
    public class CheckProjectUpdateOperationFilter : AssetExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // The IDs are drawn before either branch runs, in this order, so both examples see
            // identical values even when only one of them is set.
            var es = new ProjectExampleIDService();
            var ID = es.CreateNewAssetID();
            var tlID = es.CreateNewAssetID();
            var binID = es.CreateNewAssetID();
            var smID = es.CreateNewAssetID();
            if (operation.TryGetJsonRequestBody(out var req))
            {
                // Request items carry only id and modified time; revisions appear only in the
                // result.
                var b = new CheckProjectUpdateRequest()
                {
                    id = ID,
                    modified = SampleDateTime.AddDays(-1),
                    tlsequences = new()
                    {
                        new()
                        {
                            id = tlID,
                            modified = SampleDateTime.AddDays(-1),
                        },
                    },
                    bins = new()
                    {
                        new()
                        {
                            id = binID,
                            modified = SampleDateTime.AddDays(-1),
                        }
                    },
                    smartBins = new()
                    {
                        new()
                        {
                            id = smID,
                            modified = SampleDateTime.AddDays(-1),
                        }
                    },
                };
                req.Example = b.ModelToOpenApi();
            }

            // Only a JSON body on status 200 gets the result example.
            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // Revisions are requested from the service in the order project, timeline
                // sequence, bin, smart bin, with one call per item.
                var result = new CheckProjectUpdateResult()
                {
                    id = ID,
                    rev = es.CreateNewAssetRevision(),
                    modified = SampleDateTime,
                    tlsequences = new()
                    {
                        new()
                        {
                            id = tlID,
                            rev = es.CreateNewAssetRevision(),
                            modified = SampleDateTime,
                        },
                    },
                    bins = new()
                    {
                        new()
                        {
                            id = binID,
                            rev = es.CreateNewAssetRevision(),
                            modified = SampleDateTime,
                        }
                    },
                    smartBins = new()
                    {
                        new()
                        {
                            id = smID,
                            rev = es.CreateNewAssetRevision(),
                            modified = SampleDateTime,
                       }
                    },
                };

                resp.Example = result.ModelToOpenApi();
            }
        }
    }
    #endregion
}
