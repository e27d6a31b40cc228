/*
 * Provides create, read, update, patch, delete and relation operations for asset documents of type
 * T, running each write inside a repository batch. Each public write opens a batch with
 * assetRepo.InBatchAsync and does the document work through the batch context. It then builds
 * Change records for the document and any alias documents and pushes them with PushChanges from
 * inside the batch callback. The protected helpers take an IBatchContext and return repository
 * results with former models instead of pushing, so they can be reused inside larger batches.
 * Updates and patches keep the stored created, modified, owner and, for assets, projectId values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
  public class DocumentService<T> : AttachmentServiceHelper, IDocumentService<T>, IRelationHolderService
      where T : class, IAssetDocument, IRelationHolder
  {
    protected IUriService uriSvc;
    protected IMetadataNameResolver mdNameResolver;
    protected IJsonPatchService jsonPatchSvc;

    protected override IAssetRepository assetRepo { get; }
    protected override IAssetModelService modelSvc { get; }
    protected override ILogger logger { get; }
    protected override IChangeBuffer changeBuffer { get; }

    public DocumentService(
        ILogger<DocumentService<T>> logger,
        IAssetRepository assetRepo,
        IUriService uriSvc,
        IAssetModelService modelSvc,
        IMetadataNameResolver mdNameResolver,
        IJsonPatchService jsonPatchSvc,
        IChangeBuffer changeBuffer)
    {
      this.logger = logger;
      this.assetRepo = assetRepo;
      this.uriSvc = uriSvc;
      this.modelSvc = modelSvc;
      this.mdNameResolver = mdNameResolver;
      this.jsonPatchSvc = jsonPatchSvc;
      this.changeBuffer = changeBuffer;
    }

    /// <summary>
    /// Pairs a write's repository result with the model as it was before the write. For alias
    /// entries built during update or patch, repoResult stays null and formerModel is the alias as
    /// read after the main write.
    /// </summary>
    protected class UpdateResult
    {
      public IDbOperationResult repoResult;
      public T formerModel;
    }

    /// <summary>
    /// Returns null when there are no aliases; otherwise the models and repository results are
    /// passed in matching order to build the alias changes.
    /// </summary>
    protected List<Change> GetAliasChanges(ChangeOperation ope, List<UpdateResult> aliasResults)
    {
      List<Change> aliasChanges = null;
      if (aliasResults != null)
      {
        var aliasModels = aliasResults.Select(x => x.formerModel).ToList();
        var aliasRepoResults = aliasResults.Select(x => x.repoResult).ToList();
        aliasChanges = aliasModels.GetChangesForDocuments(ope, aliasRepoResults);
      }
      return aliasChanges;
    }

    /// <summary>
    /// Leaves the bulk result's alias fields untouched when aliasResults is null.
    /// </summary>
    protected void UpdateAliasInBulkResult(DocResult<T> result, List<UpdateResult> aliasResults) 
    {
      if (aliasResults != null)
      {
        result.alias = aliasResults.Select(x => x.formerModel).ToList();
        result.aliasRepoResults = aliasResults.Select(x => x.repoResult).ToList();
      }
    }

    /// <summary>
    /// Overwrites the incoming values with the stored ones so callers cannot change them through an
    /// update or patch. projectId is copied only when T is an Asset, and becomes null if the stored
    /// document is not one.
    /// </summary>
    protected void RetainProps(T toUpdate, T current)
    {
      toUpdate.created = current.created;
      toUpdate.modified = current.modified;
      toUpdate.owner = current.owner;
      if (toUpdate is Asset toAsset)
        toAsset.projectId = (current as Asset)?.projectId;
    }

    /// <summary>
    /// Upsert keyed by model.id. If no non-deleted document exists, the model is set up as new,
    /// created and created is set true. Otherwise stored properties are kept, the model is set up
    /// as existing, the document is updated and the former model is captured. Alias entries are
    /// gathered only on the update path.
    /// </summary>
    protected (UpdateResult result, List<UpdateResult> alias) UpdateDocument(
      IBatchContext context,
      T model, 
      UpdateDocumentOptions updOpt, 
      out bool created
    )
    {
      var result = new UpdateResult();
      List<UpdateResult> aliasResults = null;

      // Because of OnlyNotDeleted, an id that belongs only to a deleted document takes the create
      // branch.
      using (var curDoc = context.GetDocument<T>(model.id, GetDocFlags.OnlyNotDeleted))
      {
        if (curDoc.dbDoc == null)
        {
          modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());
          result.repoResult = context.CreateDocument(model, updOpt.ToSaveDocFlags());
          created = true;
        }
        else
        {
          RetainProps(model, curDoc.model);
          modelSvc.SetupExistingAsset(model, context.Modified);
          (result.repoResult, result.formerModel) = 
            context.UpdateDocument(curDoc.dbDoc, model, updOpt.ToSaveDocFlags());
          created = false;
          if (model.aliasIds != null)
          {
            // Aliases are read with NoValidate, and their repoResult is left null.
            aliasResults = model.aliasIds
              .Select(x => new UpdateResult { formerModel = context.GetModel<T>(x, GetDocFlags.NoValidate) })
              .ToList();
          }
        }
      }

      return (result, aliasResults);
    }

    /// <summary>
    /// No id check is made here, and the change is always pushed as a Create.
    /// </summary>
    public async Task<T> CreateDocument(T model, UpdateDocumentOptions updOpt)
    {
      IDbOperationResult repoResult = null;

      await assetRepo.InBatchAsync(updOpt.Modified, context =>
      {
        modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());
        repoResult = context.CreateDocument(model, updOpt.ToSaveDocFlags());
        var changes = model.GetChangeForDocument<T>(ChangeOperation.Create, repoResult);
        PushChanges(changes);
      }, updOpt.Cancellation).ConfigureAwait(false);

      return model;
    }

    /// <summary>
    /// Counts only documents that are not deleted.
    /// </summary>
    public async Task<bool> ExistDocument(string docId) =>
      await assetRepo.GetModelAsync<T>(docId, GetDocFlags.OnlyNotDeleted).ConfigureAwait(false) != null;

    public async Task<T> GetDocument(string docId, GetDocumentOptions getOpt)
    {
      var model = await assetRepo.GetModelAsync<T>(docId).ConfigureAwait(false);
      // Passes null to the name resolver when T is not an Asset.
      mdNameResolver.GetNames(model as Asset, getOpt);
      return model;
    }

    public async Task<(T model, bool created)> UpdateDocument(T model, UpdateDocumentOptions updOpt)
    {
      // The upsert below looks the document up by id, so an empty id is rejected before any batch
      // opens.
      if (string.IsNullOrEmpty(model.id))
        throw new EHubException(EHubError.AssetModelInvalid, $"'id' is missing.");

      // Assigned through the out parameter inside the batch callback and read only after the batch
      // is awaited.
      bool created = false;
      await assetRepo.InBatchAsync(updOpt.Modified, (context) => {
        var (result, aliasResults) = UpdateDocument(context, model, updOpt, out created);
        // Alias changes exist only for updates, because the create path leaves aliasResults null.
        var operation = created ? ChangeOperation.Create : ChangeOperation.Update;
        var aliasChanges = GetAliasChanges(operation, aliasResults);
        var changes = model.GetChangeForDocument<T>(operation, result.repoResult, result.formerModel, aliasChanges);
        PushChanges(changes);
      }, updOpt.Cancellation).ConfigureAwait(false);

      return (model, created);
    }

    /// <summary>
    /// Reads the stored document without the OnlyNotDeleted flag, applies the JSON patch and
    /// restores the protected properties. It saves with SaveDocFlags.None regardless of caller
    /// options, then collects alias entries like the update path.
    /// </summary>
    protected (T model, UpdateResult result, List<UpdateResult> alias) PatchDocument(
      IBatchContext context,
      string docId,
      string docRev,
      JsonElement patch)
    {
      var result = new UpdateResult();
      List<UpdateResult> aliasResults = null;

      using (var curDoc = context.GetDocument<T>(docId))
      {
        // The caller's revision is compared with the stored one before the patch is applied or
        // anything is saved.
        docRev.ThrowIfRevisionNotMatched(curDoc.model.rev);
        var patchedModel = jsonPatchSvc.ApplyJsonPatch(curDoc.model, patch);
        RetainProps(patchedModel, curDoc.model);
        modelSvc.SetupExistingAsset(patchedModel, context.Modified);
        (result.repoResult, result.formerModel) = 
          context.UpdateDocument(curDoc.dbDoc, patchedModel, SaveDocFlags.None);
        if (patchedModel.aliasIds != null)
        {
          aliasResults = patchedModel.aliasIds
            .Select(x => new UpdateResult { formerModel = context.GetModel<T>(x, GetDocFlags.NoValidate) })
            .ToList();
        }
        return (patchedModel, result, aliasResults);
      }
    }

    public async Task<T> PatchDocument(string docId, string docRev, JsonElement patch, 
      UpdateDocumentOptions updOpt)
    {
      // Set inside the batch callback, because the callback itself cannot return the patched
      // model.
      T modelResult = default;

      await assetRepo.InBatchAsync(updOpt.Modified, (context) => {
        var (model, result, aliasResults) = PatchDocument(context, docId, docRev, patch);
        modelResult = model;
        var aliasChanges = GetAliasChanges(ChangeOperation.Update, aliasResults);
        var changes = model.GetChangeForDocument<T>(ChangeOperation.Update, result.repoResult, result.formerModel, aliasChanges);
        PushChanges(changes);
      }, updOpt.Cancellation).ConfigureAwait(false);

      return modelResult;
    }

    /// <summary>
    /// Relations pointing at docId are checked before anything is read or deleted. With aliases,
    /// each alias is deleted by id before the main document, which is also deleted by id. Without
    /// aliases, the already loaded dbDoc and model are reused for the delete.
    /// </summary>
    protected (UpdateResult, List<UpdateResult>) DeleteDocument(
        IBatchContext context,
        string docId,
        DeleteDocFlags flags)
    {
      context.CheckRelationTo(docId);
      var curDoc = context.GetDocument<T>(docId);
      // The loaded database document is disposed when either branch returns.
      using (curDoc.dbDoc)
      {
        if (curDoc.model.aliasIds != null)
        {
          var aliasResults = new List<UpdateResult>();
          foreach (var alias in curDoc.model.aliasIds)
          {
            var (repoResult, formerModel) = context.DeleteDocument<T>(alias, flags);
            aliasResults.Add(new UpdateResult { repoResult = repoResult, formerModel = formerModel });
          }
          var (result, model) = context.DeleteDocument<T>(curDoc.model.id, flags);
          return (new UpdateResult { repoResult = result, formerModel = model }, aliasResults);
        }
        else
        {
          var result = context.DeleteDocument<T>(curDoc.dbDoc, curDoc.model, flags);
          return (new UpdateResult { repoResult = result, formerModel = curDoc.model }, null);
        } 
      }
    }

    /// <summary>
    /// Returns the changes instead of pushing them, so callers can push them within their own
    /// batch. The deleted model is the change subject, and no former model is given.
    /// </summary>
    protected List<Change> DeleteDocumentInBatch(
      IBatchContext context,
      string docId,
      DeleteDocFlags flags)
    {
      var (result, alias) = DeleteDocument(context, docId, flags);
      var aliasChanges = GetAliasChanges(ChangeOperation.Delete, alias);
      var changes = result.formerModel.GetChangeForDocument<T>(
        ChangeOperation.Delete, result.repoResult, null, aliasChanges);
      return changes;
    }

    public async Task DeleteDocument(string docId, CancellationToken cancellation)
    {
      // Unlike the other writes, no modification argument is passed to the batch.
      await assetRepo.InBatchAsync(context =>
      {
        var changes = DeleteDocumentInBatch(context, docId, DeleteDocFlags.None);
        PushChanges(changes);
      }, cancellation).ConfigureAwait(false);
    }

    /// <summary>
    /// Read-only lookup that runs outside any batch.
    /// </summary>
    public async Task<RelationArrayPatchResult> GetRelations(string resId)
    {
      using (var doc = await assetRepo.GetDocumentAsync<T>(resId).ConfigureAwait(false))
      {
        return doc.model.GetRelations(doc.model);
      }
    }

    public async Task<RelationArrayPatchResult> PatchRelations(string resId, RelationArrayPatchRequest patchReq)
    {
      RelationArrayPatchResult result = null;
      // No cancellation token is passed here. result is filled through the out parameter of
      // PatchRelations inside the callback, and the change is pushed as an Update.
      await assetRepo.InBatchAsync(context =>
      {
        using (var doc = context.GetDocument<T>(resId))
        {
          var (repoResult, model) = doc.model.PatchRelations(context, doc.model, doc.dbDoc, patchReq, out result);
          var changes = doc.model.GetChangeForDocument<T>(ChangeOperation.Update, repoResult, model);
          PushChanges(changes);
        }
      }).ConfigureAwait(false);
      return result;
    }

  }
}
