/*
 * Manages asset documents through a repository: find-or-create, mixed bulk requests, queries and
 * searches, metadata property reads and patches, attachments, alias compaction, merging several
 * assets into one, and cleanup of assets older than a cutoff. Every write runs inside an
 * assetRepo.InBatchAsync callback, and the change records it produces are handed to PushChanges
 * from inside that same callback. Metadata names are filled in through mdNameResolver only after
 * the batch has completed, on the models it returned. Generic create, update, delete and
 * attachment handling comes from the DocumentService<Asset> base class, while this class adds the
 * asset-specific query, merge and cleanup logic.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	using SearchDataSchemaKey = CYLAREX.EDIUS.Hub.SearchDataSchemaKey;

	/// <summary>
	/// Adds asset-specific operations on top of DocumentService&lt;Asset&gt;, reusing its
	/// assetRepo, modelSvc, uriSvc, jsonPatchSvc and mdNameResolver members.
	/// </summary>
	public class AssetService : DocumentService<Asset>, IAssetService
	{
		/// <summary>
		/// Used only by CleanupAssets, which deletes Project assets through it instead of through
		/// DeleteDocumentInBatch.
		/// </summary>
		protected IProjectOperator projOperator;

		public AssetService(ILogger<AssetService> logger,
			IAssetRepository assetRepo,
			IUriService uriSvc,
			IAssetModelService modelSvc, IMetadataNameResolver mdNameResolver,
			IJsonPatchService jsonPatchSvc,
			IProjectOperator projOperator,
			IChangeBuffer changeBuffer)
			: base(logger, assetRepo, uriSvc, modelSvc, mdNameResolver, jsonPatchSvc, changeBuffer)
		{
			this.projOperator = projOperator;
		}

		/// <summary>
		/// Splits the input into up to three independent query sets: by asset id, by association
		/// fields, and by EDL. They are not ANDed together. For example, an exp carrying both
		/// AssetId and FileId yields two separate query sets for context.FindOrCreate. Throws
		/// InvalidArg when none of these fields is set.
		/// </summary>
		protected List<(IDbOperationResult repoResult, Asset formerModel, Asset model)> FindOrCreate(IBatchContext context, QueryAssetsExpressionSet exp, Asset model, UpdateDocumentOptions updOpt)
		{
			List<QueryAssetsExpressionSet> expList = new List<QueryAssetsExpressionSet>();
			if (!exp.AssetId.Empty())
			{
				expList.Add(new QueryAssetsExpressionSet
				{
					AssetId = exp.AssetId,
				});
			}
			if (!exp.AssociationUri.Empty() || !exp.AssociationType.Empty() ||
				!exp.FileId.Empty() || !exp.DiskId.Empty())
			{
				expList.Add(new QueryAssetsExpressionSet
				{
					AssociationUri = exp.AssociationUri,
					AssociationType = exp.AssociationType,
					FileId = exp.FileId,
					DiskId = exp.DiskId,
				});
			}
			if (exp.Edl != null)
			{
				expList.Add(new QueryAssetsExpressionSet
				{
					Edl = exp.Edl,
				});
			}
			if (expList.Count == 0)
			{
				throw new EHubException(EHubError.InvalidArg, "No query parameters");
			}

			// Setup runs before the lookup because context.FindOrCreate may store this model as
			// the new document, so it must already carry the batch's modified time and the setup
			// flags.
			modelSvc.SetupNewAsset(model, context.Modified, updOpt.ToAssetModelSetupFlags());
			return context.FindOrCreate(expList.Select(x => x.ToRepoQueryExpressionSet()).ToList(), model, updOpt.ToSaveDocFlags());
		}

		/// <summary>
		/// Runs inside one batch. A single result that was modified and had no former model counts
		/// as a creation and yields one Create change. Otherwise, each modified result yields an
		/// Update change, and unmodified results yield none.
		/// </summary>
		public async Task<(List<Asset> resultAssets, bool created)> FindOrCreate(QueryAssetsExpressionSet exp, Asset model, UpdateDocumentOptions updOpt)
		{
			// A named tuple so the batch lambda can fill both fields through the captured
			// variable.
			var res = (resultAssets: null as List<Asset>, created: false);
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				var findResult = FindOrCreate(context, exp, model, updOpt);
				if (findResult.Count == 1 && findResult[0].repoResult.Modified && findResult[0].formerModel == null && findResult[0].model != null)
				{
					res.created = true;
					var changes = findResult[0].model.GetChangeForDocument(ChangeOperation.Create, findResult[0].repoResult);
					PushChanges(changes);
				}
				else
				{
					foreach (var update in findResult.Where(x => x.repoResult.Modified))
					{
						var changes = update.model.GetChangeForDocument(ChangeOperation.Update, update.repoResult, update.formerModel);
						PushChanges(changes);
					}
				}
				res.resultAssets = findResult.Select(x => x.model).ToList();
			}, updOpt.Cancellation).ConfigureAwait(false);
			return res;
		}

		/// <summary>
		/// Runs every operation in request order inside a single batch, adding one DocResult per
		/// operation. The change list is built once at the end from the request and the response
		/// together, and metadata names are resolved only after the batch completes.
		/// </summary>
		public async Task<AssetBulkResponse> BulkOperation(AssetBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt)
		{
			var bulkRes = new AssetBulkResponse
			{
				results = new List<DocResult<Asset>>(),
			};

			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				foreach (var op in bulkReq.operations)
				{
					// Checked before each operation, so a cancellation aborts the whole batch
					// between operations rather than in the middle of one.
					getOpt.Cancellation.ThrowIfCancellationRequested();
					var el = new DocResult<Asset>
					{
						ope = op.ope,
						id = op.id,
					};
					switch (op.ope)
					{
					case DocOperationType.Get:
						el.doc = context.GetModel<Asset>(op.id, GetDocFlags.IgnoreAlias);
						break;
					case DocOperationType.Create:
						modelSvc.SetupNewAsset(op.doc, context.Modified, updOpt.ToAssetModelSetupFlags());
						el.repoResult = context.CreateDocument(op.doc, updOpt.ToSaveDocFlags());
						el.doc = op.doc;
						// The id is taken from op.doc after setup and creation, not from op.id.
						el.id = op.doc.id;
						break;
					case DocOperationType.Update:
						{
							// UpdateDocument comes from the base class. It also reports whether
							// the document had to be created and which aliases it touched.
							var (updateResult, changedAliases) = UpdateDocument(context, op.doc, updOpt, out var created);
							el.created = created;
							el.repoResult = updateResult.repoResult;
							el.doc = op.doc;
							el.id = op.doc.id;
							if (!created)
							{
								// op.doc is overwritten with the former model. bulkReq is passed
								// to GetBulkChanges after the loop, so the request carries the
								// previous versions while el.doc carries the new ones.
								op.doc = updateResult.formerModel;
							}
							UpdateAliasInBulkResult(el, changedAliases);
						}
						break;
					case DocOperationType.Patch:
						// Order matters here: revision check, JSON patch, metadata property
						// patches, relation patches, then SetupExistingAsset and save. Each step
						// sees the result of the one before it.
						using (var dbDoc = context.GetDocument<Asset>(op.id, GetDocFlags.None))
						{
							op.rev.ThrowIfRevisionNotMatched(dbDoc.model.rev);

							if (op.patch != null)
							{
								var orgModel = dbDoc.model;
								// The patch produces a new model object, so RetainProps is given
								// the original to carry properties over from it.
								dbDoc.model = jsonPatchSvc.ApplyJsonPatch(orgModel, op.patch.Value);
								RetainProps(dbDoc.model, orgModel);
							}
							if (op.metadataPropertyPatches != null)
							{
								// Parent properties are only gathered when the operation asks for
								// mergeWithParent; otherwise null is passed.
								var parentProps = GetParentMetadataProperties(dbDoc.model, new GetDocumentOptions(mergeWithParent: op.mergeWithParent));
								dbDoc.model.PatchMetadataProperties(parentProps, op.metadataPropertyPatches);
							}
							if (op.relationPatches != null)
							{
								dbDoc.model.PatchRelations(op.relationPatches, context.Modified);
							}

							modelSvc.SetupExistingAsset(dbDoc.model, context.Modified);
							var updated = context.UpdateDocument(dbDoc.dbDoc, dbDoc.model, SaveDocFlags.None);

							el.repoResult = updated.repoResult;
							el.doc = dbDoc.model;
							// op.doc receives the saved document so GetBulkChanges sees the stored
							// state.
							op.doc = updated.savedDoc;

							List<DocumentService<Asset>.UpdateResult> changedAliases = null;
							// The alias documents themselves are not modified by a patch; only
							// their current stored models are reported.
							if (dbDoc.model.aliasIds != null)
							{
								// in this case just get former models of each aliases
								changedAliases = dbDoc.model.aliasIds.Select(x => new DocumentService<Asset>.UpdateResult
								{
									formerModel = context.GetModel<Asset>(x, GetDocFlags.IgnoreAlias),
								}).ToList();
							}
							UpdateAliasInBulkResult(el, changedAliases);
						}
						break;
					case DocOperationType.Delete:
						var (result, changedAliases_delete) = DeleteDocument(context, op.id, DeleteDocFlags.None);
						op.doc = result.formerModel;
						el.repoResult = result.repoResult;
						UpdateAliasInBulkResult(el, changedAliases_delete);
						break;
					case DocOperationType.Find:
						{
							// Association fields and the asset id together form one expression,
							// queried from start 0.
							var expression = QueryExpressionSet.Association(
								op.associationUri, op.associationType, op.fileId, op.diskId);
							expression.DocId = op.assetId.ToQueryOpeValue();
							var resultDocs = context.QueryModels<Asset>(expression, 0);
							el.docs = resultDocs;
							el.ids = resultDocs.Select(x => x.id).ToList();
						}
						break;
					case DocOperationType.FindOrCreate:
						{
							// Each id field is converted with ToQueryOpeValue. The EDL takes part
							// in the lookup only when useEdl is exactly true.
							var exp = new QueryAssetsExpressionSet
							{
								AssociationUri = op.associationUri.ToQueryOpeValue(),
								AssociationType = op.associationType.ToQueryOpeValue(),
								FileId = op.fileId.ToQueryOpeValue(),
								DiskId = op.diskId.ToQueryOpeValue(),
								AssetId = op.assetId.ToQueryOpeValue(),
								Edl = op.useEdl == true ? op.doc.edl : null,
							};
							var findResult = FindOrCreate(context, exp, op.doc, updOpt);
							el.repoResults = findResult.Select(x => x.repoResult).ToList();
							el.docs = findResult.Select(x => x.model).ToList();
							el.ids = findResult.Select(x => x.model.id).ToList();
							// Uses the same creation rule as the public FindOrCreate.
							el.created = findResult.Count == 1 && findResult[0].repoResult.Modified && findResult[0].formerModel == null && findResult[0].model != null;
							// Former models line up index by index with el.docs, and are null for
							// a newly created asset.
							op.docs = findResult.Select(x => x.formerModel).ToList();
						}
						break;
					}
					bulkRes.results.Add(el);
				}

				var changes = BulkChangeExtensions.GetBulkChanges(bulkReq, bulkRes);
				PushChanges(changes);
			}, getOpt.Cancellation).ConfigureAwait(false);

			// Names are resolved after the batch has committed, on both single-document and
			// multi-document results.
			if (getOpt.GetMetadataName)
			{
				foreach (var res in bulkRes.results)
				{
					if (res.doc is Asset resAsset)
					{
						mdNameResolver.GetNames(resAsset, getOpt);
					}
					if (res.docs is List<Asset> resAssets)
					{
						mdNameResolver.GetNames(resAssets, getOpt);
					}
				}
			}

			return bulkRes;
		}

		/// <summary>
		/// Read-only path outside a batch; start and count go straight to the repository for
		/// paging.
		/// </summary>
		public async Task<List<Asset>> QueryAssets(QueryAssetsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
		{
			var expression = exp.ToRepoQueryExpressionSet();
			var res = await assetRepo.QueryModelsAsync<Asset>(expression, start, count, getOpt.Cancellation).ConfigureAwait(false);
			mdNameResolver.GetNames(res, getOpt);
			return res;
		}

		public Task<CountResult> CountAssets(QueryAssetsExpressionSet exp, CancellationToken cancellation)
		{
			var expression = exp.ToRepoQueryExpressionSet();
			return assetRepo.CountAsync<Asset>(expression, cancellation);
		}

		public Task<List<SearchDataSchema>> GetAssetSearchSchemas()
		{
			return assetRepo.GetAssetSearchSchemasAsync();
		}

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
		/// Returns null unless MergeWithParent is set. Otherwise it flattens the properties of the
		/// first association whose type is Original.
		/// </summary>
		private IReadOnlyList<MetadataProperty> GetParentMetadataProperties(Asset asset, GetDocumentOptions getOpt)
		{
			IReadOnlyList<MetadataProperty> parentProps = null;
			if (getOpt.MergeWithParent)
			{
				var parentAssoc = asset.associations?.Find(x => x.type == AssociationType.Original);
				parentProps = parentAssoc.FlattenProperties().ToArray();
			}
			return parentProps;
		}

		/// <summary>
		/// Read-only, so no batch is opened; the document handle is disposed when the method
		/// returns.
		/// </summary>
		public async Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt)
		{
			using var dbDoc = await assetRepo.GetDocumentAsync<Asset>(resId, GetDocFlags.None).ConfigureAwait(false);
			var parentProps = GetParentMetadataProperties(dbDoc.model, getOpt);
			var result = dbDoc.model.GetMetadataProperties(dbDoc.model, parentProps);
			mdNameResolver.GetNames(result.results, getOpt);
			return result;
		}

		/// <summary>
		/// result is assigned through the out parameter inside the batch and read only after the
		/// batch has finished.
		/// </summary>
		async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt)
		{
			MetadataPropArrayPatchResult result = null;
			await assetRepo.InBatchAsync(modified, context =>
			{
				using var dbDoc = context.GetDocument<Asset>(resId, GetDocFlags.None);
				// The existing asset is set up with the batch's modified time before it is patched
				// and saved.
				modelSvc.SetupExistingAsset(dbDoc.model, context.Modified);
				var parentProps = GetParentMetadataProperties(dbDoc.model, getOpt);
				var (updated, changeResult) = dbDoc.model.PatchMetadataProperties(context, dbDoc.model, dbDoc.dbDoc, parentProps, patchReq, out result);
				var changes = dbDoc.model.GetChangeForDocument(ChangeOperation.Update, updated, changeResult);
				PushChanges(changes);
			}, getOpt.Cancellation).ConfigureAwait(false);

			mdNameResolver.GetNames(result.results, getOpt);
			return result;
		}

		/// <summary>
		/// The attachment variable is replaced with the one returned by the base overload, so the
		/// caller receives the stored attachment.
		/// </summary>
		public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
		{
			await assetRepo.InBatchAsync(updOpt.Modified, context =>
			{
				using var dbDoc = context.GetDocument<Asset>(resId, GetDocFlags.None);
				attachment = CreateAttachment(context, dbDoc.model, dbDoc.model, dbDoc.dbDoc, attachment);
			}, updOpt.Cancellation).ConfigureAwait(false);
			return attachment;
		}

		/// <summary>
		/// Alias ids are found and loaded in one batch, with IgnoreAlias so the alias documents
		/// themselves are returned; startAt is echoed back for paging.
		/// </summary>
		public async Task<SearchResult> SearchUnusedAliases(ParameterSet searchParams)
		{
			SearchResult result = null;
			await assetRepo.InBatchAsync(context => {
				var (aliasIds, total) = context.SearchUnusedAliasIds(searchParams);
				result = new AssetSearchResult
				{
					assets = context.GetModels<Asset>(aliasIds, GetDocFlags.IgnoreAlias),
					startAt = searchParams.startAt,
					total = total,
				};
			});
			return result;
		}

		/// <summary>
		/// Deletes every unused alias matched by the search. GetChangeForDocument receives the
		/// running list as changed and returns it. Whenever the list reaches 100 entries it is
		/// pushed and restarted, and any remainder is pushed at the end.
		/// </summary>
		public async Task<CountResult> CompactUnusedAliases(ParameterSet searchParams)
		{
			var result = new CountResult
			{
				total = 0,
			};
			await assetRepo.InBatchAsync(context => {
				var (aliasIds, total) = context.SearchUnusedAliasIds(searchParams);
				var changes = (new List<Models.Change>());
				foreach (var id in aliasIds)
				{
					var deleted = context.DeleteDocument<Asset>(id, DeleteDocFlags.None);
					changes = deleted.doc.GetChangeForDocument(ChangeOperation.Delete, deleted.repoResult, changed: changes);
					if (changes.Count >= 100) {
						PushChanges(changes);
						changes = new List<Models.Change>();
					}
					// total counts deleted documents, not change entries.
					result.total++;
				}
				if (changes.Count > 0) {
					PushChanges(changes);
				}
			}).ConfigureAwait(false);
			return result;
		}

		public Task<SearchGroupResult> SearchUriConflicts(ParameterSet searchParams)
		{
			return assetRepo.SearchUriConflictsAsync(searchParams);
		}

		/// <summary>
		/// The first id is the main asset, and the rest become its aliases. Assets that were
		/// already aliases of those listed assets are also repointed to the main asset, and every
		/// touched document is saved in one batch.
		/// </summary>
		public async Task<Asset> MergeAssets(MergeAssetsRequest mergeRequest)
		{
			if ((mergeRequest.assetIds?.Count ?? 0) < 2)
			{
				throw new EHubException(EHubError.InvalidArg, "'assetIds' must have over 2 IDs");
			}
			// Rejects repeated ids, for example [a, b, a].
			if (mergeRequest.assetIds
					.GroupBy(x => x)
					.Any(x => x.Count() >= 2))
			{
				throw new EHubException(EHubError.InvalidArg, "'assetIds' must have unique IDs");
			}

			Asset mergedResult = null;
			await assetRepo.InBatchAsync(context =>
			{
				var mainAsset = context.GetDocument<Asset>(mergeRequest.assetIds[0], GetDocFlags.None);
				var existingAliases = new List<DocumentResult<Asset>>();
				var aliasAssets = mergeRequest.assetIds
					.Skip(1)
					.Select(x =>
					{
						var docs = context.GetDocument<Asset>(x, GetDocFlags.None);
						// Existing aliases are loaded with IgnoreAlias so their own documents are
						// returned rather than the asset they point to.
						if (!docs.model.aliasIds.IsNullOrEmpty())
						{
							foreach (var aliasId in docs.model.aliasIds)
							{
								existingAliases.Add(context.GetDocument<Asset>(aliasId, GetDocFlags.IgnoreAlias));
							}
						}
						return docs;
					})
					.ToList();
				var supported = new[] { AssetType.Media, AssetType.Project };
				// An asset without an assetType counts as Unknown and is rejected, like every type
				// other than Media and Project.
				if (aliasAssets.Append(mainAsset).Any(x => !supported.Contains(x.model.assetType.GetValueOrDefault(AssetType.Unknown))))
				{
					throw new EHubException(EHubError.InvalidArg, "Unsupported AssetType");
				}

				// Order is existing aliases, new aliases, then the main asset. The duplicate check
				// below catches overlaps, such as the main asset itself being an existing alias of
				// a listed asset.
				var assetsToUpdate = existingAliases.Concat(aliasAssets).Append(mainAsset).ToArray();
				if (assetsToUpdate.Length != assetsToUpdate.Select(x => x.model.id).Distinct().Count())
				{
					throw new EHubException(EHubError.InvalidArg, "Contains duplicate IDs");
				}

				// update asset
				foreach (var alias in existingAliases)
				{
					alias.model.aliasOf = mainAsset.model.id;
				}
				foreach (var alias in aliasAssets)
				{
					// Aliases are merged in request order, so when two aliases have equal
					// timestamps the earlier one's values stay.
					MergeAsset(mainAsset.model, alias.model);
					alias.model.aliasOf = mainAsset.model.id;
				}

				// Checked after merging, so relations inherited from aliases are also tested
				// against every asset in the merge.
				if (mainAsset.model.relations != null)
				{
					// check self-referencing
					var containsSelfRef = mainAsset.model.relations.Any(rel =>
					{
						var relToId = uriSvc.UriToAssetId(rel.uri);
						if (!string.IsNullOrEmpty(relToId) && assetsToUpdate.Any(x => x.model.id == relToId))
						{
							return true;
						}
						return false;
					});
					if (containsSelfRef)
					{
						throw new EHubException(EHubError.InvalidArg, "Self-referencing is not allowed");
					}
				}

				var updatedModles = new List<Asset>();
				var repoResults = new List<IDbOperationResult>();
				foreach (var alias in assetsToUpdate)
				{
					var updated = context.UpdateDocument(alias.dbDoc, alias.model, SaveDocFlags.None);
					updatedModles.Add(alias.model);
					repoResults.Add(updated.repoResult);
				}
				// Runs after all documents are saved; it clears the base64 content that MergeAsset
				// filled in, so the returned model does not carry blob data.
				foreach (var att in mainAsset.model.FlattenAttachment())
				{
					att.content = null;
				}

				mergedResult = mainAsset.model;
				// Changes
				var changes = ChangeExtensions.GetChangesForDocuments(updatedModles, ChangeOperation.Update, repoResults, null);
				PushChanges(changes);

				var logMessage = new StringBuilder();
				logMessage.AppendLine($"MergeAssets");
				logMessage.AppendLine($"Main asset: id={mainAsset.model.id}, rev={mainAsset.model.rev}");
				logMessage.Append($"Alias asset (added):");
				foreach (var alias in aliasAssets)
				{
					logMessage.AppendLine($" id={alias.model.id}, rev={alias.model.rev}");
				}
				logMessage.Append($"Alias asset (existing):");
				foreach (var alias in existingAliases)
				{
					logMessage.AppendLine($" id={alias.model.id}, rev={alias.model.rev}");
				}
				logger.LogInformation(logMessage.ToString());
			}).ConfigureAwait(false);

			return mergedResult;
		}

		/// <summary>
		/// Scalar fields keep main's value unless that value is empty, or the alias has a value and
		/// a later modified time. Lists are merged by key: associations by type or URI, properties
		/// by key, relations by URI. Markers, attachments and clips are appended.
		/// </summary>
		private void MergeAsset(Asset main, Asset alias)
		{
			// assetType
			main.assetType ??= alias.assetType;
			// category
			if (!main.category.HasValue || alias.category.HasValue && CompModified(main, alias) < 0)
			{
				main.category = alias.category;
			}
			// owner
			if (string.IsNullOrEmpty(main.owner) ||
				!string.IsNullOrEmpty(alias.owner) && CompModified(main, alias) < 0)
			{
				main.owner = alias.owner;
			}
			// edit
			if (main.edl == null ||
				alias.edl != null && CompModified(main, alias) < 0)
			{
				main.edl = alias.edl;
			}

			// associations
			if (alias.associations != null)
			{
				main.associations ??= new List<Association>();
				alias.associations.ForEach(assoc =>
				{
					var i = main.associations.FindIndex(x => x.type == assoc.type);
					if (i >= 0)
					{
						// Only one Original association is kept, the newer one. Other types are
						// replaced only when the URIs match, and a same-type association with a
						// different URI is added.
						if (assoc.type == AssociationType.Original ||
							uriSvc.CompareUri(main.associations[i].uri, assoc.uri) == 0)
						{
							if (CompModified(main.associations[i], assoc) < 0)
							{
								main.associations[i] = assoc;
							}
						}
						else
						{
							main.associations.Add(assoc);
						}
					}
					else
					{
						main.associations.Add(assoc);
					}
				});
			}

			// metadata
			if (alias.metadata?.properties != null)
			{
				main.metadata ??= new Metadata();
				main.metadata.properties ??= new List<MetadataProperty>();
				alias.metadata.properties.ForEach(prop =>
				{
					var i = main.metadata.properties.FindIndex(x => x.key == prop.key);
					if (i < 0)
					{
						main.metadata.properties.Add(prop);
						return;
					}
					else if (CompModified(main, alias) < 0)
					{
						main.metadata.properties[i] = prop;
					}
				});
			}
			if (alias.metadata?.markers != null)
			{
				main.metadata ??= new Metadata();
				main.metadata.markers ??= new List<Marker>();
				// AddRange appends the same object instances, so no deduplication takes place.
				main.metadata.markers.AddRange(alias.metadata.markers);
			}

			// attachments
			if (alias.attachments != null)
			{
				main.attachments ??= new List<Attachment>();
				main.attachments.AddRange(alias.attachments);
			}

			// clips
			if (alias.clips != null)
			{
				main.clips ??= new List<Clip>();
				main.clips.AddRange(alias.clips);
			}

			// relation
			alias.relations?.ForEach(rel =>
			{
				main.relations ??= new List<Relation>();
				var i = main.relations.FindIndex(x => uriSvc.CompareUri(x.uri, rel.uri) == 0);
				if (i >= 0)
				{
					if (main.relations[i].type != rel.type)
					{
						// A shared URI with conflicting relation types aborts the whole merge
						// batch.
						throw new EHubException(EHubError.InvalidArg, $"Unexpected RelationType: {main.relations[i].type}, {rel.type}");
					}
					if (CompModified(main.relations[i], rel) < 0)
					{
						main.relations[i] = rel;
					}
				}
				else
				{
					main.relations.Add(rel);
				}
			});

			// after merging asset, merges blobs
			var blobs = alias.FlattenAttachment().Intersect(main.FlattenAttachment(), new IdEqComparer<Attachment>());
			foreach (var blob in blobs)
			{
				if (blob.blobHolder != null)
				{
					using var resStream = blob.blobHolder.GetBlob();
					using var memStream = new MemoryStream();
					resStream.CopyTo(memStream);
					// The blob is copied into memory and stored base64-encoded in content, so the
					// data travels with the merged document.
					blob.content = Convert.ToBase64String(memStream.ToArray());
				}
			}
		}

		/// <summary>
		/// A missing modified value counts as the minimum, so a dated holder always compares newer
		/// than an undated one. Returns -1, 0 or 1.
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
		/// Runs three passes in order: Unknown-type assets, then Media and Generator, then Project
		/// through projOperator. It finishes by purging tombstones and returns the sum of all four
		/// counts.
		/// </summary>
		public Task<CountResult> CleanupAssets(DateTime olderThan, CancellationToken cancellation)
		{
			// Pages with a keyset cursor: up to 1000 ids ordered by modified then id, deleted 200
			// per batch. Example: 2300 matches give pages of 1000, 1000 and 300. A full page keeps
			// the loop going, and the short one ends it once it is consumed.
			async Task<int> CleanupByType(Func<IBatchContext, string, List<Change>> deleter, bool hasRelation, AssetType[] assetTypes, CancellationToken cancellation)
			{
				var totalDeleted = 0;
				var lastAssetId = string.Empty;
				var lastModified = DateTime.MinValue;

				IList<string> ids = Array.Empty<string>();
				var next = 0;
				do
				{
					await assetRepo.InBatchAsync(context =>
					{
						if (ids.Count <= next)
						{
							// Combines the cursor and age condition with Exists-false conditions,
							// so assets where those relation keys exist are excluded, along with
							// any type not in assetTypes.
							var expression = SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
							{
								SearchQuery(lastModified, lastAssetId),
								SearchExtensions.ToSearchCondition(Operator.Exists, "relation:from::type", false),
								SearchExtensions.ToSearchCondition(Operator.In, SearchDataSchemaKey.AssetType, assetTypes),
							});
							// When hasRelation is true, a further Exists-false condition on a
							// second relation key is added.
							if (hasRelation)
							{
								expression.children.Add(SearchExtensions.ToSearchCondition(Operator.Exists, "relation:to:*:type", false));
							}
							next = 0;
							ids = context.SearchAssetIds(new ParameterSet
							{
								startAt = 0,
								maxResults = 1000,
								query = expression,
								orderBy = CleanupOrder(),
							});
							if (ids.Count > 0)
							{
								// The cursor moves to the last id of the page and its modified
								// time, which SearchQuery uses to start the next page.
								lastAssetId = ids.Last();
								lastModified = context.GetModel<Asset>(lastAssetId, GetDocFlags.None).modified.Value; // fetch the last document again
							}
						}
						if (next < ids.Count)
						{
							var changes = new List<Change>();
							for (var i = 0; i < 200 && next < ids.Count; ++i)
							{
								try
								{
									// next advances before the deleter runs, so an id that throws
									// is still skipped rather than retried.
									var changesFromDeleter = deleter(context, ids[next++]);
									changes.AddRange(changesFromDeleter);
									// Only the ids in the Delete change count, so cascaded updates
									// are not added to the total.
									totalDeleted += changesFromDeleter.Find(x => x.changeOperation == ChangeOperation.Delete)?.changeIds?.Count ?? 0;
								}
								catch (EHubException ex) when (ex.Error == EHubError.InvalidArg || ex.Error == EHubError.NotFound)
								{
									logger.LogTrace(ex, ex.Message);
									continue;
								}
							}
							PushChanges(changes);
						}
					}, cancellation).ConfigureAwait(false);
				} while (next < ids.Count || ids.Count >= 1000);
				return totalDeleted;
			}

			async Task<CountResult> CleanupInner(CancellationToken cancellation)
			{
				var result = new CountResult { total = 0 };
				var clnTombstones = await CleanupByType(
										(context, id) => DeleteDocumentInBatch(context, id, DeleteDocFlags.None), false, new[] { AssetType.Unknown }, cancellation).ConfigureAwait(false);
				var clnAssets = await CleanupByType(
										(context, id) => DeleteDocumentInBatch(context, id, DeleteDocFlags.None), true, new[] { AssetType.Media, AssetType.Generator }, cancellation).ConfigureAwait(false);
				var clnProjects = await CleanupByType(
										(context, id) => projOperator.DeleteProject(context, id, DeleteDocFlags.None), true, new[] { AssetType.Project }, cancellation).ConfigureAwait(false);
				var tombstones = 0;
				await assetRepo.InBatchAsync(context =>
				{
					var tombstonesRes = context.PurgeTombstones();
					tombstones += tombstonesRes.total;
				}, cancellation).ConfigureAwait(false);
				result.total = clnAssets + clnProjects + clnTombstones + tombstones;
				return result;
			}

			// The first page matches modified before olderThan. Later pages match either the same
			// modified time with a larger id, or a later modified time still before olderThan. The
			// equal-time branch needs no olderThan bound because lastModified came from a row that
			// already met it.
			Operation SearchQuery(DateTime lastModified, string lastAssetId)
			{
				if (lastModified != DateTime.MinValue || !string.IsNullOrEmpty(lastAssetId))
				{
					return SearchExtensions.ToSearchCombination(Operator.Or, new Operation[]
					{
						SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
						{
							SearchExtensions.ToSearchCondition(Operator.Eq, "asset:modified", lastModified.ToString("o")),
							SearchExtensions.ToSearchCondition(Operator.Gt, SearchDataSchemaKey.AssetId, lastAssetId),
						}),
						SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
						{
							SearchExtensions.ToSearchCondition(Operator.Gt, "asset:modified", lastModified.ToString("o")),
							SearchExtensions.ToSearchCondition(Operator.Lt, "asset:modified", olderThan.ToUniversalTime().ToString("o")),
						}),
					});
				}
				return SearchExtensions.ToSearchCondition(Operator.Lt, "asset:modified", olderThan.ToUniversalTime().ToString("o"));
			}

			return CleanupInner(cancellation);
		}

		/// <summary>
		/// The repository call runs inside a batch and receives the cancellation token directly.
		/// </summary>
		public async Task<CheckAssetUpdateResult> CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation)
		{
			CheckAssetUpdateResult result = null;
			await assetRepo.InBatchAsync(context => {
				result = context.CheckAssetUpdate(checkRequest, retrieveUri, cancellation);
			});
			return result;
		}

		/// <summary>
		/// Ascending modified, then ascending asset id, which is the order SearchQuery's cursor
		/// relies on to page without skipping or repeating assets.
		/// </summary>
		internal static List<OrderBy> CleanupOrder()
			=> new List<OrderBy>
			{
				new OrderBy
				{
					key = "asset:modified",
					direction = Direction.Asc,
				},
				new OrderBy
				{
					key = SearchDataSchemaKey.AssetId,
					direction = Direction.Asc,
				}
			};
	}
}
