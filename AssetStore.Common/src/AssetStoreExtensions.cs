/*
 * Extension helpers for the asset repository layer. They read models while disposing the backing
 * database document, run batches with an optional modification time, and turn public query
 * expression sets into repository query objects. The conversions choose a concrete
 * QueryExpressionSet subclass from whichever filter fields are non-null, in a fixed priority
 * order. The GetNames overloads pass metadata holders to an IMetadataNameResolver only when
 * GetDocumentOptions asks for metadata names. The helpers keep no shared state, so each call
 * stands on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public static class AssetStoreExtensions
    {
        #region IBatchContext extension methods

        /// <summary>
        /// Get model from context. This extension methods dispose DbDocument automatically. If you need DbDocument object, call method <see cref="IBatchContext.GetDocument{T}(string, GetDocFlags?)"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="docId"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static T GetModel<T>(this IBatchContext context, string docId, GetDocFlags flags) where T : class, IDocument
        {
            var docResult = context.GetDocument<T>(docId, flags);
            // The model is read inside the using block and returned after dbDoc is disposed, so
            // callers get a model that outlives its database handle; a null dbDoc is skipped by
            // the using statement rather than throwing.
            using (docResult.dbDoc)
                return docResult.model;
        }

        /// <summary>
        /// Get model from context. This extension methods dispose DbDocument automatically. If you need DbDocument object, call method <see cref="IAssetRepository.GetDocumentAsync{T}(string, GetDocFlags?, CancellationToken)"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="repo"></param>
        /// <param name="docId"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static async Task<T> GetModelAsync<T>(this IAssetRepository repo, string docId, GetDocFlags flags) where T : class, IDocument
        {
            // ConfigureAwait(false) lets the continuation, including the disposal below, run
            // without returning to the caller's synchronization context.
            var docResult = await repo.GetDocumentAsync<T>(docId, flags).ConfigureAwait(false);
            using (docResult.dbDoc)
                return docResult.model;
        }

        /// <summary>
        /// Get models from context. This extension methods dispose DbDocument automatically. If you need DbDocument object, call method <see cref="IBatchContext.GetDocuments{T}(IList{string}, GetDocFlags?)"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="docIds"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static List<T> GetModels<T>(this IBatchContext context, IList<string> docIds, GetDocFlags flags) where T : class, IDocument
        {
            // Select is lazy, so ToList is what actually runs each disposal; without it every
            // dbDoc would stay open until the caller enumerated the result.
            return context.GetDocuments<T>(docIds, flags).Select(x =>
            {
                using (x.dbDoc)
                    return x.model;
            }).ToList();
        }
        #endregion

        public static Task InBatchAsync(this IAssetRepository repo, DateTime? modified, Action<IBatchContext> action, CancellationToken cancellation = default)
        {
            // Wraps the caller's action so the batch timestamp is set before the action runs and
            // can stamp the documents it saves.
            return repo.InBatchAsync(context =>
            {
                // When modified is null, context.Modified keeps whatever value the repository gave
                // the new context.
                if (modified != null)
                    context.Modified = modified.Value;
                action(context);
            }, cancellation);
        }

        /// <summary>
        /// The branches are tried in priority order: relation, then association, then clip, then
        /// marker, then plain asset. The first match wins and fields for the other kinds are
        /// dropped. For example, a set with RelationUri and ClipId both set becomes a
        /// QueryFromRelation, and ClipId is ignored. Edl is carried only by the final asset branch.
        /// </summary>
        public static QueryExpressionSet ToRepoQueryExpressionSet(this QueryAssetsExpressionSet exp)
        {
            if (exp.RelationUri != null || exp.RelationType != null)
            {
                return new QueryFromRelation()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    RelationUri = exp.RelationUri,
                    RelationType = exp.RelationType,
                };
            }
            else if (exp.AssociationId != null || exp.AssociationUri != null || exp.AssociationType != null || exp.FileId != null || exp.DiskId != null)
            {
                return new QueryFromAssociation()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    AssociationId = exp.AssociationId,
                    AssociationUri = exp.AssociationUri,
                    AssociationType = exp.AssociationType,
                    FileId = exp.FileId,
                    DiskId = exp.DiskId,
                };
            }
            else if (exp.ClipId != null)
            {
                return new QueryFromClip()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    ClipId = exp.ClipId,
                };
            }
            else if (exp.MarkerId != null)
            {
                return new QueryFromMarker()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    MarkerId = exp.MarkerId,
                };
            }
            else
            {
                return new QueryFromAsset()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    Edl = exp.Edl,
                };
            }
        }

        /// <summary>
        /// The association expression set has no AssociationId, so the returned query's
        /// AssociationId always stays null.
        /// </summary>
        public static QueryFromAssociation ToRepoQueryExpressionSet(this QueryAssociationsExpressionSet exp)
        {
            return new QueryFromAssociation()
            {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                AssociationUri = exp.AssociationUri,
                AssociationType = exp.AssociationType,
                FileId = exp.FileId,
                DiskId = exp.DiskId,
            };
        }

        /// <summary>
        /// The caller's SourceId is mapped to ClipSourceId; ClipId on the returned query is left
        /// unset.
        /// </summary>
        public static QueryFromClip ToRepoQueryExpressionSet(this QueryClipsExpressionSet exp)
        {
            return new QueryFromClip()
            {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                ClipSourceId = exp.SourceId,
                ClipType = exp.ClipType,
            };
        }

        /// <summary>
        /// Only the five filter fields are copied; MarkerId stays unset, and the set's
        /// MergeWithParent flag is not part of the returned query.
        /// </summary>
        public static QueryFromMarker ToRepoQueryExpressionSet(this QueryMarkersExpressionSet exp)
        {
            return new QueryFromMarker()
            {
                DocId = exp.AssetId,
                AssetType = exp.AssetType,
                AssociationId = exp.AssociationId,
                ClipId = exp.ClipId,
                MarkerType = exp.MarkerType,
            };
        }

        /// <summary>
        /// Projects resolve to one of only two shapes. With RelationUri or RelationType set, the
        /// result is a relation query; otherwise it is an association query, even when every
        /// association field is null.
        /// </summary>
        public static QueryExpressionSet ToRepoQueryExpressionSet(this QueryProjectsExpressionSet exp)
        {
            if (exp.RelationUri != null || exp.RelationType != null)
            {
                return new QueryFromRelation()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    RelationUri = exp.RelationUri,
                    RelationType = exp.RelationType,
                };
            }
            else
            {
                return new QueryFromAssociation()
                {
                    DocId = exp.AssetId,
                    AssetType = exp.AssetType,
                    AssociationUri = exp.AssociationUri,
                    AssociationType = exp.AssociationType,
                };
            }
        }

        /// <summary>
        /// Every GetNames overload is a no-op when getOpt.GetMetadataName is false, so the resolver
        /// is called only for requests that asked for names.
        /// </summary>
        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<MetadataProperty> properties, GetDocumentOptions getOpt)
        {
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(properties);
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, IMetadataHolder mdh, GetDocumentOptions getOpt)
        {
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(mdh);
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<IMetadataHolder> mdhs, GetDocumentOptions getOpt)
        {
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(mdhs);
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, Asset asset, GetDocumentOptions getOpt)
        {
            // The ?. operator hands the resolver a null argument for a null asset instead of
            // throwing here; the same applies to the project overload below.
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(asset?.FlattenMetadataHolder());
        }


        public static void GetNames(this IMetadataNameResolver mdNameResolver, IEnumerable<Asset> assets, GetDocumentOptions getOpt)
        {
            // SelectMany merges the flattened holders of all assets into a single sequence, so the
            // resolver gets one call for the whole list rather than one per asset.
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(assets?.SelectMany(x => x.FlattenMetadataHolder()));
        }

        public static void GetNames(this IMetadataNameResolver mdNameResolver, Project project, GetDocumentOptions getOpt)
        {
            if (getOpt.GetMetadataName)
                mdNameResolver.GetNames(project?.FlattenMetadataHolder());
        }
    }
}
