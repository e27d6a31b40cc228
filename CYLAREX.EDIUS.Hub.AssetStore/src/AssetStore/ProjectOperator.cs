/*
 * Splits an editing project into separate stored assets (the project, its timeline sequences, bins
 * and smart bins) linked by relations, rebuilds a project model from those assets, and writes
 * batches of asset changes through an IBatchContext. Reading goes through _GetProjectAssets, which
 * validates the project document and fetches and sorts its related documents; _CombineToProject
 * then assembles a Project from them. Writing goes the other way: _ConvertProjectToAssets
 * decomposes a Project, and _PatchItems swaps those assets into the create, update and delete
 * items, saves them, removes clip sources the new project no longer uses and builds the change
 * list. DeleteProject chains these steps with a null new project to remove a whole project.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

using System.Linq;
using Microsoft.AspNetCore.Routing;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class ProjectOperator : IProjectOperator {
    #region Constructors
    /// <summary>
    /// Collaborators passed in through the constructor and kept for the object's lifetime; the
    /// constructor does not check them for null.
    /// </summary>
    IIDService idSvc;
    IUriService uriSvc;
    IAssetModelService modelSvc;
    IProjectUtil projUtil;
    public ProjectOperator(IIDService idSvc, IUriService uriSvc, 
            IAssetModelService modelSvc, IProjectUtil projUtil) {
        this.idSvc = idSvc;
        this.uriSvc = uriSvc;
        this.modelSvc = modelSvc;
        this.projUtil = projUtil;
    }
    #endregion Constructors

    #region _ private methods

    /// <summary>
    /// Throws InvalidArg when the document is not a project, and Conflict when a non-empty
    /// projectRev differs from the stored rev; a null or empty projectRev skips the revision check.
    /// On success it returns each relation that ProjectUtil.IsProjectRelationType accepts, with its
    /// URI turned back into an asset ID. proj.model must be non-null.
    /// </summary>
    internal (string id, RelationType type)[] 
                            _ValidateProjectAsset(string projectId, 
            string projectRev, DocumentResult<Asset> proj) {

        // Check if the data to post is really a project.

        if (!proj.model!.IsProject) {
            throw new EHubException(EHubError.InvalidArg, 
                    $"Assset '{projectId}' is not a project. ({proj.model.assetType})");
        }

        if (!string.IsNullOrEmpty(projectRev)) {
            // If projectRev is specified (for PUT & PATCH), check if the rev is match.
            if (projectRev != proj.model!.rev) {
                throw new EHubException(EHubError.Conflict, 
                        $"Revision '{projectRev}' is not matched.");
            }
        }

        // The collection expression materialises the filtered relations into an array, keeping
        // their original order.
        return [.. proj.model.SafeRelations()
                    .Where(x => ProjectUtil.IsProjectRelationType(x.type))
                    .Select(x => (uriSvc.UriToAssetId(x.uri), x.type!.Value))
        ];

    }

    /// <summary>
    /// Validates the project, then fetches all related documents in one call and splits them by
    /// asset type. Documents with a null model or any other type are dropped. For example,
    /// relations to two TLSequences and one Bin give tlseqs of 2, bins of 1 and smartBins of 0.
    /// </summary>
    internal ProjectAssetDocSet _GetProjectAssets(IBatchContext context, string projectId, 
                string projectRev, DocumentResult<Asset> proj) {

        string[] relIds = [.. _ValidateProjectAsset(projectId, projectRev, proj).Select(x => x.id)];

        // Find all related assets.
        //      All the assets should have a rev because assets can 
        //      be removed only if any referencing relation doesn't exist.
        var docs = context.GetDocuments<Asset>(relIds, GetDocFlags.None);

        // Search all tlsequences with metadata
        var tlseqs = docs.Where(x => x?.model?.assetType == AssetType.TLSequence).ToList();

        var bins = docs.Where(x => x?.model?.assetType == AssetType.Bin).ToList();
        var smartBins = docs.Where(x => x?.model?.assetType == AssetType.SmartBin).ToList();

        return new ProjectAssetDocSet(proj, tlseqs, bins, smartBins);
    }


    /// <summary>
    /// Overload that loads the project document itself. With the default null projectRev, the
    /// revision check is skipped, which is how DeleteProject calls it.
    /// </summary>
    internal ProjectAssetDocSet _GetProjectAssets(IBatchContext context, 
                string projectId, string projectRev = null) {

        // Get the projecdt Asset
        var proj = context.GetDocument<Asset>(projectId);

        return _GetProjectAssets(context, projectId, projectRev, proj);
    }


    /// <summary>
    /// Unwraps each DocumentResult to its model and hands the arrays to projUtil in the order the
    /// documents were fetched.
    /// </summary>
    internal Project _CombineToProject(ProjectAssetDocSet pas) {   // Assembles a new project model from the assoc set.

        return projUtil.CombineToProject(
                pas.proj.model, pas.tlseqs.Select(x => x.model).ToArray(), 
                pas.bins.Select(x => x.model).ToArray(), 
                pas.smartBins.Select(x => x.model).ToArray());
    }


    // Creates the set of project to save to repository. Project itself and related documents.
    internal ProjectAssetSet _ConvertProjectToAssets(Project project) {

        // The project's Original association supplies the project file URL. A URL ending in
        // ".ezpt" in any letter case, such as "X/Y.EZPT", makes the asset a ProjectTemplate. A
        // missing association or URL gives false, so the asset is a plain Project.
        var assoc_org = project.associations?.Find(
                x => x.type == AssociationType.Original);
        var project_file_url = assoc_org?.uri;
        var project_is_source = project_file_url?.ToLower().EndsWith(".ezpt") ?? false;

        List<Relation> parentBin_relations;
        // The project's own ParentBin relations are copied onto every root-level child below, so
        // those children sit in the same parent bin as the project.
        parentBin_relations = project.relations?.Where(
                x => x.type == RelationType.ParentBin).ToList();

        // project.relations is null, so there are no parent bins to copy.
        if (parentBin_relations == null) {
            parentBin_relations = [];
        }

        // ToList builds a new list, so the child relations added below go into
        // proj_asset.relations and not into project.relations.
        var proj_asset = new Asset() {
            id = project.id, rev = project.rev, 
            projectId = project.id, 
            assetType = project_is_source ? AssetType.ProjectTemplate : AssetType.Project, 
            owner = project.owner, 
            metadata = project.metadata,
            associations = project.associations,
            relations = project.relations?.ToList() ?? [],
            created = project.created,
            modified = project.modified,
            attachments = project.attachments,
        };

        var result = new ProjectAssetSet() {
            proj_asset = proj_asset
        };

        // Process TLSequence1
        project.tlsequences?.ForEach(tlseq => {

            // Associations

            tlseq.associations ??= [];

            // Tlsequences without an Original association get a new one with a fresh ID, but only
            // when the project itself has one. The new association is added to the input tlseq.
            var assoc = tlseq.associations.Find(x => x.type == AssociationType.Original);
            if (assoc == null && assoc_org != null) {
                // Add the original association
                assoc = new Association() {
                    id = idSvc.CreateNewAssociationID(),
                    type = AssociationType.Original
                };
                tlseq.associations.Add(assoc); // merges to the argument object.
            }
                
            // An association that already exists is overwritten with the project's state and a
            // per-sequence URI. The URI becomes null when the project has no file URL.
            if (assoc != null) {
                assoc.state = assoc_org?.state;

                assoc.uri = project_file_url != null ? 
                        uriSvc.CreateTLSequenceUri(project_file_url, tlseq.id) : null;

                // Both audio and video flags are set to true for every Original association.
                // Timestamps are filled only when they are empty, first from the sequence and then
                // from the project.
                assoc.hasVideo = true; assoc.hasAudio = true;
                assoc.created ??= tlseq.created ?? project.created;
                assoc.modified ??= tlseq.modified ?? project.modified;
            }

            // Relations

            tlseq.relations ??= [];

            // Unlike bins, a sequence always gets the project's ParentBin relations in addition to
            // its own relations.
            List<Relation> relations = tlseq.relations.Concat(parentBin_relations).ToList();

            // Add result asset
            result.tlseq_assets.Add(new() {
                id = tlseq.id, rev = tlseq.rev,
                projectId = project.id, 
                assetType = AssetType.TLSequence,
                category = AssetCategory.TLSequence,
                metadata = tlseq.metadata, 
                clips = tlseq.clips,
                associations = tlseq.associations,
                relations = relations,
                attachments = tlseq.attachments,
                created = tlseq.created,
                modified = tlseq.modified,
            });

            // Associate the tlsequence to project with relation
            Relation relation = new() {
                uri = uriSvc.AssetIdToUri(tlseq.id),
                type = RelationType.TLSequence,
                modified = tlseq.created ?? project.modified,
            };

            // Only the relation to the project's active sequence carries the isActive flag, stored
            // as a JSON true.
            if (project.activeTlsequenceId == tlseq.id) {
                // Add 'isActive' property to the original tlsequence.
                relation.properties = [];
                relation.properties["isActive"] = true.ObjectToJsonElement();
            }
            // The relation's modified value is the child's creation time, falling back to the
            // project's modified time. Bins and smart bins below do the same.
            proj_asset.relations.Add(relation);
        });

        // Process Bins
        project.bins?.ForEach(bin => {

            List<Relation> relations = [];

            // A bin with no parent inherits the project's ParentBin relations. A bin whose
            // parentId is "b1" instead gets a single ParentBin relation to the URI of "b1".
            if (string.IsNullOrEmpty(bin.parentId)) {
                // The bin is placed at root.
                relations.AddRange(parentBin_relations);
            }
            else {
                relations.Add(new() {
                    uri = uriSvc.AssetIdToUri(bin.parentId),
                    type = RelationType.ParentBin,
                });
            }

            // Add result asset
            result.bin_assets.Add(new() {
                id = bin.id, rev = bin.rev,
                projectId = project.id,
                assetType = AssetType.Bin,
                metadata = bin.metadata,
                clips = bin.clips,
                relations = relations,
                created = bin.created,
                modified = bin.modified,
            });

            // Associate the bin to project with relation
            proj_asset.relations.Add(new() {
                uri = uriSvc.AssetIdToUri(bin.id),
                type = RelationType.ProjectBin,
                modified = bin.created ?? project.modified,
            });
        });

        // Process SmartBins
        project.smartBins?.ForEach(smartBin => {

            List<Relation> relations = [];

            // Smart bins use the same parent rule as bins.
            if (string.IsNullOrEmpty(smartBin.parentId)) {
                // The bin is placed at root.
                relations.AddRange(parentBin_relations);
            }
            else {
                relations.Add(new() {
                    uri = uriSvc.AssetIdToUri(smartBin.parentId),
                    type = RelationType.ParentBin,
                });
            }

            // Make the metadata for temporary use.
            var metadata = smartBin.metadata ?? new();
            // When smartBin.metadata is non-null, the search property is added to the input's own
            // metadata object. The search request is stored as JSON under
            // Asset.SmartBinParameterKey with type SearchRequest.
            metadata.properties ??= [];
            metadata.properties.Add(new() {
                key = Asset.SmartBinParameterKey,
                type = MetadataType.SearchRequest,
                value = smartBin.search?.ObjectToJsonElement()
            });

            // Add result asset
            result.smartBin_assets.Add(new() {
                id = smartBin.id, rev = smartBin.rev,
                projectId = project.id, 
                assetType = AssetType.SmartBin,
                metadata = metadata,
                relations = relations,
                created = smartBin.created,
                modified = smartBin.modified,
            });

            // Associate the smart bin to project with relation
            proj_asset.relations.Add(new() {
                uri = uriSvc.AssetIdToUri(smartBin.id),
                type = RelationType.ProjectSmartBin,
                modified = smartBin.created ?? project.modified,
            });
        });

        return result;
    }


    /// <summary>
    /// Builds text for error messages, such as "Bin in project 'p1'". A null asset gives an empty
    /// string.
    /// </summary>
    static string _DescribeAsset(Asset asset) {
        return asset?.assetType?.ToString()
                + (string.IsNullOrEmpty(asset?.projectId) ? "" : $" in project '{asset.projectId}'");
    }

    /// <summary>
    /// Throws Conflict if any asset outside exceptIds still holds a relation to toDelete. Querying
    /// exceptIds.Count + 1 IDs means that even if every excepted ID matches, one more referrer can
    /// still appear. For example, with 4 excepted IDs up to 5 are read, and a fifth one left after
    /// Except triggers the error.
    /// </summary>
    void _CheckRelation(IBatchContext context, ProjectPatchItem toDelete, 
                                                IList<string> exceptIds) {

        // Search assets referring to the one to delete.
        QueryFromRelation query = QueryExpressionSet.Relation(
                uriSvc.AssetIdToUri(toDelete.Id));
        var ids = context.QueryIds<Asset>(query, 0, exceptIds.Count + 1);
        var refIds = ids.Except(exceptIds).ToArray();

        if (refIds.Length > 0) {
            // Still referred from somewhere else.
            var referred = context.GetModel<Asset>(refIds[0], GetDocFlags.None);
            throw new EHubException(EHubError.Conflict, 
                    $"Asset '{toDelete.Id}'({_DescribeAsset(toDelete.doc?.model)}) cannot be deleted" 
                    + $" bacause it's being referred from '{refIds[0]}'({_DescribeAsset(referred)})...");
        }
    }

    /// <summary>
    /// A non-null project means a post or put, and the items are re-pointed at the assets converted
    /// from it. A null project means the project is being deleted, so only the delete items are
    /// used. formerProject drives the clean-up of clip sources that are no longer used. Returns the
    /// rebuilt project, or null, together with the accumulated changes.
    /// </summary>
    internal (Project newProject, List<Change> changes)
            _PatchItems(IBatchContext context, Project project, List<ProjectPatchItem> items, 
            Project formerProject, SaveDocFlags saveFlags, DeleteDocFlags delFlags) {

        ProjectPatchItem[] items_create = [];
        ProjectPatchItem[] items_update = [];
        ProjectPatchItem[] items_delete = [];

        ProjectAssetSet proj_assets = null;

        // When project is null, the ID comes from formerProject, which must then be non-null.
        var projectId = project?.id ?? formerProject?.id;

        if (project != null) {
            // Post or Put -> decompose the input project into the set of assets.

            modelSvc.SetupExistingProject(project, context.Modified);

            proj_assets = _ConvertProjectToAssets(project);

            // Flattens the converted project, sequences, bins and smart bins into one list, so
            // each item can be matched by ID.
            var assetsToUpdate = proj_assets.CombineAssets().ToList();  // Update values of the list each.

            // Remake itmes_update and (to_create)

            items_create = [.. items.Where(
                    it => it.ope == ChangeOperation.Create
            )];

            // Each create item's model is replaced by the converted asset with the same ID. Find
            // returns null when no converted asset has that ID.
            foreach (var it in items_create) {
                // Swap the asset target, item.Value with what is converted from the input project

                it.doc.model = assetsToUpdate.Find(x => x.id == it.Id);
            }

            // An update is kept only when the converted asset differs from the stored model. For
            // example, of three Update items with one changed asset, only that one remains.
            items_update = [.. items.Where(it => {
                if (it.ope == ChangeOperation.Update) {
                    var newone = assetsToUpdate.Find(x => x.id == it.Id);
                    if (!newone.DeepEquals(it.doc.model)) {
                        // Swap the asset target, item.Value with what is converted 
                        //      from the input projec
                        it.doc.model = newone;
                    return true;
                }
                }
                return false;
            })];
        }

        // Deletions run in deletePriority order, with unlisted asset types last (priority 10).
        // Every delete item's model must have an assetType.
        items_delete = [.. items.Where(it => 
                    it.ope == ChangeOperation.Delete
            ).OrderBy(x => deletePriority.GetValueOrDefault(x.doc.model.assetType.Value, 10))];

        // Search assets to delete.

        string[] idsToDelete = [];

        // Clip source IDs that the former project used and the new one does not become delete
        // candidates. For example, former {a,b,c} and new {b,c,d} give {a}.
        if (formerProject != null) {
            IEnumerable<string> formerClips 
                        = formerProject.FlattenClips().DistinctSourceId();
            IEnumerable<string> exclusiveClips 
                        = project.FlattenClips().DistinctSourceId();
            idsToDelete = [.. formerClips.Except(exclusiveClips)];

            // Preprocessing runs only when something is created or updated. Creates pass no dbDoc,
            // and deletes pass no model.
            if (items_create.Length > 0 || items_update.Length > 0) {
                // Add the return values as the input of POST assets query for preprocess 
                //      because the id of the item maybe replaced in POST asset service.
                // The source IDs probably contain un-registered clips.

                (string id, IDbDocument dbDoc, Asset model)[] srcs = [
                    ..items_create
                        .Select(x => (x.Id, (IDbDocument)null, x.doc.model)), 
                    ..items_update
                        .Select(x => (x.Id, x.doc.dbDoc, x.doc.model)), 
                    ..items_delete
                        .Select(x => (x.Id, x.doc.dbDoc, (Asset)null)), 
                ];
                    
                context.PreprocessToBatch(srcs);
            }
        }

        // POST
        foreach (var it in items_create) {
            // Saves are applied in order: creates, then updates, then deletes.
            it.repoResult = context.CreateDocument(it.doc.model, saveFlags);
        }

        // PUT
        foreach (var it in items_update) {
            (it.repoResult, it.former) = context.UpdateDocument(it.doc.dbDoc, it.doc.model, saveFlags);
        }

        // DELETE
        if (items_delete.Length > 0) {
            // References from other assets being deleted, and from the project itself, are ignored
            // by the relation check, so the whole set can be removed together.
            var exceptIds = items_delete.Select(x => x.Id)
                    .Append(projectId).ToArray();

            foreach (var it in items_delete) {

                // A Conflict here stops the loop, so later delete items are not processed.
                _CheckRelation(context, it, exceptIds);

                it.repoResult = context.DeleteDocument(it.doc.dbDoc, it.doc.model, delFlags);
            }
        }

        // DELETE
        if (idsToDelete.Length > 0) {
            List<ProjectPatchItem> deleted 
                        = [];
            // The context narrows the candidates before they are deleted.
            var delIds = context.SearchUnusedGeneratorIds(idsToDelete);

            foreach (var id in delIds) {
                // Add items to delete.

                try {
                    // A candidate still referenced throws Conflict and is skipped. Any other error
                    // propagates.
                    context.CheckRelationTo(id);
                    var (res, model) = context.DeleteDocument<Asset>(id, delFlags);
                    deleted.Add(new() { ope = ChangeOperation.Delete, 
                                doc = new() { model = model }, repoResult = res
                    });
                }
                catch (EHubException ex) when (ex.Error == EHubError.Conflict) {
                    // Skip while it's still referred from elsewhere.
                }
            }

            // Appending the removed clip sources means they appear in the Delete changes.
            items_delete = [.. items_delete, .. deleted];
        }

        // Each GetChangesForDocuments call receives the previous list and returns the extended
        // one. Only updates pass their former documents.
        List<Change> changes = [];

        if (items_create.Length > 0) {
            changes = ChangeExtensions.GetChangesForDocuments(
                        [.. items_create.Select(x => x.doc.model)], 
                            ChangeOperation.Create, 
                            [.. items_create.Select(x => x.repoResult)], null, changes);
        }

        if (items_update.Length > 0) {
            changes = ChangeExtensions.GetChangesForDocuments(
                    [.. items_update.Select(x => x.doc.model)], ChangeOperation.Update,
                    [.. items_update.Select(x => x.repoResult)],
                    [.. items_update.Select(x => x.former)], changes);
        }

        if (items_delete.Length > 0) {
            changes = ChangeExtensions.GetChangesForDocuments(
                        [.. items_delete.Select(x => x.doc.model)], 
                        ChangeOperation.Delete, [.. items_delete.Select(x => x.repoResult)], 
                        null, changes);
        }

        // Return whole project

        if (project != null) {
            // The returned project is rebuilt from the converted assets, not read back from the
            // repository.
            Project newProject = projUtil.CombineToProject(proj_assets.proj_asset, 
                [..proj_assets.tlseq_assets], [..proj_assets.bin_assets], 
                [..proj_assets.smartBin_assets]);
            // Some assets are added. If the existing project is not updated, report it as the process
            //  by the request.
            if (changes.Count > 0) {
                // A project Update change is added only when some asset change was recorded, even
                // if the project asset itself did not change.
                changes = ChangeExtensions.GetChangeOne(newProject, 
                        ChangeOperation.Update, null,
                        project.id, formerProject, changes);
            }

            return (newProject, changes);
        }

        // project is null -> Delete Project

        changes = ChangeExtensions.GetChangeOne<Project>(formerProject, ChangeOperation.Delete, 
                                    null, formerProject.id, null, changes);

        // On the deletion path, the former project is reported as deleted and no project is
        // returned.
        return (null, changes);
    }
    #endregion _ private methods

    #region DeleteProject
    /// <summary>
    /// Lower numbers are deleted first: the project, then smart bins, bins and tlsequences.
    /// </summary>
    static Dictionary<AssetType, int> deletePriority = new() {
        {AssetType.Project, 0 },
        {AssetType.SmartBin, 1 },
        {AssetType.Bin, 2 },
        {AssetType.TLSequence, 3 },
    };

    /// <summary>
    /// Loads the project and its related documents without a revision check, rebuilds the project
    /// so it can serve as formerProject, and marks every document for deletion. _PatchItems is then
    /// run with a null new project.
    /// </summary>
    public List<Change> DeleteProject(IBatchContext context, string projectId, DeleteDocFlags flags) {

        // pas is disposed when the method returns, after _PatchItems has finished with its
        // documents.
        using var pas = _GetProjectAssets(context, projectId);

        var project = _CombineToProject(pas);

        List<ProjectPatchItem> items = [];

        items.Add(new() { ope = ChangeOperation.Delete, doc = pas.proj });
        // Adds the related sequence, bin and smart bin documents as delete items, after the
        // project item.
        items.AddRange(pas.CombineElements()
                    .Select(x => new ProjectPatchItem() { ope = ChangeOperation.Delete, 
                        doc = x
                    }));

        // newProject is always null here, because a null project is passed in.
        var (newProject, changes) = _PatchItems(context, 
                            null, items, project, SaveDocFlags.None, flags);

        return changes;
    }
    #endregion DeleteProject
}
