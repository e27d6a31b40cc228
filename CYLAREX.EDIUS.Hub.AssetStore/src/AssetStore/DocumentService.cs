/*
 * Generic create, read, upsert, JSON-patch, delete and relation service for asset documents of
 * type T. Each write runs inside assetRepo.InBatchAsync, where protected helpers load the stored
 * document through the batch context, carry the stored created, modified, owner and (for Asset)
 * projectId over to the new model, and save it. For documents listing aliasIds, per-alias results
 * are collected as well. All results become Change records, with alias changes nested under the
 * primary change, and are passed to PushChanges. Reads go straight to assetRepo without a batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class DocumentService<T> : AttachmentServiceHelper, IDocumentService<T>, IRelationHolderService
    where T: class, IAssetDocument, IRelationHolder
{
    protected IUriService           uriSvc;
    protected IMetadataNameResolver mdNameResolver;
    protected IJsonPatchService     jsonPatchSvc;

    /// <summary>
    /// Abstract members of AttachmentServiceHelper, supplied here as get-only properties that are
    /// assigned only in the constructor.
    /// </summary>
    protected override IAssetRepository      assetRepo   {get;}
    protected override IAssetModelService    modelSvc    {get;}
    protected override ILogger               logger      {get;}
    protected override IChangeBuffer         changeBuffer{get;}

   public DocumentService (ILogger<DocumentService<T>> logger, IAssetRepository assetRepo, IUriService uriSvc,
        IAssetModelService modelSvc, IMetadataNameResolver mdNameResolver,
        IJsonPatchService jsonPatchSvc, IChangeBuffer changeBuffer)
    {
        this.logger          = logger;
        this.assetRepo       = assetRepo;
        this.uriSvc          = uriSvc;
        this.modelSvc        = modelSvc;
        this.mdNameResolver  = mdNameResolver;
        this.jsonPatchSvc    = jsonPatchSvc;
        this.changeBuffer    = changeBuffer;
    }

    /// <summary>
    /// Returns null when there are no alias results. Otherwise it splits the pairs into two lists
    /// in the same index order, so formerModels[i] matches repoResults[i] when
    /// GetChangesForDocuments receives them.
    /// </summary>
    protected List<Change> GetAliasChanges (ChangeOperation ope, List<UpdateResult> aliasResults)
    {
        List<Change> changes = null;

        if (aliasResults != null) {
            var formerModels = aliasResults.Select(x => x.formerModel).ToList();
            var repoResults  = aliasResults.Select(x => x.repoResult).ToList();
            changes = formerModels.GetChangesForDocuments(ope, repoResults,null,null);
        }
        return changes;
    }

    /// <summary>
    /// Copies alias former models and repo results onto a bulk result, keeping the same order. When
    /// aliasResults is null the result's alias fields are left as they were.
    /// </summary>
    protected void UpdateAliasInBulkResult (DocResult<T> result, List<UpdateResult> aliasResults)
    {
        if (aliasResults != null) {
            result.alias              = aliasResults.Select(x => x.formerModel).ToList();
            result.aliasRepoResults   = aliasResults.Select(x => x.repoResult).ToList();
        }
    }


/// <summary>
/// Overwrites whatever the caller sent for created, modified and owner with the stored values. The
/// IModifiedHolder casts throw if T does not implement that interface.
/// </summary>
protected void RetainProps(T toUpdate, T current)
{
    toUpdate.created = current.created;
    ((IModifiedHolder)toUpdate).modified = ((IModifiedHolder)current).modified;

    toUpdate.owner = current.owner;

    // Retain ProjectId for Asset
    if (toUpdate is Asset a)
    {
        // When current is not an Asset, cur is null and the updated Asset's projectId becomes
        // null.
        var cur = current as Asset;
        a.projectId = cur?.projectId;
    }

}


/// <summary>
/// Upsert keyed by model.id. NoThrowNotFound makes a missing document come back with a null dbDoc,
/// which selects the create path and sets created to true. An existing id takes the update path,
/// which keeps the stored props and returns the former model.
/// </summary>
protected (UpdateResult, List<UpdateResult>) UpdateDocument (IBatchContext context, T model, UpdateDocumentOptions updOpt, out bool created)
{
    UpdateResult           ret          = new ();
    List<UpdateResult>     aliasResults = null;

    using var current = context.GetDocument<T>(model.id, GetDocFlags.NoThrowNotFound);

    if (current.dbDoc == null) {
        modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());
        ret.repoResult = context.CreateDocument(model, updOpt.ToSaveDocFlags());
        created        = true;
    }
    else {
        RetainProps(model, current.model);
        modelSvc.SetupExistingAsset(model, context.Modified);
        (ret.repoResult, ret.formerModel) = context.UpdateDocument(current.dbDoc, model, updOpt.ToSaveDocFlags());
        created    = false;

        // Only the update path collects alias entries. Each entry holds just the alias's current
        // model, read with IgnoreAlias, and its repoResult stays null.
        if (model.aliasIds != null)
            aliasResults   = model.aliasIds.Select(x => new UpdateResult {formerModel = context.GetModel<T>(x, GetDocFlags.NoThrowNotFound | GetDocFlags.IgnoreAlias)}).ToList();
    }
    return (ret, aliasResults);
}

/// <summary>
/// Unlike the upsert, the target must already exist, because GetDocument is called without
/// NoThrowNotFound. The revision check runs before the patch is applied, so a stale docRev changes
/// nothing.
/// </summary>
protected (T, UpdateResult, List<UpdateResult>) PatchDocument (IBatchContext context, string docId, string docRev, JsonElement patch)
{
    UpdateResult           ret          = new ();
    List<UpdateResult>     aliasResults = null;

    using var current = context.GetDocument<T>(docId);

    docRev.ThrowIfRevisionNotMatched(current.model.rev);

    T newModel = jsonPatchSvc.ApplyJsonPatch(current.model, patch);
    // Runs after the patch so that any patch operation on created, modified, owner or projectId is
    // replaced by the stored value.
    RetainProps(newModel, current.model);
    modelSvc.SetupExistingAsset(newModel, context.Modified);

    (ret.repoResult, ret.formerModel) = context.UpdateDocument(current.dbDoc, newModel);

    if (newModel.aliasIds != null)
        aliasResults   = newModel.aliasIds.Select(x => new UpdateResult {formerModel = context.GetModel<T>(x, GetDocFlags.NoThrowNotFound | GetDocFlags.IgnoreAlias)}).ToList();

    return (newModel, ret, aliasResults);
}


/// <summary>
/// The relation check runs before anything is loaded or deleted. With aliases, each alias id is
/// deleted and then the primary is deleted again by id. Without aliases, the already loaded dbDoc
/// is deleted directly.
/// </summary>
protected (UpdateResult, List<UpdateResult>) DeleteDocument (IBatchContext context, string docId, DeleteDocFlags flags)
{
    context.CheckRelationTo(docId);

    using var current = context.GetDocument<T>(docId);

    if (current.model.aliasIds != null) {
        var results = new List<UpdateResult>();

        foreach (var aliasId in current.model.aliasIds) {
            var (repoResult, formerModel) = context.DeleteDocument<T>(aliasId, flags);
            results.Add(new UpdateResult {repoResult = repoResult, formerModel = formerModel});
        }

        var (prim_repoResult, prim_formerModel) = context.DeleteDocument<T>(current.model.id, flags);
        return (new UpdateResult {repoResult = prim_repoResult, formerModel = prim_formerModel}, results);
    }
    else {
        var repoResult = context.DeleteDocument<T>(current.dbDoc, current.model, flags);
        return (new UpdateResult {repoResult = repoResult, formerModel = current.model}, null);
    }
}


/// <summary>
/// Turns the primary delete into one Change. Alias deletions are attached through the changed
/// argument rather than returned as separate top-level changes.
/// </summary>
protected List<Change> DeleteDocumentInBatch(IBatchContext context, string docId, DeleteDocFlags flags)
{
    var (mainResult, aliasResults) = DeleteDocument(context, docId, flags);

    var aliasChanges   = GetAliasChanges(ChangeOperation.Delete, aliasResults);

    var changes        = mainResult.formerModel.GetChangeForDocument(ChangeOperation.Delete, mainResult.repoResult,
                            changed: aliasChanges);
    return changes;

}

/// <summary>
/// Changes the caller's model in place through SetupNewAsset and returns that same instance. The
/// change record is built from the result of the create inside the same batch.
/// </summary>
public async Task<T> CreateDocument (T model, UpdateDocumentOptions updOpt)
{
    IDbOperationResult repoResult = null;

    await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
    {
       modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());
       repoResult = context.CreateDocument<T>(model, updOpt.ToSaveDocFlags());

        var changes = model.GetChangeForDocument(ChangeOperation.Create, repoResult);
        PushChanges(changes);

    }, updOpt.Cancellation).ConfigureAwait(false);

    return model;
}


/// <summary>
/// Reports existence as a non-null model read with NoThrowNotFound.
/// </summary>
public async Task<bool> ExistDocument (string docId)
{
    var exist = await assetRepo.GetModelAsync<T>(docId, GetDocFlags.NoThrowNotFound).ConfigureAwait(false);
    return exist != null;
}


/// <summary>
/// Reads with GetDocFlags.None, unlike ExistDocument. Name resolution receives null when T is not
/// an Asset.
/// </summary>
public async Task<T> GetDocument (string docId, GetDocumentOptions getOpt)
{
    var model = await assetRepo.GetModelAsync<T>(docId, GetDocFlags.None).ConfigureAwait(false);
    mdNameResolver.GetNames(model as Asset, getOpt);

    return model;
}

/// <summary>
/// An id is required because the upsert decides between create and update by looking that id up.
/// </summary>
public async Task<(T, bool created)> UpdateDocument (T model, UpdateDocumentOptions updOpt)
{
    bool                   created = false;

    if (string.IsNullOrEmpty(model.id)) {
        throw new EHubException(EHubError.InvalidArg, "'id' is missing.");
    }

    await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
    {
        // created is written through the out parameter inside the lambda. It then sets both the
        // change operation and the returned flag.
        var (mainResult, aliasResults) = UpdateDocument(context, model, updOpt, out created);

        var ope          = created ? ChangeOperation.Create : ChangeOperation.Update;
        var aliasChanges = GetAliasChanges(ope, aliasResults);

        var changes      = model.GetChangeForDocument(ope, mainResult.repoResult, mainResult.formerModel, changed: aliasChanges);
        PushChanges(changes);
    }, updOpt.Cancellation).ConfigureAwait(false);

    return (model, created);
}


/// <summary>
/// The patched model only exists inside the batch lambda, so it is passed out through the captured
/// modelResult.
/// </summary>
public async Task<T> PatchDocument (string docId, string docRev, JsonElement patch, UpdateDocumentOptions updOpt)
{
    T                      modelResult = default;

    await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
    {
        var (retModel, mainResult, aliasResults) = PatchDocument(context, docId, docRev, patch);
        modelResult = retModel;

        var aliasChanges = GetAliasChanges(ChangeOperation.Update, aliasResults);

        var changes      = retModel.GetChangeForDocument(ChangeOperation.Update, mainResult.repoResult, mainResult.formerModel, changed: aliasChanges);
        PushChanges(changes);
    }, updOpt.Cancellation).ConfigureAwait(false);

    return modelResult;
}


/// <summary>
/// Uses the InBatchAsync overload without a modified argument.
/// </summary>
public async Task DeleteDocument (string docId, CancellationToken cancellation)
{
    await assetRepo.InBatchAsync((context) =>
    {
        var changes = DeleteDocumentInBatch(context, docId, DeleteDocFlags.None);
        PushChanges(changes);
    }, cancellation).ConfigureAwait(false);
}


/// <summary>
/// The loaded model is passed both as the receiver and as the argument of GetRelations.
/// </summary>
public async Task<RelationArrayPatchResult> GetRelations (string resId)
{
    using var resDoc    = await assetRepo.GetDocumentAsync<T>(resId).ConfigureAwait(false);
    return resDoc.model.GetRelations(resDoc.model);
}

/// <summary>
/// The patch outcome comes from the out parameter of PatchRelations and is captured for return. No
/// cancellation token is passed to the batch.
/// </summary>
public async Task<RelationArrayPatchResult> PatchRelations (string resId, RelationArrayPatchRequest patchReq)
{
    RelationArrayPatchResult result = null;

    await assetRepo.InBatchAsync((context) => {
        using var resDoc = context.GetDocument <T>(resId);
        var (repoResult, model) = resDoc.model.PatchRelations(context, resDoc.model, resDoc.dbDoc, patchReq, out result);
        var changes = resDoc.model.GetChangeForDocument(ChangeOperation.Update, repoResult, model);
        PushChanges(changes);
    }).ConfigureAwait(false);

    return result;
}


/// <summary>
/// Pairs a repository result with the model as it was before the operation. After a create
/// formerModel stays null, and alias update entries carry only formerModel.
/// </summary>
protected class UpdateResult
{
    public IDbOperationResult repoResult;
    public T                  formerModel;
}

}
