/*
 * Serves projects that are stored as a project asset document plus separate TL sequence, bin and
 * smart bin asset documents. Reads go through _GetProjectAssetsAsync, which validates the project
 * asset, fetches the element documents it lists, and lets ProjectOperator combine them into one
 * Models.Project. Every write runs inside an assetRepo.InBatchAsync callback. The callback loads
 * the current documents, builds ProjectPatchItem entries (insert, update or delete per document)
 * and hands them to projOperator._PatchItems or the repository context. It then passes the
 * resulting change records to PushChanges. Results leave each callback through captured locals
 * that the method returns after the batch completes.
 */
using CYLAREX.EDIUS.Hub.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Tasks = System.Threading.Tasks;
using Threading = System.Threading;

namespace CYLAREX.EDIUS.Hub
{
    public partial class ProjectService : ChangeNotifyHelper, IProjectService
    {
        /// <summary>
        /// Collaborators assigned once in the constructor and shared by every method; projOperator
        /// is built from four of them.
        /// </summary>
        IIDService idSvc;
        IUriService uriSvc;
        IAssetModelService modelSvc;
        IAssetRepository assetRepo;
        IProjectUtil projUtil;
        IMetadataNameResolver mdNameResolver;
        ProjectOperator projOperator;

        /// <summary>
        /// Overrides of the base class members, both supplied by the constructor.
        /// </summary>
        override protected Microsoft.Extensions.Logging.ILogger logger { get; }
        override protected IChangeBuffer changeBuffer { get; }

        public ProjectService(
            Microsoft.Extensions.Logging.ILogger<ProjectService> logger,
            IIDService idSvc,
            IUriService uriSvc,
            IAssetModelService modelSvc,
            IAssetRepository assetRepo,
            IProjectUtil projUtil,
            IMetadataNameResolver mdNameResolver,
            IChangeBuffer changeBuffer
        )
        {
            this.logger = logger;
            this.idSvc = idSvc;
            this.uriSvc = uriSvc;
            this.modelSvc = modelSvc;
            this.assetRepo = assetRepo;
            this.projUtil = projUtil;
            this.mdNameResolver = mdNameResolver;
            this.changeBuffer = changeBuffer;

            // The operator gets no repository; callers pass it a batch context or documents for
            // each call, so it can work inside any batch.
            this.projOperator = new ProjectOperator(idSvc, uriSvc, modelSvc, projUtil);
        }

        #region Private Methods
        /// <summary>
        /// Overload for a project document that is already loaded. _ValidateProjectAsset checks it
        /// against projectId and the optional revision and yields the element entries, whose ids
        /// are fetched without junctions. The results are split by asset type, keeping the
        /// repository order. A missing document, a document without a model, or any other asset
        /// type fails all three filters and is dropped.
        /// </summary>
        private async Tasks.Task<ProjectAssetDocSet> _GetProjectAssetsAsync(string projectId, string? projectRev, DocumentResult<Models.Asset>? proj)
        {
            var idlist = projOperator._ValidateProjectAsset(projectId, projectRev, proj).Select(x => x.id).ToArray();

            var resultList = await assetRepo.GetDocumentsAsync<Models.Asset>(idlist, GetDocFlags.NoJunctions);
            var assets = resultList.Where(x => x?.model?.assetType == Models.AssetType.TLSequence).ToList();
            var bins = resultList.Where(x => x?.model?.assetType == Models.AssetType.Bin).ToList();
            var smartBins = resultList.Where(x => x?.model?.assetType == Models.AssetType.SmartBin).ToList();

            return new ProjectAssetDocSet(proj, assets, bins, smartBins);
        }

        private async Tasks.Task<ProjectAssetDocSet> _GetProjectAssetsAsync(string projectId, string? projectRev = null)
        {
            // Loads the project document outside any batch; a null projectRev passes no revision
            // to validation.
            var proj = (await assetRepo.GetDocumentAsync<Models.Asset>(projectId).ConfigureAwait(false));

            var result = await _GetProjectAssetsAsync(projectId, projectRev, proj).ConfigureAwait(false);
            return result;
        }

        #endregion  // Private Methods

        /// <summary>
        /// Creates a project and all its element assets in one batch. Each converted asset is
        /// checked against what is already stored. An existing project document, or an element
        /// owned by another project, raises ResourceAlreadyExists. An element already stored under
        /// this project id is updated, and anything missing is created. The returned project is
        /// assembled from the converted assets rather than re-read.
        /// </summary>
        public async Tasks.Task<Models.Project?> CreateProject(Models.Project project, UpdateDocumentOptions updOpt)
        {
            Models.Project? createdProject = null;

            await assetRepo.InBatchAsync(
                updOpt.Modified,
                (context) =>
                {
                    // The project is set up with the batch's modified value before conversion, so
                    // the converted assets carry it.
                    modelSvc.SetupNewProject(project, context.Modified, updOpt.ToAssetModelSetupFlags());

                    var assetSet = projOperator._ConvertProjectToAssets(project);

                    var assets = assetSet.CombineAssets().ToList();
                    var resultList = context.GetDocuments<Models.Asset>(assets.Select(x => x.id).ToArray(), GetDocFlags.NoJunctions);

                    // The looked-up documents are disposed when the callback exits, including when
                    // one of the throws below leaves it early.
                    using var assetDocs = new ScopedMultiDisposer(resultList);

                    // Pairing is by position, so this relies on GetDocuments returning one result
                    // per requested id in request order.
                    var combined = assets.Zip(resultList).ToList();
                    var dbOpeList = new List<IDbOperationResult>();

                    foreach (var it in combined)
                    {
                        IDbOperationResult dbOpe;

                        if (it.Item2.dbDoc != null)
                        {
                            if (it.Item1.assetType == Models.AssetType.Project)
                            {
                                throw new EHubException(EHubError.ResourceAlreadyExists, $"Project '{it.Item1.id}' is already exists.");
                            }

                            if (it.Item2.model.projectId != project.id)
                            {
                                throw new EHubException(EHubError.ResourceAlreadyExists, $"Asset '{it.Item1.id}' is already exists in another project '{it.Item2.model.projectId}'.");
                            }

                            // UpdateDocument returns a tuple; only its operation result is kept
                            // for the change records.
                            dbOpe = context.UpdateDocument(it.Item2.dbDoc, it.Item1, updOpt.ToSaveDocFlags()).Item1;
                        }
                        else
                        {
                            dbOpe = context.CreateDocument(it.Item1, updOpt.ToSaveDocFlags());
                        }

                        dbOpeList.Add(dbOpe);
                    }

                    createdProject = projUtil.CombineToProject(assetSet.proj_asset,
                            assetSet.tlseq_assets, assetSet.bin_assets, assetSet.smartBin_assets);

                    // One INSERT record per asset document, built from the operation results
                    // collected in the same order as the assets.
                    var changes = ChangeExtensions.GetChangesForDocuments(assets, Models.ChangeOperation.INSERT, dbOpeList);

                    // A project-level INSERT record is added to the same list, so listeners see
                    // both the documents and the combined project.
                    changes = ChangeExtensions.GetChangeOne(createdProject, Models.ChangeOperation.INSERT, null, project.id, null, changes);

                    PushChanges(changes);
                },
                default
            );

            return createdProject;
        }

        public async Tasks.Task<bool> ExistProject(string projectId)
        {
            // Returns false when no model is found or the stored asset is not a project.
            var asset = await assetRepo.GetModelAsync<Models.Asset>(projectId, GetDocFlags.NoJunctions).ConfigureAwait(false);

            return asset != null && asset.IsProject;
        }

        public async Tasks.Task<Models.Project> GetProject(string projectId, GetDocumentOptions getOpt)
        {
            // The document set is disposed after the project is combined and its metadata names
            // are resolved according to getOpt.
            using var assetSet = await _GetProjectAssetsAsync(projectId).ConfigureAwait(false);

            var project = projOperator._CombineToProject(assetSet);
            mdNameResolver.GetNames(project, getOpt);

            return project;
        }

        /// <summary>
        /// Replaces a project's element set with the given one and writes only the differences. The
        /// current documents are loaded with the caller's revision. Every stored element starts as
        /// a DELETE candidate, and each incoming element then cancels, updates or adds an item.
        /// Example: stored A and B, incoming unchanged A plus new C, gives items [project UPDATE, B
        /// DELETE, C INSERT].
        /// </summary>
        public async Tasks.Task<Models.Project> UpdateProject(Models.Project project, UpdateDocumentOptions updOpt)
        {
            Models.Project? updatedProject = null;

            await assetRepo.InBatchAsync(
                updOpt.Modified,
                (context) =>
                {
                    using var assetDocSet = projOperator._GetProjectAssets(context, project.id, project.rev);

                    var origProject = projOperator._CombineToProject(assetDocSet);

                    var items = new List<ProjectPatchItem>();

                    // The project document is always updated and sits first in the list; its item
                    // carries no value.
                    items.Add(new ProjectPatchItem()
                    {
                        ope = Models.ChangeOperation.UPDATE,
                        doc = assetDocSet.proj,
                    });

                    // Pairs combined elements with their documents by position, so both sequences
                    // must share one order.
                    items.AddRange(origProject.FlattenProjectElement().Zip(assetDocSet.CombineElements()).Select(x => new ProjectPatchItem()
                    {
                        ope = Models.ChangeOperation.DELETE,
                        doc = x.Item2,
                        value = x.Item1,
                    }));

                    // Holds documents fetched in the loop below so they stay alive until
                    // _PatchItems has used them, then are disposed with the callback.
                    using var resultList = new ScopedMultiDisposer();

                    foreach (var element in project.FlattenProjectElement())
                    {
                        var index = items.FindIndex(it => it.ope == Models.ChangeOperation.DELETE && it.Id == element.id);

                        if (index >= 0)
                        {
                            // Bookkeeping fields the request left null are copied from the stored
                            // element first, so their absence alone does not make the deep
                            // comparison fail.
                            element.rev ??= items[index].value.rev;
                            element.created ??= items[index].value.created;
                            element.modified ??= items[index].value.modified;

                            // An unchanged element needs no write, so its DELETE candidate is
                            // removed entirely.
                            if (items[index].value.SafeDeepEquals(element))
                            {
                                items.RemoveAt(index);
                            }
                            else
                            {
                                items[index].ope = Models.ChangeOperation.UPDATE;
                                items[index].value = element;
                            }
                        }
                        else
                        {
                            // An id not among this project's stored elements may still exist as a
                            // document, for example one left under this project id without being
                            // listed.
                            var asset = context.GetDocument<Models.Asset>(element.id, GetDocFlags.NoJunctions);

                            if (asset.dbDoc != null)
                            {
                                if (asset.model.projectId != project.id)
                                {
                                    throw new EHubException(EHubError.ResourceAlreadyExists, $"Asset '{asset.model.id}' is already exists in another project '{asset.model.projectId}'.");
                                }

                                items.Add(new ProjectPatchItem()
                                {
                                    ope = Models.ChangeOperation.UPDATE,
                                    doc = asset,
                                    value = element,
                                });
                            }
                            else
                            {
                                // A new element gets an empty document result, marking that
                                // nothing is stored for it yet.
                                items.Add(new ProjectPatchItem()
                                {
                                    ope = Models.ChangeOperation.INSERT,
                                    doc = new DocumentResult<Models.Asset>(),
                                    value = element,
                                });
                            }

                            resultList.Add(asset);
                        }
                    }

                    // Item1 is the saved project and Item2 the change records; DELETE items left
                    // in the list remove their documents.
                    var changeResult = projOperator._PatchItems(context, project, items, origProject, updOpt.ToSaveDocFlags(), DeleteDocFlags.None);

                    updatedProject = changeResult.Item1;
                    var changes = changeResult.Item2;

                    PushChanges(changes);
                },
                default
            );

            return updatedProject;
        }

        public async Tasks.Task DeleteProject(string projectId)
        {
            await assetRepo.InBatchAsync(
                (context) =>
                {
                    // Deletion and its change records are left wholly to the operator, inside a
                    // batch without a modified value.
                    var changes = projOperator.DeleteProject(context, projectId, DeleteDocFlags.None);


                    PushChanges(changes);
                },
                default
            );
        }

        public async Tasks.Task<List<Models.Project>> QueryProjects(QueryProjectsExpressionSet? exp, int? start, int? count, GetDocumentOptions getOpt)
        {
            // The Project asset type filter is applied only when the caller's expression did not
            // set one.
            var repoExp = exp.ToRepoQueryExpressionSet();

            repoExp.AssetType ??= Models.AssetType.Project.ToQueryOpeValue();

            // Paging and cancellation apply to the id query only; the per-project loads below are
            // not given the token.
            var projectIds = await assetRepo.QueryIdsAsync<Models.Asset>(repoExp, start, count, getOpt.Cancellation).ConfigureAwait(false);

            // Projects load concurrently. WhenAll keeps the order of projectIds, so the list
            // follows the query order.
            var projects = await Tasks.Task.WhenAll(projectIds.Select(async (id) => {
                using var asset = await _GetProjectAssetsAsync(id).ConfigureAwait(false);
                var project = projOperator._CombineToProject(asset);
                mdNameResolver.GetNames(project, getOpt);
                return project;
            })).ConfigureAwait(false);

            return projects.ToList();
        }

        public Tasks.Task<Models.CountResult> CountProjects(QueryProjectsExpressionSet? exp)
        {
            var repoExp = exp.ToRepoQueryExpressionSet();

            repoExp.AssetType ??= Models.AssetType.Project.ToQueryOpeValue();

            // Returns the repository task directly; the same default type filter as QueryProjects
            // keeps counts consistent with queries.
            return assetRepo.CountAsync<Models.Asset>(repoExp);
        }

        /// <summary>
        /// Removes the element with the given id from the working list so later steps no longer see
        /// it. The element is returned as a DELETE item paired with its stored document, or a null
        /// document if none matches. An id not in the list yields null, so deleting an absent
        /// element is ignored.
        /// </summary>
        private static ProjectPatchItem? _OnDelete<T>(string id, List<T> projectElements, List<DocumentResult<Models.Asset>> assetDocs)
            where T : Models.IProjectElement
        {
            var index = projectElements.FindIndex((x) => x.id == id);

            if (index >= 0)
            {
                var value = projectElements[index];
                projectElements.RemoveAt(index);

                return new ProjectPatchItem()
                {
                    value = value,
                    ope = Models.ChangeOperation.DELETE,
                    doc = assetDocs.Find(x => x.model.id == value.id),
                };
            }

            return null;
        }

        /// <summary>
        /// Applies per-element upserts and deletes to a project in request order. origProject stays
        /// as the baseline while workingProject is changed by each patch, and _PatchItems compares
        /// the two. The result holds one entry per patch in the same order, plus the saved
        /// project's revision and modified value.
        /// </summary>
        public async Tasks.Task<Models.ProjectElementArrayPatchResult> PatchProjectElements(string projectId, Models.ProjectElementArrayPatchRequest patchReq, UpdateDocumentOptions updOpt)
        {
            Models.ProjectElementArrayPatchResult? result = null;

            await assetRepo.InBatchAsync(
                updOpt.Modified,
                (context) =>
                {
                    // The request revision is checked while the documents load, so a stale request
                    // fails before anything is patched.
                    using var assetDocSet = projOperator._GetProjectAssets(context, projectId, patchReq.rev);

                    var origProject = projOperator._CombineToProject(assetDocSet);

                    var workingProject = projOperator._CombineToProject(assetDocSet);

                    var items = new List<ProjectPatchItem>();
                    ProjectPatchItem? projectItem = null;

                    foreach (var patch in patchReq.patches)
                    {
                        ProjectPatchItem? itemToUpdate = null;

                        switch (patch.ope)
                        {
                            case Models.ArrayPatchOperation.UpSert:
                            {
                                // Exactly one of the value's element fields is used, tested in the
                                // order tlsequence, bin, smartBin, projectMain; a value with none
                                // of them throws.
                                if (patch.value?.tlsequence != null)
                                    itemToUpdate = _OnUpsert(patch.value.tlsequence, workingProject.tlsequences, assetDocSet.tlseqs, context.Modified, updOpt.PreserveModified);
                                else if (patch.value?.bin != null)
                                    itemToUpdate = _OnUpsert(patch.value.bin, workingProject.bins, assetDocSet.bins, context.Modified, updOpt.PreserveModified);
                                else if (patch.value?.smartBin != null)
                                    itemToUpdate = _OnUpsert(patch.value.smartBin, workingProject.smartBins, assetDocSet.smartBins, context.Modified, updOpt.PreserveModified);
                                else if (patch.value?.projectMain != null)
                                {
                                    var value = patch.value.projectMain;

                                    // A main-project value without an id is taken as this project.
                                    value.id ??= workingProject.id;

                                    // Only non-null fields from the request replace the working
                                    // project's values; if several projectMain patches arrive, the
                                    // last one becomes the project item.
                                    workingProject.activeTlsequenceId = value.activeTlsequenceId ?? workingProject.activeTlsequenceId;
                                    workingProject.metadata = value.metadata ?? workingProject.metadata;
                                    workingProject.associations = value.associations ?? workingProject.associations;
                                    workingProject.relations = value.relations ?? workingProject.relations;
                                    workingProject.modified = value.modified ?? workingProject.modified;

                                    projectItem = new ProjectPatchItem()
                                    {
                                        value = value,
                                        ope = Models.ChangeOperation.UPDATE,
                                        doc = assetDocSet.proj,
                                    };
                                }
                                else throw new EHubException(EHubError.Unexpected, "Invalid Delete operation.");
                            }
                            break;

                            case Models.ArrayPatchOperation.Delete:
                            {
                                if (patch.value?.tlsequence != null)
                                    itemToUpdate = _OnDelete(patch.value.tlsequence.id, workingProject.tlsequences, assetDocSet.tlseqs);
                                else if (patch.value?.bin != null)
                                    itemToUpdate = _OnDelete(patch.value.bin.id, workingProject.bins, assetDocSet.bins);
                                else if (patch.value?.smartBin != null)
                                    itemToUpdate = _OnDelete(patch.value.smartBin.id, workingProject.smartBins, assetDocSet.smartBins);
                                else throw new EHubException(EHubError.Unexpected, "Invalid Delete operation.");
                            }
                            break;
                        }

                        if (itemToUpdate != null)
                        {
                            items.Add(itemToUpdate);
                        }
                    }

                    // Should be processed at first
                    items.Insert(0, projectItem ?? new ProjectPatchItem()
                    {
                        ope = Models.ChangeOperation.UPDATE,
                        doc = assetDocSet.proj,
                    });

                    // The working project, already carrying every patch, is what gets saved.
                    var changeResult = projOperator._PatchItems(context, workingProject, items, origProject, updOpt.ToSaveDocFlags(), DeleteDocFlags.None);

                    var savedProject = changeResult.Item1;
                    var changes = changeResult.Item2;

                    var updatedElements = savedProject.FlattenProjectElement().ToList();

                    if (projectItem != null)
                    {
                        // Should be added at last to preserve the project element
                        updatedElements.Add(savedProject.DeepClone());
                    }

                    // Each patch result is looked up by element id. Saved elements win, and the
                    // item values cover elements that were deleted, because _OnDelete removed
                    // those from the working project.
                    result = new Models.ProjectElementArrayPatchResult()
                    {
                        rev = savedProject.rev,
                        modified = savedProject.modified,
                        results = patchReq.patches
                                            .Select(patch =>
                                            {
                                                // A patch whose value holds no element yields an
                                                // empty ProjectElement, keeping results aligned with
                                                // the patches.
                                                var result = new Models.ProjectElement();

                                                var tmp = patch.value?.GetElement();

                                                if (tmp != null)
                                                {
                                                    result.SetElement(
                                                        updatedElements.Find(x => x.id == tmp.id) ??
                                                        items.Find(it => it.Id == tmp.id)?.value);
                                                }

                                                return result;
                                            }).ToList()
                    };

                    // Changes are pushed only after the whole result is built, still inside the
                    // batch.
                    PushChanges(changes);
                },
                updOpt.Cancellation
            );

            return result;
        }

        /// <summary>
        /// Scans bins in list order and returns the first bin whose clip list holds the id; bins
        /// with no clip list are skipped, and (null, null) means not found.
        /// </summary>
        private static (DocumentResult<Models.Asset>?, Models.Clip?) _FindClip(List<DocumentResult<Models.Asset>> bins, string clipId)
        {
            foreach (var bin in bins)
            {
                var clip = bin.model.clips?.Find(x => x.id == clipId);
                if (clip != null)
                {
                    return (bin, clip);
                }
            }

            return (null, null);
        }

        /// <summary>
        /// Moves clips between bins of one project. Every touched bin, source or destination, gets
        /// one UPDATE item whose value is a working copy of that bin. Each clip is removed from its
        /// source copy and appended to the destination copy. The result lists each touched bin's
        /// id, rev and modified.
        /// </summary>
        public async Tasks.Task<List<Models.Bin>> MoveClips(string projectId, Models.MoveClipRequest moveReq)
        {
            List<Models.Bin>? result = null;

            await assetRepo.InBatchAsync(
                (context) =>
                {
                    // The request revision is checked while the documents load.
                    using var assetDocSet = projOperator._GetProjectAssets(context, projectId, moveReq.rev);

                    var origProject = projOperator._CombineToProject(assetDocSet);

                    var workingProject = projOperator._CombineToProject(assetDocSet);

                    var movedClips = new List<(Models.Clip, Models.Asset, Models.Asset)>();

                    var items = new List<ProjectPatchItem>();

                    foreach (var ope in moveReq.operations)
                    {
                        // The destination must be a bin of this project; otherwise the whole move
                        // fails.
                        var destBin = assetDocSet.bins.Find(x => x.model.id == ope.destinationBinId);

                        if (destBin == null)
                        {
                            throw new EHubException(EHubError.SomeoneNotFound);
                        }

                        var item = _GetOrCreateProjectPatchItem(items, workingProject, destBin);
                        var destWorkBin = item.value as Models.Bin;

                        foreach (var clipId in ope.clipIds)
                        {
                            // The source bin is looked up among the loaded bin documents, not the
                            // working copies.
                            var (binDoc, clip) = _FindClip(assetDocSet.bins, clipId);
                            if (binDoc == null)
                            {
                                throw new EHubException(EHubError.SomeoneNotFound);
                            }

                            // A clip already in the destination bin is left where it is and
                            // produces no change record.
                            if (binDoc.model.id == destBin.model.id)
                            {
                                // already moved
                                continue;
                            }

                            var item2 = _GetOrCreateProjectPatchItem(items, workingProject, binDoc);
                            var binWork = item2.value as Models.Bin;

                            // The clip was found in the stored bin, so failing to remove it from
                            // that bin's working copy is treated as unexpected.
                            if (binWork.clips.RemoveOne(x => x.id == clip.id) == false)
                            {
                                throw new EHubException(EHubError.Unexpected);
                            }

                            destWorkBin.clips ??= new();
                            destWorkBin.clips.Add(clip);

                            movedClips.Add((clip, binDoc.model, destBin.model));
                        }
                    }

                    // Saved with no extra save flags, unlike the option-driven updates above.
                    var changeResult = projOperator._PatchItems(context, workingProject, items, origProject, SaveDocFlags.None, DeleteDocFlags.None);

                    var savedProject = changeResult.Item1;

                    // rev and modified come from each item's document model after _PatchItems has
                    // run.
                    result = items.Select(x => new Models.Bin()
                    {
                        id = x.Id,
                        rev = x.doc.model.rev,
                        modified = x.doc.model.modified
                    }).ToList();

                    var changes = new List<Models.Change>();

                    // Each move is reported as a DELETE from the source bin and an INSERT into the
                    // destination. Each record gets its own deep clone tagged with that bin's
                    // asset info.
                    changes = ChangeExtensions.GetChangesForDocuments(
                        movedClips.Select(x => x.Item1.DeepClone().AddAssetInfo(items.Find(it => it.Id == x.Item2.id).doc.model)).ToList(),
                        Models.ChangeOperation.DELETE,
                        null,
                        null,
                        changes);

                    changes = ChangeExtensions.GetChangesForDocuments(
                        movedClips.Select(x => x.Item1.DeepClone().AddAssetInfo(items.Find(it => it.Id == x.Item3.id).doc.model)).ToList(),
                        Models.ChangeOperation.INSERT,
                        null,
                        null,
                        changes);

                    PushChanges(changes);
                },
                default
            );

            return result;
        }

        /// <summary>
        /// Returns the single patch item for a bin and creates it on first use. The bin is
        /// deep-cloned and the clone replaces the entry in project.bins, so the item's value and
        /// the working project's entry are the same object. Clip edits made through the item
        /// therefore reach the project passed to _PatchItems.
        /// </summary>
        internal static ProjectPatchItem _GetOrCreateProjectPatchItem(List<ProjectPatchItem> items, Models.Project project, DocumentResult<Models.Asset> doc)
        {
            var item = items.Find(x => x.Id == doc.model.id);

            if (item == null)
            {
                var idx = project.bins.FindIndex(x => x.id == doc.model.id);
                var dstBin = project.bins[idx].DeepClone();
                project.bins[idx] = dstBin;

                item = new ProjectPatchItem()
                {
                    ope = Models.ChangeOperation.UPDATE,
                    doc = doc,
                    value = dstBin,
                };

                items.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Asks the repository which of the project's documents have changed. The project is
        /// checked first, then the listed TL sequences, bins and smart bins, then any project
        /// elements the request did not mention. Answers map back by position. Example: two TL
        /// sequences, one bin and one unlisted element use output indexes 0 for the project, 1 and
        /// 2 for the TL sequences, 3 for the bin and 4 for the extra element.
        /// </summary>
        public async Tasks.Task<Models.CheckProjectUpdateResult> CheckProjectUpdate(string projectId, Models.CheckProjectUpdateRequest checkRequest, Threading.CancellationToken cancellation)
        {
            // A request without an id is taken as this project; a different id is rejected.
            checkRequest.id ??= projectId;

            if (checkRequest.id != projectId)
            {
                throw new EHubException(EHubError.Unexpected, $"Project ID '{checkRequest.id}' is not matched.");
            }

            var result = new Models.CheckProjectUpdateResult() { tlsequences = new(), bins = new(), smartBins = new() };

            await assetRepo.InBatchAsync(
                (context) =>
                {
                    // Fetched without the NoJunctions flag, unlike the other reads here.
                    using var asset = context.GetDocument<Models.Asset>(projectId, GetDocFlags.None);

                    var jids = projOperator._ValidateProjectAsset(projectId, null, asset);

                    // The request itself is first, so output index 0 holds the project's answer.
                    var checkElements = new[] { checkRequest }
                                            .SafeConcat(checkRequest.tlsequences)
                                            .SafeConcat(checkRequest.bins)
                                            .SafeConcat(checkRequest.smartBins).ToArray();

                    var inputReq = new Models.CheckAssetUpdateRequest()
                    {
                        assets = checkElements.Select(elem => elem.ToCheckAssetUpdateItem()).ToList()
                    };

                    // Add junction's ids
                    // exclude ids in checkElements
                    var extraJids = jids.ExceptBy(checkElements.Select(x => x.id), x => x.id).ToArray();
                    // Unlisted elements are checked by id alone.
                    inputReq.assets.AddRange(extraJids.Select(rel => new Models.CheckAssetUpdateItem() { id = rel.id }));

                    var output = context.CheckAssetUpdate(inputReq, false, cancellation);

                    result.id = output.assets[0].id;
                    result.rev = output.assets[0].rev;
                    result.modified = output.assets[0].modified;

                    int i = 1;
                    foreach (var input in checkRequest.tlsequences ?? Enumerable.Empty<Models.CheckProjectUpdateElement>())
                    {
                        // A null answer for a requested element is still added as null, keeping
                        // each list the same length as the request.
                        result.tlsequences.Add(output.assets[i++]?.ToCheckProjectUpdateElement());
                    }

                    foreach (var input in checkRequest.bins ?? Enumerable.Empty<Models.CheckProjectUpdateElement>())
                    {
                        result.bins.Add(output.assets[i++]?.ToCheckProjectUpdateElement());
                    }

                    foreach (var input in checkRequest.smartBins ?? Enumerable.Empty<Models.CheckProjectUpdateElement>())
                    {
                        result.smartBins.Add(output.assets[i++]?.ToCheckProjectUpdateElement());
                    }

                    // Extra elements continue the same index sequence. Null answers are skipped,
                    // and the rest are routed to a list by relation type.
                    foreach (var jid in extraJids)
                    {
                        var res = output.assets[i++];

                        if (res != null)
                        {
                            if (jid.rel == Models.RelationType.TLSEQUENCE)
                            {
                                result.tlsequences.Add(res.ToCheckProjectUpdateElement());
                            }
                            else if (jid.rel == Models.RelationType.BIN)
                            {
                                result.bins.Add(res.ToCheckProjectUpdateElement());
                            }
                            else if (jid.rel == Models.RelationType.SMART_BIN)
                            {
                                result.smartBins.Add(res.ToCheckProjectUpdateElement());
                            }
                        }
                    }
                },
                cancellation
            );

            return result;
        }
    }
}
