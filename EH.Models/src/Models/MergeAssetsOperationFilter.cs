/*
 * Sets request and 200-response examples for merging assets. The request lists three asset IDs
 * from a pooled ID service. The response builds a fresh service so the same IDs come back, giving
 * the merged asset the first ID and the other two as its aliases. The asset then passes through
 * the asset model setup with the same service before being serialized.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region MergeAssetsOperationFilter
    [ExcludeFromCodeCoverage]
    public class MergeAssetsOperationFilter : AssetSearchExample, IOperationFilter
    {
        /// <summary>
        /// Overrides only asset and association ID creation; each pops the next value from its own
        /// fixed pool.
        /// </summary>
        protected class MergeExampleIDService : ExampleIDService
        {
            private readonly Pool assetIds = new Pool2(
                "6aa592ea08f94d53807bd2a83c8b34ca", "88edb2360a1543ebb89feed5e0651b92", "3f5515bb146a4e7da4c2008da827ef61");
            private readonly Pool assocIds = new Pool2("db36fe1906bd4197a928a8deb80cf442");

            public override string CreateNewAssetID() => assetIds.pop();
            public override string CreateNewAssociationID() => assocIds.pop();
        }

        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            if (operation.TryGetJsonRequestBody(out var req))
            {
                var es = new MergeExampleIDService();

                req.Example = new MergeAssetsRequest()
                {
                    assetIds = new()
                    {
                        es.CreateNewAssetID(),
                        es.CreateNewAssetID(),
                        es.CreateNewAssetID(),
                    }
                }.ModelToOpenApi();
            }

            if (operation.TryGetJsonResponse(200, out var resp))
            {
                // A new instance restarts the pools, so the response repeats the request's ID
                // sequence in the same order.
                var es = new MergeExampleIDService();

                var asset = new Asset()
                {
                    id = es.CreateNewAssetID(),
                    rev = "2-7498491a6bd24427a78fa5ee0e5d4872",
                    assetType = AssetType.Media,
                    metadata = new()
                    {
                        properties = new()
                        {
                            BuildMdProp("name", MetadataType.String, SampleAssetName),
                        }
                    },
                    associations = new()
                    {
                        new() // only original association
                        {
                            type = AssociationType.Original,
                            state = AssociationState.Ready,
                            uri = UriService.PathToUri(SampleMediaUri).ToString()
                        }
                    },
                    aliasIds = new() // multiple aliases
                    {
                        es.CreateNewAssetID(),
                        es.CreateNewAssetID()
                    }
                };
                // Setup receives the same ID service, so any association ID it asks for comes from
                // the association pool; it also gets SampleDateTime as the setup time.
                GetAssetModelService(es).SetupNewAsset(asset, SampleDateTime, AssetModelSetupFlags.None);

                resp.Example = asset.ModelToOpenApi();
            }
        }
    }
    #endregion
}
