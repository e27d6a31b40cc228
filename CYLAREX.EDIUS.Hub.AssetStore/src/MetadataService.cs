/*
 * Serves metadata schemas from the asset repository and patches the custom ones inside a single
 * repository batch. The differences between the schemas before and after the patch are published
 * through the inherited PushChanges.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class MetadataService : ChangeNotifyHelper, IMetadataService
    {
        protected IAssetRepository assetRepo;
        protected override ILogger logger { get; }
        protected override IChangeBuffer changeBuffer { get; }

        public MetadataService(ILogger<MetadataService> logger, IAssetRepository assetRepo, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.assetRepo = assetRepo;
            this.changeBuffer = changeBuffer;
        }

        public Task<MetadataSchemaList> GetMetadataSchemas(bool? isCustom)
        {
            return assetRepo.GetMetadataSchemasAsync(isCustom);
        }

        public async Task<MetadataSchemaList> PatchMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq)
        {
            MetadataSchemaList patchResult = default!;
            await assetRepo.InBatchAsync(context =>
            {
                bool isCust = true;
                var schemaBefore = context.GetMetadataSchemas(isCust);
                // Clones each schema before patching, so the before snapshot keeps its old values
                // for GetChanges to compare against.
                schemaBefore.schemas = schemaBefore.schemas.Select(x => x.Clone() as MetadataSchema).ToList()!;
                patchResult = context.PatchCustomMetadataSchemas(patchReq, isCust);
                var changes = patchResult.GetChanges(schemaBefore);
                PushChanges(changes);
            }).ConfigureAwait(false);
            // patchResult is only set inside the batch callback, so this relies on InBatchAsync
            // having run it before completing.
            return patchResult;
        }
    }
}
