/*
 * Splits a project into separately stored assets (the project asset plus its timeline sequences,
 * bins and smart bins), reassembles them, and applies batches of creations, updates and deletions
 * to them within one batch context. Reading goes through _GetProjectAssets, which checks the
 * project document and loads the assets its relations point to; _CombineToProject then merges them
 * back into a Project. Writing goes through _PatchItems: it converts the new project to assets,
 * matches the patch items against them, then creates, updates and deletes, and removes generator
 * assets that no longer-used sources leave unreferenced. Each step adds Change records, and the
 * project's own change comes last. DeleteProject loads every asset of a project and passes them
 * all to _PatchItems as deletions.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Validation;

namespace CYLAREX.EDIUS.Hub;

public class ProjectOperator: IProjectOperator
{
    private IIDService idSvc;
    private IUriService uriSvc;
    private IAssetModelService modelSvc;
    private IProjectUtil projUtil;

    /// <summary>
    /// A lower value is deleted earlier. _PatchItems sorts deletions by this value, and any type
    /// not listed gets 10, so it is deleted after all of these.
    /// </summary>
    private static Dictionary<AssetType, int> deletePriority = new()
    {
        { AssetType.Project, 0 },
        { AssetType.SmartBin, 1 },
        { AssetType.Bin, 2 },
        { AssetType.TimelineSequence, 3 },
    };

    public ProjectOperator(IIDService idSvc, IUriService uriSvc, IAssetModelService modelSvc, IProjectUtil projUtil)
    {
        this.idSvc = idSvc;
        this.uriSvc = uriSvc;
        this.modelSvc = modelSvc;
        this.projUtil = projUtil;
    }

    /// <summary>
    /// Returns an (asset id, relation type) pair for each project relation whose type
    /// ProjectUtil.IsProjectRelationType accepts, converting each relation uri to an id. It throws
    /// InvalidParameter when the document is not a project. It throws VersionMismatch when a
    /// non-empty projectRev differs from the stored rev; a null or empty rev skips that check.
    /// </summary>
    internal (string assetId, RelationType relationType)[] _ValidateProjectAsset(string projectId, string? projectRev, DocumentResult<Asset> proj)
    {
        if (!proj.model.IsProject)
            throw new EHubException(EHubError.InvalidParameter, $"Assset '{projectId}' is not a project. ({proj.model.assetType})");
        if (!string.IsNullOrEmpty(projectRev) && projectRev != proj.model.rev)
            throw new EHubException(EHubError.VersionMismatch, $"Revision '{projectRev}' is not matched.");
        
        return proj.model
            .SafeRelations()
            .Where(x => ProjectUtil.IsProjectRelationType(x.type))
            .Select(x => (uriSvc.UriToAssetId(x.uri), x.type!.Value))
            .ToArray();
    }

    internal ProjectAssetDocSet _GetProjectAssets(IBatchContext context, string projectId, string? projectRev, DocumentResult<Asset> proj)
    {
        var ids = _ValidateProjectAsset(projectId, projectRev, proj)
            .Select(x => x.assetId).ToArray();
        var assets = context.GetDocuments<Asset>(ids);
        // Documents are split by asset type. Any whose model is null or of another type fall into
        // none of the three lists and are left out of the returned set.
        var tlseqs = assets.Where(x => x?.model?.assetType == AssetType.TimelineSequence).ToList();
        var bins = assets.Where(x => x?.model?.assetType == AssetType.Bin).ToList();
        var smartBins = assets.Where(x => x?.model?.assetType == AssetType.SmartBin).ToList();

        return new ProjectAssetDocSet(proj, tlseqs, bins, smartBins);
    }

    /// <summary>
    /// Loads the project document by id and delegates to the overload above. With projectRev
    /// omitted, any revision is accepted.
    /// </summary>
    internal ProjectAssetDocSet _GetProjectAssets(IBatchContext context, string projectId, string? projectRev = null)
    {
        var proj = context.GetDocument<Asset>(projectId);
        return _GetProjectAssets(context, projectId, projectRev, proj);
    }

    /// <summary>
    /// Unwraps the model of every loaded document and lets projUtil merge them into one Project.
    /// Each document in the set is expected to carry a model.
    /// </summary>
    internal Project _CombineToProject(ProjectAssetDocSet pas)
    {
        return projUtil.CombineToProject(
            pas.proj.model!, 
            pas.tlseqs.Select(x => x.model!).ToArray(), 
            pas.bins.Select(x => x.model!).ToArray(), 
            pas.smartBins.Select(x => x.model!).ToArray()
        );
    }

    /// <summary>
    /// Builds the flat form: one project asset, plus one asset per timeline sequence, bin and smart
    /// bin. The project asset gains a relation to each child: Compose for sequences, Contain for
    /// bins, Collect for smart bins. The input project's sequence associations and relations, and
    /// its smart bin metadata, are modified in place.
    /// </summary>
    internal ProjectAssetSet _ConvertProjectToAssets(Project project)
    {
        // The EzProject association's uri is the project file. A file ending in ".ezpt" in any
        // letter case makes the asset a SequenceProject; for example "a.EZPT" gives
        // SequenceProject, while a missing uri gives Project.
        var assoc_org = project.associations?.Find(x => x.type == AssociationType.EzProject);
        var project_file_url = assoc_org?.uri;
        var isSequence = project_file_url?.ToLower().EndsWith(".ezpt") ?? false;
        // The project's Break relations link it to parent bins. They are copied onto every
        // timeline sequence and onto each bin or smart bin that has no parentId.
        var parentBin_relations = project.relations?.Where(x => x.type == RelationType.Break).ToList() ?? [];

        // The relations list is copied with ToList, so the child relations appended below go into
        // this asset only and not into project.relations.
        var proj_asset = new Asset()
        {
            id = project.id,
            rev = project.rev,
            projectId = project.id,
            assetType = isSequence ? AssetType.SequenceProject : AssetType.Project,
            owner = project.owner,
            metadata = project.metadata,
            associations = project.associations,
            relations = project.relations?.ToList() ?? [],
            created = project.created,
            modified = project.modified,
            attachments = project.attachments,
        };
        var result = new ProjectAssetSet
        {
            proj_asset = proj_asset,
        };

        project.tlsequences?.ForEach(tlseq =>
        {
            tlseq.associations ??= [];
            var assoc = tlseq.associations.Find(x => x.type == AssociationType.EzProject);
            // A sequence without its own EzProject association gets a new one only when the
            // project has one. When neither has one, no association is touched.
            if (assoc == null && assoc_org != null)
            {
                assoc = new Association
                {
                    id = idSvc.CreateNewAssociationID(),
                    type = AssociationType.EzProject,
                };
                tlseq.associations.Add(assoc);
            }
            if (assoc != null)
            {
                // The state comes from the project's association, and the uri is built from the
                // project file url plus the sequence id. Without a project file url, the uri
                // becomes null.
                assoc.state = assoc_org?.state;
                assoc.uri = project_file_url!=null ? uriSvc.CreateTLSequenceUri(project_file_url, tlseq.id) : null;
                assoc.hasVideo = true;
                assoc.hasAudio = true;
                // Existing timestamps are kept; missing ones fall back to the sequence's, then to
                // the project's.
                assoc.created ??= tlseq.created ?? project.created;
                assoc.modified ??= tlseq.modified ?? project.modified;
            }

            tlseq.relations ??= [];
            // The sequence keeps its own relations and also receives the project's parent-bin
            // relations.
            var relations = tlseq.relations.Concat(parentBin_relations).ToList();
            result.tlseq_assets.Add(new Asset()
            {
                id = tlseq.id,
                rev = tlseq.rev,
                projectId = project.id,
                assetType = AssetType.TimelineSequence,
                category = AssetCategory.TimelineSequence,
                metadata = tlseq.metadata,
                clips = tlseq.clips,
                associations = tlseq.associations,
                relations = relations,
                attachments = tlseq.attachments,
                created = tlseq.created,
                modified = tlseq.modified,
            });

            var arel = new Relation()
            {
                uri = uriSvc.AssetIdToUri(tlseq.id),
                type = RelationType.Compose,
                modified = tlseq.created ?? project.modified,
            };

            // The sequence whose id equals activeTlsequenceId gets an isActive=true property on
            // its Compose relation; the others get no properties.
            if (project.activeTlsequenceId == tlseq.id)
            {
                arel.properties = new();
                arel.properties["isActive"] = true.ObjectToJsonElement();
            }
            proj_asset.relations!.Add(arel);
        });

        project.bins?.ForEach(bin =>
        {
            var relations = new List<Relation>();
            // A bin with no parentId inherits the project's parent-bin relations; otherwise it
            // gets a single Break relation to its parent bin.
            if (string.IsNullOrEmpty(bin.parentId))
            {
                relations.AddRange(parentBin_relations);
            }
            else
            {
                relations.Add(new Relation()
                {
                    uri = uriSvc.AssetIdToUri(bin.parentId),
                    type = RelationType.Break,
                });
            }
            result.bin_assets.Add(new Asset()
            {
                id = bin.id,
                rev = bin.rev,
                projectId = project.id,
                assetType = AssetType.Bin,
                metadata = bin.metadata,
                clips = bin.clips,
                relations = relations,
                created = bin.created,
                modified = bin.modified,
            });

            proj_asset.relations.Add(new Relation()
            {
                uri = uriSvc.AssetIdToUri(bin.id),
                type = RelationType.Contain,
                modified = bin.created ?? project.modified,
            });
        });

        project.smartBins?.ForEach(smartBin =>
        {
            var relations = new List<Relation>();
            if (string.IsNullOrEmpty(smartBin.parentId))
            {
                relations.AddRange(parentBin_relations);
            }
            else
            {
                relations.Add(new Relation()
                {
                    uri = uriSvc.AssetIdToUri(smartBin.parentId),
                    type = RelationType.Break,
                });
            }

            // The search settings are stored as a metadata property under SmartBinParameterKey,
            // with a null value when search is null. When the smart bin already has metadata, that
            // same object receives the property.
            var metadata = smartBin.metadata ?? new Metadata();
            metadata.properties ??= [];
            metadata.properties.Add(new MetadataProperty()
            {
                key = Asset.SmartBinParameterKey,
                type = MetadataType.SmartBinParameter,
                value = smartBin.search?.ObjectToJsonElement(),
            });

            result.smartBin_assets.Add(new Asset()
            {
                id = smartBin.id,
                rev = smartBin.rev,
                projectId = project.id,
                assetType = AssetType.SmartBin,
                metadata = metadata,
                relations = relations,
                created = smartBin.created,
                modified = smartBin.modified,
            });

            proj_asset.relations.Add(new Relation()
            {
                uri = uriSvc.AssetIdToUri(smartBin.id),
                type = RelationType.Collect,
                modified = smartBin.created ?? project.modified,
            });
        });

        return result;
    }

    /// <summary>
    /// Throws RelationRefered when any asset outside exceptIds still has a relation to the asset
    /// being deleted. Fetching exceptIds.Count + 1 ids is enough: with 3 excepted ids it asks for
    /// up to 4, and if all 3 excepted ids come back, a fourth result must come from outside.
    /// </summary>
    private void _CheckRelation(IBatchContext context, ProjectPatchItem toDelete, IList<string> exceptIds)
    {
        var query = QueryExpressionSet.Relation(uriSvc.AssetIdToUri(toDelete.Id));
        var ids = context.QueryIds<Asset>(query, 0, exceptIds.Count + 1);
        var refs = ids.Except(exceptIds).ToArray();
        if (refs.Length != 0)
        {
            var referrer = context.GetModel<Asset>(refs[0])!;
            // Formats the asset type, plus the project id when one is set, for the error message.
            static string aid(Asset? x) => $"{x?.assetType}" + (string.IsNullOrEmpty(x?.projectId) ? "" : $" in project '{x.projectId}'");
            throw new EHubException(EHubError.RelationRefered, 
                $"Asset '{toDelete.Id}'({aid(toDelete.doc?.model)}) cannot be deleted" +
                    $" bacause it's being referred from '{refs[0]}'({aid(referrer)})...");
        }
    }

    /// <summary>
    /// project is the new state and formerProject the old one; a null project means the whole
    /// project is being deleted. Returns the rebuilt project, or null, together with the
    /// accumulated changes.
    /// </summary>
    internal (Project?, List<Change>) _PatchItems(IBatchContext context, Project? project, List<ProjectPatchItem> items, 
        Project? formerProject, SaveDocFlags saveFlags, DeleteDocFlags delFlags)
    {
        var toCreate = Array.Empty<ProjectPatchItem>();
        var toUpdate = Array.Empty<ProjectPatchItem>();
        ProjectAssetSet? projAssetSet = null;
        // Added to the excluded ids in the deletion check, so the project asset's own relations to
        // its children do not block deleting those children.
        var prevItems = project?.id ?? formerProject?.id;

        if (project != null)
        {
            // Creation items take the converted asset with the same id as their model.
            // Modification items are kept only when that converted asset differs from the stored
            // model (DeepEquals is false), so unchanged assets are not rewritten. Each
            // modification id must exist among the converted assets.
            modelSvc.SetupExistingProject(project, context.Modified);
            projAssetSet = _ConvertProjectToAssets(project);
            var assetsToUpdate = projAssetSet.CombineAssets().ToList();
            toCreate = items.Where(it => it.ope == ChangeOperation.creation).ToArray();
            foreach (var it in toCreate)
                it.doc!.model = assetsToUpdate.Find(x => x.id == it.Id);
            toUpdate = items.Where(it => 
                it.ope == ChangeOperation.modification && assetsToUpdate.Find(x => x.id == it.Id)!.DeepEquals(it.doc!.model) == false)
                .ToArray();
            foreach (var it in toUpdate)
                it.doc!.model = assetsToUpdate.Find(x => x.id == it.Id);
        }
        // Deletions follow deletePriority, so every deletion item must carry a model with an
        // assetType.
        var toDelete = items.Where(it => it.ope == ChangeOperation.deletion)
            .OrderBy(x => deletePriority.GetValueOrDefault(x.doc!.model!.assetType!.Value, 10)).ToArray();
        var toDepublish = Array.Empty<string>();
        if (formerProject != null)
        {
            // Source ids used by clips in the former project but not in the new one become
            // candidates for depublishing.
            var formerSrcIds = formerProject.FlattenClips().DistinctSourceId();
            var srcIds = project.FlattenClips().DistinctSourceId();
            toDepublish = formerSrcIds.Except(srcIds).ToArray();
            if (toCreate.Length != 0 || toUpdate.Length != 0)
            {
                // Created assets have no database document yet, and deleted ones pass no new
                // model.
                var assetsToPreprocess = Enumerable.Empty<(string assetId, IDbDocument? dbDoc, Asset? asset)>()
                    .SafeConcat(toCreate.Select(x => (x.Id, (IDbDocument?)null, x.doc!.model)))
                    .SafeConcat(toUpdate.Select(x => (x.Id, x.doc!.dbDoc, x.doc.model)))
                    .SafeConcat(toDelete.Select(x => (x.Id, x.doc!.dbDoc, (Asset?)null)));
                context.PreprocessToBatch(assetsToPreprocess.ToArray());
            }
        }
        foreach (var it in toCreate)
            it.repoResult = context.CreateDocument(it.doc!.model!, saveFlags);
        // Each update also records the former model, which later feeds the modification change.
        foreach (var it in toUpdate)
            (it.repoResult, it.former) = context.UpdateDocument(it.doc!.dbDoc!, it.doc.model!, saveFlags);

        // ignore stand-alone assets depending on this project which has been deleted.
        // — so, these assets will be remained with invalid 'projectId'.
        if (toDelete.Length != 0)
        {
            // The ids being deleted, plus the project id, are excluded from the reference check,
            // so references among assets deleted together do not block one another.
            var exceptIds = toDelete.Select(x => x.Id).Append(prevItems!).ToArray();
            foreach (var it in toDelete)
            {
                _CheckRelation(context, it, exceptIds);
                it.repoResult = context.DeleteDocument(it.doc!.dbDoc!, it.doc.model!, delFlags);
            }
        }

        if (toDepublish.Length != 0)
        {
            var extraItems = new List<ProjectPatchItem>();

            // A generator asset left unused by those sources is deleted only when nothing refers
            // to it. A RelationRefered error leaves that asset in place and moves on to the next,
            // while other errors propagate. Deleted ones are appended to toDelete so they also
            // produce deletion changes.
            var unusedGenIds = context.SearchUnusedGeneratorIds(toDepublish);
            foreach (var xid in unusedGenIds)
            {
                try 
                { 
                    context.CheckRelationTo(xid); 
                    var (repoResult, former) = context.DeleteDocument<Asset>(xid, delFlags);
                    extraItems.Add(new()
                    {
                        ope = ChangeOperation.deletion,
                        doc = new() { model = former },
                        repoResult = repoResult,
                    });
                }
                catch (EHubException e) when (e.Error == EHubError.RelationRefered)
                { 
                    /* allowing relation error */
                    ;
                }
            }
            toDelete = toDelete.Concat(extraItems).ToArray();
        }

        // Changes build up in one list: creations first, then modifications, then deletions.
        var changes = new List<Change>();
        if (toCreate.Length != 0)
        {
            changes = ChangeExtensions.GetChangesForDocuments(toCreate.Select(x => x.doc!.model!).ToList(), ChangeOperation.creation,
                toCreate.Select(x => x.repoResult!).ToList(), null, changes);
        }
        if (toUpdate.Length != 0)
        {
            changes = ChangeExtensions.GetChangesForDocuments(toUpdate.Select(x => x.doc!.model!).ToList(), ChangeOperation.modification,
                toUpdate.Select(x => x.repoResult!).ToList(), toUpdate.Select(x => x.former!).ToList(), changes);
        }
        if (toDelete.Length != 0)
        {
            changes = ChangeExtensions.GetChangesForDocuments(toDelete.Select(x => x.doc!.model!).ToList(), ChangeOperation.deletion,
                toDelete.Select(x => x.repoResult!).ToList(), null, changes);
        }
        if (project != null)
        {
            // The project is rebuilt from the converted assets. A project-level modification
            // change is added only when at least one asset changed.
            var newProject = projUtil.CombineToProject(projAssetSet!.proj_asset, projAssetSet.tlseq_assets, projAssetSet.bin_assets, projAssetSet.smartBin_assets);
            if (changes.Count > 0)
                changes = ChangeExtensions.GetChangeOne(newProject, ChangeOperation.modification, null, project.id, formerProject, changes);
            return (newProject, changes);
        }
        else
        {
            // With no new project, the whole project is reported as deleted, so formerProject must
            // be non-null here.
            changes = ChangeExtensions.GetChangeOne(formerProject, ChangeOperation.deletion, null, formerProject!.id, null, changes);
            return (null, changes);
        }
    }

    /// <summary>
    /// Deletes a project together with every related asset loaded for it, reporting the changes.
    /// The loaded document set is disposed when the method returns. Save flags are 0 because
    /// nothing is created or updated, and _PatchItems reorders the deletions by priority.
    /// </summary>
    public List<Change> DeleteProject(IBatchContext context, string projectId, DeleteDocFlags flags)
    {
        using ProjectAssetDocSet assets = _GetProjectAssets(context, projectId);
        var formerProject = _CombineToProject(assets);
        var items = new List<ProjectPatchItem>();
        items.Add(new()
        {
            ope = ChangeOperation.deletion,
            doc = assets.proj,
        });
        items.AddRange(assets.CombineElements().Select(x => new ProjectPatchItem()
        {
            ope = ChangeOperation.deletion,
            doc = x,
        }));
        var (_, changes) = _PatchItems(context, null, items, formerProject, 0, flags);
        return changes;
    }
}
