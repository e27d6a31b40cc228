/*
 * Stores associations as sub-documents inside asset documents and supports creating, reading,
 * updating, patching, deleting, querying, counting and bulk-processing them, plus reading and
 * patching their metadata properties and adding attachments. Each write runs inside
 * assetRepo.InBatchAsync with the request's modified time. Inside that batch the code finds the
 * owning asset, changes its associations list, writes the whole asset back through
 * context.UpdateDocument, and sends a change record to PushChanges. Reads go straight to the
 * repository, and their results pass through mdNameResolver to fill in metadata names.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
	/// <summary>
	/// The four overridden properties give the base helper its dependencies. The constructor sets
	/// each of them once.
	/// </summary>
	public class AssociationService : AttachmentServiceHelper, IAssociationService, IMetadataHolderService, IAttachmentHolderService
	{
		private IJsonPatchService jsonPatchSvc;

		private IMetadataNameResolver mdNameResolver;

		protected override IAssetRepository assetRepo { get; }

		protected override IAssetModelService modelSvc { get; }

		protected override ILogger logger { get; }

		protected override IChangeBuffer changeBuffer { get; }

		public AssociationService(ILogger<AssociationService> logger, IAssetRepository assetRepo,
			IAssetModelService modelSvc, IJsonPatchService jsonPatchSvc,
			IMetadataNameResolver mdNameResolver, IChangeBuffer changeBuffer)
		{
			this.logger = logger;
			this.assetRepo = assetRepo;
			this.modelSvc = modelSvc;
			this.jsonPatchSvc = jsonPatchSvc;
			this.changeBuffer = changeBuffer;
			this.mdNameResolver = mdNameResolver;
		}

		#region Association APIs
		/// <summary>
		/// Looks the association up through the batch context, so the read takes part in the same
		/// batch as the write that follows. A negative SubDocIdx means no match and raises
		/// IdNotFound. The result is disposable, so every caller wraps it in using.
		/// </summary>
		private SubDocumentResult _GetAssociation(IBatchContext context, string associationId)
		{
			var res = context.FindSubDocument(SubDocType.Association, associationId);
			if (res.SubDocIdx < 0) throw new EHubException(EHubError.IdNotFound, $"Association '{associationId}' is not found.");
			return res;
		}

		/// <summary>
		/// Same lookup as _GetAssociation, but made directly on the repository outside any batch,
		/// for read-only callers.
		/// </summary>
		private async Task<SubDocumentResult> _GetAssociationAsync(string associationId)
		{
			var res = await assetRepo.FindSubDocumentAsync(SubDocType.Association, associationId).ConfigureAwait(false);
			if (res.SubDocIdx < 0) throw new EHubException(EHubError.IdNotFound, $"Association '{associationId}' is not found.");
			return res;
		}
		/// <summary>
		/// Setup runs on the incoming object before it is added, and the associations list is
		/// created if the asset has none. The method returns the caller's own object as changed by
		/// setup.
		/// </summary>
		public async Task<Association> CreateAssociation(string assetId, Association association, UpdateDocumentOptions updOpt)
		{
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using (var res = context.GetDocument<Asset>(assetId))
				{
					modelSvc.SetupNewAssociation(association, res.model, context.Modified);
					if (res.model.associations == null) res.model.associations = new List<Association>();
					res.model.associations.Add(association);

					var dbRes = context.UpdateDocument(res.dbDoc, res.model).Item1;
					// Asset info is attached before the change record is built, so the record
					// carries its owner. Item1 of UpdateDocument is the repository result that
					// goes into that record.
					var changes = association.AddAssetInfo(res.model).GetChangeOne(ChangeOperation.CreateAssociation, dbRes, association.id);
					PushChanges(changes);
				}
			}, updOpt.Cancellation).ConfigureAwait(false);

			return association;
		}

		public async Task<bool> ExistAssociation(string associationId)
		{
			// Returns true when the lookup found an index of zero or more; the lookup result is
			// disposed either way.
			using var res = await assetRepo.FindSubDocumentAsync(SubDocType.Association, associationId).ConfigureAwait(false);
			return res.SubDocIdx >= 0;
		}

		public async Task<Association> GetAssociation(string associationId, GetDocumentOptions getOpt)
		{
			using var res = await _GetAssociationAsync(associationId).ConfigureAwait(false);
			var association = res.Asset.associations[res.SubDocIdx];
			mdNameResolver.GetNames(association, getOpt);
			return association.AddAssetInfo(res.Asset);
		}

		/// <summary>
		/// Replaces the stored association entirely. The caller's assetRev must match the owning
		/// asset's current rev, or the method throws before anything changes.
		/// </summary>
		public async Task<Association> UpdateAssociation(Association association, UpdateDocumentOptions updOpt)
		{
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using (var res = _GetAssociation(context, association.id))
				{
					association.assetRev.ThrowIfRevisionNotMatched(res.Asset.rev);
					modelSvc.SetupExistingAssociation(association, res.Asset, context.Modified);
					// The list element at this point is still the stored version, because setup
					// above only touched the incoming object. The code copies created from it and
					// sets modified to the batch time, so the caller cannot set either value.
					var prevAssociation = res.Asset.associations[res.SubDocIdx].AddAssetInfo(res.Asset);
					association.created = prevAssociation.created;
					association.modified = context.Modified;
					res.Asset.associations[res.SubDocIdx] = association;

					var dbRes = context.UpdateDocument(res.DbDoc, res.Asset).Item1;
					var changes = association.AddAssetInfo(res.Asset).GetChangeOne(ChangeOperation.UpdateAssociation, dbRes, association.id, prevAssociation);
					PushChanges(changes);
				}
			}, updOpt.Cancellation).ConfigureAwait(false);
			return association;
		}

		/// <summary>
		/// The association variable is assigned inside the batch lambda and returned once the batch
		/// completes. Here the revision is the caller's rev string, checked against the owning
		/// asset's rev.
		/// </summary>
		public async Task<Association> PatchAssociation(string associationId, string rev, JsonElement patch, UpdateDocumentOptions updOpt)
		{
			Association association = null;
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using (var res = _GetAssociation(context, associationId))
				{
					rev.ThrowIfRevisionNotMatched(res.Asset.rev);
					association = jsonPatchSvc.ApplyJsonPatch(res.Asset.associations[res.SubDocIdx], patch);
					modelSvc.SetupExistingAssociation(association, res.Asset, context.Modified);
					var prevAssociation = res.Asset.associations[res.SubDocIdx].AddAssetInfo(res.Asset);
					association.created = prevAssociation.created;
					association.modified = context.Modified;
					res.Asset.associations[res.SubDocIdx] = association;

					var dbRes = context.UpdateDocument(res.DbDoc, res.Asset).Item1;
					var changes = association.AddAssetInfo(res.Asset).GetChangeOne(ChangeOperation.UpdateAssociation, dbRes, association.id, prevAssociation);
					PushChanges(changes);
				}
			}, updOpt.Cancellation).ConfigureAwait(false);
			return association;
		}

		public async Task DeleteAssociation(string associationId, UpdateDocumentOptions updOpt)
		{
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using (var res = _GetAssociation(context, associationId))
				{
					// The removed association is captured with its asset info before RemoveAt, so
					// the delete change record still carries its content.
					var association = res.Asset.associations[res.SubDocIdx].AddAssetInfo(res.Asset);
					res.Asset.associations.RemoveAt(res.SubDocIdx);

					var dbRes = context.UpdateDocument(res.DbDoc, res.Asset).Item1;
					var changes = association.GetChangeOne(ChangeOperation.DeleteAssociation, dbRes, association.id);
					PushChanges(changes);
				}
			}, updOpt.Cancellation).ConfigureAwait(false);
		}

		public async Task<List<Association>> QueryAssociations(QueryAssociationsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
		{
			var query = exp.ToRepoQueryExpressionSet();
			// The code passes start and count to the repository unchanged, then resolves metadata
			// names over the whole returned list.
			var associations = await assetRepo.QueryAssociationsAsync(query, start, count, getOpt.Cancellation).ConfigureAwait(false);
			mdNameResolver.GetNames(associations, getOpt);
			return associations;
		}

		/// <summary>
		/// Returns the repository task directly. No cancellation token is passed here.
		/// </summary>
		public Task<CountResult> CountAssociations(QueryAssociationsExpressionSet exp)
		{
			var query = exp.ToRepoQueryExpressionSet();
			return assetRepo.CountAssociationsAsync(query);
		}

		/// <summary>
		/// Runs every operation in order against asset models held by AssociationBulkOpeAssetMap,
		/// so several operations on one asset share one loaded model. Nothing is written until
		/// every operation has succeeded; any exception, including an unsupported operation type,
		/// aborts the whole batch. After that, each dirty model is written, results are filled from
		/// the written models, and one set of change records is pushed.
		/// </summary>
		public async Task<AssociationBulkResponse> BulkOperation(AssociationBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt)
		{
			var bulkRes = new AssociationBulkResponse { results = new List<DocResult<Association>>() };
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var opeMap = new AssociationBulkOpeAssetMap(assetRepo, context);
                foreach (var ope in bulkReq.operations)
                {
                    // Uses the getOpt token, which is also the token passed to InBatchAsync;
                    // updOpt.Cancellation is not used in this method.
                    getOpt.Cancellation.ThrowIfCancellationRequested();
                    var res = new DocResult<Association> { ope = ope.ope, id = ope.id };
                    switch (ope.ope)
                    {
                        case DocOperationType.Read:
                            // When the id is not found, res.doc stays null rather than the
                            // operation throwing.
                            using (var readRes = context.FindSubDocument(SubDocType.Association, ope.id))
                            {
                                if (readRes.SubDocIdx >= 0) res.doc = readRes.Asset.associations[readRes.SubDocIdx].AddAssetInfo(readRes.Asset);
                            }
                            break;
                        case DocOperationType.Create:
                            // A Create must name its owning asset. The result id is taken from the
                            // doc after setup.
                            if (String.IsNullOrEmpty(ope.assetId)) throw new EHubException(EHubError.InvalidInput, "assetId cannot be empty in Create operation.");
                            var createModel = opeMap.GetAsset(ope.assetId);
                            modelSvc.SetupNewAssociation(ope.doc, createModel, context.Modified);
                            if (createModel.associations == null) createModel.associations = new List<Association>();
                            createModel.associations.Add(ope.doc);
                            res.id = ope.doc.id;
                            break;
                        case DocOperationType.Update:
                            // Stores the new version in the model. It then swaps ope.doc to the
                            // previous version, so the operation carries the old state while the
                            // later pass reads the new state back from the model.
                            var (updColExam, updColExamLoc, updColRepoRes) = opeMap.GetAssociation(ope.doc.id, ope.rev);
                            modelSvc.SetupExistingAssociation(ope.doc, updColExam, context.Modified);
                            var prevDoc = updColExam.associations[updColExamLoc].AddAssetInfo(updColExam);
                            ope.doc.created = prevDoc.created;
                            ope.doc.modified = context.Modified;
                            updColExam.associations[updColExamLoc] = ope.doc;
                            ope.doc = prevDoc;
                            res.id = ope.doc.id;
                            break;
                        case DocOperationType.Patch:
                            // ope.doc gets a deep clone of the state before the patch. The JSON
                            // patch and the metadata property patches are each optional; when both
                            // are null, only setup and the modified time are applied.
                            var (patchModel, patchModelLoc, repoRes) = opeMap.GetAssociation(ope.id, ope.rev);
                            var assoc = patchModel.associations[patchModelLoc];
                            ope.doc = assoc.DeepClone().AddAssetInfo(patchModel);
                            if (ope.patch != null) assoc = jsonPatchSvc.ApplyJsonPatch(assoc, ope.patch.Value);
                            if (ope.metadataPropertyPatches != null) assoc.PatchMetadataProperties(null, ope.metadataPropertyPatches);
                            modelSvc.SetupExistingAssociation(assoc, patchModel, context.Modified);
                            assoc.modified = context.Modified;
                            patchModel.associations[patchModelLoc] = assoc;
                            break;
                        case DocOperationType.Delete:
                            // The owning asset's id and the removed doc are kept on the operation,
                            // so the later pass can attach asset info once the asset has been
                            // written.
                            var (delModel, delModelLoc, delRes) = opeMap.GetAssociation(ope.id, ope.rev);
                            ope.assetId = delModel.id;
                            ope.doc = delModel.associations[delModelLoc];
                            delModel.associations.RemoveAt(delModelLoc);
                            break;
                        case DocOperationType.CreateQuery:
                            // The query is built from the operation's own fields, and the result
                            // carries both the matching docs and their ids.
                            var lst = context.QueryAssociations(new QueryAssociationsExpressionSet
                            {
                                AssetId = ope.assetId.ToQueryOpeValue(),
                                AssociationUri = ope.associationUri.ToQueryOpeValue(),
                                AssociationType = ope.associationType.ToQueryOpeValue(),
                                FileId = ope.fileId.ToQueryOpeValue(),
                                DiskId = ope.diskId.ToQueryOpeValue()
                            }.ToRepoQueryExpressionSet());
                            res.docs = lst;
                            res.ids = lst.Select(x => x.id).ToList();
                            break;
                        default:
                            throw new EHubException(EHubError.InvalidInput, $"Operation Type '{ope.ope}' is not supported.");
                    }
                    bulkRes.results.Add(res);
                }

                // Each dirty asset is written once, however many operations changed it. Its
                // repository result is kept on the map entry for the pass below.
                foreach (var m in opeMap.GetDirtyValues())
                {
                    m.repoResult = context.UpdateDocument(m.dbDoc, m.model).Item1;
                }
                // Zip pairs operations with results by position. This holds because the first loop
                // adds exactly one result per operation or throws.
                foreach (var (ope, res) in bulkReq.operations.Zip(bulkRes.results))
                {
                    switch (ope.ope)
                    {
                        case DocOperationType.Create:
                        case DocOperationType.Patch:
                        case DocOperationType.Update:
                            // The lookup uses res.id without a rev and returns the association as
                            // written, together with the repository result of its asset's update.
                            var (model, loc, repoResult) = opeMap.GetAssociation(res.id);
                            res.doc = model.associations[loc].AddAssetInfo(model);
                            res.repoResult = repoResult;
                            break;
                        case DocOperationType.Delete:
                            // Finds the asset model by the assetId recorded during the delete, so
                            // the removed doc gets its owner's info.
                            var pa = opeMap.Find(ope.assetId);
                            ope.doc.AddAssetInfo(pa);
                            break;
                    }
                }
                var changes = bulkReq.GetBulkChanges(bulkRes);
                PushChanges(changes);
            }, getOpt.Cancellation).ConfigureAwait(false);
			// Names are resolved after the batch, and only when GetMetadataName is set, for both
			// the single doc and the doc list of each result.
			if (getOpt.GetMetadataName)
			{
				foreach (var r in bulkRes.results)
				{
					mdNameResolver.GetNames(r.doc);
					mdNameResolver.GetNames(r.docs);
				}
			}
			return bulkRes;
		}

		public async Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt)
		{
			// Merging with parent metadata is not supported for associations and raises
			// NotSupported.
			if (getOpt.MergeWithParent)
				throw new EHubException(EHubError.NotSupported);
			using var res = await _GetAssociationAsync(resId).ConfigureAwait(false);
			var result = res.Asset.associations[res.SubDocIdx].GetMetadataProperties(res.Asset);
			mdNameResolver.GetNames(result.results, getOpt);
			return result;
		}

		/// <summary>
		/// Explicit interface implementation, so it can only be called through
		/// IMetadataHolderService.
		/// </summary>
		async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt)
		{
			if (getOpt.MergeWithParent)
				throw new EHubException(EHubError.NotSupported);
			MetadataPropArrayPatchResult result = null;
			await assetRepo.InBatchAsync(modified, context =>
			{
				using (var res = _GetAssociation(context, resId))
				{
					var assoc = res.Asset.associations[res.SubDocIdx];
					// assoc is the live list element and is changed in place below. The deep clone
					// keeps the pre-change state for the change record.
					var prevAssoc = assoc.DeepClone().AddAssetInfo(res.Asset);
					modelSvc.SetupExistingAssociation(assoc, res.Asset, context.Modified);
					assoc.modified = context.Modified;
					// This overload receives the context and DbDoc, updates the document itself
					// and returns the repository result; the patch result is passed back through
					// result.
					var dbRes = assoc.PatchMetadataProperties(context, res.Asset, res.DbDoc, null, patchReq, out result).Item1;
					var changes = assoc.AddAssetInfo(res.Asset).GetChangeOne(ChangeOperation.UpdateAssociation, dbRes, assoc.id, prevAssoc);
					PushChanges(changes);
				}
			}, getOpt.Cancellation).ConfigureAwait(false);
			mdNameResolver.GetNames(result.results, getOpt);
			return result;
		}
		#endregion

		#region Attachment APIs
		/// <summary>
		/// Finds the association inside the batch, then hands the context, asset, association and
		/// DbDoc to the base helper's CreateAttachment. The attachment variable is replaced by what
		/// that helper returns.
		/// </summary>
		public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
		{
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using var res = _GetAssociation(context, resId);
				var assoc = res.Asset.associations[res.SubDocIdx];
				attachment = CreateAttachment(context, res.Asset, assoc, res.DbDoc, attachment);
			}, updOpt.Cancellation).ConfigureAwait(false);
			return attachment;
		}
        #endregion
    }
}
