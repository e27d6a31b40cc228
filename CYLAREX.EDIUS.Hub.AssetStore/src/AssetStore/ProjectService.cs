/*
 * Manages projects kept as a group of asset documents: one project asset plus its
 * timeline-sequence, bin and smart-bin assets. Reads load the project document, validate it
 * through ProjectOperator to get the related asset ids, fetch those documents and recombine them
 * into a Project model. Writes run inside assetRepo.InBatchAsync and build a list of
 * ProjectPatchItem entries (project document first, then per-element Create/Update/Delete).
 * ProjectOperator._PatchItems applies them, and the resulting change records are handed to
 * PushChanges from the ChangeNotifyHelper base. Read-side helpers take the whole project from its
 * stored state, while patch paths mutate a separately combined working copy of it.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public partial class ProjectService : ChangeNotifyHelper, IProjectService
{
    public ProjectService(ILogger<ProjectService> logger,
        IIDService idSvc, IUriService uriSvc, IAssetModelService modelSvc, IAssetRepository assetRepo, IProjectUtil projUtil, IMetadataNameResolver mdNameResolver,
        IChangeBuffer changeBuffer)
    {
        this.logger = logger;
        this.idSvc = idSvc;
        this.uriSvc = uriSvc;
        this.modelSvc = modelSvc;
        this.assetRepo = assetRepo;
        this.projUtil = projUtil;
        this.mdNameResolver = mdNameResolver;
        this.changeBuffer = changeBuffer;
        // The operator shares the same id, URI, model and project-utility services as this
        // service, so ids and conversions stay consistent between the two.
        projOperator = new(idSvc, uriSvc, modelSvc, projUtil);
    }

    /// <summary>
    /// Satisfies the logger the ChangeNotifyHelper base declares; changeBuffer below is the buffer
    /// that base works with.
    /// </summary>
    protected override ILogger logger { get; }
    private IIDService idSvc;
    private IUriService uriSvc;
    private IAssetModelService modelSvc;
    private IAssetRepository assetRepo;
    private IProjectUtil projUtil;
    private IMetadataNameResolver mdNameResolver;
    protected override IChangeBuffer changeBuffer { get; }
    private ProjectOperator projOperator;

    private async Task<ProjectAssetDocSet> _GetProjectAssetsAsync(string projectId, string? projectRev, DocumentResult<Asset> proj)
    {
        // Only the ids of the validated related assets are kept; the project document itself stays
        // in proj and is passed through to the result.
        var assetIds = projOperator._ValidateProjectAsset(projectId, projectRev, proj).Select(x => x.id).ToArray();

        // With NoThrowNotFound, missing related documents do not abort the read; entries whose
        // model is null fail every type test below and are left out of all three lists.
        var docs = await assetRepo.GetDocumentsAsync<Asset>(assetIds, GetDocFlags.NoThrowNotFound);
        // Documents are split by the asset type on their stored model; any type other than these
        // three is dropped from the set.
        var tlseqAssets = docs.Where(x => x?.model?.assetType == AssetType.TLSequence ? true : false).ToList();
        var binAssets = docs.Where(x => x?.model?.assetType == AssetType.Bin ? true : false).ToList();
        var smartBinAssets = docs.Where(x => x?.model?.assetType == AssetType.SmartBin ? true : false).ToList();
        return new(proj, tlseqAssets, binAssets, smartBinAssets);
    }
    private async Task<ProjectAssetDocSet> _GetProjectAssetsAsync(string projectId, string? projectRev = null)
    {
        // No revision is checked here when projectRev is left null, which is how GetProject and
        // QueryProjects call it.
        var proj = await assetRepo.GetDocumentAsync<Asset>(projectId, GetDocFlags.None).ConfigureAwait(false);
        return await _GetProjectAssetsAsync(projectId, projectRev, proj).ConfigureAwait(false);
    }

    public async Task<Project> CreateProject(Project project, UpdateDocumentOptions updOpt)
    {
        Project? createdProject = null;
        // The whole creation runs in one repository batch stamped with updOpt.Modified;
        // createdProject is assigned inside the callback and read after it completes.
        await assetRepo.InBatchAsync(updOpt.Modified, context =>
        {
            // SetupNewProject prepares the incoming model using the batch timestamp before it is
            // split into one asset per project element.
            modelSvc.SetupNewProject(project, context.Modified, updOpt.ToAssetModelSetupFlags());
            var projAssets = projOperator._ConvertProjectToAssets(project);
            var allAssets = projAssets.CombineAssets().ToList();
            var allAssetIds = allAssets.Select(x => x.id).ToArray();
            // Documents are requested in the same order as allAssets, and the Zip below relies on
            // that order to pair each asset with its own lookup result.
            var allDocs = context.GetDocuments<Asset>(allAssetIds, GetDocFlags.NoThrowNotFound);
            // The scope disposes every fetched document when the loop and change building finish,
            // including on the exception paths.
            using (var scopedDoc = new ScopedMultiDisposer(allDocs))
            {

                List<(Asset asset, DocumentResult<Asset> doc)> resultPair = allAssets.Zip(allDocs).ToList();
                List<IDbOperationResult> dbOpeResults = new();
                foreach ((Asset, DocumentResult<Asset>) kv in resultPair)
                {
                    var (asset, doc) = kv;
                    IDbOperationResult dbOpeResult;
                    if (doc.dbDoc is not null)
                    {
                        // An existing project asset with this id means the project was already
                        // created; existing element assets are only reused when they already
                        // belong to this project id.
                        if (asset.assetType == AssetType.Project)
                        {
                            throw new EHubException(EHubError.Conflict, $"Project '{asset.id}' is already exists.");
                        }
                        if (doc.model.projectId != project.id)
                        {
                            throw new EHubException(EHubError.Conflict, $"Asset '{asset.id}' is already exists in another project '{doc.model.projectId}'.");
                        }
                        (dbOpeResult, _) = context.UpdateDocument<Asset>(doc.dbDoc, asset, updOpt.ToSaveDocFlags());
                    }
                    else
                    {
                        dbOpeResult = context.CreateDocument<Asset>(asset, updOpt.ToSaveDocFlags());
                    }
                    dbOpeResults.Add(dbOpeResult);
                }
                createdProject = projUtil.CombineToProject(projAssets.proj_asset, projAssets.tlseq_assets, projAssets.bin_assets, projAssets.smartBin_assets);
                // Asset-level Create changes come first, then one Create change for the combined
                // project is appended to the same list.
                var changes = allAssets.GetChangesForDocuments(ChangeOperation.Create, dbOpeResults, null, null);
                changes = createdProject.GetChangeOne(ChangeOperation.Create, null, project.id, null, changes);
                PushChanges(changes);
            }
        }, default);//Locking Pattern: ignore prev

        return createdProject!;
    }
    public async Task<bool> ExistProject(string projectId)
    {
        var proj = await assetRepo.GetModelAsync<Asset>(projectId, GetDocFlags.NoThrowNotFound).ConfigureAwait(false);
        // A found asset that is not a project, such as a bin with that id, still yields false.
        return (proj is not null && proj.IsProject) ? true : false;
    }
    public async Task<Project> GetProject(string projectId, GetDocumentOptions getOpt)
    {
        using var docset = await _GetProjectAssetsAsync(projectId).ConfigureAwait(false);
        var project = projOperator._CombineToProject(docset);
        // Metadata names are filled in on the combined model according to getOpt before it is
        // returned.
        mdNameResolver.GetNames(project, getOpt);
        return project;
    }
    public async Task<Project> UpdateProject(Project project, UpdateDocumentOptions updOpt)
    {
        Project? updatedProject = null;
        // The batch is stamped with updOpt.Modified; project.rev is handed to _GetProjectAssets
        // together with the project id.
        await assetRepo.InBatchAsync(updOpt.Modified, context =>
        {
            //get assets
            using var docset = projOperator._GetProjectAssets(context, project.id, project.rev);
            var currentProject = projOperator._CombineToProject(docset);
            //Create item array
            List<ProjectPatchItem> items = new List<ProjectPatchItem>();
            // The project document is always item 0 with a null value, and each stored element
            // starts as a Delete paired with its document. The Zip assumes FlattenProjectElement
            // and CombineElements list elements in the same order.
            items.Add(new ProjectPatchItem { ope = ChangeOperation.Update, doc = docset.proj, value = null });
            // Example: stored bins A and B, incoming A (changed) and C (new) give items [project,
            // Delete A, Delete B]. The loop turns A into an Update and appends C as a Create. B is
            // left as Delete because the incoming project no longer has it.
            items.AddRange(currentProject.FlattenProjectElement().Zip(docset.CombineElements()).Select(x => new ProjectPatchItem { ope = ChangeOperation.Delete, doc = x.Second, value = x.First }));
            using var scopedDoc = new ScopedMultiDisposer();
            foreach (var element in project.FlattenProjectElement())
            {
                // Only still-pending Delete items match, so the project item at index 0 and items
                // already turned into Updates are never picked again.
                int index = items.FindIndex(it => it.ope == ChangeOperation.Delete && it.Id == element.id);
                if (index >= 0) //Update
                {
                    // Fields the caller left null are copied from the stored element first, so
                    // their absence alone does not make the equality check below fail.
                    element.rev ??= items[index].value.rev;
                    element.created ??= items[index].value.created;
                    element.modified ??= items[index].value.modified;
                    // An unchanged element needs no write, so its Delete item is dropped entirely
                    // instead of being turned into an Update.
                    if (items[index].value.SafeDeepEquals(element)) //No Change?
                    { //Remove patch
                        items.RemoveAt(index);
                        continue;
                    }
                    //Update patch
                    items[index].ope = ChangeOperation.Update;
                    items[index].value = element;
                }
                else //Create
                {
                    // An id not in the stored project may still exist in the repository. It is
                    // reused as an Update only when it already belongs to this project; otherwise
                    // the call throws Conflict.
                    var doc = context.GetDocument<Asset>(element.id, GetDocFlags.NoThrowNotFound);
                    if (doc.dbDoc is not null)
                    {
                        if (doc.model.projectId != project.id)
                        {
                            throw new EHubException(EHubError.Conflict, $"Asset '{doc.model.id}' is already exists in another project '{doc.model.projectId}'.");
                        }
                        items.Add(new ProjectPatchItem { ope = ChangeOperation.Update, doc = doc, value = element });
                    }
                    else
                    {
                        items.Add(new ProjectPatchItem { ope = ChangeOperation.Create, doc = new(), value = element });
                    }
                    // Every document looked up here is disposed by scopedDoc when the batch
                    // callback ends.
                    scopedDoc.Add(doc);
                }
            }

            //Phase 3: Patch operation
            var (_updatedProject, changes) = projOperator._PatchItems(context, project, items, currentProject, updOpt.ToSaveDocFlags(), DeleteDocFlags.None);
            updatedProject = _updatedProject;

            PushChanges(changes);
        }, default);//Locking Pattern: ignore prev

        return updatedProject!;
    }
    public async Task DeleteProject(string projectId)
    {
        // Unlike the other writes, this batch is opened without a modified timestamp or caller
        // cancellation token.
        await assetRepo.InBatchAsync(context =>
        {
            var changes = projOperator.DeleteProject(context, projectId, DeleteDocFlags.None);

            PushChanges(changes);
        }, cancellation: default);//Locking Pattern: ignore prev
    }
    public async Task<List<Project>> QueryProjects(QueryProjectsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
    {
        QueryExpressionSet assetQExp = exp.ToRepoQueryExpressionSet();
        // Callers that set no asset-type filter get projects only; an explicit filter from the
        // caller is kept as is.
        assetQExp.AssetType ??= QueryExtensions.ToQueryOpeValue(AssetType.Project);
        // start and count page the id query only; the cancellation token is not passed to the
        // per-project loads below.
        var projIds = await assetRepo.QueryIdsAsync<Asset>(assetQExp, start, count, getOpt.Cancellation).ConfigureAwait(false);
        // Each id becomes an async load of its full asset set, and WhenAll awaits them together
        // instead of one after another.
        var projs_ = projIds.Select(async id =>
        {
            using var docset = await _GetProjectAssetsAsync(id).ConfigureAwait(false);
            var proj_ = projOperator._CombineToProject(docset);
            mdNameResolver.GetNames(proj_, getOpt);
            return proj_;
        });
        var projs = await projs_.WhenAll().ConfigureAwait(false);
        return projs.ToList();
    }
    public Task<CountResult> CountProjects(QueryProjectsExpressionSet exp)
    {
        QueryExpressionSet assetQExp = exp.ToRepoQueryExpressionSet();
        // The same default filter as QueryProjects is applied, so a count and a query with equal
        // expressions select the same kind of asset.
        assetQExp.AssetType ??= QueryExtensions.ToQueryOpeValue(AssetType.Project);
        return assetRepo.CountAsync<Asset>(assetQExp);
    }
    /// <summary>
    /// Puts the element into the working project: it replaces the element with the same id (an
    /// update of that element's asset), or it is added as a new element (a new asset).
    /// </summary>
    private ProjectPatchItem _OnUpsert<T>(T value, List<T> projectElements, List<DocumentResult<Asset>> assetDocs, DateTime modified, bool preserveModified)
        where T : IProjectElement
    {
        // The batch timestamp replaces value.modified unless preserveModified is set and the
        // caller supplied its own value. Example: preserveModified false with value.modified set
        // still gets context.Modified.
        if (!preserveModified || value.modified == null)
            value.modified = modified;
        // A null id cannot match anything, so such a value always takes the create path below.
        int index = value.id == null ? -1 : projectElements.FindIndex(x => x.id == value.id);
        if (index >= 0)
        {
            value.created ??= projectElements[index].created;
            value.rev ??= projectElements[index].rev;
            projectElements[index] = value;
            // The stored asset document is looked up by id and is expected to be present for any
            // element already in the project.
            return new ProjectPatchItem { value = value, ope = ChangeOperation.Update, doc = assetDocs.Find(x => x.model.id == value.id)! };
        }
        // A caller-supplied id that is not in the project is kept and creates an asset under that
        // id; a new asset id is generated only when none is given.
        value.id ??= idSvc.CreateNewAssetID();
        value.created ??= modified;
        projectElements.Add(value);
        return new ProjectPatchItem { value = value, ope = ChangeOperation.Create, doc = new() };
    }
    private static ProjectPatchItem? _OnDelete<T>(string id, List<T> projectElements, List<DocumentResult<Asset>> assetDocs)
        where T : IProjectElement
    {
        // Ids not in the project return null, and the caller then adds no item, so removing an
        // unknown element is silently ignored.
        int index = projectElements.FindIndex(x => x.id == id);
        if (index >= 0)
        {
            var value = projectElements[index];
            projectElements.RemoveAt(index);
            return new ProjectPatchItem { value = value, ope = ChangeOperation.Delete, doc = assetDocs.Find(x => x.model.id == value.id)! };
        }
        return null;
    }
    public async Task<ProjectElementArrayPatchResult> PatchProjectElements(string projectId, ProjectElementArrayPatchRequest patchReq, UpdateDocumentOptions updOpt)
    {
        ProjectElementArrayPatchResult? result = null;
        await assetRepo.InBatchAsync(updOpt.Modified, context =>
        {
            // patchReq.rev is handed to _GetProjectAssets along with the project id. The per-type
            // document lists below are the stored documents _OnUpsert and _OnDelete search by id.
            using var docset = projOperator._GetProjectAssets(context, projectId, patchReq.rev);
            var currentProject = projOperator._CombineToProject(docset);
            var tlseqAssets = docset.tlseqs;
            var binAssets = docset.bins;
            var smartBinAssets = docset.smartBins;
            // A second combination of the same docset serves as the working copy the patches
            // mutate, while currentProject is passed to _PatchItems as the prior state.
            var patchProject = projOperator._CombineToProject(docset);

            //Project
            ProjectPatchItem? dummyPatchItem = null;

            //Create item array
            List<ProjectPatchItem> items = new List<ProjectPatchItem>();
            foreach (var patch in patchReq.patches)
            {
                //Each Patches
                ProjectPatchItem? item = null;
                switch (patch.ope)
                {
                    case ArrayPatchOperation.Upsert:
                        // The first non-null field decides the element kind, checked in the order
                        // tlsequence, bin, smartBin, projectMain; any other fields on the same
                        // value are ignored.
                        if (patch.value?.tlsequence is not null)
                        {
                            item = _OnUpsert(patch.value.tlsequence, patchProject.tlsequences, tlseqAssets, context.Modified, updOpt.PreserveModified);
                        }
                        else if (patch.value?.bin is not null)
                        {
                            item = _OnUpsert(patch.value.bin, patchProject.bins, binAssets, context.Modified, updOpt.PreserveModified);
                        }
                        else if (patch.value?.smartBin is not null)
                        {
                            item = _OnUpsert(patch.value.smartBin, patchProject.smartBins, smartBinAssets, context.Modified, updOpt.PreserveModified);
                        }
                        else if (patch.value?.projectMain is not null)
                        {
                            // projectMain fields replace the working project's values only when
                            // non-null, so omitted fields keep their stored values.
                            patch.value.projectMain.id ??= patchProject.id;
                            patchProject.activeTlsequenceId = patch.value.projectMain.activeTlsequenceId ?? patchProject.activeTlsequenceId;
                            patchProject.metadata = patch.value.projectMain.metadata ?? patchProject.metadata;
                            patchProject.associations = patch.value.projectMain.associations ?? patchProject.associations;
                            patchProject.relations = patch.value.projectMain.relations ?? patchProject.relations;
                            patchProject.modified = patch.value.projectMain.modified ?? patchProject.modified;
                            dummyPatchItem = new ProjectPatchItem { value = patch.value.projectMain, ope = ChangeOperation.Update, doc = docset.proj };
                        }
                        else
                        {
                            // An upsert whose value carries none of the four element kinds is
                            // rejected with InvalidArg.
                            throw new EHubException(EHubError.InvalidArg, "Invalid Delete operation.");
                        }
                        break;

                    case ArrayPatchOperation.Remove:
                        // Removal covers only sequences, bins and smart bins; a projectMain or
                        // empty value reaches the InvalidArg throw below.
                        if (patch.value?.tlsequence is not null)
                        {
                            item = _OnDelete(patch.value.tlsequence.id, patchProject.tlsequences, tlseqAssets);
                        }
                        else if (patch.value?.bin is not null)
                        {
                            item = _OnDelete(patch.value.bin.id, patchProject.bins, binAssets);
                        }
                        else if (patch.value?.smartBin is not null)
                        {
                            item = _OnDelete(patch.value.smartBin.id, patchProject.smartBins, smartBinAssets);
                        }
                        else
                        {
                            throw new EHubException(EHubError.InvalidArg, "Invalid Delete operation.");
                        }
                        break;
                }
                if (item is not null)
                {
                    items.Add(item);
                }
            }

            //Phase 3: Patch operation
            items.Insert(0, dummyPatchItem ?? new ProjectPatchItem { ope = ChangeOperation.Update, doc = docset.proj, value = null });
            var (updatedProject, changes) = projOperator._PatchItems(context, patchProject, items, currentProject, updOpt.ToSaveDocFlags(), DeleteDocFlags.None);
            var updatedElements = updatedProject.FlattenProjectElement().ToList();
            if (dummyPatchItem is not null)
            {
                // Adding a clone of the updated project lets a projectMain patch find its result
                // by the project's id in the lookup below.
                updatedElements.Add(updatedProject.DeepClone());
            }

            //Results
            result = new ProjectElementArrayPatchResult
            {
                rev = updatedProject.rev,
                modified = updatedProject.modified,
                results = patchReq.patches.Select(patch =>
                {
                    var resultElement = new ProjectElement();
                    // Results follow request order. Patches without an element yield an empty
                    // ProjectElement, and removed elements, which are no longer in the project,
                    // fall back to the value held in their patch item.
                    if (patch.value?.GetElement() is IProjectElement el)
                    {
                        resultElement.SetElement(updatedElements.Find(x => x.id == el.id) ?? items.Find(it => it.Id == el.id)?.value);
                    }
                    return resultElement;
                }).ToList(),
            };

            PushChanges(changes);
        }, updOpt.Cancellation);//Locking Pattern: ignore prev 

        return result!;
    }
    private static (DocumentResult<Asset>? asset, Clip? clip) _FindClip(List<DocumentResult<Asset>> bins, string clipId)
    {
        // The first bin holding a clip with this id wins; bins whose clips list is null are
        // skipped by the null-conditional lookup.
        foreach (var asset_ in bins)
        {
            var clip__ = asset_.model.clips?.Find(x => x.id == clipId);
            if (clip__ is not null)
            {
                return (asset_, clip__);
            }
        }
        return (null, null);
    }
    public async Task<List<Bin>> MoveClips(string projectId, MoveClipRequest moveReq)
    {
        List<Bin>? result = null;
        await assetRepo.InBatchAsync(context =>
        {
            // moveReq.rev is handed to _GetProjectAssets together with the project id; no modified
            // timestamp is given to the batch or the save.
            using var docset = projOperator._GetProjectAssets(context, projectId, moveReq.rev);
            var currentProject = projOperator._CombineToProject(docset);
            var patchProject = projOperator._CombineToProject(docset);
            List<(Clip movedClip, Asset sourceAsset, Asset targetAsset)> assetUpdatePairs = new();

            //Create item array
            List<ProjectPatchItem> items = new List<ProjectPatchItem>();
            foreach (var ope in moveReq.operations)
            {
                // The destination must be one of this project's bins; any other id, including a
                // bin of another project, gives NotFound.
                var destBin__ = docset.bins.Find(x => x.model.id == ope.destinationBinId);
                if (destBin__ is null)
                {
                    throw new EHubException(EHubError.NotFound);
                }
                // A bin touched by several operations shares one patch item, so all its clip
                // additions and removals land on the same working copy.
                var destBinPatchItem = _GetPatchItem_Bin(items, patchProject, destBin__);
                var destBin_ = (destBinPatchItem.value as Bin)!;
                foreach (var clipId in ope.clipIds)
                {
                    // Sources are looked up in the stored bins, not the working copies. So a clip
                    // listed again for another bin in the same request is searched in its original
                    // bin, RemoveOne then fails there, and InvalidArg is thrown.
                    var (sourceBin__, clip__) = _FindClip(docset.bins, clipId);
                    if (sourceBin__ is null)
                    {
                        throw new EHubException(EHubError.NotFound);
                    }
                    //Remove Clip
                    if (sourceBin__.model.id == destBin__.model.id)
                    {
                        //no need
                        continue;
                    }
                    var sourceBinPatchItem = _GetPatchItem_Bin(items, patchProject, sourceBin__);
                    var sourceBin_ = (sourceBinPatchItem.value as Bin)!;
                    if (!sourceBin_.clips!.RemoveOne(x => x.id == clip__!.id))
                    {
                        throw new EHubException(EHubError.InvalidArg);
                    }
                    //Add Clip
                    destBin_.clips ??= new();
                    destBin_.clips.Add(clip__!);
                    assetUpdatePairs.Add((clip__!, sourceBin__.model, destBin__.model));
                }
            }

            //Phase 3: Patch operation
            var (updatedProject, changes) = projOperator._PatchItems(context, patchProject, items, currentProject, SaveDocFlags.None, DeleteDocFlags.None);

            //Results
            result = items.Select(x => new Bin { id = x.Id!, rev = x.doc.model.rev, parentId = null!, modified = x.doc.model.modified }).ToList();

            List<Change> clipMoveChanges = new();
            // Each moved clip yields a Delete change tagged with its source bin's asset data, and
            // then a Create change tagged with its target bin, both gathered in one list.
            clipMoveChanges = assetUpdatePairs.Select(x => x.movedClip.DeepClone().AddAssetInfo(items.Find(it => it.Id == x.sourceAsset.id)!.doc.model)).ToList().GetChangesForDocuments(ChangeOperation.Delete, null, null, clipMoveChanges);
            clipMoveChanges = assetUpdatePairs.Select(x => x.movedClip.DeepClone().AddAssetInfo(items.Find(it => it.Id == x.targetAsset.id)!.doc.model)).ToList().GetChangesForDocuments(ChangeOperation.Create, null, null, clipMoveChanges);

            PushChanges(clipMoveChanges);
        }, cancellation: default);//Locking Pattern: ignore prev

        return result!;
    }
    public async Task<CheckProjectUpdateResult> CheckProjectUpdate(string projectId, CheckProjectUpdateRequest checkRequest, CancellationToken cancellation)
    {
        // A request without an id adopts the route's project id; a different id is rejected before
        // any repository work.
        checkRequest.id ??= projectId;
        if (checkRequest.id != projectId)
        {
            throw new EHubException(EHubError.InvalidArg, $"Project ID '{checkRequest.id}' is not matched.");
        }
        CheckProjectUpdateResult result = new()
        {
            tlsequences = new(),
            bins = new(),
            smartBins = new(),
        };

        await assetRepo.InBatchAsync(context =>
        {
            //Find the Project and all assets
            using var projDoc = context.GetDocument<Asset>(projectId, GetDocFlags.None);

            // Gives the id and relation type of every asset currently related to the project.
            var associatedAssetInfos = projOperator._ValidateProjectAsset(projectId, null, projDoc);

            //Make operations
            var allProjectElements = new List<CheckProjectUpdateElement?>() { checkRequest }
                .SafeConcat(checkRequest.tlsequences)
                .SafeConcat(checkRequest.bins)
                .SafeConcat(checkRequest.smartBins)
                .ToArray();

            // project/narure
            CheckAssetUpdateRequest assetUpdate = new()
            {
                assets = allProjectElements.Select(elem => elem!.ToCheckAssetUpdateItem()).ToList()
            };
            // project/related assets
            var additionalAssets_ = associatedAssetInfos.ExceptBy(allProjectElements.Select(x => x!.id), x => x.id).ToArray();
            assetUpdate.assets.AddRange(additionalAssets_.Select(rel => new CheckAssetUpdateItem { id = rel.id }));

            var assetRes = context.CheckAssetUpdate(assetUpdate, false, cancellation);

            //Store results
            result.id = assetRes.assets[0]!.id;
            result.rev = assetRes.assets[0]!.rev;
            result.modified = assetRes.assets[0]!.modified;
            int resIndex = 1;
            // The ?? [] fallbacks read nothing for a missing list, which keeps resIndex aligned
            // only when SafeConcat likewise added nothing for it.
            foreach (var _ in checkRequest.tlsequences ?? [])
            {
                // Null results for elements the caller listed are kept as null entries, so
                // positions match the request lists.
                result.tlsequences.Add(assetRes.assets[resIndex++]?.ToCheckProjectUpdateElement());
            }
            foreach (var _ in checkRequest.bins ?? [])
            {
                result.bins.Add(assetRes.assets[resIndex++]?.ToCheckProjectUpdateElement());
            }
            foreach (var _ in checkRequest.smartBins ?? [])
            {
                result.smartBins.Add(assetRes.assets[resIndex++]?.ToCheckProjectUpdateElement());
            }
            // Example: a request with 2 sequences and 1 bin, plus 1 unlisted related bin, reads
            // index 0 as the project, 1 and 2 as sequences, 3 as the bin and 4 as the extra bin.
            // The extra bin is appended to result.bins after the requested one.
            foreach (var info in additionalAssets_)
            {
                var item = assetRes.assets[resIndex++];
                // Unlisted assets with no result are dropped instead of adding a null entry.
                if (item is null)
                {
                    continue;
                }
                if (info.type == RelationType.TLSequence)
                {
                    result.tlsequences.Add(item.ToCheckProjectUpdateElement());
                }
                else if (info.type == RelationType.ProjectBin)
                {
                    result.bins.Add(item.ToCheckProjectUpdateElement());
                }
                else if (info.type == RelationType.ProjectSmartBin)
                {
                    result.smartBins.Add(item.ToCheckProjectUpdateElement());
                }
            }
        }, cancellation);//Locking Pattern: ignore prev

        return result;
    }
    /// <summary>
    /// Returns the patch item already made for this bin document, or makes an Update item whose
    /// value is a deep clone that also replaces the bin in project.bins. The bin must be in
    /// project.bins, since a -1 index from FindIndex makes the indexer throw. Cloning keeps later
    /// clip edits off the object that was replaced.
    /// </summary>
    internal static ProjectPatchItem _GetPatchItem_Bin(List<ProjectPatchItem> items, Project project, DocumentResult<Asset> doc)
    {
        var item = items.Find(x => x.Id == doc.model.id);
        if (item is null)
        {
            int index = project.bins.FindIndex(x => x.id == doc.model.id);
            var value = project.bins[index].DeepClone();
            project.bins[index] = value;
            item = new ProjectPatchItem { ope = ChangeOperation.Update, doc = doc, value = value };
            items.Add(item);
        }
        return item;
    }
}
