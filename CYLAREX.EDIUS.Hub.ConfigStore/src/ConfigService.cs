/*
 * Runs configuration and key operations against the config repository and records each write as
 * change entries in a shared change buffer. Every write runs inside a repository batch, whose
 * context supplies the shared Modified timestamp and performs the create, update, patch and delete
 * calls. Reads go straight through the repository. Before any read, write or key edit of an
 * existing configuration, the stored model is checked: a System-type configuration owned by a
 * different user is rejected with NoPermission. Key operations edit the keys list inside a
 * configuration and then save the whole configuration document.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub;

public class ConfigService : IConfigService
{
    private readonly IConfigRepository _repo;
    private readonly IModelService _modelService;
    private readonly IChangeBuffer _changeBuffer;
    public ConfigService(IConfigRepository repo, IModelService modelService, IChangeBuffer changeBuffer)
    {
        _repo = repo;
        _modelService = modelService;
        _changeBuffer = changeBuffer;
    }

    /// <summary>
    /// The workspace and user helpers below compare against fixed literal names with ordinal string
    /// equality.
    /// </summary>
    private static string GetDefaultWorkspace() { return "default"; }
    private static bool IsDefaultWorkspace(string workspace)
    {
        return GetDefaultWorkspace() == workspace;
    }
    private static string GetSystemUser() { return "system"; }
    private static bool IsSystemUser(string user)
    {
        return GetSystemUser() == user;
    }

    private void MakeupAfterGet(ConfigurationResource model)
    {
        var user = model.user;
        var classId = model.classId;
        var workspace = model.workspace;
    }
    /// <summary>
    /// Stamps the new model through the model service with the batch time and the calling user,
    /// then writes it. The change entries come from the model as it is after CreateDocument, so
    /// they carry the repository result.
    /// </summary>
    private (ConfigurationResource,List<Change>) _CreateConfiguration(string user, ConfigurationResource model, IBatchContext context)
    {
        _modelService.SetupNewModel(model, context.Modified, user);
        var dbResult = context.CreateDocument(model);
        MakeupAfterGet(model);
        var changes = model.GetChangeForDocument(ChangeOperation.Created, dbResult);
        return (model, changes);
    }

    /// <summary>
    /// The created model is captured from the batch callback into res and returned once the batch
    /// task completes; an exception inside the batch propagates out of the await, and nothing is
    /// pushed to the change buffer.
    /// </summary>
    public async Task<ConfigurationResource> CreateConfiguration(string user, ConfigurationResource model)
    {
        ConfigurationResource? res = null;
        await _repo.InBatchAsync(context =>
        {
            var (createdModel, changes) = _CreateConfiguration(user, model, context);
            res = createdModel;
            _changeBuffer.Push(changes);
        });
        return res!;
    }

    /// <summary>
    /// The permission check applies only when a model was found. With allowNotFound set, a missing
    /// id returns null and skips the check.
    /// </summary>
    private ConfigurationResource? _GetConfiguration(string user, string id, bool allowNotFound = false)
    {
        var doc = _repo.GetDocument<ConfigurationResource>(id, allowNotFound);
        if (doc.model != null)
        {
            // Non-System configurations are readable by any user; only System ones are tied to
            // their owner.
            if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
            {
                throw new EHubException(EHubError.NoPermission);
            }
            MakeupAfterGet(doc.model);
        }
        return doc.model;
    }
    /// <summary>
    /// Passes allowNotFound as false, so a missing id is handled by the repository rather than
    /// returned as null.
    /// </summary>
    public ConfigurationResource? GetConfiguration(string user, string id)
    {
        var model = _GetConfiguration(user, id);
        return model;
    }

    private IEnumerable<ConfigurationResource> _GetConfigurations(string user, ConfigurationType? configurationType, string? classId, string? workspace)
    {
        // The user, type, class id and workspace filters go into one query expression; how null
        // filters combine is decided by QueryExpression.Config and the repository.
        var models = _repo.QueryModels<ConfigurationResource>(QueryExpression.Config(user, configurationType, classId, workspace));
        return models;
    }

    public IEnumerable<ConfigurationResource> GetConfigurations(string user, ConfigurationType? configurationType, string? classId, string? workspace)
    {
        return _GetConfigurations(user, configurationType, classId, workspace);
    }

    /// <summary>
    /// Loads the stored document first so that ownership is checked against the stored model, not
    /// the incoming one.
    /// </summary>
    private (ConfigurationResource?, List<Change>) _UpdateConfiguration(string user, string id, ConfigurationResource model, IBatchContext context)
    {
        using var doc = _repo.GetDocument<ConfigurationResource>(id, false);
        if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
        {
            throw new EHubException(EHubError.NoPermission);
        }
        // The model service merges the incoming model with the stored one and applies the batch
        // time before the save.
        _modelService.MakeupModel(model, doc.model, context.Modified);
        // The repository returns the model that was stored before this update; it becomes the
        // former state in the change entries.
        var (repoResult, existModel) = context.UpdateDocument(doc.dbDoc, model);
        MakeupAfterGet(model);
        var changes = model.GetChangeForDocument(ChangeOperation.Updated, repoResult, existModel);
        return (model, changes);
    }

    public async Task<ConfigurationResource?> UpdateConfiguration(string user, string id, ConfigurationResource model)
    {
        ConfigurationResource? res = null;
        await _repo.InBatchAsync(context =>
        {
            var (updatedModel, changes) = _UpdateConfiguration(user, id, model, context);
            res = updatedModel;
            _changeBuffer.Push(changes);
        });
        return res!;
    }

    /// <summary>
    /// The permission check opens the document in its own using block, which disposes it before
    /// PatchDocument loads the document again by id inside the same batch.
    /// </summary>
    public async Task<ConfigurationResource?> PatchConfiguration(string user, string id, string rev, JsonElement patch)
    {
        IDbOperationResult? repoResult = null;
        ConfigurationResource? formerModel = null, model = null;
        await _repo.InBatchAsync(context =>
        {
            using (var doc = _repo.GetDocument<ConfigurationResource>(id, false))
            {
                if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
                {
                    throw new EHubException(EHubError.NoPermission);
                }
            }
            (repoResult, formerModel, model) = context.PatchDocument<ConfigurationResource>(id, rev, patch);
            // Change entries pair the patched model with the pre-patch model returned by
            // PatchDocument.
            var changes = model.GetChangeForDocument(ChangeOperation.Updated, repoResult!, formerModel);
            _changeBuffer.Push(changes);
        }).ConfigureAwait(false);
        // MakeupAfterGet runs after the batch completes, on the patched model captured from the
        // callback.
        MakeupAfterGet(model!);
        return model!;
    }

    /// <summary>
    /// Ownership is checked on the loaded model before the delete is issued; the delete call loads
    /// the document again by id.
    /// </summary>
    private  List<Change> _DeleteConfiguration(string user, string id, IBatchContext context)
    {
        using var doc = _repo.GetDocument<ConfigurationResource>(id, false);
        if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
        {
            throw new EHubException(EHubError.NoPermission);
        }
        var (repoResult, model) = context.DeleteDocument<ConfigurationResource>(id);
        var changes = model.GetChangeForDocument(ChangeOperation.Deleted, repoResult);
        return changes;
    }
    public async Task DeleteConfiguration(string user, string id)
    {
        await _repo.InBatchAsync(context =>
        {
            var changes = _DeleteConfiguration(user, id, context);
            _changeBuffer.Push(changes);
        });
    }



    /// <summary>
    /// All operations share one batch. Change entries are gathered in a local list and pushed once
    /// after the loop, so an exception in any operation leaves the buffer untouched. Each operation
    /// adds one result entry, in request order.
    /// </summary>
    public async Task<ConfigurationBulkResponse> ConfigurationBulkOperation(string user, ConfigurationBulkRequest bulkReq)
    {
        var bulkRes = new ConfigurationBulkResponse { results = new List<DocResult<ConfigurationResource>>() };
        await _repo.InBatchAsync(context =>
        {
            var changes = new List<Change>();
            foreach (var ope in bulkReq.operations)
            {
                var res = new DocResult<ConfigurationResource>() { ope = ope.ope, id = ope.id };
                switch (ope.ope)
                {
                    case DocOperationType.Created:
                        {
                            var (m, c) = _CreateConfiguration(user, ope.doc!, context);
                            res.doc = m;
                            // After a create, the result id is taken from the saved model, which
                            // holds the id assigned on save.
                            res.id = res.doc.id;
                            changes.AddRange(c);
                            break;
                        }
                    case DocOperationType.Retrieved:
                        {
                            // Retrieve uses allowNotFound false, so a missing id surfaces as the
                            // repository's error and ends the whole batch.
                            res.doc = _GetConfiguration(user, ope.id!)!;
                            break;
                        }
                    case DocOperationType.Updated:
                        {
                            var (m, c) = _UpdateConfiguration(user, ope.id!, ope.doc!, context);
                            res.doc = m;
                            res.id = res.doc.id;
                            changes.AddRange(c);
                            break;
                        }
                    case DocOperationType.Deleted:
                        {
                            // A delete adds no document to its result; only the operation and id
                            // set at the start remain.
                            var c = _DeleteConfiguration(user, ope.id!, context);
                            changes.AddRange(c);
                            break;
                        }
                    case DocOperationType.Queried:
                        {
                            res.docs = _GetConfigurations(user, ope.configurationType, ope.classId, ope.workspace).ToList();
                            // The ids list is built from the returned documents, in the same
                            // order.
                            res.ids = res.docs.Select(x => x.id).ToList();
                            break;
                        }
                    // Unrecognised operation types still add a result holding only their operation
                    // and id.
                    default:
                        {
                            break;
                        }
                }
                bulkRes.results.Add(res);
            }
            _changeBuffer.Push(changes);
        }).ConfigureAwait(false);
        return bulkRes;
    }

    /// <summary>
    /// Adds one key to a configuration's key list and saves the configuration. The key model is
    /// stamped as new before the duplicate check, and a key name already present raises
    /// AlreadyExist.
    /// </summary>
    public async Task<ConfigurationKey> CreateKey(string user, string id, ConfigurationKey model)
    {
        // batch context  
        IDbOperationResult? repoResult = null;
        ConfigurationResource? formerModel = null;
        await _repo.InBatchAsync(context =>
        {
            using var doc = _repo.GetDocument<ConfigurationResource>(id, false);
            if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
            {
                throw new EHubException(EHubError.NoPermission);
            }
            _modelService.SetupNewModel(model, context.Modified, user);
            var found = doc.model.keys?.Find(x => x.key == model.key);
            if (found != null)
            {
                throw new EHubException(EHubError.AlreadyExist);
            }
            // A configuration with no key list gets an empty list before the first key is added.
            doc.model.keys ??= new List<ConfigurationKey>();
            doc.model.keys.Add(model);
            // A null previous model is passed, so the configuration's stamps are refreshed from
            // the batch time alone.
            _modelService.MakeupModel(doc.model, null, context.Modified);
            (repoResult, formerModel) = context.UpdateDocument(doc.dbDoc, doc.model);
            var changes = doc.model!.GetChangeForDocument(ChangeOperation.Updated, repoResult!, formerModel);
            _changeBuffer.Push(changes);
        });
        // Returns the key model as stamped by SetupNewModel.
        return model!;
    }

    /// <summary>
    /// Applies an ordered list of add and remove patches to a configuration's keys in one save. A
    /// non-empty request revision must equal the stored revision, otherwise Conflict is thrown. A
    /// null or empty patch list raises AlreadyExist.
    /// </summary>
    public async Task<KeyArrayPatchResult> PatchKeys(string user, string id, KeyArrayPatchRequest patchReq)
    {
        KeyArrayPatchResult? result = null;
        await _repo.InBatchAsync(context =>
        {
            using var doc = _repo.GetDocument<ConfigurationResource>(id, false);
            if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
            {
                throw new EHubException(EHubError.NoPermission);
            }
            if (!string.IsNullOrEmpty(patchReq.rev) && doc.model.rev != patchReq.rev)
            {
                throw new EHubException(EHubError.Conflict, $"Revision '{patchReq.rev}' is not matched.");
            }
            if (patchReq.patches == null || patchReq.patches.Count == 0)
            {
                throw new EHubException(EHubError.AlreadyExist);
            }
            foreach (var patch in patchReq.patches)
            {
                // Add works as an upsert: a key with the same name is replaced in place, keeping
                // its position; otherwise the new key is appended. Example: keys [a, b] with Add b
                // then Add c gives [a, b', c].
                if (patch.ope == ArrayPatchOperation.Add)
                {
                    doc.model.keys ??= new List<ConfigurationKey>();
                    int i = doc.model.keys.FindIndex(x => x.key == patch.value.key);
                    if (i >= 0)
                    {
                        doc.model.keys[i] = patch.value;
                    }
                    else
                    {
                        doc.model.keys.Add(patch.value);
                    }
                }
                else if (patch.ope == ArrayPatchOperation.Remove)
                {
                    // Remove drops every entry with that name; on a configuration with no key list
                    // it does nothing and the list stays null.
                    doc.model.keys?.RemoveAll(x => x.key == patch.value.key);
                }
            }
            doc.model.modified = context.Modified;
            var (repoResult, formerModel) = context.UpdateDocument(doc.dbDoc, doc.model);
            // The result is built from the model after UpdateDocument has run, so it reports the
            // keys and timestamps as saved.
            result = new KeyArrayPatchResult
            {
                rev = doc.model.rev,
                modified = doc.model.modified,
                results = doc.model.keys
            };
            var changes = doc.model!.GetChangeForDocument(ChangeOperation.Updated, repoResult!, formerModel);
            _changeBuffer.Push(changes);
        }).ConfigureAwait(false);
        return result!;
    }

    /// <summary>
    /// Exact name match; returns the first match, or null when none exists.
    /// </summary>
    public ConfigurationKey? GetKey(string user, string id, string key)
    {
        var keys = _GetKeys(user, id, key, false);
        if (keys.Count() <= 0) return null;
        return keys.First();
    }
    /// <summary>
    /// An empty or null key returns the whole list. With keyStartsWith, the match uses
    /// string.StartsWith with its default culture-sensitive comparison; otherwise names must be
    /// equal. Goes through GetConfiguration, so the ownership check applies.
    /// </summary>
    public IEnumerable<ConfigurationKey> _GetKeys(string user, string id, string key, bool keyStartsWith)
    {
        var model = GetConfiguration(user, id)!;
        var keys = model.keys ?? new List<ConfigurationKey>();
        if (string.IsNullOrEmpty(key)) return keys;
        var res = new List<ConfigurationKey>();
        foreach (var item in keys)
        {
            if (keyStartsWith)
            {
                if (item.key.StartsWith(key))
                    res.Add(item);
            }
            else if (item.key == key)
            {
                res.Add(item);
            }
        }
        return res;
    }

    /// <summary>
    /// Upserts one key, looked up by the key argument rather than by model.key. created reports
    /// whether the key was appended. An existing key is merged with its stored version through the
    /// model service before it is replaced.
    /// </summary>
    public async Task<(ConfigurationKey key, bool created)> UpdateKey(string user, string id, string key, ConfigurationKey model)
    {
        IDbOperationResult? repoResult = null;
        ConfigurationResource? formerModel = null;
        bool created = false;
        // batch context
        await _repo.InBatchAsync(context =>
        {
            using var doc = _repo.GetDocument<ConfigurationResource>(id, false);
            if (doc.model.configurationType == ConfigurationType.System && doc.model.user != user)
            {
                throw new EHubException(EHubError.NoPermission);
            }
            // idx is null when the configuration has no key list, and -1 when the list exists but
            // lacks the name; both take the create path.
            int? idx = doc.model.keys?.FindIndex(x => x.key == key);
            if (idx == null || idx.Value < 0)
            {
                _modelService.SetupNewModel(model, context.Modified, user);
                doc.model.keys ??= new List<ConfigurationKey>();
                doc.model.keys.Add(model);
                created = true;
            }
            else
            {
                _modelService.MakeupModel(model, doc.model.keys![idx.Value], context.Modified);
                doc.model.keys[idx.Value] = model;
                created = false;
            }
            // The configuration itself is passed as both new and previous model so that its own
            // modification stamp follows the batch time.
            _modelService.MakeupModel(doc.model, doc.model, context.Modified);
            (repoResult, formerModel) = context.UpdateDocument(doc.dbDoc, doc.model);
            var changes = doc.model!.GetChangeForDocument(ChangeOperation.Updated, repoResult!, formerModel);
            _changeBuffer.Push(changes);
        });
        return (model, created)!;
    }
    /// <summary>
    /// Reads the configuration outside any batch, merges the keys by name, then saves through
    /// UpdateConfiguration, which opens its own batch. ToDictionary throws ArgumentException if the
    /// stored list already holds two keys with the same name. Each result pairs an input key with
    /// true when it was new.
    /// </summary>
    public async Task<IEnumerable<(ConfigurationKey key, bool created)>> _UpdateKeys(string user, string id, IEnumerable<ConfigurationKey> keys)
    {
        var model = GetConfiguration(user, id)!;
        var ks = model.keys ?? new List<ConfigurationKey>();
        var dict = ks.ToDictionary(v => v.key);
        var result = new List<(ConfigurationKey, bool)>();
        foreach (var key in keys)
        {
            // TryAdd returning false means the name exists, so the stored entry is overwritten
            // with the incoming key.
            bool added = dict.TryAdd(key.key, key);
            if (!added)
            {
                dict[key.key] = key;
            }
            result.Add((key, added));
        }
        model.keys = dict.Values.ToList();
        var res = await UpdateConfiguration(user, id, model).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// Deletes a single key through _DeleteKeys. NotFound is raised only after the configuration
    /// has already been saved without the key.
    /// </summary>
    public async Task DeleteKey(string user, string id, string key)
    {
        var result = (await _DeleteKeys(user, id, [key]).ConfigureAwait(false)).First();
        if (!result.deleted)
        {
            throw new EHubException(EHubError.NotFound);
        }
    }
    /// <summary>
    /// Works like _UpdateKeys: it removes names from a dictionary of the stored keys and saves the
    /// whole configuration, even when nothing was removed. Each result reports whether that name
    /// was present.
    /// </summary>
    public async Task<IEnumerable<(string key, bool deleted)>> _DeleteKeys(string user, string id, IEnumerable<string> keys)
    {
        var model = GetConfiguration(user, id)!;
        var ks = model.keys ?? new List<ConfigurationKey>();
        var dict = ks.ToDictionary(v => v.key);
        var result = new List<(string, bool)>();
        foreach (var key in keys)
        {
            bool deleted = dict.Remove(key);
            result.Add((key, deleted));
        }
        model.keys = dict.Values.ToList();
        var _ = await UpdateConfiguration(user, id, model);
        return result;
    }

    /// <summary>
    /// Applies key operations to in-memory copies of the configuration held by the map, then saves
    /// each touched configuration once. A final pass fills the results from the saved key lists.
    /// The map's using scope disposes the loaded documents after the batch finishes.
    /// </summary>
    public async Task<KeyBulkResponse> KeyBulkOperation(string user, string id, KeyBulkRequest bulkReq)
    {
        var bulkRes = new KeyBulkResponse { results = new List<DocResult<ConfigurationKey>>() };
        using var configMap = new KeyBulkOpeConfigMap(_repo);

        await _repo.InBatchAsync(context =>
        {
            foreach (var ope in bulkReq.operations)
            {
                var res = new DocResult<ConfigurationKey>() { ope = ope.ope, id = ope.id };

                switch (ope.ope)
                {
                    // Create appends only when the name is absent; an existing key is left
                    // unchanged and no error is raised.
                    case DocOperationType.Created:
                        {
                            var (model, idx) = configMap.GetKey(user, id, ope.id!, ope.rev);
                            if (idx < 0)
                            {
                                _modelService.SetupNewModel(ope.doc!, context.Modified, user);
                                model.keys ??= new List<ConfigurationKey>();
                                model.keys.Add(ope.doc!);
                            }
                            break;
                        }
                    case DocOperationType.Retrieved:
                        {
                            // Retrieve reads the stored configuration, so it does not see edits
                            // made earlier in this bulk request.
                            res.doc = GetKey(user, id, ope.id!);
                            break;
                        }
                    case DocOperationType.Updated:
                        {
                            var (model, idx) = configMap.GetKey(user, id, ope.id!, ope.rev);
                            // Update rebuilds the key from only its name and value, so other
                            // fields of the incoming document are not kept; the rebuilt key
                            // replaces the document on the operation.
                            var newKey = new ConfigurationKey { key = ope.id!, value = ope.doc!.value };
                            if (idx < 0)
                            {
                                model.keys ??= new List<ConfigurationKey>();
                                model.keys.Add(newKey);
                            }
                            else
                            {
                                model.keys[idx] = newKey;
                            }
                            ope.doc = newKey;
                            break;
                        }
                    case DocOperationType.Deleted:
                        {
                            var (model, idx) = configMap.GetKey(user, id, ope.id!, ope.rev);
                            if (idx >= 0)
                            {
                                // The removed key is stored on the operation; the result for a
                                // delete carries no document.
                                ope.doc = model.keys[idx];
                                model.keys.RemoveAt(idx);
                            }
                            break;
                        }
                    // Any other operation type ends the batch with NoPermission.
                    default:
                        {
                            throw new EHubException(EHubError.NoPermission);
                        }
                }
                bulkRes.results.Add(res);
            }
            // One save per cached configuration, with its modification time set to the batch time;
            // change entries are pushed once per configuration.
            foreach (var key in configMap.Keys)
            {
                var entry = configMap[key];
                entry.Item2.modified = context.Modified;
                var (repoResult, formerModel) = context.UpdateDocument(entry.Item1, entry.Item2);
                entry.Item3 = repoResult;
                var changes = entry.Item2.GetChangeForDocument(ChangeOperation.Updated, repoResult!, formerModel);
                _changeBuffer.Push(changes);
            }
            // Operations and results are paired by position, which holds because every operation
            // added exactly one result. A null revision skips the revision check when looking keys
            // up again.
            foreach (var (ope, res) in bulkReq.operations.Zip(bulkRes.results))
            {
                switch (ope.ope)
                {
                    case DocOperationType.Created:
                        {
                            var (model, idx) = configMap.GetKey(user, id, ope.id!, null);
                            res.doc = model.keys[idx];
                            res.repoResult = null;
                            break;
                        }
                    case DocOperationType.Updated:
                        {
                            var (model, idx) = configMap.GetKey(user, id, ope.id!, null);
                            res.doc = model.keys[idx];
                            res.repoResult = null;
                            break;
                        }
                    case DocOperationType.Deleted:
                        break;
                }
            }
        }).ConfigureAwait(false);
        return bulkRes;
    }

    /// <summary>
    /// Caches, per configuration id, the opened document, its model and a slot for a repository
    /// result, so repeated lookups in one batch share one loaded model. Dispose releases every
    /// cached document.
    /// </summary>
    public class BulkOpeConfigMap : Dictionary<string, (IDbDocument, ConfigurationResource, IDbOperationResult?)>, IDisposable
    {
        protected IConfigRepository configRepo;
        protected BulkOpeConfigMap(IConfigRepository configRepo)
        {
            this.configRepo = configRepo;
        }

        public void Dispose()
        {
            foreach ((string k, var v) in this)
            {
                v.Item1?.Dispose();
            }
        }

        /// <summary>
        /// The document is loaded only on the first request for an id. The ownership check runs on
        /// every call, including cached ones.
        /// </summary>
        public ConfigurationResource GetConfiguration(string user, string id)
        {
            if (!ContainsKey(id))
            {
                var doc = configRepo.GetDocument<ConfigurationResource>(id, false);
                Add(id, (doc.dbDoc, doc.model!, null));
            }
            var model = this[id].Item2;
            if (model.configurationType == ConfigurationType.System && model.user != user)
            {
                throw new EHubException(EHubError.NoPermission);
            }
            return model;
        }
    }

    public class KeyBulkOpeConfigMap : BulkOpeConfigMap
    {
        public KeyBulkOpeConfigMap(IConfigRepository configRepo) : base(configRepo)
        {
        }

        /// <summary>
        /// A non-empty configRev must equal the cached model's revision, which is the loaded one
        /// until the save. The index is -1 when the key list is null or lacks the name.
        /// </summary>
        public (ConfigurationResource model, int index) GetKey(string user, string id, string key, string? configRev)
        {
            var model = GetConfiguration(user, id);
            if (!string.IsNullOrEmpty(configRev) && configRev != model!.rev)
            {
                throw new EHubException(EHubError.Conflict, $"Revision '{configRev}' is not matched.");
            }
            int idx = model.keys?.FindIndex(x => x.key == key) ?? -1;
            return (model, idx);
        }
    }
}
