/*
 * Turns created, updated, deleted or reordered hub documents into lists of Change records and
 * expands each primary change into the related sub-document changes it implies. Callers enter
 * through the GetChanges, GetChangeOne and GetChangesForDocument(s) wrappers, which build a Change
 * and fill in its ids. All of them end in the core GetChanges(Change, …) overload, which stores
 * the models in the matching ChangeData list and patches the change from repository results. It
 * then appends the change to a shared accumulating list between "changing" and "changed" hooks for
 * assets, associations and clips. Those hooks use DetectChanges, a sorted merge by id, to find
 * added, removed and modified markers, associations and clips, and append those changes to the
 * same list. Separate helpers diff metadata schema lists, detect clip reordering within an asset
 * and write a change list to a logger.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

/// <summary>
/// Extension methods related to <see cref="Change"/>.
/// </summary>
public static class ChangeExtensions
{
    /// <summary>
    /// Merges another change into self by appending its ids, sequence numbers and data. The
    /// sequence numbers are only appended when self already holds a list, and self.changeIds is
    /// created on demand.
    /// </summary>
    public static void Combine(this Models.Change self, Models.Change change)
    {
        // The incoming change's sequence numbers are copied when present; otherwise one null per
        // incoming id is padded in, so the two lists stay index-aligned. For example, merging 3
        // ids with no sequence numbers adds 3 nulls.
        if (change.cblSequenceNumbers != null)
            self.cblSequenceNumbers?.AddRange(change.cblSequenceNumbers);
        else
            // NOTE To be able to match the ids with cblSequenceNumbers, we need a null for
            // each id in changeIds if the cblSequenceNumbers of the operation is null.
            self.cblSequenceNumbers?.AddRange(
                Enumerable.Range(0, change.changeIds!.Count).Select((_) => (long?)null));

        // The ids are appended after the sequence numbers, so position i in changeIds keeps
        // matching position i in cblSequenceNumbers.
        if (change.changeIds != null)
            (self.changeIds ??= []).AddRange(change.changeIds);
        // ChangeData.Combine merges the incoming data; self.data is created on demand so the merge
        // always has a target.
        if (change.data != null)
            (self.data ??= new ChangeData()).Combine(change.data);
    }

    /// <remarks>
    /// <b>NOTE</b> to generate change for an asset deleted completely, 
    /// models param <b>must be an empty list</b>.
    /// </remarks>
    public static List<Change> GetChanges<T>(
        Change change,
        List<IDbOperationResult>? repoResults,
        List<string>? ids,
        List<T>? models,
        List<T>? formerModels,
        List<Change>? changed,
        List<string>? paths = null,
        string? queueName = null)
    {
        // The same list instance collects this change and every sub-document change the hooks
        // below add, and it is returned to the caller for further chaining.
        changed ??= [];

        // For a delete where only the former models were supplied, those models become the
        // payload, so the deleted documents still travel with the change, and there is nothing
        // left to diff against.
        if (change.changeOperation == Models.ChangeOperation.Delete
            && models == null
            && formerModels != null)
        {
            models = formerModels;
            formerModels = null;
        }

        // For cases of update, create and delete on top level documents
        if (ids == null || ids.Count == 0 || models == null || models.Count == 0)
            return changed;

        // The caller's id list is stored as-is; ids are expected in the same order as the models.
        change.changeIds = ids;
        change.data ??= new Models.ChangeData();

        // Dispatches on the runtime list type to choose which ChangeData property receives the
        // models. Job, queue and queue job models are wrapped in per-item change objects that also
        // carry the shared paths.
        switch (models)
        {
            case List<Models.Asset> assets:
                change.data.assets = assets ?? change.data.assets;
                break;
            case List<Models.Project> projs:
                change.data.projects = projs ?? change.data.projects;
                break;
            case List<Models.Association> assocs:
                change.data.associations = assocs ?? change.data.associations;
                break;
            case List<Models.Clip> clips:
                change.data.clips = clips ?? change.data.clips;
                break;
            case List<Models.Marker> markers:
                change.data.markers = markers ?? change.data.markers;
                break;
            case List<Models.Attachment> attachments:
                change.data.attachments = attachments ?? change.data.attachments;
                break;
            case List<Models.SyncContext> sctxs:
                change.data.syncContexts = sctxs ?? change.data.syncContexts;
                break;
            case List<Models.SyncTarget> stgts:
                change.data.syncTargets = stgts ?? change.data.syncTargets;
                break;
            case List<Models.MetadataSchema> schemas:
                change.data.metadataSchemas = schemas ?? change.data.metadataSchemas;
                break;
            case List<Models.ConfigurationResource> configs:
                change.data.configurations = configs ?? change.data.configurations;
                break;
            case List<Models.Job> jobs:
                change.data.renderJobChanges = [.. jobs.Select(x => new RenderJobChange { job = x, paths = paths })];
                break;
            case List<Models.Queue> queues:
                change.data.queueChanges = [.. queues.Select(x => new QueueChange { paths = paths, queue = x })];
                break;
            case List<Models.QueueJob> queueJobs:
                // Queue job changes always carry a queue name, with "none" standing in when the
                // caller passed none.
                change.data.queueJobChanges = [.. queueJobs.Select(x => new QueueJobChange { paths = paths, job = x, queueName = queueName ?? "none" })];
                break;
            case List<Models.User> users:
                change.data.users = users ?? change.data.users;
                break;
            default:
                // Any model list type without a case here is rejected, so a new document type
                // needs a branch added before it can produce changes.
                throw new ArgumentException();
        }

        // Only the first non-null result's PatchChange is invoked, and it receives the full result
        // list, so it can patch the change for every operation at once.
        if (repoResults != null && repoResults.Count > 0)
        {
            var repoResult = repoResults.Find(x => x != null);
            repoResult?.PatchChange(repoResults, change);
        }

        // The "changing" hooks run before the primary change is appended, so their sub-document
        // changes, such as marker, association and clip deletes for a deleted asset, come ahead of
        // it in the list.
        if (models is List<Models.Asset> asts)
            OnAssetChanging(changed, change.changeOperation.Value, asts, formerModels as List<Asset>);
        else if (models is List<Models.Association> asscs)
        {
            // Sub-document changes built by _GetSubDocChanges carry isNonPrimary = true. That
            // keeps this recursive call from expanding their markers again, because the
            // asset-level expansion already added them.
            if (change.isNonPrimary != true)
                OnAssociationChanging(changed, change.changeOperation.Value, asscs, formerModels as List<Association>);
        }
        else if (models is List<Models.Clip> clps)
        {
            if (change.isNonPrimary != true)
                OnClipChanging(changed, change.changeOperation.Value, clps, formerModels as List<Clip>);
        }

        // The primary change sits between the two hook phases: after its dependent removals and
        // updates, and before its dependent creations.
        changed.Add(change);

        // The "changed" hooks run after the primary change, so creations of child documents follow
        // the parent's Create in the list.
        if (models is List<Models.Asset> asts2)
            OnAssetChanged(changed, change.changeOperation.Value, asts2, formerModels as List<Asset>);
        else if (models is List<Models.Association> asscs2)
        {
            if (change.isNonPrimary != true)
                OnAssociationChanged(changed, change.changeOperation.Value, asscs2, formerModels as List<Association>);
        }
        else if (models is List<Models.Clip> clps2)
        {
            if (change.isNonPrimary != true)
                OnClipChanged(changed, change.changeOperation.Value, clps2, formerModels as List<Clip>);
        }

        return changed;
    }

    /// <summary>
    /// Prepare <see cref="Change"/>s from the current and former versions of the models.
    /// </summary>
    public static List<Change> GetChanges<T>(
        this List<T>? models,
        Models.ChangeType changeType,
        Models.ChangeOperation changeOperation,
        List<IDbOperationResult>? repoResults,
        List<string>? ids,
        List<T>? formerModels,
        List<Change>? changed = null,
        List<string>? paths = null,
        string? queueName = null)
    {
        // Builds the Change from the explicit type and operation; the core overload fills in ids
        // and data.
        var change = new Change
        {
            changeType = changeType,
            changeOperation = changeOperation,
        };

        // Note the following retreival of configType, user and classId is a hack required to support the upload of new
        // files. It would be better is the Change class included configType, user and classId as required parameters.
        // However, making these parameters required would mean that all clients (since 8.0) would have to be updated
        // to set the ConfigurationType value (note all resource files uploaded by the C++ client are configType Resource)
        // in all calls to the Change constructor. But all existing client versions would need to be reverted in order
        // to upload new files.
        if ((typeof(T) == typeof(Models.ConfigurationResource)) && (models ?? formerModels)?.Count > 0)
        {
            // Only the first resource (from models, or from formers when models is null) supplies
            // the configuration type, user, class id and environment for the whole change.
            Models.ConfigurationResource? cr = (models ?? formerModels)!.First() as Models.ConfigurationResource;
            change.configurationType = cr.configurationType;
            change.user = cr.user;
            change.classId = cr.classId;
            change.environment = cr.workspace;
        }

        // Delegates to the core overload, which returns the same accumulating list.
        return GetChanges(change, repoResults, ids, models, formerModels, changed, paths, queueName);
    }

    public static List<Change> GetChanges<T>(
        this List<T>? models,
        Models.ChangeOperation changeOperation,
        List<IDbOperationResult>? repoResults,
        List<string>? ids,
        List<T>? formerModels = null,
        List<Change>? changed = null,
        List<string>? paths = null,
        string? queueName = null)
    {
        // Derives the change type from T through GetChangeType, so callers only pass the
        // operation.
        var result = GetChanges<T>(
            models,
            changeType: typeof(T).GetChangeType(),
            changeOperation: changeOperation,
            repoResults: repoResults,
            ids: ids,
            formerModels: formerModels,
            changed: changed,
            paths: paths,
            queueName: queueName);

        return result;
    }

    public static List<Change> GetChangeOne<T>(
        this T model,
        Models.ChangeOperation changeOperation,
        IDbOperationResult repoResult,
        string id,
        T formerModel = null,
        List<Change>? changed = null,
        List<string>? paths = null,
        string? queueName = null) where T : class
    {
        // Each single argument is wrapped by _ToList, which turns null into a null list. A missing
        // former model therefore reaches the core as a null formerModels rather than a list with
        // one null.
        var result = GetChanges<T>(
            _ToList<T>(model),
            changeOperation,
            _ToList<IDbOperationResult>(repoResult),
            _ToList<string>(id),
            _ToList<T>(formerModel),
            changed,
            paths: paths,
            queueName: queueName);
        return result;
    }

    /// <summary>
    /// Reads ids from the documents themselves; when models is null (a delete with only former
    /// documents), the ids come from formerModels.
    /// </summary>
    public static List<Change> GetChangesForDocuments<T>(
        this List<T>? models,
        Models.ChangeOperation changeOperation,
        List<IDbOperationResult>? repoResults,
        List<T>? formerModels = null,
        List<Change>? changed = null) where T : class, IIDHolder
    {
        var targets = models ?? formerModels;
        var ids = targets?.Select(x => x.id).ToList();
        var result = GetChanges<T>(
            models,
            changeOperation,
            repoResults,
            ids,
            formerModels,
            changed);

        return result;
    }

    /// <summary>
    /// Single-document form: model.id becomes the change id, so model must be non-null here even
    /// for deletes.
    /// </summary>
    public static List<Change> GetChangeForDocument<T>(
        this T model,
        Models.ChangeOperation changeOperation,
        IDbOperationResult repoResult,
        T formerModel = null,
        List<Change>? changed = null,
        List<string>? paths = null,
        string? queueName = null) where T : class, IIDHolder
    {
        var result = GetChangeOne<T>(model,
            changeOperation: changeOperation,
            repoResult: repoResult,
            id: model.id,
            formerModel: formerModel,
            changed: changed,
            paths: paths,
            queueName: queueName);

        return result;
    }

    /// <summary>
    /// Emits one change for a batch of sub-documents, flagged isNonPrimary and without repository
    /// results. Null or empty batches add nothing, so callers can pass empty lists freely.
    /// </summary>
    static void _GetSubDocChanges<T>(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<T> subDocs,
        List<T>? formers) where T : IIDHolder
    {
        if (subDocs != null && subDocs.Count > 0)
        {
            // The isNonPrimary flag is what the core overload tests to skip association and clip
            // hooks on this nested change.
            var change = new Models.Change
            {
                changeType = typeof(T).GetChangeType(),
                changeOperation = changeOperation,
                isNonPrimary = true,
            };

            // The nested GetChanges appends into the shared changed list itself, so its return
            // value is not needed.
            var result = GetChanges<T>(
                change,
                null,
                subDocs?.Select(x => x.id).ToList(),
                subDocs,
                formers,
                changed);
        }
    }

    /// <summary>
    /// Collects every association, clip and marker held by the given assets and emits one change
    /// per kind with the same operation. It serves both asset creation (called after the asset
    /// change) and asset deletion (called before it).
    /// </summary>
    static void _OnAssetCreateDelete(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Asset> assets)
    {
        var subAssocs = new List<Models.Association>();
        var subClips = new List<Models.Clip>();
        var subMarkers = new List<Models.Marker>();

        foreach (var asset in assets)
        {
            var assocs1 = asset.associations;

            // Each association is cloned before AddAssetInfo runs with its owning asset, so the
            // stored asset's own association objects are left as they were.
            if (assocs1 != null)
                assocs1
                    .Select(x => x
                        .SafeDeepClone()
                        .AddAssetInfo(asset))
                    .AddToList(subAssocs);

            var clips = asset.clips;

            if (clips != null)
                clips
                    .Select(x => x
                        .SafeDeepClone()
                        .AddAssetInfo(asset))
                    .AddToList(subClips);

            // Markers come from FlattenAndDuplicateMarker on the whole asset rather than per
            // association or clip. Those markers are gathered once here, which is why the nested
            // association and clip changes must not expand markers again.
            asset
                .FlattenAndDuplicateMarker()
                .AddToList(subMarkers);
        }

        // Same deletion issue happened to markers from another direction (clip deleted). 
        // The deletion of markers should separated from the clips.
        if (changeOperation == Models.ChangeOperation.Delete)
            _GetSubDocChanges<Models.Marker>(
                changed,
                changeOperation,
                subMarkers,
                null);

        // Associations and clips are emitted between the two marker branches. On Delete the order
        // is markers, associations, clips; on Create it is associations, clips, markers, so
        // markers never precede their containers on creation.
        _GetSubDocChanges<Models.Association>(
            changed,
            changeOperation,
            subAssocs,
            null);

        _GetSubDocChanges<Models.Clip>(
            changed,
            changeOperation,
            subClips,
            null);

        if (changeOperation == Models.ChangeOperation.Create)
            _GetSubDocChanges<Models.Marker>(
                changed,
                changeOperation,
                subMarkers,
                null);
    }

    /// <summary>
    /// Builds a single marker change from all markers flattened out of the given associations, each
    /// cloned and passed through AddAssetInfo with its association.
    /// </summary>
    static void _OnAssociationCreateDelete(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Association> associations)
    {
        var subMarkers = new List<Models.Marker>();

        foreach (var assoc in associations)
        {
            assoc
                .FlattenMarkers()
                .Select(x => x
                    .SafeDeepClone()
                    .AddAssetInfo(assoc))
                    .AddToList(subMarkers);
        }

        _GetSubDocChanges<Models.Marker>(
            changed,
            changeOperation,
            subMarkers,
            null);
    }

    /// <summary>
    /// Same as the association variant, but collects markers flattened out of clips, each passed
    /// through AddAssetInfo with its clip.
    /// </summary>
    static void _OnClipCreateDelete(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Clip> clips)
    {
        var subMarkers = new List<Models.Marker>();

        foreach (var clip in clips)
        {
            clip
                .FlattenMarkers()
                .Select(x => x
                    .SafeDeepClone()
                    .AddAssetInfo(clip))
                    .AddToList(subMarkers);
        }

        _GetSubDocChanges<Models.Marker>(
            changed,
            changeOperation,
            subMarkers,
            null);
    }

    /// <remarks>
    /// Detect changes in <b>root documents</b>.
    /// </remarks>
    /// <param name="subDocMapper">
    /// sub documents to compare in U.
    /// </param>
    /// <param name="addAssetInfo">
    /// A method to add assetId and assetRev to sub documents.
    /// </param>
    public static (List<T> news, List<T> deleteds, List<T> currents, List<T> formers)
        DetectChanges<T, U>(
        this IEnumerable<U> docs,
        IEnumerable<U> formers,
        Func<U, IEnumerable<T>> subDocMapper,
        Func<T, U, T> addAssetInfo)
        where T : class, IIDHolder, IDeepEquatable<T>
        where U : class
    {
        // Pairs each document with its former version, maps both to sub-documents and classifies
        // them by id: present only now (news), present only before (deleteds), or present in both
        // but not deep-equal (currents and formers, index-aligned). Each output is passed through
        // addAssetInfo with its owning document.
        var news = new List<T>();
        var deleteds = new List<T>();
        var currents = new List<T>();
        var prevs = new List<T>();

        // Document pairs are compared independently; results from all pairs are concatenated in
        // pair order.
        foreach (var (doc, former) in docs.SafeZip(formers))
        {
            // Get documents that need changes from doc and formerDoc
            // 1. Markers (changed Asset might contains modified markers)
            // 2. Association/Clip (changed Asset might contains modified association/clip)

            var curDocsToAdd = new List<(T, int originalIndex)>();
            var prevDocsToDelete = new List<(T, int originalIndex)>();

            var modifiedCurSubDocs = new List<(T, int originalIndex)>();
            var modifiedPrevSubDocs = new List<(T, int originalIndex)>();

            // A null sub-document mapping counts as empty, so a null former produces only news and
            // a null current produces only deleteds.
            var subCurDocs = subDocMapper(doc) ?? Enumerable.Empty<T>();
            var subPrevDocs = subDocMapper(former) ?? Enumerable.Empty<T>();

            // Sub-documents with null or empty ids are dropped from the comparison entirely. The
            // survivors are sorted by id while keeping their original positions for the final
            // ordering.
            using var newEnr = subCurDocs
                .Select((t, i) => (t, i))
                .Where(x => !string.IsNullOrEmpty(x.t.id))
                .OrderBy(x => x.t.id)
                .GetEnumerator();

            using var formerEnr = subPrevDocs
                .Select((t, i) => (t, i))
                .Where(x => !string.IsNullOrEmpty(x.t.id))
                .OrderBy(x => x.t.id)
                .GetEnumerator();

            bool nextNew = newEnr.MoveNext();
            bool nextOld = formerEnr.MoveNext();

            // Sorted merge over both id-ordered sequences, one comparison per step. For current
            // ids [b, a, d] and former ids [a, c, d] with d modified: a equals a and matches, b <
            // c gives a new b, c < d gives a deleted c, and d equals d but differs, so d is
            // modified.
            while (true)
            {
                if (!nextNew)
                {
                    while (nextOld)
                    {
                        prevDocsToDelete.Add(formerEnr.Current);
                        nextOld = formerEnr.MoveNext();
                    }

                    break;
                }

                if (!nextOld)
                {
                    while (nextNew)
                    {
                        curDocsToAdd.Add(newEnr.Current);
                        nextNew = newEnr.MoveNext();
                    }

                    break;
                }

                // Uses the same string ordering that OrderBy applied to both sequences; the merge
                // only works while the sort and this comparison agree.
                int diff = newEnr.Current.t.id.CompareTo(formerEnr.Current.t.id);

                // Equal ids that are also deep-equal are unchanged and produce nothing; both
                // cursors advance.
                if (diff == 0)
                {
                    if (!newEnr.Current.t.SafeDeepEquals(formerEnr.Current.t))
                    {
                        // Also count as 'modified'.
                        modifiedCurSubDocs.Add(newEnr.Current);
                        modifiedPrevSubDocs.Add(formerEnr.Current);
                    }

                    nextNew = newEnr.MoveNext();
                    nextOld = formerEnr.MoveNext();
                }
                else if (diff < 0)
                {
                    curDocsToAdd.Add(newEnr.Current);
                    nextNew = newEnr.MoveNext();
                }
                else if (diff > 0)
                {
                    prevDocsToDelete.Add(formerEnr.Current);
                    nextOld = formerEnr.MoveNext();
                }
            }

            // Each result group is put back into the sub-documents' original order. addAssetInfo
            // receives the current document for news and modified currents, and the former
            // document for deleteds and formers.
            news.AddRange(
                curDocsToAdd
                .OrderBy(x => x.originalIndex)
                .Select(x => addAssetInfo(x.Item1, doc)));

            deleteds.AddRange(
                prevDocsToDelete
                .OrderBy(x => x.originalIndex)
                .Select(x => addAssetInfo(x.Item1, former)));

            currents.AddRange(
                modifiedCurSubDocs
                .OrderBy(x => x.originalIndex)
                .Select(x => addAssetInfo(x.Item1, doc)));

            prevs.AddRange(
                modifiedPrevSubDocs
                .OrderBy(x => x.originalIndex)
                .Select(x => addAssetInfo(x.Item1, former)));
        }

        // The fourth element is named formers in the return tuple; it lines up index by index with
        // currents.
        return (news, deleteds, currents, prevs);
    }

    static void _CheckSubDocUpdate<T, U>(
        List<Change> changed,
        List<U> docs,
        List<U> formers,
        Func<U, IEnumerable<T>> subDocMapper,
        Func<T, U, T> addAssetInfo)
        where T : class, IIDHolder, IDeepEquatable<T>
        where U : class
    {
        // Runs the diff and emits at most three changes: creates, updates with their former
        // versions, then deletes, in that order.
        var res = DetectChanges(
            docs,
            formers,
            subDocMapper: subDocMapper,
            addAssetInfo: addAssetInfo);

        _GetSubDocChanges<T>(changed, Models.ChangeOperation.Create, res.news, null);
        _GetSubDocChanges<T>(changed, Models.ChangeOperation.Update, res.currents, res.formers);
        _GetSubDocChanges<T>(changed, Models.ChangeOperation.Delete, res.deleteds, null);
    }

    /// <summary>
    /// Asset hook run before the primary asset change. Delete cascades into sub-document deletes;
    /// Update diffs markers, associations and clips, then checks clip order. Create is handled by
    /// OnAssetChanged instead.
    /// </summary>
    static void OnAssetChanging(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Asset>? assets,
        List<Asset>? formers)
    {
        if (assets == null || assets.Count == 0)
            return;

        // Deletes expand from the assets themselves; no former versions are needed.
        if (changeOperation == Models.ChangeOperation.Delete)
        {
            _OnAssetCreateDelete(
                changed,
                changeOperation,
                assets);

            return;
        }
        else if (changeOperation == Models.ChangeOperation.Update)
        {
            if (formers != null)
            {
                // Markers are diffed across the asset's flattened marker set.
                _CheckSubDocUpdate<Marker, Asset>(
                    changed,
                    assets,
                    formers,
                    (asset) => asset.FlattenMarkersInAsset(),
                    (t, asset) =>
                    {
                        // Each output marker is re-read from the asset by id, cloned, and passed
                        // through AddAssetInfo with the asset and the marker's parent. If the
                        // lookup fails, the diffed marker is returned unchanged.
                        bool result = asset.TryExtractMarker(t.id, out var parent, out var markers, out int idx);
                        return !result ? t : markers[idx].SafeDeepClone().AddAssetInfo(asset, parent);
                    });

                _CheckSubDocUpdate<Association, Asset>(
                    changed,
                    assets,
                    formers,
                    (asset) => asset.associations,
                    (t, asset) => t.SafeDeepClone().AddAssetInfo(asset));

                _CheckSubDocUpdate<Clip, Asset>(
                    changed,
                    assets,
                    formers,
                    (asset) => asset.clips,
                    (t, asset) => t.SafeDeepClone().AddAssetInfo(asset));

                // A reorder change is added for each asset pair whose clip order differs, flagged
                // non-primary like the other sub-document changes.
                foreach (var (asset, former) in assets.SafeZip(formers))
                {
                    var changes = asset.GetClipOrderChanges(former.clips);

                    foreach (var chg in changes)
                    {
                        chg.isNonPrimary = true;
                        changed.Add(chg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asset hook run after the primary change; only Create cascades, so sub-document creates
    /// follow the asset create.
    /// </summary>
    static void OnAssetChanged(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Asset>? assets,
        List<Asset>? formers)
    {
        if (assets == null || assets.Count == 0)
            return;

        // Update and Delete were already handled in OnAssetChanging.
        if (changeOperation == Models.ChangeOperation.Create)
        {
            _OnAssetCreateDelete(changed, changeOperation, assets);
            return;
        }
    }

    /// <summary>
    /// Association hook run before the primary change: Delete cascades to its markers, Update with
    /// formers diffs its markers.
    /// </summary>
    static void OnAssociationChanging(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Association>? associations,
        List<Association>? formers)
    {
        if (associations == null || associations.Count == 0)
            return;

        if (changeOperation == Models.ChangeOperation.Delete)
        {
            _OnAssociationCreateDelete(
                changed,
                changeOperation,
                associations);

            return;
        }
        else if (changeOperation == Models.ChangeOperation.Update)
        {
            // Without former associations there is nothing to diff against, so no marker updates
            // are produced.
            if (formers != null)
            {
                _CheckSubDocUpdate<Marker, Association>(
                    changed,
                    associations,
                    formers,
                    (association) => association == null ? null : association.FlattenMarkers(),
                    (t, association) => t.SafeDeepClone().AddAssetInfo(association));
            }
        }
    }

    /// <summary>
    /// Only Create cascades here, emitting marker creates after the association create.
    /// </summary>
    static void OnAssociationChanged(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Association>? associations,
        List<Association>? formers)
    {
        if (associations == null || associations.Count == 0)
            return;

        if (changeOperation == Models.ChangeOperation.Create)
        {
            _OnAssociationCreateDelete(changed, changeOperation, associations);
            return;
        }
    }

    /// <summary>
    /// Clip counterpart of OnAssociationChanging: Delete cascades to the clip's markers, Update
    /// with formers diffs them.
    /// </summary>
    static void OnClipChanging(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Clip>? clips,
        List<Clip>? formers)
    {
        if (clips == null || clips.Count == 0)
            return;

        if (changeOperation == Models.ChangeOperation.Delete)
        {
            _OnClipCreateDelete(
                changed,
                changeOperation,
                clips);

            return;
        }
        else if (changeOperation == Models.ChangeOperation.Update)
        {
            if (formers != null)
            {
                _CheckSubDocUpdate<Marker, Clip>(
                    changed,
                    clips,
                    formers,
                    (clip) => clip == null ? null : clip.FlattenMarkers(),
                    (t, clip) => t.SafeDeepClone().AddAssetInfo(clip));
            }
        }
    }

    /// <summary>
    /// Only Create cascades here, emitting marker creates after the clip create.
    /// </summary>
    static void OnClipChanged(
        List<Change> changed,
        Models.ChangeOperation changeOperation,
        List<Clip>? clips,
        List<Clip>? formers)
    {
        if (clips == null || clips.Count == 0)
            return;

        if (changeOperation == Models.ChangeOperation.Create)
        {
            _OnClipCreateDelete(changed, changeOperation, clips);
            return;
        }
    }

    /// <summary>
    /// Null input yields a null list, not a list with one null item, so the core's null checks
    /// still apply.
    /// </summary>
    static List<T> _ToList<T>(T t)
    {
        return t != null ? new List<T> { t } : null;
    }

    public static List<Change> GetChanges(
        this IEnumerable<Models.MetadataSchemaDocument> docs,
        IEnumerable<Models.MetadataSchemaDocument> formers)
    {
        var changes = new List<Change>();

        // Each document pair appends into the same list, which is reassigned from every call, so
        // all pairs' changes end up together.
        foreach (var (doc, formerDoc) in docs.SafeZip(formers))
        {
            changes = doc.GetChanges(formerDoc, changes);
        }

        return changes;
    }

    public static List<Change> GetChanges(
        this Models.MetadataSchemaList current,
        Models.MetadataSchemaList former,
        List<Change> changes)
    {
        // A schema whose deleted flag is true is excluded from the mapping. Such a schema
        // therefore counts as removed and yields a Delete, even though it is still in the list.
        // Schemas are emitted as-is, with no asset info added.
        var union = new[] { current }.DetectChanges(new[] { former }, (x) => x == null
            ? null
            : x.schemas.Where(s => !s.deleted.GetValueOrDefault()), (x, _) => x);

        // Creates, updates (with their former versions) and deletes are appended in that order to
        // the incoming list.
        changes = union.news.GetChangesForDocuments(Models.ChangeOperation.Create, null, null, changes);
        changes = union.currents.GetChangesForDocuments(Models.ChangeOperation.Update, null, union.formers, changes);
        changes = union.deleteds.GetChangesForDocuments(Models.ChangeOperation.Delete, null, null, changes);

        return changes;
    }

    /// <param name="current">the asset in new version. </param>
    /// <param name="formerClips">the list from the previous version of the asset.</param>
    /// <returns>enumeration of changes (one item or empty)</returns>
    public static IEnumerable<Models.Change> GetClipOrderChanges(this Models.Asset current, IList<Models.Clip> formerClips)
    {
        // With no clips on either side there is no order to compare.
        if (current.clips.IsNullOrEmpty() || formerClips.IsNullOrEmpty())
            return Enumerable.Empty<Models.Change>();
        // index is the next position in the current clip list that the former clips are expected
        // to fill, in order.
        int index = 0;
        for (int i = 0; i < formerClips.Count; i++)
        {
            var formerClipId = formerClips[i].id;

            // Searches the current clips from index onward. A former clip that no longer exists
            // returns -1 and leaves index unchanged, so removed clips do not count as a reorder.
            // For example, former [A, B, C] and current [A, C]: B is not found and C matches at 1,
            // so there is no change.
            int foundIdx = current.clips.FindIndex(index, x => x.id == formerClipId);

            // A former clip found beyond the expected slot means another clip now sits ahead of
            // it. For example, former [A, B, C] and current [A, C, B]: A matches slot 0, then B is
            // found at 2 instead of 1, so a reorder is reported.
            if (foundIdx > index)
            {
                // for some clip(s) has moved after the clip @i
                return new Models.Change[]
                {
                    new Models.Change
                    {
                        // The reorder change names only the first current clip in changeIds. The
                        // full new order, with the asset id and revision, goes in a single
                        // OrderChange.
                        changeType = Models.ChangeType.Clip,
                        changeOperation = Models.ChangeOperation.Reorder,
                        changeIds = current.clips.Take(1).Select(x => x.id).ToList(),
                        data = new ChangeData
                        {
                            orders = new List<Models.OrderChange>
                            {
                                new Models.OrderChange
                                {
                                    ids = current.clips.Select(x => x.id).ToList(),
                                    assetId = current.id,
                                    assetRev = current.rev
                                }
                            }
                        }
                    }
                };
            }
            else if (foundIdx == index)
            {
                // The clip is in its expected slot, so the next former clip is expected at the
                // following position.
                index++;
                continue;
            }
        }
        // Reached when every former clip that still exists kept its relative order.
        return Enumerable.Empty<Models.Change>();
    }

    /// <summary>
    /// Write changes to the log if <see cref="Microsoft.Extensions.Logging.LogLevel"/> is enabled.
    /// </summary>
    public static void LogChanges(this Microsoft.Extensions.Logging.ILogger logger, LogLevel logLevel, IList<Change> changes)
    {
        // The level check comes first, so no message is built when the level is disabled.
        var logLvlEnb = logger.IsEnabled(logLevel);

        // Null or empty change lists log nothing.
        if (logLvlEnb && changes != null && changes.Count > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var chg in changes)
            {
                // Each change writes a "type.operation:" header followed by one indented line per
                // project, asset, association, marker, clip, attachment or metadata schema in its
                // data; other data lists are not written.
                sb.AppendLine($"{chg.changeType}.{chg.changeOperation}:");
                chg.data?.projects?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.rev}"));
                chg.data?.assets?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.rev}, type={x.assetType}"));
                chg.data?.associations?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.assetRev}, assetId={x.assetId}, type={x.type}"));
                chg.data?.markers?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.assetRev}, assetId={x.assetId}, clipId={x.clipId}, type={x.markerType}, subType={x.markerSubtype}"));
                chg.data?.clips?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.assetRev}, assetId={x.assetId}, type={x.clipType}"));
                chg.data?.attachments?.ForEach(x => sb.AppendLine($" id={x.id}, rev={x.assetRev}, assetId={x.assetId}, assocId={x.associationId}, clipId={x.clipId}, markerId={x.markerId}, type={x.type}"));
                chg.data?.metadataSchemas?.ForEach(x => sb.AppendLine($" key={x.key}, type={x.type}"));
            }
            // The whole batch goes out as one multi-line log entry at the requested level.
            logger.Log(logLevel, sb.ToString());
        }
    }
}
