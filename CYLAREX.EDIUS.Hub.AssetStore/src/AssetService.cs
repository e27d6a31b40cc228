/*
 * Provides the asset-specific operations of the hub's document service. These cover
 * find-or-create, bulk requests, queries and searches, metadata patching, attachments, alias
 * cleanup, merging assets and age-based cleanup. Every write runs inside assetRepo.InBatchAsync,
 * whose callback receives an IBatchContext for reading and saving documents. The callback then
 * turns the repository results into Change records and hands them to PushChanges. Read paths
 * mostly delegate straight to the repository and then run mdNameResolver over the returned models,
 * depending on the GetDocumentOptions passed in. MergeAssets folds alias assets into a main asset
 * through MergeAsset and CompModified. CleanupAssets walks matching assets page by page with a
 * (modified, id) cursor sorted by OrderByModifiedAndId.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Builds on the generic DocumentService base and reuses its repository, model setup, JSON
    /// patch, name resolution and change-pushing members, adding operations that only make sense
    /// for assets.
    /// </summary>
    public class AssetService : DocumentService<Asset>, IAssetService
    {
        /// <summary>
        /// Project operator used by CleanupAssets, which deletes project assets through
        /// DeleteProject instead of the generic DeleteDocumentInBatch.
        /// </summary>
        protected IProjectOperator projOperator;

        public AssetService(ILogger<AssetService> logger, IAssetRepository assetRepo, IUriService uriSvc, IAssetModelService modelSvc,
                            IMetadataNameResolver mdNameResolver, IJsonPatchService jsonPatchSvc, IProjectOperator projOperator, IChangeBuffer changeBuffer) : base(logger, assetRepo, uriSvc, modelSvc, mdNameResolver, jsonPatchSvc, changeBuffer)
        {
            this.projOperator = projOperator;
        }

        /// <summary>
        /// Runs inside an existing batch context and returns one tuple per document the context
        /// found or created, pairing the repository result with the document before and after.
        /// Callers derive created/updated changes from these tuples, so this method pushes nothing
        /// itself.
        /// </summary>
        protected List<(IDbOperationResult repoResult, Asset oldDoc, Asset doc)> FindOrCreate(IBatchContext context, QueryAssetsExpressionSet exp, Asset model,
                                                                                              UpdateDocumentOptions updOpt)
        {
            var expSets = new List<QueryAssetsExpressionSet>();

            // Each populated criterion group becomes its own expression set in the list handed to
            // the context, not one merged set; for example, an exp with AssetId and FileId set
            // yields two sets.
            if (!exp.AssetId.Empty())
            {
                expSets.Add(new QueryAssetsExpressionSet { AssetId = exp.AssetId });
            }
            // The four association fields travel as one group: if any one is set, all four are
            // copied into the same set, including the empty ones.
            if (!exp.AssociationUri.Empty() || !exp.AssociationType.Empty() || !exp.FileId.Empty() || !exp.DiskId.Empty())
            {
                expSets.Add(new QueryAssetsExpressionSet { AssociationUri = exp.AssociationUri, AssociationType = exp.AssociationType, FileId = exp.FileId, DiskId = exp.DiskId });
            }
            if (exp.Edl != null)
            {
                expSets.Add(new QueryAssetsExpressionSet { Edl = exp.Edl });
            }

            // Rejects an expression that has none of the three groups before any model setup or
            // repository work happens.
            if (expSets.Count == 0)
            {
                throw new EHubException(EHubError.InvalidInput, "No query parameters");
            }

            // The model is prepared with the batch's modification time and the option flags before
            // the lookup, so it is ready in case the context creates it.
            modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());

            var repoExpSets = expSets.Select(x => x.ToRepoQueryExpressionSet()).ToList();
            return context.FindOrCreate(repoExpSets, model, updOpt.ToSaveDocFlags());
        }

        /// <summary>
        /// Wraps the context-level FindOrCreate in its own batch, decides whether the call created
        /// or updated documents, and pushes the matching changes.
        /// </summary>
        public async Task<(List<Asset> result, bool created)> FindOrCreate(QueryAssetsExpressionSet exp, Asset model, UpdateDocumentOptions updOpt)
        {
            (List<Asset> result, bool created) res = (null, false);

            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                var tuples = FindOrCreate(context, exp, model, updOpt);

                // Counts as a creation only when exactly one tuple came back, it was modified, it
                // has no previous document and it has a resulting document. For example,
                // [(modified, null, A)] is a create, while [(modified, old, A), (unmodified, old2,
                // B)] is not.
                if (tuples.Count == 1 && tuples[0].repoResult.Modified && tuples[0].oldDoc == null && tuples[0].doc != null)
                {
                    // created
                    res.created = true;
                    var changes = tuples[0].doc.GetChangeForDocument(ChangeOperation.Create, tuples[0].repoResult);
                    PushChanges(changes);
                }
                else
                {
                    // Otherwise only tuples whose repository result reports a modification produce
                    // Update changes, with the old document passed along. Documents found but left
                    // unchanged are returned without any change.
                    foreach (var x in tuples.Where(x => x.repoResult.Modified))
                    {
                        // updated
                        var changes = x.doc.GetChangeForDocument(ChangeOperation.Update, x.repoResult, x.oldDoc);
                        PushChanges(changes);
                    }
                }

                // The returned list keeps the tuple order from the context and includes unchanged
                // documents.
                res.result = tuples.Select(x => x.doc).ToList();
            },
            updOpt.Cancellation).ConfigureAwait(false);

            // res is a local captured by the lambda, so the values assigned inside the batch are
            // visible here once InBatchAsync has completed.
            return res;
        }

        /// <summary>
        /// Runs every operation of the request in order inside one batch, records one DocResult per
        /// operation, and pushes one combined change set at the end. Metadata names are resolved
        /// afterwards, outside the batch.
        /// </summary>
        public async Task<AssetBulkResponse> BulkOperation(AssetBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt)
        {
            var bulkRes = new AssetBulkResponse { results = new List<DocResult<Asset>>() };

            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                foreach (var x in bulkReq.operations)
                {
                    // Cancellation is checked before each operation, so a long request can stop
                    // between operations but not partway through one.
                    getOpt.Cancellation.ThrowIfCancellationRequested();
                    var docRes = new DocResult<Asset> { ope = x.ope, id = x.id };

                    switch (x.ope)
                    {
                        case DocOperationType.Get:
                        {
                            // Get only loads the model, using the ForWrite flag, and leaves
                            // repoResult unset, so it contributes no repository result.
                            docRes.doc = context.GetModel<Asset>(x.id, GetDocFlags.ForWrite);
                            break;
                        }
                        case DocOperationType.Create:
                        {
                            // Create prepares the new model first, then saves it and reports the
                            // id the model carries after setup.
                            modelSvc.SetupNewAsset(x.doc, context.Modified, updOpt.ToAssetModelSetupFlags());
                            docRes.repoResult = context.CreateDocument(x.doc, updOpt.ToSaveDocFlags());
                            docRes.doc = x.doc;
                            // id will be the same even if the document has been created in the database already.
                            docRes.id = x.doc.id;
                            break;
                        }
                        // Update goes through the base UpdateDocument, which reports whether the
                        // document was created. Alias results are folded into the same DocResult.
                        case DocOperationType.Update:
                        {
                            (var res, var aliasRes) = UpdateDocument(context, x.doc, updOpt, out var created);
                            docRes.created = created;
                            docRes.repoResult = res.repoResult;
                            docRes.doc = x.doc;
                            docRes.id = x.doc.id;
                            // Keep the input structure if the document has been existing already.
                            // while the modified revision will be applied.
                            if (!created)
                            {
                                x.doc = res.formerModel;
                            }

                            // Aliases
                            UpdateAliasInBulkResult(docRes, aliasRes);
                            break;
                        }
                        case DocOperationType.Patch:
                        {
                            // Patch loads the stored document, rejects a revision mismatch,
                            // applies up to three kinds of patch in a fixed order (JSON patch,
                            // metadata properties, relations), then saves once.
                            using var old = context.GetDocument<Asset>(x.id, GetDocFlags.None);
                            // The revision check happens before any patch is applied, so a stale
                            // request changes nothing.
                            x.rev.ThrowIfRevisionNotMatched(old.model.rev);
                            if (x.patch != null)
                            {
                                // The pre-patch model is kept and handed to RetainProps together
                                // with the patched one, so chosen properties of the stored model
                                // carry over the JSON patch.
                                var updatedModel = old.model;
                                old.model = jsonPatchSvc.ApplyJsonPatch(old.model, x.patch.Value);
                                RetainProps(old.model, updatedModel);
                            }
                            if (x.metadataPropertyPatches != null)
                            {
                                // Parent properties are fetched only when the operation asks to
                                // merge with the parent; otherwise null is passed into the
                                // metadata patch.
                                var parentMeta = GetParentMetadataProperties(old.model, new GetDocumentOptions(x.mergeWithParent));
                                old.model.PatchMetadataProperties(parentMeta, x.metadataPropertyPatches);
                            }
                            if (x.relationPatches != null)
                            {
                                old.model.PatchRelations(x.relationPatches, context.Modified);
                            }
                            // Existing-asset setup runs after all patches, so it sees the final
                            // model together with the batch's modification time.
                            modelSvc.SetupExistingAsset(old.model, context.Modified);
                            (var upRes, x.doc) = context.UpdateDocument(old.dbDoc, old.model, SaveDocFlags.None);
                            docRes.repoResult = upRes;
                            docRes.doc = old.model;

                            // Aliases
                            List<UpdateResult> aliasRes = null;
                            // Alias results here hold only each alias's current model, loaded
                            // without file data; they carry no repository results of their own.
                            if (old.model.aliasIds != null)
                            {
                                aliasRes = old.model.aliasIds.Select(x => new UpdateResult { formerModel = context.GetModel<Asset>(x, GetDocFlags.ExcludeFileData) }).ToList();
                            }
                            UpdateAliasInBulkResult(docRes, aliasRes);
                            break;
                        }
                        case DocOperationType.Delete:
                        {
                            (var res, var aliasRes) = DeleteDocument(context, x.id, DeleteDocFlags.None);
                            // Delete stores the removed document's former model back on the
                            // request entry, while the DocResult keeps only the repository result
                            // and alias results.
                            x.doc = res.formerModel;
                            docRes.repoResult = res.repoResult;

                            // Aliases
                            UpdateAliasInBulkResult(docRes, aliasRes);
                            break;
                        }
                        case DocOperationType.Query:
                        {
                            // Query combines the association criteria with an optional asset id
                            // and returns both the models and their ids, without writing anything.
                            var expSet = QueryExpressionSet.Association(x.associationUri, x.associationType, x.fileId, x.diskId);
                            expSet.DocId = x.assetId.ToQueryOpeValue();
                            var assets = context.QueryModels<Asset>(expSet, 0);
                            docRes.docs = assets;
                            docRes.ids = assets.Select(x => x.id).ToList();
                            break;
                        }
                        case DocOperationType.FindOrCreate:
                        {
                            // FindOrCreate builds the same criterion groups that the protected
                            // FindOrCreate splits apart. The EDL criterion comes from the
                            // operation's own document, and only when useEdl is true.
                            var exp = new QueryAssetsExpressionSet
                            {
                                AssociationUri = x.associationUri.ToQueryOpeValue(),
                                AssociationType = x.associationType.ToQueryOpeValue(),
                                FileId = x.fileId.ToQueryOpeValue(),
                                DiskId = x.diskId.ToQueryOpeValue(),
                                AssetId = x.assetId.ToQueryOpeValue(),
                                Edl = x.useEdl == true ? x.doc.edl : null
                            };
                            var tuples = FindOrCreate(context, exp, x.doc, updOpt);

                            docRes.repoResults = tuples.Select(x => x.repoResult).ToList();
                            docRes.docs = tuples.Select(x => x.doc).ToList();
                            docRes.ids = tuples.Select(x => x.doc.id).ToList();
                            // Uses the same single-tuple creation rule as the public FindOrCreate.
                            docRes.created = tuples.Count == 1 && tuples[0].repoResult.Modified && tuples[0].oldDoc == null && tuples[0].doc != null;
                            // The request entry receives the previous documents, one per tuple, in
                            // the same order as the results.
                            x.docs = tuples.Select(x => x.oldDoc).ToList();
                            break;
                        }
                    }

                    bulkRes.results.Add(docRes);
                }

                // Push changes
                var changes = bulkReq.GetBulkChanges(bulkRes);
                // Changes are derived once from the full request and response pairing, so nothing
                // is pushed until every operation has run.
                PushChanges(changes);
            },
            getOpt.Cancellation).ConfigureAwait(false);

            // Name resolution runs over both single documents and document lists, and only when
            // the options ask for metadata names.
            if (getOpt.GetMetadataName)
            {
                foreach (var x in bulkRes.results)
                {
                    if (x.doc != null)
                    {
                        mdNameResolver.GetNames(x.doc, getOpt);
                    }
                    if (x.docs != null)
                    {
                        mdNameResolver.GetNames(x.docs, getOpt);
                    }
                }
            }

            return bulkRes;
        }

        /// <summary>
        /// Converts the asset expression to a repository query, applies the optional paging values,
        /// then resolves metadata names on the page.
        /// </summary>
        public async Task<List<Asset>> QueryAssets(QueryAssetsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
        {
            var expSet = exp.ToRepoQueryExpressionSet();

            var lst = await assetRepo.QueryModelsAsync<Asset>(expSet, start, count, getOpt.Cancellation).ConfigureAwait(false);
            mdNameResolver.GetNames(lst, getOpt);
            return lst;
        }

        /// <summary>
        /// Counts with the same expression conversion as QueryAssets but without paging or name
        /// resolution.
        /// </summary>
        public Task<CountResult> CountAssets(QueryAssetsExpressionSet exp, CancellationToken cancellation)
        {
            var expSet = exp.ToRepoQueryExpressionSet();
            return assetRepo.CountAsync<Asset>(expSet, cancellation);
        }

        public Task<List<SearchDataSchema>> GetAssetSearchSchemas()
        {
            return assetRepo.GetAssetSearchSchemasAsync();
        }

        /// <summary>
        /// Delegates the search to the repository and resolves metadata names only on the returned
        /// assets.
        /// </summary>
        public async Task<AssetSearchResult> SearchAssets(ParameterSet searchParams, GetDocumentOptions getOpt)
        {
            var res = await assetRepo.SearchAssetsAsync(searchParams, getOpt.Cancellation).ConfigureAwait(false);
            mdNameResolver.GetNames(res.assets, getOpt);
            return res;
        }

        public Task<AssetSearchGroupResult> AssetSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation)
        {
            return assetRepo.SearchAssetsGroupByAsync(searchParams, cancellation);
        }

        /// <summary>
        /// Returns null unless merging with the parent is requested. Otherwise it flattens the
        /// properties of the first association whose type is Same.
        /// </summary>
        private IReadOnlyList<MetadataProperty> GetParentMetadataProperties(Asset asset, GetDocumentOptions getOpt)
        {
            IReadOnlyList<MetadataProperty> parentProps = null;
            if (getOpt.MergeWithParent)
            {
                var sAssoc = asset.associations?.Find(x => x.type == AssociationType.Same);
                parentProps = sAssoc.FlattenProperties().ToArray();
            }
            return parentProps;
        }

        /// <summary>
        /// Reads outside any batch, combines the asset's own metadata with the optional parent
        /// properties, and resolves names on the combined list.
        /// </summary>
        public async Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt)
        {
            using var doc = await assetRepo.GetDocumentAsync<Asset>(resId, GetDocFlags.None).ConfigureAwait(false);
            var parentProps = GetParentMetadataProperties(doc.model, getOpt);
            var res = doc.model.GetMetadataProperties(doc.model, parentProps);
            mdNameResolver.GetNames(res.results, getOpt);

            return res;
        }

        /// <summary>
        /// Explicit interface implementation that patches metadata inside a batch. The asset gets
        /// existing-asset setup first, so the patch and the resulting Update change both see the
        /// batch's modification time.
        /// </summary>
        async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified,
                                                                                                GetDocumentOptions getOpt)
        {
            MetadataPropArrayPatchResult result = null;

            await assetRepo.InBatchAsync(modified, context =>
            {
                using var doc = context.GetDocument<Asset>(resId, GetDocFlags.None);
                modelSvc.SetupExistingAsset(doc.model, context.Modified);

                var parentProps = GetParentMetadataProperties(doc.model, getOpt);
                var res = doc.model.PatchMetadataProperties(context, doc.model, doc.dbDoc, parentProps, patchReq, out result);

                var changes = doc.model.GetChangeForDocument(ChangeOperation.Update, res.repoResult, res.patchedModel);
                PushChanges(changes);
            },
            getOpt.Cancellation).ConfigureAwait(false);

            // result is assigned through the out parameter inside the batch and is read only after
            // InBatchAsync has returned.
            mdNameResolver.GetNames(result.results, getOpt);
            return result;
        }

        /// <summary>
        /// Loads the asset inside a batch and replaces the attachment argument with the one
        /// returned by the base CreateAttachment, which is what the caller receives.
        /// </summary>
        public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var doc = context.GetDocument<Asset>(resId, GetDocFlags.None);
                attachment = CreateAttachment(context, doc.model, doc.model, doc.dbDoc, attachment);
            },
            updOpt.Cancellation).ConfigureAwait(false);

            return attachment;
        }

        /// <summary>
        /// Finds unused alias ids and loads their models without file data in the same batch. The
        /// result carries the requested start offset together with the total reported by the
        /// search.
        /// </summary>
        public async Task<SearchResult> SearchUnusedAliases(ParameterSet searchParams)
        {
            SearchResult result = null;

            await assetRepo.InBatchAsync(context =>
            {
                (var assetIds, var total) = context.SearchUnusedAliasIds(searchParams);
                result = new AssetSearchResult { assets = context.GetModels<Asset>(assetIds, GetDocFlags.ExcludeFileData), startAt = searchParams.startAt, total = total };
            },
            default);

            return result;
        }

        /// <summary>
        /// Deletes every alias id the search reports as unused and returns how many ids were
        /// processed. Changes are pushed in chunks of at least 100 instead of one push at the end.
        /// </summary>
        public async Task<CountResult> CompactUnusedAliases(ParameterSet searchParams)
        {
            var result = new CountResult { total = 0 };

            await assetRepo.InBatchAsync(context =>
            {
                var (assetIds, _) = context.SearchUnusedAliasIds(searchParams);
                var changeList = new List<Change>();
                foreach (var x in assetIds)
                {
                    // Each deletion appends its changes to the running list. If each deletion adds
                    // one change, 250 ids give pushes of 100, 100 and then a final 50.
                    var (res, ss) = context.DeleteDocument<Asset>(x, DeleteDocFlags.None);
                    changeList = ss.GetChangeForDocument(ChangeOperation.Delete, res, null, changeList);
                    // After an intermediate push a new list is started, and the final push sends
                    // whatever remains when non-empty.
                    if (changeList.Count >= 100)
                    {
                        PushChanges(changeList);
                        changeList = new List<Change>();
                    }
                    result.total++;
                }
                if (changeList.Count > 0)
                {
                    PushChanges(changeList);
                }

            },
            default).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Delegates directly to the repository with no cancellation.
        /// </summary>
        public Task<SearchGroupResult> SearchUriConflicts(ParameterSet searchParams)
        {
            return assetRepo.SearchUriConflictsAsync(searchParams, CancellationToken.None);
        }

        /// <summary>
        /// Merges every asset after the first into the first one (the main asset). Merged assets,
        /// and any assets that were already their aliases, become aliases of main. Everything is
        /// saved in one batch and the merged main model is returned.
        /// </summary>
        public async Task<Asset> MergeAssets(MergeAssetsRequest mergeRequest)
        {
            // A null or single-entry list is rejected, so at least two ids are required.
            if ((mergeRequest.assetIds?.Count ?? 0) < 2)
            {
                throw new EHubException(EHubError.InvalidInput, "'assetIds' must have over 2 IDs");
            }
            // Grouping by id finds any id listed twice before any document is loaded.
            if (mergeRequest.assetIds.GroupBy(x => x).Any(x => x.Count() >= 2))
            {
                throw new EHubException(EHubError.InvalidInput, "'assetIds' must have unique IDs");
            }
            Asset mergedResult = null;

            await assetRepo.InBatchAsync(context =>
            {
                // The first id is always the main asset; its document is loaded for update.
                var main = context.GetDocument<Asset>(mergeRequest.assetIds[0], GetDocFlags.None);
                var existingAliases = new List<DocumentResult<Asset>>();
                // For each listed alias, the assets that already alias it are loaded too, so they
                // can be re-pointed to the new main.
                var aliases = mergeRequest.assetIds.Skip(1).Select(x =>
                {
                    var aliasAsset = context.GetDocument<Asset>(x, GetDocFlags.None);
                    if (!aliasAsset.model.aliasIds.IsNullOrEmpty())
                    {
                        foreach (var z in aliasAsset.model.aliasIds)
                        {
                            existingAliases.Add(context.GetDocument<Asset>(z, GetDocFlags.ExcludeFileData));
                        }
                    }
                    return aliasAsset;
                }).ToList();

                // Only the main asset and the listed aliases are type-checked, not their existing
                // aliases. A null asset type is checked as default(AssetType).
                var supported = new AssetType[] { AssetType.AssetGroup, AssetType.Document };
                // Check Asset Type
                if (aliases.Append(main).Any(x => !supported.Contains(x.model.assetType ?? default)))
                {
                    throw new EHubException(EHubError.InvalidOperation, "Unsupported AssetType");
                }

                // Assets To Update
                var assetsToUpdate = existingAliases.Concat(aliases).Append(main).ToArray();

                // Check duplicated
                if (assetsToUpdate.Length != assetsToUpdate.Select(x => x.model.id).Distinct().Count())
                {
                    // Duplicates across existing aliases, listed aliases and main are rejected.
                    // For example, if main is already an alias of a listed alias, main appears
                    // twice.
                    throw new EHubException(EHubError.InvalidInput, "Contains duplicate IDs");
                }

                // Existing aliases are re-pointed straight to main, so no alias points to another
                // alias.
                foreach (var x in existingAliases)
                {
                    x.model.aliasOf = main.model.id;
                }

                // Each alias is merged into main in list order, so later aliases can overwrite
                // values taken from earlier ones when they are newer.
                foreach (var x in aliases)
                {
                    MergeAsset(main.model, x.model);
                    x.model.aliasOf = main.model.id;
                }
                // Checks main's relations after merging, so relations brought in from aliases are
                // included. A relation pointing at any asset in the merge set fails the merge
                // before any document is written.
                if (main.model.relations != null)
                {
                    if (main.model.relations.Any(rel =>
                        {
                            var relToId = uriSvc.UriToAssetId(rel.uri);
                            if (!string.IsNullOrEmpty(relToId) && assetsToUpdate.Any(x => x.model.id == relToId))
                            {
                                return true;
                            }
                            return false;
                        }))
                    {
                        throw new EHubException(EHubError.InvalidOperation, "Self-referencing is not allowed");
                    }
                }

                // Update
                var changedDocuments = new List<Asset>();
                var repoResults = new List<IDbOperationResult>();
                // Saves all assets in the order existing aliases, listed aliases, main, and
                // collects one repository result per document for the change records.
                foreach (var x in assetsToUpdate)
                {
                    var docRes = context.UpdateDocument(x.dbDoc, x.model, SaveDocFlags.None);
                    changedDocuments.Add(x.model);
                    repoResults.Add(docRes.dbResult);
                }

                // Attachment content is cleared on the returned model only after the writes, so
                // inline content never leaves through the return value.
                foreach (var x in main.model.FlattenAttachment())
                {
                    x.content = null;
                }
                mergedResult = main.model;

                // Push changes
                var changes = changedDocuments.GetChangesForDocuments(ChangeOperation.Update, repoResults);
                // All updated documents are reported as one set of Update changes, paired with
                // their repository results by position.
                PushChanges(changes);

                // Logging
                var sb = new StringBuilder();
                // Logs main and every alias with their revisions for tracing a merge after the
                // fact.
                sb.AppendLine("MergeAssets");
                sb.AppendLine($"Main asset: id={main.model.id}, rev={main.model.rev}");
                sb.Append("Alias asset (added):");
                foreach (var x in aliases)
                {
                    sb.AppendLine($" id={x.model.id}, rev={x.model.rev}");
                }
                sb.Append("Alias asset (existing):");
                foreach (var x in existingAliases)
                {
                    sb.AppendLine($" id={x.model.id}, rev={x.model.rev}");
                }
                logger.LogInformation(sb.ToString());
            },
            CancellationToken.None).ConfigureAwait(false);

            return mergedResult;
        }

        /// <summary>
        /// Folds one alias into main in place. Single values are taken from whichever asset is
        /// newer according to CompModified. Keyed lists are merged by key, and the remaining lists
        /// are appended.
        /// </summary>
        private void MergeAsset(Asset main, Asset alias)
        {
            // Asset Type
            main.assetType ??= alias.assetType;

            // Category
            if (!main.category.HasValue || (alias.category.HasValue && CompModified(main, alias) < 0))
            {
                // Main takes the alias's value when main has none, or when the alias has one and
                // main's asset is older; a tie keeps main's value.
                main.category = alias.category;
            }

            // Owner
            if (string.IsNullOrEmpty(main.owner) || (!string.IsNullOrEmpty(alias.owner) && CompModified(main, alias) < 0))
            {
                // Same rule as category, with an empty string counting as missing.
                main.owner = alias.owner;
            }

            // EDL
            if (main.edl == null || (alias.edl != null && CompModified(main, alias) < 0))
            {
                // Same rule again for the EDL, with null counting as missing.
                main.edl = alias.edl;
            }

            // Associations
            if (alias.associations != null)
            {
                // Associations are matched by type. A Same-type match, or a match with an equal
                // URI, keeps whichever association is newer by its own modified value. The same
                // type with a different URI is appended, so main can end up holding several
                // associations of one type.
                main.associations ??= new List<Association>();
                alias.associations.ForEach(assoc =>
                {
                    var existIdx = main.associations.FindIndex(x => x.type == assoc.type);
                    if (existIdx >= 0)
                    {
                        if (assoc.type == AssociationType.Same || uriSvc.CompareUri(main.associations[existIdx].uri, assoc.uri) == 0)
                        {
                            // overwritten by newer
                            if (CompModified(main.associations[existIdx], assoc) < 0)
                            {
                                main.associations[existIdx] = assoc;
                            }
                        }
                        else
                        {
                            // append if new or equal or lost
                            main.associations.Add(assoc);
                        }
                    }
                    else
                    {
                        // append if always
                        main.associations.Add(assoc);
                    }
                });
            }

            // Metadata
            if (alias.metadata?.properties != null)
            {
                // Properties are matched by key and added when missing. On a key clash the alias's
                // property wins only when the alias asset as a whole is newer, not the property
                // itself.
                main.metadata ??= new Metadata();
                main.metadata.properties ??= new List<MetadataProperty>();
                alias.metadata.properties.ForEach(prop =>
                {
                    var existIdx = main.metadata.properties.FindIndex(x => x.key == prop.key);
                    if (existIdx < 0)
                    {
                        main.metadata.properties.Add(prop);
                    }
                    else if (CompModified(main, alias) < 0)
                    {
                        // overwritten by newer
                        main.metadata.properties[existIdx] = prop;
                    }
                });
            }
            if (alias.metadata?.markers != null)
            {
                main.metadata ??= new Metadata();
                main.metadata.markers ??= new List<Marker>();
                // Markers, attachments and clips are appended without any duplicate check.
                main.metadata.markers.AddRange(alias.metadata.markers);
            }

            // Attachment
            if (alias.attachments != null)
            {
                main.attachments ??= new List<Attachment>();
                main.attachments.AddRange(alias.attachments);
            }

            // Clips
            if (alias.clips != null)
            {
                main.clips ??= new List<Clip>();
                main.clips.AddRange(alias.clips);
            }

            // Relations
            if (alias.relations != null)
            {
                // Relations are matched by URI. A match with the same type keeps the newer
                // relation by its own modified value, and a URI match with a different type aborts
                // the merge.
                alias.relations.ForEach(rel =>
                {
                    main.relations ??= new List<Relation>();
                    var existIdx = main.relations.FindIndex(x => uriSvc.CompareUri(x.uri, rel.uri) == 0);
                    if (existIdx >= 0)
                    {
                        if (main.relations[existIdx].type != rel.type)
                        {
                            throw new EHubException(EHubError.UnsupportedRelation, $"Unexpected RelationType: {main.relations[existIdx].type}, {rel.type}");
                        }
                        // overwritten by newer
                        if (CompModified(main.relations[existIdx], rel) < 0)
                        {
                            main.relations[existIdx] = rel;
                        }
                    }
                    else
                    {
                        // append if always
                        main.relations.Add(rel);
                    }
                });
            }

            // Same attach
            var same = alias.FlattenAttachment().Intersect(main.FlattenAttachment(), new IdEqComparer<Attachment>());
            // Intersect returns the alias-side attachments whose counterpart in main matches under
            // IdEqComparer. Any of these with a blob holder has its blob read fully into memory
            // and stored as Base64 content.
            foreach (var x in same)
            {
                if (x.blobHolder != null)
                {
                    using var blob = x.blobHolder.GetBlob();
                    using var ms = new MemoryStream();
                    blob.CopyTo(ms);
                    x.content = Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns -1 when lhs is older, 1 when newer and 0 when equal, comparing modified after
        /// ValueOrMin; callers treat -1 as the other side being newer.
        /// </summary>
        private int CompModified(IModifiedHolder lhs, IModifiedHolder rhs)
        {
            if (lhs.modified.ValueOrMin() < rhs.modified.ValueOrMin())
            {
                return -1;
            }
            else if (lhs.modified.ValueOrMin() > rhs.modified.ValueOrMin())
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Deletes projects, then drafts, then bins whose modified time is before olderThan, and
        /// finally purges tombstones. Each step is a separate series of batches.
        /// </summary>
        public async Task<CountResult> CleanupAssets(DateTime olderThan, CancellationToken cancellation)
        {
            int tombstones = 0;
            // Delete projects
            await DeleteDocumentByQuery((context, id) => projOperator.DeleteProject(context, id, DeleteDocFlags.TransferChanges), false, [AssetType.Project], cancellation).ConfigureAwait(false);
            // Delete Draft Assets
            await DeleteDocumentByQuery((context, id) => DeleteDocumentInBatch(context, id, DeleteDocFlags.TransferChanges), false, [AssetType.Draft], cancellation).ConfigureAwait(false);
            // Delete Bin Assets
            await DeleteDocumentByQuery((context, id) => DeleteDocumentInBatch(context, id, DeleteDocFlags.TransferChanges), false, [AssetType.Bin], cancellation).ConfigureAwait(false);
            // Purge tombstones
            await assetRepo.InBatchAsync(context =>
            {
                // The purge runs in its own batch after all deletions, so tombstones left by this
                // run's deletions can be counted.
                var res = context.PurgeTombstones();
                tombstones += res.total;
            }, cancellation).ConfigureAwait(false);

            // The returned total comes only from the tombstone purge.
            return new CountResult { total = tombstones };

            // Pages through matching asset ids with a (modified, id) cursor, 1000 ids per search.
            // Each batch deletes up to 200 ids and pushes the changes from that batch.
            async Task<int> DeleteDocumentByQuery(Func<IBatchContext, string, List<Change>> deleter, bool hasRelation, AssetType[] assetTypes, CancellationToken cancellation)
            {
                int totalDeleted = 0;
                // The cursor starts empty, which makes AssetModifiedExp use only the age condition
                // for the first page.
                string lastAssetId = string.Empty;
                DateTime lastModified = DateTime.MinValue;
                IList<string> ids = Array.Empty<string>();
                int next = 0;

                while (true)
                {
                    await assetRepo.InBatchAsync(context =>
                    {
                        // A new page is searched only once every id of the current page has been
                        // handed to the deleter.
                        if (ids.Count <= next)
                        {
                            // The asset must be old enough, have no match for the
                            // relation:from::type key, and be one of the requested types. With
                            // hasRelation set, it must also have no match for relation:to:*:type.
                            var searchExp = SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
                            {
                                AssetModifiedExp(lastModified, lastAssetId),
                                SearchExtensions.ToSearchCondition(Operator.NotExists, "relation:from::type", true),
                                SearchExtensions.ToSearchCondition(Operator.In, SearchDataSchemaKey.AssetType, assetTypes)
                            });
                            if (hasRelation)
                            {
                                searchExp.children.Add(SearchExtensions.ToSearchCondition(Operator.NotExists, "relation:to:*:type", true));
                            }
                            next = 0;
                            ids = context.SearchAssetIds(new ParameterSet { startAt = 0, maxResults = 1000, query = searchExp, orderBy = OrderByModifiedAndId() });
                            if (ids.Count > 0)
                            {
                                lastAssetId = ids.Last();
                                // The cursor moves to the last id of the page and that asset's
                                // modified time, whether or not its deletion later succeeds.
                                lastModified = context.GetModel<Asset>(lastAssetId, GetDocFlags.None).modified.Value;
                            }
                        }

                        if (next < ids.Count)
                        {
                            var changes = new List<Change>();
                            // Each batch handles at most 200 ids, so a 1000-id page takes five
                            // batches.
                            for (int i = 0; i < 200 && next < ids.Count; i++)
                            {
                                try
                                {
                                    var partialChanges = deleter(context, ids[next++]);
                                    changes.AddRange(partialChanges);

                                    // The deleted count comes from the changeIds of the
                                    // Document-type change, so cascaded deletions reported there
                                    // are included.
                                    totalDeleted += (int)(partialChanges.Find(x => x.changeType == ChangeType.Document)?.changeIds?.Count ?? 0);
                                }
                                catch (EHubException x) when (x.Error == EHubError.InvalidOperation || x.Error == EHubError.RevisionMissMatch)
                                {
                                    // Ignore if the document is still in use.
                                    logger.LogTrace(x, "");
                                }
                            }
                            // Changes are pushed once per batch, including those gathered before
                            // any skipped id.
                            PushChanges(changes);
                        }
                    },
                    cancellation).ConfigureAwait(false);

                    // Stops when the page is used up and the page was short. For example, 350 ids
                    // take two batches (200 and 150) and then stop. A full page of 1000 triggers
                    // one more search, and an empty result from that search ends the loop.
                    if (next >= ids.Count && ids.Count < 1000)
                    {
                        break;
                    }
                }

                return totalDeleted;
            }

            // Builds the keyset condition: same modified time with a greater id, or a later
            // modified time that is still before olderThan. The first branch needs no age bound
            // because lastModified came from an asset that already matched it.
            Operation AssetModifiedExp(DateTime lastModified, string lastAssetId)
            {
                if (lastModified != DateTime.MinValue || !string.IsNullOrEmpty(lastAssetId))
                {
                    return SearchExtensions.ToSearchCombination(Operator.Or, new Operation[]
                    {
                        SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
                        {
                            SearchExtensions.ToSearchCondition(Operator.Equals, "asset:modified", lastModified.ToString("o")),
                            SearchExtensions.ToSearchCondition(Operator.GreaterThan, SearchDataSchemaKey.AssetId, lastAssetId)
                        }),
                        SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
                        {
                            SearchExtensions.ToSearchCondition(Operator.GreaterThan, "asset:modified", lastModified.ToString("o")),
                            SearchExtensions.ToSearchCondition(Operator.LessThan, "asset:modified", olderThan.ToUniversalTime().ToString("o"))
                        })
                    });
                }
                // With no cursor yet, only the age condition applies.
                return SearchExtensions.ToSearchCondition(Operator.LessThan, "asset:modified", olderThan.ToUniversalTime().ToString("o"));
            }
        }

        /// <summary>
        /// Runs the context's check inside a batch. The token goes to the context call only, and
        /// the batch itself is started with a default token.
        /// </summary>
        public async Task<CheckAssetUpdateResult> CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation)
        {
            CheckAssetUpdateResult result = null;
            await assetRepo.InBatchAsync(context =>
            {
                result = context.CheckAssetUpdate(checkRequest, retrieveUri, cancellation);
            },
            default);

            return result;
        }

        /// <summary>
        /// Sorts by modified time and then by id, both ascending. This is the order the keyset
        /// cursor in CleanupAssets depends on, with the id breaking ties between equal timestamps.
        /// </summary>
        internal static List<OrderBy> OrderByModifiedAndId()
        {
            return [new OrderBy { key = "asset:modified", direction = Direction.Ascending }, new OrderBy { key = SearchDataSchemaKey.AssetId, direction = Direction.Ascending }];
        }
    }
}
