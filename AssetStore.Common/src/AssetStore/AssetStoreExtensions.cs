/*
 * Adapter helpers between the asset-store API layer and the repository. Document reads return only
 * the model and dispose the accompanying database document before returning. The batch helper
 * optionally stamps a modification time on the batch context. Query conversions map each API query
 * set onto a repository query expression, choosing the subtype by which fields are present, and
 * the GetNames overloads resolve metadata names only when the get options ask for them.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    public static class AssetStoreExtensions {

        /// <summary>
        /// The database document is disposed as the using block exits, so callers receive just the
        /// model; a null dbDoc is skipped by using.
        /// </summary>
        public static T GetModel<T>(this IBatchContext context, string docId, GetDocFlags flags = GetDocFlags.None) where T : class, IDocument {
            var res = context.GetDocument<T>(docId, flags);
            using (res.dbDoc) {
                return res.model;
            }
        }

        /// <summary>
        /// Works like GetModel but awaits with ConfigureAwait(false), so the continuation does not
        /// need to resume on the caller's context.
        /// </summary>
        public static async Task<T> GetModelAsync<T>(this IAssetRepository repo, string docId, GetDocFlags flags = GetDocFlags.None) where T : class, IDocument {
            var res = await repo.GetDocumentAsync<T>(docId, flags).ConfigureAwait(false);
            using (res.dbDoc) {
                return res.model;
            }
        }

        /// <summary>
        /// ToList forces the Select immediately, so each dbDoc is disposed before returning. Left
        /// lazy, disposal would wait for the caller to enumerate.
        /// </summary>
        public static List<T> GetModels<T>(this IBatchContext context, IList<string> docIds, GetDocFlags flags) where T : class, IDocument {
            return context.GetDocuments<T>(docIds, flags).Select(x => {
                using (x.dbDoc) {
                    return x.model;
                }
            }).ToList();
        }

        /// <summary>
        /// Wraps the action so that Modified is set before it runs, and only when a value is given.
        /// With null, the context keeps whatever Modified it already holds.
        /// </summary>
        public static Task InBatchAsync(this IAssetRepository repo, DateTime? modified, Action<IBatchContext> action, CancellationToken cancellation = default) {
            return repo.InBatchAsync(context => {
                if (modified.HasValue) {
                    context.Modified = modified.Value;
                }

                action(context);
            }, cancellation);
        }

        /// <summary>
        /// 何れでもない場合はQueryFromAsset
        /// RelationUri,RelationType があればQueryFromRelation　
        /// AssociationId, AssociationUri, AssociationType, FileId, DiskId があればQueryFromAssociation
        /// ClipId があればQueryFromClip
        /// MarkerId　があればQueryFromMarker
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static QueryExpressionSet ToRepoQueryExpressionSet(this QueryAssetsExpressionSet exp) {
            // Field groups are tested in priority order and the first match wins. For example, a
            // set with both RelationType and ClipId yields QueryFromRelation, and ClipId is not
            // carried over. Edl is passed only in the final asset fallback.
            if (exp.RelationUri != null || exp.RelationType != null) {
                return new QueryFromRelation {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    RelationUri = exp.RelationUri,
                    RelationType = exp.RelationType,
                };
            } else if (exp.AssociationId != null || exp.AssociationUri != null || exp.AssociationType != null || exp.FileId != null || exp.DiskId != null) {
                return new QueryFromAssociation {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    AssociationId = exp.AssociationId,
                    AssociationUri = exp.AssociationUri,
                    AssociationType = exp.AssociationType,
                    FileId = exp.FileId,
                    DiskId = exp.DiskId,
                };
            } else if (exp.ClipId != null) {
                return new QueryFromClip {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    ClipId = exp.ClipId,
                };
            } else if (exp.MarkerId != null) {
                return new QueryFromMarker {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    MarkerId = exp.MarkerId,
                };
            } else {
                return new QueryFromAsset {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    Edl = exp.Edl,
                };
            }
        }

        public static QueryFromAssociation ToRepoQueryExpressionSet(this QueryAssociationsExpressionSet exp) {
            return new QueryFromAssociation {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                AssociationUri = exp.AssociationUri,
                AssociationType = exp.AssociationType,
                FileId = exp.FileId,
                DiskId = exp.DiskId,
            };
        }

        /// <summary>
        /// The API's SourceId maps to the repository's ClipSourceId.
        /// </summary>
        public static QueryFromClip ToRepoQueryExpressionSet(this QueryClipsExpressionSet exp) {
            return new QueryFromClip {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                ClipSourceId = exp.SourceId,
                ClipType = exp.ClipType,
            };
        }

        public static QueryFromMarker ToRepoQueryExpressionSet(this QueryMarkersExpressionSet exp) {
            return new QueryFromMarker {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                AssociationId = exp.AssociationId,
                ClipId = exp.ClipId,
                MarkerType = exp.MarkerType,
            };
        }

        /// <summary>
        /// Projects have only two shapes. Relation fields pick QueryFromRelation, and anything else
        /// becomes an association query, even when every association field is null.
        /// </summary>
        public static QueryExpressionSet ToRepoQueryExpressionSet(this QueryProjectsExpressionSet exp) {
            if (exp.RelationUri != null || exp.RelationType != null) {
                return new QueryFromRelation {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    RelationUri = exp.RelationUri,
                    RelationType = exp.RelationType,
                };
            } else {
                return new QueryFromAssociation {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    AssociationUri = exp.AssociationUri,
                    AssociationType = exp.AssociationType,
                };
            }
        }

        /// <summary>
        /// Each GetNames overload is a no-op unless getOpt.GetMetadataName is set, so callers can
        /// invoke it unconditionally after a read.
        /// </summary>
        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<MetadataProperty> properties, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(properties);
            }
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, IMetadataHolder mdh, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(mdh);
            }
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<IMetadataHolder> mdhs, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(mdhs);
            }
        }

        /// <summary>
        /// Resolves names across the asset's flattened metadata holders; a null asset passes null
        /// on to the resolver.
        /// </summary>
        public static void GetNames(this IMetadataNameResolver mdNameResolver, Asset asset, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(asset?.FlattenMetadataHolder());
            }
        }

        /// <summary>
        /// SelectMany is lazy, so holders are flattened as the resolver enumerates them; a null
        /// assets sequence passes null on.
        /// </summary>
        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<Asset> assets, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(assets?.SelectMany(x => x.FlattenMetadataHolder()));
            }
        }

        /// <summary>
        /// Same as the asset overload, applied to the project's flattened metadata holders.
        /// </summary>
        public static void GetNames(this IMetadataNameResolver mdNameResolver, Project project, GetDocumentOptions getOpt) {
            if (getOpt.GetMetadataName) {
                mdNameResolver.GetNames(project?.FlattenMetadataHolder());
            }
        }
    }
}
