/*
 * Extension helpers for the hub's models. They locate associations, clips and markers by id, and
 * merge each holder's Original and Alternative metadata layers. Properties merge by key, with the
 * alternative winning; markers merge by id, with deleted alternatives removing entries. They also
 * flatten an asset or project into its metadata, attachment and clip holders, and stamp asset,
 * association and clip ids onto markers, attachments and children. Most results are deferred LINQ
 * chains over the live lists, so changes made to the model before enumeration show up in the
 * result. Stamping mutates and returns the passed object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Holds no state: static extension methods plus two nested comparers used by the merge
    /// methods.
    /// </summary>
    public static class EHModelsExtensions
    {
        /// <summary>
        /// idを指定してAssociationの場所を取得する
        /// indexを返すだけでCloneはしない
        /// </summary>
        public static bool TryExtractAssociation(this List<Association> associations, string associationId, out int index)
        {
            // A null list yields -1 and false. FindIndex returns the first match, so with
            // duplicate ids the lowest index wins. The index points into the caller's list and is
            // no longer valid once that list is reordered.
            index = associations?.FindIndex(x => x.id == associationId) ?? -1;
            return index >= 0;
        }
        /// <summary>
        /// idを指定してClipの場所を取得する
        /// indexを返すだけでCloneはしない
        /// </summary>
        public static bool TryExtractClip(this List<Clip> clips, string clipId, out int index)
        {
            // Same contract as TryExtractAssociation: null list gives false, and the first clip
            // with a matching id wins.
            index = clips?.FindIndex(x => x.id == clipId) ?? -1;
            return index >= 0;
        }
        /// <summary>
        /// プロパティの比較。
        /// 重複条件はkeyのみでValueは関係ない。
        /// </summary>
        public class MetadataPropertyKeyEqComparer : IEqualityComparer<MetadataProperty>
        {
            /// <summary>
            /// Keys are compared with string ==, which is ordinal and case-sensitive, and two null
            /// keys count as equal.
            /// </summary>
            public bool Equals(MetadataProperty lhs, MetadataProperty rhs)
            {
                return lhs.key == rhs.key;
            }

            public int GetHashCode(MetadataProperty obj)
            {
                // A constant hash is consistent with any Equals. It puts every element in one
                // bucket, so Intersect and Except compare by key pairwise, which costs O(n·m)
                // comparisons.
                return 0;           // Equalsで比較したいので、すべて同じハッシュを返す
            }
        }
        /// <summary>
        /// プロパティのリストの和。
        /// 重複条件はkeyのみでValueは関係ない。重複した場合はaltPropsが優先される。
        /// stableは最終結果の順序を変えずに行う。
        /// stable=falseは、altPropsのkeyと重複するorgPropsを削除し、altPropsを追加した順で結果を返す。
        /// </summary>
        public static IEnumerable<MetadataProperty> UnionProperties(this IEnumerable<MetadataProperty> orgProps, IEnumerable<MetadataProperty> altProps, bool stable)
        {
            // ReSharper disable once PossibleMultipleEnumeration
            MetadataProperty[] orgs = orgProps?.ToArray() ?? Array.Empty<MetadataProperty>();
            // ReSharper disable once PossibleMultipleEnumeration
            MetadataProperty[] alts = altProps?.ToArray() ?? Array.Empty<MetadataProperty>();

            // Both inputs are materialized once so they can be enumerated several times below.
            // Either early return hands back the materialized array unchanged, duplicates
            // included.
            if (orgs.Length == 0)   // orgPropsが空だと結果はaltPropsと同じ。
                return alts;

            if (alts.Length == 0)   // altPropsが空だと結果はorgPropsと同じ。
                return orgs;

            // Intersect yields each key only once: the first alt having a key that also appears in
            // orgs. The query is deferred and runs again each time the result is enumerated.
            MetadataPropertyKeyEqComparer comp = new MetadataPropertyKeyEqComparer();
            
            // orgPropsと重複しているaltPropsのリスト。
            IEnumerable<MetadataProperty> duplicatedAlt = alts.Intersect(orgs, comp);   // 重複条件はkeyのみ
            if (stable)     // 全体の順序を変えずにUnion: 重複するorgは重複するaltへ置き換える
            {
                // ToDictionary cannot see duplicate keys here because duplicatedAlt is already
                // distinct by key. Example: orgs [a1,b1,c1] and alts [b2,d2] give [a1,b2,c1,d2].
                Dictionary<string, MetadataProperty> map = duplicatedAlt.ToDictionary(x => x.key);
                // Each org keeps its position and is swapped for the alt with the same key. Alts
                // without a match are appended. Except is distinct by key, so repeated alt keys
                // collapse to their first occurrence, while repeated org keys are kept.
                return orgs.Select(o => map.GetValueOrDefault(o.key, o)).Concat(alts.Except(duplicatedAlt, comp));
            }
            else            // 全体順を守らずUnion: orgのうち重複するものを除いて後にaltを足してreturnする。
            {
                // With the example orgs [a1,b1,c1] and alts [b2,d2], this gives [a1,c1,b2,d2].
                // Except also collapses repeated org keys, but every alt is appended unchanged,
                // duplicates included.
                return orgs.Except(duplicatedAlt, comp).Concat(alts);
            }
        }

        /// <summary>
        /// AssetもAssociationもClipも同じmetadata構造を持っていることを使って、
        /// OriginalのプロパティをAlternativeのプロパティで上書きしたリストを返す。
        /// </summary>
        public static IEnumerable<MetadataProperty> FlattenProperties(this IMetadataHolder mdh)
        {
            // A null holder, or a null Original or Alternative, reaches UnionProperties as null
            // and is treated as an empty list. The result is the original properties with
            // alternative values substituted in place.
            var org = mdh?.Original?.properties;
            var alt = mdh?.Alternative?.properties;
            return org.UnionProperties(alt, true);
        }

        /// <summary>
        /// parentの全プロパティを含み、overrideのプロパティで上書きしたリストを返す。
        /// </summary>
        public static IEnumerable<MetadataProperty> MergeProperties(this IEnumerable<MetadataProperty> parent, IMetadataHolder @override)
        {
            // A null parent or null override counts as empty. The result is the parent's
            // properties minus those whose key the override redefines, followed by all of the
            // override's flattened properties.
            return parent.UnionProperties(@override.FlattenProperties(), false);    // 順序を保つ必要はないのでstable=falseを使う。
        }

        /// <summary>
        /// parentの全プロパティを含み、overrideのプロパティで上書きしたリストを返す。
        /// </summary>
        public static IEnumerable<MetadataProperty> MergeProperties(this IMetadataHolder parent, IMetadataHolder @override)
        {
            // Each holder is first flattened (Alternative over Original) before the two are
            // combined. The override's keys win over the parent's.
            return parent.FlattenProperties().UnionProperties(@override.FlattenProperties(), false);    // 順序を保つ必要はないのでstable=falseを使う。
        }


        /// <summary>
        /// Assetのプロパティのリストを返す。対応するAssociationを結果に含む。
        /// </summary>
        public static IEnumerable<MetadataProperty> MergeAssetProperties(this Asset asset, out Association association)
        {
            // The first association whose type is Original supplies the base properties, and the
            // asset's own properties override them. When none is found, association is null and
            // the result is just the asset's flattened properties.
            association = asset?.associations?.Find(x => x.type == AssociationType.Original);
            return association.MergeProperties(asset);
        }

        /// <summary>
        /// Assetのプロパティのリストを返す。
        /// </summary>
        public static IEnumerable<MetadataProperty> MergeAssetProperties(this Asset asset)
        {
            // Same result as the overload above, with the association discarded.
            return asset.MergeAssetProperties(out _);
        }



        /// <summary>
        /// Assetの持つMetaDataの内、ユーザーが編集できる全要素を返す。
        /// Asset, Association(複数), Clip(複数).
        /// </summary>
        public static IEnumerable<IMetadataHolder> FlattenMetadataHolder(this Asset asset)
        {
            // The order is asset, then its associations, then its clips. TryExtractMarker searches
            // in this order, so the first holder in it that has a matching marker id wins.
            return Enumerable.Empty<IMetadataHolder>()
                .Append(asset)                                              // asset
                .Concat(asset.SafeAssociations())                           // asset.association
                .Concat(asset.SafeClips())                                  // asset.clip
                ;
        }

        /// <summary>
        /// プロジェクトの持つMetaDataの内、ユーザーが編集できる全要素を返す。
        /// プロジェクト以外は複数。
        /// </summary>
        public static IEnumerable<IMetadataHolder> FlattenMetadataHolder(this Project project)
        {
            // The project comes first, then its associations. Each timeline sequence is followed
            // by its associations and clips, and each bin by its clips. Smart bins are appended as
            // they are, without expansion.
            return Enumerable.Empty<IMetadataHolder>()
                .Append(project)                                            // project
                .Concat(project.SafeAssociations())                         // project.association
                .Concat(project.SafeTLSequences().SelectMany(x => x.FlattenMetadataHolder()))   // project.tlseq
                .Concat(project.SafeBins().SelectMany(x => x.FlattenMetadataHolder()))          // project.bin
                .Concat(project.SafeSmartBins())                            // sbin
                ;
        }

        /// <summary>
        /// TLSeqの持つMetaDataの内、ユーザーが編集できる全要素を返す。
        /// nullのコレクションは空として扱う。
        /// </summary>
        public static IEnumerable<IMetadataHolder> FlattenMetadataHolder(this TLSequence tlseq)
        {
            // The sequence comes first, then its associations, then its clips.
            return Enumerable.Empty<IMetadataHolder>()
                .Append(tlseq)                      // tlseq
                .Concat(tlseq.SafeAssociations())   // tlseq.association
                .Concat(tlseq.SafeClips())          // tlseq.clip
                ;
        }

        /// <summary>
        /// Binの持つMetaDataの内、ユーザーが編集できる全要素を返す。
        /// nullのコレクションは空として扱う。
        /// </summary>
        public static IEnumerable<IMetadataHolder> FlattenMetadataHolder(this Bin bin)
        {
            // Bins contribute only themselves and their clips.
            return Enumerable.Empty<IMetadataHolder>()
                .Append(bin)                        // bin
                .Concat(bin.SafeClips())            // bin.clip
                ;
        }

        /// <summary>
        /// OriginalのマーカーにAlternativeのマーカーを反映したリストを返す。
        /// 削除されたものは除き、更新されたものは置き換える。
        /// </summary>
        public static IEnumerable<Marker> UnionMarkers(this IEnumerable<Marker> orgMarkers, IEnumerable<Marker> altMarkers)
        {
            // Null inputs become empty. Arrays are materialized so the filters below can read alt
            // more than once.
            var org = orgMarkers?.ToArray() ?? Enumerable.Empty<Marker>();
            var alt = altMarkers?.ToArray() ?? Enumerable.Empty<Marker>();

            var comp = new IdEqComparer<Marker>();
            // deleted is nullable; null and false both count as not deleted.
            var altUndeleted = alt.Where(x=>x.deleted != true);
            var altDeleted = alt.Where(x => x.deleted == true);

            // orgにもあって削除されていないものは、altで更新されたもの
            var added = org.Intersect(altUndeleted, comp);

            // orgから 削除されたもの と 更新されたもの を除去し、altの削除されていないものを足す。 
            return org.Except(altDeleted.Concat(added), comp).Concat(altUndeleted);
        }

        /// <summary>
        /// UnionMarkersと同様に結合し、各マーカーにOriginal由来かどうかのフラグを付けて返す。
        /// </summary>
        public static IEnumerable<(Marker marker, bool orgFlag)> MergeMarkers(this IEnumerable<Marker> orgMarkers, IEnumerable<Marker> altMarkers)
        {
            // Each marker is tagged with where it came from: true for Original, false for
            // Alternative. The merge itself follows the same steps as UnionMarkers.
            var org = orgMarkers?.Select(mk => (mk, true)).ToArray() ?? Enumerable.Empty<(Marker, bool)>();
            var alt = altMarkers?.Select(mk => (mk, false)).ToArray() ?? Enumerable.Empty<(Marker, bool)>();

            // The comparer ignores the tag, so an org entry and an alt entry with the same id
            // match. An updated marker therefore comes out with the alt's false flag.
            var comp = new MarkerOrgEqComparer();
            var altUndeleted = alt.Where(x => x.Item1.deleted != true);
            var altDeleted = alt.Where(x => x.Item1.deleted == true);

            // orgにもあって削除されていないものは、altで更新されたもの
            var added = org.Intersect(altUndeleted, comp);

            // orgから 削除されたもの と 更新されたもの を除去し、altの削除されていないものを足す。 
            return org.Except(altDeleted.Concat(added), comp).Concat(altUndeleted);
        }

        /// <summary>
        /// フラグ付きマーカーの比較。マーカーのidのみで比較する。
        /// </summary>
        public class MarkerOrgEqComparer : IEqualityComparer<(Marker, bool)>
        {
            public bool Equals((Marker, bool) lhs, (Marker, bool) rhs)
            {
                // Only the marker ids are compared with string ==; the bool tags play no part.
                return lhs.Item1.id == rhs.Item1.id;
            }

            public int GetHashCode((Marker, bool) obj)
            {
                // Constant hash for the same reason as MetadataPropertyKeyEqComparer: matching
                // relies on Equals alone.
                return 0;           // Equalsで比較したいので、すべて同じハッシュを返す
            }
        }


        /// <summary>
        /// Metadataが持つマーカーを結合し、Original由来かどうかのフラグを付けて返す
        /// </summary>
        public static IEnumerable<(Marker? marker, bool orgFlag)> MergeMarkers(this IMetadataHolder mdh)
        {
            // Null holders or layers become empty lists, and the tuple names come from this
            // method's return type.
            var org = mdh?.Original?.markers;
            var alt = mdh?.Alternative?.markers;
            return org.MergeMarkers(alt);
        }

        /// <summary>
        /// Metadataが持つOriginalとAlternativeのマーカーを結合して返す
        /// </summary>
        public static IEnumerable<Marker> FlattenMarkers(this IMetadataHolder mdh)
        {
            // Alternative over Original by marker id. Deleted alternatives remove the Original
            // marker with that id and are themselves dropped.
            var org = mdh?.Original?.markers;
            var alt = mdh?.Alternative?.markers;
            return org.UnionMarkers(alt);
        }

        /// <summary>
        /// Assetと、それが持つAssociation, Clipの持つマーカーを結合したリストを返す。
        /// </summary>
        public static IEnumerable<Marker> FlattenMarkersInAsset(this Asset asset)
        {
            // The merged markers of every holder are concatenated. Nothing is deduplicated across
            // holders, so the same id can appear once per holder.
            return asset.FlattenMetadataHolder()
                .SelectMany(mdh => mdh.FlattenMarkers());
        }

        /// <summary>
        /// Assetと、それが持つAssociation, Clipの持つマーカーを結合したリストを返す。
        /// マーカーは複製し、Asset情報を付けて返す。
        /// </summary>
        public static IEnumerable<Marker> FlattenAndDuplicateMarker(this Asset asset)
        {
            // AddAssetInfo is applied to the result of SafeDeepClone. The asset's id and rev
            // overwrite whatever the holder-specific stamp set.
            return asset.FlattenMetadataHolder()
                .SelectMany(mdh => mdh.FlattenMarkers().Select(x => x.SafeDeepClone().AddAssetInfo(asset, mdh)));
        }

        /// <summary>
        /// プロジェクトと、それが持つ要素の持つマーカーを結合したリストを返す。
        /// </summary>
        public static IEnumerable<Marker> FlattenMarkers(this Project proj)
        {
            // Covers everything FlattenMetadataHolder(Project) yields, including bin clips,
            // sequence clips and smart bins.
            return proj.FlattenMetadataHolder()
                .SelectMany(mdh => mdh.FlattenMarkers());
        }

        /// <summary>
        /// Holders are visited in FlattenMetadataHolder order; in each, Alternative is searched
        /// before Original. The returned list is the holder's own, so callers can replace or remove
        /// markers[index] in place. A deleted Alternative entry is passed over, and the search goes
        /// on to the same holder's Original list. Only the first id match in each list is checked.
        /// </summary>
        public static bool TryExtractMarker(this Asset asset, string markerId, out IMetadataHolder? mdh, out List<Marker>? markers, out int index) {
            foreach (var x in asset.FlattenMetadataHolder()) {
                mdh = x;
                index = mdh.Alternative?.markers?.FindIndex(m => m.id == markerId) ?? -1;
                if (index >= 0) {
                    // If it has been deleted => skip.
                    if (!(mdh.Alternative!.markers![index].deleted ?? false)) {       // 削除済みは受け付けないので見つからなかったものとして扱う
                        markers = mdh.Alternative!.markers;
                        return true;
                    }
                }

                // Reached when Alternative has no match or its match is deleted. Original entries
                // are returned without checking their deleted flag.
                index = mdh.Original?.markers?.FindIndex(m => m.id == markerId) ?? -1;
                if (index >= 0) {
                    markers = mdh.Original!.markers;
                    return true;
                }
            }
            // The out parameters must be assigned on every path; the failure values are null, null
            // and -1.
            mdh = null;
            markers = null;
            index = -1;
            return false;
        }

        /// <summary>
        /// idを指定してAssetからマーカーを取得する。
        /// toDuplicateなら複製してAsset情報を付けて返す。
        /// </summary>
        public static Marker? ExtractMarker(this Asset asset, string markerId, bool toDuplicate)
        {
            // markers is non-null whenever TryExtractMarker returns true, which justifies the !
            // below.
            if (asset.TryExtractMarker(markerId, out var mdh, out var markers, out var index)) {
                var ret = markers![index];
                // Without duplication, the stored instance is returned, so edits to it change the
                // model.
                if (!toDuplicate)
                    return ret;

                // The copy is stamped with the holder's ids and then the asset's id and rev,
                // leaving the stored marker's fields as they are.
                var mk = ret.SafeDeepClone();
                return mk.AddAssetInfo(asset, mdh);
            }

            return null;
        }


        //////////////////// AttachmentHolder


        public static IEnumerable<IAttachmentHolder> FlattenAttachmentHolder(this Asset asset)
        {
            // Markers come from FlattenMarkersInAsset, so they are the merged views: deleted
            // alternatives are removed and replaced originals are left out.
            return Enumerable.Empty<IAttachmentHolder>()
                .Append(asset)                              // asset
                .Concat(asset.SafeAssociations())           // asset.association
                .Concat(asset.SafeClips())                  // asset.clip
                .Concat(asset.FlattenMarkersInAsset())      // asset.marker(flatten)
                ;
        }
        /// <summary>
        /// Same order as FlattenAttachmentHolder(Asset), keeping only holders whose attachments
        /// collection is neither null nor empty.
        /// </summary>
        public static IEnumerable<IAttachmentHolder> FlattenNotEmptyAttachmentHolder(this Asset asset)
        {
            return asset.FlattenAttachmentHolder().Where(x => !x.attachments.IsNullOrEmpty());
        }

        /// <summary>
        /// The clip's markers are its merged Original and Alternative markers.
        /// </summary>
        public static IEnumerable<IAttachmentHolder> FlattenAttachmentHolder(this Clip clip)
        {
            return Enumerable.Empty<IAttachmentHolder>()
                .Append(clip)                               // clip
                .Concat(clip.FlattenMarkers());             // clip.marker(flatten)
        }

        public static IEnumerable<IAttachmentHolder> FlattenAttachmentHolder(this Project proj)
        {
            // The project, its sequences, the clips of sequences and bins, and all project
            // markers. Bins, smart bins and associations are not themselves included as holders,
            // although their markers are.
            return Enumerable.Empty<IAttachmentHolder>()
                .Append(proj)                               // project
                .Concat(proj.SafeTLSequences())             // proj.tlseq
                .Concat(proj.FlattenClips())                // proj.clip(flatten)
                .Concat(proj.FlattenMarkers())              // proj.marker(flatten)
                ;
        }

        public static IEnumerable<Attachment> FlattenAttachment(this IEnumerable<IAttachmentHolder> holders)
        {
            // A holder with null attachments contributes nothing instead of failing.
            return holders.SelectMany(x => x.SafeAttachments());
        }

        public static IEnumerable<Attachment> FlattenAttachment(this Asset asset)
        {
            return asset.FlattenAttachmentHolder().FlattenAttachment();
        }

        public static IEnumerable<Attachment> SafeFlattenAttachment(this Asset? asset)
        {
            // A null asset yields an empty sequence.
            return asset?.FlattenAttachment() ?? Enumerable.Empty<Attachment>();
        }

        public static IEnumerable<Attachment> FlattenAttachment(this Clip clip)
        {
            return clip.FlattenAttachmentHolder().FlattenAttachment();
        }

        public static IEnumerable<Attachment> FlattenAttachment(this Project proj)
        {
            return proj.FlattenAttachmentHolder().FlattenAttachment();
        }


        ////////////////////// ClipsHolder

        public static IEnumerable<IClipHolder> FlattenClipHolder(this Project proj)
        {
            // Only sequences and bins hold clips here, in that order.
            return Enumerable.Empty<IClipHolder>()
                .Concat(proj.SafeTLSequences())         // tlseq
                .Concat(proj.SafeBins())                // bin
                ;
        }
        public static IEnumerable<Clip> FlattenClips(this IEnumerable<IClipHolder> holders)
        {
            return holders.SelectMany(x => x.SafeClips());
        }

        public static IEnumerable<Clip> FlattenClips(this Project proj)
        {
            return proj.FlattenClipHolder().FlattenClips();
        }

        public static IEnumerable<string> FlattenSourceId(this IEnumerable<IClipHolder> holders)
        {
            return holders.FlattenClips().DistinctSourceId();
        }

        public static IEnumerable<string> DistinctSourceId(this IEnumerable<Clip> clips)
        {
            // Null source ids are dropped before Distinct, which keeps the first occurrence of
            // each id in clip order.
            return clips.Select(x => x.sourceId).Where(x => x != null).Distinct();
        }




        /////////////////////// update helper

        public static Marker AddAssetInfo(this Marker marker, IMetadataHolder mdh)
        {
            // Each case sets the holder's own id plus the asset id and rev that the holder
            // carries. Other holder types, such as projects, sequences or bins, leave the marker
            // unchanged. The same marker is returned for chaining.
            switch (mdh) {
                case Asset asset: {
                    marker.assetId = asset.id;
                    marker.assetRev = asset.rev;
                    break;
                }
                case Association asoc: {
                    marker.associationId = asoc.id;
                    marker.assetId = asoc.assetId;
                    marker.assetRev = asoc.assetRev;
                    break;
                }
                case Clip clip: {
                    marker.clipId = clip.id;
                    marker.assetId = clip.assetId;
                    marker.assetRev = clip.assetRev;
                    break;
                }
            }
            return marker;
        }


        public static Marker AddAssetInfo(this Marker marker, IIDRevHolder? @asset, IMetadataHolder mdh)
        {
            // Holder fields are written first so the asset's values below overwrite assetId and
            // assetRev.
            AddAssetInfo(marker, mdh);

            // assetの情報を優先する。
            if (asset != null) {
                marker.assetId = asset.id;
                marker.assetRev = asset.rev;
            }

            return marker;
        }

        public static IEnumerable<Marker>? AddAssetInfo(this IEnumerable<Marker>? markers, IIDRevHolder? @asset, IMetadataHolder mdh)
        {
            // Deferred: markers are stamped only when the result is enumerated, and again on each
            // enumeration.
            return markers?.Select(x => x.AddAssetInfo(asset, mdh));
        }

        public static Association? AddAssetInfo(this Association? assoc, IIDRevHolder? @asset)
        {
            // A null asset clears both fields to null rather than leaving them as they were.
            assoc.assetId = asset?.id;
            assoc.assetRev = asset?.rev;
            return assoc;
        }

        public static IEnumerable<Association>? AddAssetInfo(this IEnumerable<Association>? associations, IIDRevHolder? @asset)
        {
            // Deferred like the marker overload; nothing is stamped until enumeration.
            return associations?.Select(x => x.AddAssetInfo(asset));
        }

        public static Clip? AddAssetInfo(this Clip? clip, IIDRevHolder? @asset)
        {
            // A null asset clears assetId and assetRev, as in the association overload.
            clip.assetId = asset?.id;
            clip.assetRev = asset?.rev;
            return clip;
        }
        public static IEnumerable<Clip>? AddAssetInfo(this IEnumerable<Clip>? clips, IIDRevHolder? @asset)
        {
            // Deferred; each enumeration stamps the clips again.
            return clips?.Select(x => x.AddAssetInfo(asset));
        }


        /// <summary>
        /// The asset fields are always written, as null when asset is null. Id fields not covered
        /// by the matching case keep their previous values. Example: for a marker owned by a clip,
        /// markerId and clipId are set and associationId is left as it was.
        /// </summary>
        public static Attachment AddAssetInfo(this Attachment attachment, IIDRevHolder? @asset, IAttachmentHolder @atth, IMetadataHolder mdh)
        {
            attachment.assetId = asset?.id;
            attachment.assetRev = asset?.rev;

            // An asset holder matches no case, so only the asset fields are set.
            switch (atth) {
                case Association ass:
                    attachment.associationId = ass.id;
                    break;

                case Clip clip:
                    attachment.clipId = clip.id;
                    break;

                case Marker mrk:
                    attachment.markerId = mrk.id;

                    // find the owner of the Marker
                    switch (mdh) {
                        case Association ass:
                            attachment.associationId = ass.id;
                            break;

                        case Clip clip:
                            attachment.clipId = clip.id;
                            break;
                    }
                    break;
            }

            return attachment;
        }



        //////////////////////// AssetStoreのためのユーティリティ


        // Value.DocType

        public static AssetStoreDocType GetAssetStoreDocType(this Type type)
        {
            // The type must carry AssetStoreDocTypeAttribute; otherwise attr is null and reading
            // DocType throws NullReferenceException.
            var attr = Attribute.GetCustomAttribute(type, typeof(AssetStoreDocTypeAttribute)) as AssetStoreDocTypeAttribute;
            return attr.DocType;
        }


        // Change.ChangeType

        public static ChangeType GetChangeType(this Type type)
        {
            // Same precondition: without ChangeTypeAttribute on the type, attr is null and
            // ChangeType throws.
            var attr = Attribute.GetCustomAttribute(type, typeof(ChangeTypeAttribute)) as ChangeTypeAttribute;
            return attr.ChangeType;
        }

        public static MediaType? GuessMediaType(this Association association)
        {
            // Null flags count as false. Video is checked first, so an association with both video
            // and audio is never reported as Audio.
            bool hasVideo = association.hasVideo ?? false;
            bool hasAudio = association.hasAudio ?? false;

            if (hasVideo)
            {
                var props = association.FlattenProperties().ToList();
                var prop1 = props.Find(x => x.key == "video.sampleRate");
                // The property value is converted to a Fraction with JsonElementTo. A missing
                // property or a null value leaves frac null.
                var frac = prop1?.value?.JsonElementTo<Fraction>();

                var prop2 = props.Find(x => x.key == "video.sampleCount");
                var pos = prop2?.value?.JsonElementTo<Position>();
                
                // With no explicit sample rate, the unit of the sampleCount position is used as
                // the rate.
                if (frac is null)
                {
                    frac = pos?.unit;
                }

                // Any non-null incalc means a still image, whatever the count or rate.
                if (pos?.incalc != null)
                {
                    return MediaType.Image;
                }
                else if (pos?.pos is not null and >0 && frac is not null && frac.numerator>0 && frac.denominator>0)
                {
                    return MediaType.Video;
                }
                // A video association without a usable count or rate returns null, even if
                // hasAudio is true.
                return null;
            }
            else if (hasAudio)
            {
                return MediaType.Audio;
            }
            return null;
        }


        //////////////////////////////// Safe Collection

        // CollectionをIEnumerableで参照する場合に、nullならemptyに置き換える処理を簡潔に書く。
        public static IEnumerable<Association> SafeAssociations(this IAssociationHolder holder)
        {
            // Returns the holder's own collection when it is non-null; a null holder or a null
            // collection gives an empty sequence.
            return holder?.associations ?? Enumerable.Empty<Association>();
        }

        public static IEnumerable<Clip> SafeClips(this IClipHolder holder)
        {
            return holder?.clips ?? Enumerable.Empty<Clip>();
        }


        public static IEnumerable<Marker> SafeMarkers(this Metadata? metadata)
        {
            return metadata?.markers ?? Enumerable.Empty<Marker>();
        }

        public static IEnumerable<Relation> SafeRelations(this IRelationHolder holder)
        {
            return holder?.relations ?? Enumerable.Empty<Relation>();
        }

        public static IEnumerable<Attachment> SafeAttachments(this IAttachmentHolder atth)
        {
            return atth?.attachments ?? Enumerable.Empty<Attachment>();
        }

        // Project

        public static IEnumerable<TLSequence> SafeTLSequences(this Project? project)
        {
            return project?.tlsequences ?? Enumerable.Empty<TLSequence>();
        }

        public static IEnumerable<Bin> SafeBins(this Project? project)
        {
            return project?.bins ?? Enumerable.Empty<Bin>();
        }

        public static IEnumerable<SmartBin> SafeSmartBins(this Project? project)
        {
            return project?.smartBins ?? Enumerable.Empty<SmartBin>();
        }

        /// <summary>
        /// Deferred projection; elements are read only when the result is enumerated.
        /// </summary>
        public static IEnumerable<string> ToIds<T>(this IEnumerable<T> idh) where T : IIDHolder
        {
            return idh.Select(x => x.id);
        }

        /// <summary>
        /// For a List receiver, overload resolution picks this List.Find version. Both overloads
        /// return the first match or default.
        /// </summary>
        public static T? FindById<T>(this List<T> idh, string id) where T : IIDHolder
        {
            return idh.Find(x => x.id == id);
        }
        public static T? FindById<T>(this IEnumerable<T> idh, string id) where T : IIDHolder
        {
            return idh.FirstOrDefault(x => x.id == id);
        }



        public static void SetElement(this ProjectElement pe, IProjectElement element)
        {
            // Only the field matching the element's type is written; fields set earlier stay. A
            // null element sets nothing and does not throw, while any other type throws
            // NotImplemented.
            switch (element) {
                case TLSequence tls:
                    pe.tlsequence = tls;
                    break;
                case Bin bin:
                    pe.bin = bin;
                    break;
                case SmartBin sb:
                    pe.smartBin = sb;
                    break;
                case ProjectMain pm:
                    pe.projectMain = pm;
                    break;
                default:
                    if (element != null) {
                        throw new EHubException(EHubError.NotImplemented);
                    }
                    break;
            }
        }

        public static IProjectElement? GetElement(this ProjectElement pe)
        {
            // The first non-null field wins, in the order tlsequence, bin, smartBin, projectMain.
            // Because SetElement never clears fields, the earlier field in that order takes
            // precedence when several are set.
            return (IProjectElement?)pe.tlsequence ?? (IProjectElement?)pe.bin ?? (IProjectElement?)pe.smartBin ?? pe.projectMain;
        }

        public static string? Id(this ProjectElement pe)
        {
            return pe.GetElement()?.id;
        }

        public static ProjectElement ToProjectElement(this IProjectElement element)
        {
            // A fresh instance guarantees at most one field is set, or none for a null element.
            var pe = new ProjectElement();
            pe.SetElement(element);
            return pe;
        }

        public static IEnumerable<IProjectElement> FlattenProjectElement(this Project proj)
        {
            return Enumerable.Empty<IProjectElement>()   // プロジェクトメイン以外を展開
                .Concat(proj.SafeTLSequences())             // project.tlseq
                .Concat(proj.SafeBins())                    // project.bin
                .Concat(proj.SafeSmartBins())               // project.sbin
            ;
        }


        /////////////////////// api convert

        public static CheckAssetUpdateItem ToCheckAssetUpdateItem(this IProjectElement element)
        {
            // Only id, rev and modified are copied; the other fields keep their defaults.
            return new CheckAssetUpdateItem() { id = element.id, rev = element.rev, modified = element.modified };
        }

        public static CheckProjectUpdateElement ToCheckProjectUpdateElement(this IProjectElement element)
        {
            return new CheckProjectUpdateElement() { id = element.id, rev = element.rev, modified = element.modified };
        }


        public static CheckAssetUpdateItem ToCheckAssetUpdateItem(this CheckProjectUpdateElement item)
        {
            return new CheckAssetUpdateItem() { id = item.id, rev = item.rev, modified = item.modified };
        }

        public static CheckProjectUpdateElement ToCheckProjectUpdateElement(this CheckAssetUpdateResultItem item)
        {
            return new CheckProjectUpdateElement() { id = item.id, rev = item.rev, modified = item.modified };
        }

        ////////////////////// Job/State

        public static bool IsCompleted(this State state)
        {
            // Finished, Cancelled and Error are the terminal states; every other state counts as
            // not completed.
            return state == State.Finished || state == State.Cancelled || state == State.Error;
        }
        public static bool IsCompleted(this QueueJobState state)
        {
            return state == QueueJobState.Finished || state == QueueJobState.Cancelled || state == QueueJobState.Error;
        }

        public static bool IsReverted(this State now, State prev)
        {
            // A revert is a move back to Waiting from Loading, InProgress, Pause or Resuming; any
            // other previous state is not a revert.
            return now == State.Waiting && (prev == State.Loading || prev == State.InProgress || prev == State.Pause || prev == State.Resuming);
        }
        public static bool IsReverted(this QueueJobState now, QueueJobState prev)
        {
            // For queue jobs only a move from InProgress back to Waiting counts as a revert.
            return now == QueueJobState.Waiting && prev == QueueJobState.InProgress;
        }


        public static bool IsRemote(this Job job)
        {
            // A null remote flag counts as not remote.
            return job.remote ?? false;
        }
    }
}
