/*
 * Pairs project change events with the sequence, bin and smart bin change events they reference,
 * and emits combined projects once every referenced asset has arrived. Push is the only entry
 * point: a project or template event builds a SyncedProject through GetProjectInfo, which claims
 * matching related assets already parked in assetBuf, and the project is either returned at once
 * or parked in projectBuf until later related events fill its gaps. Each event carries two slots,
 * current at index 0 and former at index 1, and every lookup pairs a related asset with the
 * project slot of the same index. Both buffers are instance state with no locking, and both are
 * capped with the oldest entries dropped first.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class ProjectChangeGenerator
{
    /// <summary>
    /// Caps applied by Truncate after each Upsert; once exceeded, the oldest waiting entries are
    /// dropped silently, so a project whose relations never arrive stops being tracked.
    /// </summary>
    private const int MaxProjectBufferCount = 100;
    private const int MaxAssetBufferCount = 1000;

    private IUriService uriSvc;
    private IProjectUtil projUtil;
    /// <summary>
    /// Related assets received with a Delete operation, held until a project that references them
    /// is pushed; GetProjectInfo removes each one it claims.
    /// </summary>
    private SyncedInfoList<SyncedInfo> assetBuf = [];
    /// <summary>
    /// Projects still waiting for related assets, in arrival order, so the front holds the oldest.
    /// </summary>
    private SyncedInfoList<SyncedProject> projectBuf = [];

    public ProjectChangeGenerator(IUriService uriSvc, IProjectUtil projUtil)
    {
        this.uriSvc = uriSvc;
        this.projUtil = projUtil;
    }

    /// <summary>
    /// Builds a SyncedProject for both slots of syncedProj, recording per relation type which
    /// referenced ids were found in assetBuf and which are still missing.
    /// </summary>
    private SyncedProject GetProjectInfo(ChangeOperation changeOpe, SyncedInfo syncedProj)
    {
        // Upsert keeps assetBuf ids unique and each match is removed on lookup, so an id
        // referenced twice (for example by both current and former) is claimed once and the second
        // lookup yields null, which keeps ToDictionary free of duplicate keys.
        var related = syncedProj.Assets
            .SelectMany(asset => asset.SafeRelations()
                .Select(rel => uriSvc.UriToAssetId(rel.uri))
                .Select(refToId => assetBuf.FindAndRemove(x => x.Id == refToId))
                .Where(x => x != null)
            ).ToDictionary(x => x.Id, x => x);

        // Relations whose URI maps to a null asset id are dropped.
        Func<Asset, RelationType, string[]> getIdsFromRelation = (asset, type) => asset.SafeRelations()
            .Where(x => x.type == type).Select(rel => uriSvc.UriToAssetId(rel.uri))
            .Where(x => x != null).ToArray();

        // Slot 0 is current and slot 1 former; a null slot yields a null set, which
        // SyncedProject.IsCompleted treats as complete.
        var results = Enumerable.Range(0, 2).Select(i =>
        {
            var asset = syncedProj.Assets[i];
            if (asset == null)
            {
                return null;
            }

            var tlseqIds = getIdsFromRelation(asset, RelationType.TLSequence);
            var binIds = getIdsFromRelation(asset, RelationType.ProjectBin);
            var smartbinIds = getIdsFromRelation(asset, RelationType.ProjectSmartBin);
            var tlseqAssetIds = tlseqIds.Where(x => related.ContainsKey(x)).ToArray();
            var binAssetIds = binIds.Where(x => related.ContainsKey(x)).ToArray();
            var smartbinAssetIds = smartbinIds.Where(x => related.ContainsKey(x)).ToArray();

            // Each related asset contributes its own asset from the same slot; if that slot is
            // null it is skipped but not counted as missing. For example, sequence refs {A, B}
            // with only A buffered give tlseqAssets [A's asset] and tlseqMissingIds {B}.
            return new ProjectAssetSet
            {
                projectAsset = asset,
                tlseqAssets = tlseqAssetIds.Select(x => related[x].Assets[i]).Where(x => x != null).ToList(),
                binAssets = binAssetIds.Select(x => related[x].Assets[i]).Where(x => x != null).ToList(),
                smartBinAssets = smartbinAssetIds.Select(x => related[x].Assets[i]).Where(x => x != null).ToList(),
                tlseqMissingIds = tlseqIds.Except(tlseqAssetIds).ToHashSet(),
                binMissingIds = binIds.Except(binAssetIds).ToHashSet(),
                smartBinMissingIds = smartbinIds.Except(smartbinAssetIds).ToHashSet()
            };
        }).ToArray();

        var syncedProject = new SyncedProject(changeOpe, results);

        return syncedProject;
    }

    public (Project[] projects, ChangeOperation? changeOpe) Push(ChangeOperation changeOpe, Asset current, Asset former)
    {
        SyncedProject? forCallback = null;
        var assetInfo = new SyncedInfo(current, former);

        switch (assetInfo.AssetType)
        {
            case AssetType.Project:
            case AssetType.ProjectTemplate:
                {
                    var projInfo = GetProjectInfo(changeOpe, assetInfo);
                    // A deleted project is emitted at once without waiting for its related assets.
                    if (changeOpe == ChangeOperation.Delete)
                    {
                        projInfo.SetComplete();
                    }

                    if (projInfo.IsCompleted)
                    {
                        projectBuf.Delete(projInfo);
                        forCallback = projInfo;
                    }
                    else
                    {
                        // Replaces any earlier waiting entry with the same id, then drops the
                        // oldest entries if more than 100 are waiting.
                        projectBuf.Upsert(projInfo);
                        projectBuf.Truncate(MaxProjectBufferCount);
                    }
                    break;
                }
            case AssetType.TLSequence:
            case AssetType.Bin:
            case AssetType.SmartBin:
                {
                    // Deleted related assets are parked for a later project event; other related
                    // events are not buffered and only fill projects already waiting.
                    if (changeOpe == ChangeOperation.Delete)
                    {
                        assetBuf.Upsert(assetInfo);
                        assetBuf.Truncate(MaxAssetBufferCount);
                    }
                    else
                    {
                        // Walks waiting projects oldest first; at most one project, the first to
                        // become complete, is emitted per call.
                        foreach (var projInfo in projectBuf)
                        {
                            // Zip pairs each project slot with the related asset of the same slot
                            // and skips pairs where either side is null.
                            foreach (var (proj, asset) in projInfo.ProjSets.Zip(assetInfo.Assets).Where(x => x.Item1 != null && x.Item2 != null))
                            {
                                // HashSet.Remove returns true only while the id is still missing,
                                // so a repeated event does not add the same asset twice.
                                if (assetInfo.AssetType == AssetType.TLSequence
                                    && proj.tlseqMissingIds.Remove(assetInfo.Id))
                                {
                                    proj.tlseqAssets.Add(asset);
                                }
                                if (assetInfo.AssetType == AssetType.Bin
                                    && proj.binMissingIds.Remove(assetInfo.Id))
                                {
                                    proj.binAssets.Add(asset);
                                }
                                if (assetInfo.AssetType == AssetType.SmartBin
                                    && proj.smartBinMissingIds.Remove(assetInfo.Id))
                                {
                                    proj.smartBinAssets.Add(asset);
                                }
                            }
                            if (projInfo.IsCompleted)
                            {
                                projectBuf.Delete(projInfo);
                                forCallback = projInfo;
                                // The break also matters because Delete changes projectBuf while
                                // it is being enumerated; continuing the foreach would make the
                                // List enumerator throw InvalidOperationException.
                                break;
                            }
                        }
                    }
                    break;
                }
            default:
                break;
        }

        if (forCallback != null)
        {
            // Each non-null slot is combined into a Project, keeping index 0 current and index 1
            // former; a null slot stays null in the array.
            var projArr = forCallback.ProjSets.Select(x => x != null ? projUtil.CombineToProject(x.projectAsset,
                x.tlseqAssets, x.binAssets, x.smartBinAssets) : null).ToArray();

            return (projArr, forCallback.ChangeOpe);
        }
        // Nothing completed on this call.
        return (null, null);
    }

    private class SyncedInfo
    {
        public string Id { get; set; }   //編集（AID）または、配信（VID）
        public AssetType? AssetType { get; }
        public Asset[] Assets { get; }

        /// <summary>
        /// Id and type come from current, or from former when current is null; Assets keeps both in
        /// slot order.
        /// </summary>
        public SyncedInfo(Asset current, Asset former)
        {
            Id = (current ?? former).id;
            AssetType = (current ?? former).assetType;
            Assets = [current, former];
        }
    }

    private class ProjectAssetSet
    {
        public Asset projectAsset;
        public List<Asset> tlseqAssets;
        public List<Asset> binAssets;
        public List<Asset> smartBinAssets;
        public HashSet<string> tlseqMissingIds;
        public HashSet<string> binMissingIds;
        public HashSet<string> smartBinMissingIds;

        public void SetComplete()
        {
            tlseqMissingIds.Clear();
            binMissingIds.Clear();
            smartBinMissingIds.Clear();
        }
        /// <summary>
        /// Complete only when no referenced id is missing for any of the three relation types.
        /// </summary>
        public bool IsCompleted => tlseqMissingIds.Count == 0 && binMissingIds.Count == 0 && smartBinMissingIds.Count == 0;
    }

    private class SyncedProject : SyncedInfo
    {
        public ChangeOperation ChangeOpe { get; }
        public ProjectAssetSet?[] ProjSets { get; }

        public void SetComplete()
        {
            foreach (var x in ProjSets)
            {
                x?.SetComplete();
            }
        }

        /// <summary>
        /// Null slots count as complete, so a project present in only one slot waits only on that
        /// slot.
        /// </summary>
        public bool IsCompleted => ProjSets.All(x => x?.IsCompleted ?? true);

        public SyncedProject(ChangeOperation changeOpe, ProjectAssetSet?[] s) : base(s[0]?.projectAsset, s[1]?.projectAsset)
        {
            ChangeOpe = changeOpe;
            ProjSets = s;
        }
    }

    private class SyncedInfoList<T> : List<T> where T : SyncedInfo
    {
        /// <summary>
        /// Removes and returns only the first match; returns default when none matches.
        /// </summary>
        public T? FindAndRemove(Predicate<T> match)
        {
            T? result = default;
            var index = FindIndex(match);
            if (index >= 0)
            {
                result = this[index];
                RemoveAt(index);
            }
            return result;
        }

        public void Delete(T item)
        {
            RemoveAll(x => x.Id == item.Id);
        }

        public void Upsert(T item)
        {
            RemoveAll(x => x.Id == item.Id);  //重複した場合かなり前に入ったデータ（再生成が不完全だった）をstaleとみなす
            Add(item);
        }

        /// <summary>
        /// Drops from the front, which holds the oldest entries since Upsert appends; for example,
        /// with 103 entries and a limit of 100, the first three are removed.
        /// </summary>
        public void Truncate(int limit)
        {
            if (Count > limit)
            {
                RemoveRange(0, Count - limit);
            }
        }
    }
}
