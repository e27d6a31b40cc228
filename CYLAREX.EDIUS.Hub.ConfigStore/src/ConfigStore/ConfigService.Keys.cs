/*
 * Adds, edits and removes the keys held in a configuration document's keys list. CreateKey,
 * PatchKeys and UpdateKey each load the document inside a repository batch, check ownership,
 * change the in-memory list and write the whole document back through the batch context. The
 * plural helpers instead read through GetConfiguration, edit the list in a dictionary and save
 * through UpdateConfiguration. KeyBulkOperation runs many key operations in one batch, caching
 * each loaded document in a KeyBulkOpeConfigMap so each touched document is written once. Keys are
 * matched by their key string, so each key should appear only once in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public partial class ConfigService
    {
        /// <summary>
        /// Adds one new key to the configuration with the given id and returns the same model
        /// object after SetupNewModel has prepared it. If a key with the same key string already
        /// exists, the call fails with Conflict and nothing is added.
        /// </summary>
        public async Task<ConfigurationKey> CreateKey(string user, string id, ConfigurationKey model)
        {
            IDbOperationResult repoResult = null;
            ConfigurationResource formerModel = null;

            await _repo.InBatchAsync(context =>
            {
                using (var docResult = _repo.GetDocument<ConfigurationResource>(id, false))
                {
                    // Only User-type configurations are owner-checked: a caller whose name differs
                    // from the stored user gets NotAllowed, and every other type accepts any
                    // caller.
                    switch (docResult.model.configurationType)
                    {
                        case ConfigurationType.User:
                            if (docResult.model.user != user)
                            {
                                throw new EHubException(EHubError.NotAllowed);
                            }

                            break;
                    }

                    // Setup runs before the duplicate check, so the caller's model object is
                    // altered even when the call then fails with Conflict.
                    _modelService.SetupNewModel(model, context.Modified, user);

                    var existingKey = docResult.model.keys?.Find(x => (x.key == model.key));
                    if (existingKey != null)
                    {
                        throw new EHubException(EHubError.Conflict);
                    }

                    // A document stored without a keys list gets an empty one here, so the first
                    // key of a configuration can be added.
                    docResult.model.keys ??= new();
                    docResult.model.keys.Add(model);
                    // The configuration goes through MakeupModel with no former model and the
                    // batch time before the whole document, with its grown list, is written back.
                    _modelService.MakeupModel(docResult.model, null, context.Modified);
                    (repoResult, formerModel) = context.UpdateDocument(docResult.dbDoc, docResult.model);
                }
            });
            return model;
        }

        /// <summary>
        /// Applies an ordered list of upsert and remove patches to one configuration's keys in a
        /// single write. It returns the revision, modified time and full key list, and records the
        /// write as an Update change.
        /// </summary>
        public async Task<KeyArrayPatchResult> PatchKeys(string user, string id, KeyArrayPatchRequest patchReq)
        {
            KeyArrayPatchResult result = null;
            await _repo.InBatchAsync(context =>
            {
                using (var docResult = _repo.GetDocument<ConfigurationResource>(id, false))
                {
                    switch (docResult.model.configurationType)
                    {
                        case ConfigurationType.User:
                            if (docResult.model.user != user)
                            {
                                throw new EHubException(EHubError.NotAllowed);
                            }

                            break;
                    }
                    // A null or empty rev skips this check; any other value must equal the stored
                    // revision, or the whole request fails with Conflict before any patch is
                    // applied.
                    if (!string.IsNullOrEmpty(patchReq.rev) && docResult.model.rev != patchReq.rev) {
                        throw new EHubException(EHubError.Conflict, $"Revision '{patchReq.rev}' is not matched.");
                    }
                    // An empty or missing patch list is rejected with Conflict, so no write
                    // happens with nothing to change.
                    if (patchReq.patches == null || patchReq.patches.Count == 0) {
                        throw new EHubException(EHubError.Conflict);
                    }

                    // Patches apply in order, and a later patch sees earlier ones. For example,
                    // keys [a] with patches Upsert b, Remove a, Upsert a end as [b, a], with the
                    // final a appended after b.
                    foreach (var patch in patchReq.patches) {
                        if (patch.ope == ArrayPatchOperation.Upsert) {
                            docResult.model.keys ??= new();
                            // Upsert replaces the first entry with a matching key in place,
                            // keeping its position, and appends at the end when no entry matches.
                            var index = docResult.model.keys.FindIndex(x => (x.key == patch.value.key));
                            if (index >= 0) {
                                docResult.model.keys[index] = patch.value;
                            } else {
                                docResult.model.keys.Add(patch.value);
                            }
                        } else if (patch.ope == ArrayPatchOperation.Remove) {
                            // Remove drops every entry with that key and does nothing if the list
                            // or the key is missing. Only patch.value.key is read here.
                            docResult.model.keys?.RemoveAll(x => (x.key == patch.value.key));
                        }
                    }
                    // modified is set straight to the batch time; no MakeupModel call runs on this
                    // path, unlike in CreateKey and UpdateKey.
                    docResult.model.modified = context.Modified;

                    var saveResult = context.UpdateDocument(docResult.dbDoc, docResult.model);
                    result = new KeyArrayPatchResult() {
                        rev = docResult.model.rev,
                        modified = docResult.model.modified,
                        results = docResult.model.keys,
                    };

                    // The change is built from the write result and the former model that
                    // UpdateDocument returned, then buffered.
                    var changes = docResult.model.GetChangeForDocument(ChangeOperation.Update, saveResult.dbOperationResult, saveResult.formerModel);
                    _changeBuffer.Push(changes);
                }
            }).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Returns the key that matches exactly, or null when none does. A null or empty key makes
        /// _GetKeys return the whole list, so the configuration's first key comes back.
        /// </summary>
        public ConfigurationKey GetKey(string user, string id, string key)
        {
            var keys = _GetKeys(user, id, key, false);
            if (keys.Count() <= 0)
            {
                return null;
            }
            return keys.First();
        }

        /// <summary>
        /// Lists a configuration's keys: all of them, those equal to key, or those starting with
        /// key when keyStartsWith is true. The owner check comes from GetConfiguration.
        /// </summary>
        public IEnumerable<ConfigurationKey> _GetKeys(string user, string id, string key, bool keyStartsWith)
        {
            var config = GetConfiguration(user, id);
            var allKeys = config.keys ?? new List<ConfigurationKey>();
            // A null or empty key means no filter. For example, key "" with keyStartsWith true
            // returns every key.
            if (string.IsNullOrEmpty(key))
            {
                return allKeys;
            }

            var retKeys = new List<ConfigurationKey>();
            foreach (var a in allKeys)
            {
                if (keyStartsWith)
                {
                    // The prefix match is case-sensitive: "ui." matches "ui.theme" but not
                    // "UI.theme".
                    if (a.key.StartsWith(key)) {
                        retKeys.Add(a);
                    }
                }
                else
                {
                    if (a.key == key) {
                        retKeys.Add(a);
                    }
                }
            }

            return retKeys;
        }

        /// <summary>
        /// Replaces the entry whose key string equals the key argument, or appends the model when
        /// none matches. It returns the model together with true when the model was appended.
        /// </summary>
        public async Task<(ConfigurationKey, bool)> UpdateKey(string user, string id, string key, ConfigurationKey model)
        {
            IDbOperationResult repoResult = null;
            ConfigurationResource formerModel = null;
            bool created = false;

            await _repo.InBatchAsync(context =>
            {
                using (var docResult = _repo.GetDocument<ConfigurationResource>(id, false))
                {
                    switch (docResult.model.configurationType)
                    {
                        case ConfigurationType.User:
                            if (docResult.model.user != user)
                            {
                                throw new EHubException(EHubError.NotAllowed);
                            }

                            break;
                    }

                    // keyIndex is null when the document has no keys list and -1 when the list
                    // lacks the key; both cases lead to the append branch.
                    int? keyIndex = docResult.model.keys?.FindIndex(x => x.key == key);

                    // The model is stored as given on both paths, so its own key field, not the
                    // key argument, decides how later lookups find it.
                    if (!keyIndex.HasValue || keyIndex.Value < 0)
                    {
                        _modelService.SetupNewModel(model, context.Modified, user);
                        docResult.model.keys ??= new();
                        docResult.model.keys.Add(model);
                        created = true;
                    }
                    else
                    {
                        // The stored entry is passed to MakeupModel as the former model and is
                        // then overwritten in place, so the key keeps its position in the list.
                        _modelService.MakeupModel(model, docResult.model.keys[keyIndex.Value], context.Modified);
                        docResult.model.keys[keyIndex.Value] = model;
                        created = false;
                    }
                    // The configuration is passed to MakeupModel as both the new and the former
                    // model, with the batch time, before the document is written.
                    _modelService.MakeupModel(docResult.model, docResult.model, context.Modified);
                    (repoResult, formerModel) = context.UpdateDocument(docResult.dbDoc, docResult.model);
                }
            });
            return (model, created);
        }

        /// <summary>
        /// Upserts many keys in one save, pairing each input with true when it was added rather
        /// than replaced. For example, stored a, b with inputs b, c gives (b, false), (c, true) and
        /// stored keys a, b, c.
        /// </summary>
        public async Task<IEnumerable<(ConfigurationKey, bool)>> _UpdateKeys(string user, string id, IEnumerable<ConfigurationKey> keys)
        {
            var config = GetConfiguration(user, id);
            var allKeys = config.keys ?? new List<ConfigurationKey>();
            // ToDictionary throws ArgumentException if the stored list repeats a key.
            var dict = allKeys.ToDictionary(x => x.key);
            var result = new List<(ConfigurationKey, bool)>();
            foreach (var newkey in keys)
            {
                // TryAdd returns false when the key exists, and only then is the entry
                // overwritten. A key repeated within the input reports true the first time and
                // false the second.
                var created = dict.TryAdd(newkey.key, newkey);
                if (!created)
                {
                    dict[newkey.key] = newkey;
                }
                result.Add((newkey, created));
            }
            // The rebuilt list replaces the whole keys list, and the configuration is saved
            // through UpdateConfiguration, which opens its own batch and repeats the owner check.
            config.keys = dict.Values.ToList();
            var _result = await UpdateConfiguration(user, id, config).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Deletes one key and raises NotFound when the key was absent. The save inside _DeleteKeys
        /// runs before that check, so the configuration is written even then.
        /// </summary>
        public async Task DeleteKey(string user, string id, string key)
        {
            var results = await _DeleteKeys(user, id, new string[] { key }).ConfigureAwait(false);
            if (!results.First().Item2)
            {
                throw new EHubException(EHubError.NotFound);
            }
        }

        /// <summary>
        /// Removes each named key and reports for each name whether it was removed; absent or
        /// repeated names report false. For example, stored a, b with names a, a, c gives (a,
        /// true), (a, false), (c, false).
        /// </summary>
        public async Task<IEnumerable<(string, bool)>> _DeleteKeys(string user, string id, IEnumerable<string> keys)
        {
            var config = GetConfiguration(user, id);
            var allKeys = config.keys ?? new List<ConfigurationKey>();
            var dict = allKeys.ToDictionary(x => x.key);
            var result = new List<(string, bool)>();
            foreach (var deletedKey in keys)
            {
                bool deleted = dict.Remove(deletedKey);
                result.Add((deletedKey, deleted));
            }
            config.keys = dict.Values.ToList();
            var _result = await UpdateConfiguration(user, id, config);
            return result;
        }

        /// <summary>
        /// Runs Create, Get, Update and Delete key operations against one configuration in a single
        /// batch; each operation's id is a key name and its rev a configuration revision. A first
        /// pass edits the cached document, then each cached document is written once, then a second
        /// pass fills the results. Find or any other type throws NotAllowed.
        /// </summary>
        public async Task<KeyBulkResponse> KeyBulkOperation(string user, string id, KeyBulkRequest bulkReq)
        {
            var bulkRes = new KeyBulkResponse() {
                results = new List<DocResult<ConfigurationKey>>(),
            };
            // The using block encloses the awaited batch, so the cached documents are disposed
            // only after the batch has finished.
            using (var configMap = new KeyBulkOpeConfigMap(_repo)) {
                await _repo.InBatchAsync(context =>
                {
                    foreach (var ope in bulkReq.operations) {
                        var r = new DocResult<ConfigurationKey> {
                            ope = ope.ope,
                            id = ope.id,
                        };
                        switch (ope.ope) {
                        case DocOperationType.Create: {
                                // Create leaves an existing key untouched, so creating a key that
                                // already exists changes nothing, and its result shows the stored
                                // key.
                                var (config, i) = configMap.GetKey(user, id, ope.id, ope.rev);
                                if (i < 0) {
                                    _modelService.SetupNewModel(ope.doc, context.Modified, user);
                                    config.keys ??= new();
                                    config.keys.Add(ope.doc);
                                }
                            }
                            break;
                        case DocOperationType.Get:
                            // Get reads through GetConfiguration rather than the map, so it runs
                            // the owner check again and returns null for a missing key.
                            r.doc = GetKey(user, id, ope.id);
                            break;
                        case DocOperationType.Update: {
                                var (config, i) = configMap.GetKey(user, id, ope.id, ope.rev);
                                // Update builds a fresh key from the operation id and only the
                                // value of the given doc, so the doc's other fields are not kept.
                                // ope.doc is then replaced by this model.
                                var model = new ConfigurationKey() {
                                    key = ope.id,
                                    value = ope.doc.value,
                                };
                                if (i < 0) {
                                    config.keys ??= new();
                                    config.keys.Add(model);
                                } else {
                                    config.keys[i] = model;
                                }
                                ope.doc = model;
                            }
                            break;
                        case DocOperationType.Delete: {
                                var (config, i) = configMap.GetKey(user, id, ope.id, ope.rev);
                                // Deleting a missing key does nothing and raises no error; when
                                // the key is present, the removed entry is kept in ope.doc.
                                if (i >= 0) {
                                    ope.doc = config.keys[i];
                                    config.keys.RemoveAt(i);
                                }
                            }
                            break;
                        default:
                            throw new EHubException(EHubError.NotAllowed);
                        }
                        bulkRes.results.Add(r);
                    }

                    // Each document the map loaded is written once, even when its operations
                    // changed nothing, as with a Create of an existing key; the write results are
                    // discarded.
                    foreach (var id in configMap.Keys) {
                        var (dbDoc, config, _) = configMap[id];
                        (_, _)  = context.UpdateDocument(dbDoc, config);
                    }

                    // The first pass adds one result per operation in order, so Zip pairs each
                    // operation with its own result by position.
                    foreach (var (ope, r) in bulkReq.operations.Zip(bulkRes.results)) {
                        switch (ope.ope) {
                        case DocOperationType.Create: {
                                // A null rev skips the revision check, which already ran in the
                                // first pass. A key that a later operation deleted is no longer
                                // there, and the result shows the operation's own doc.
                                var (config, i) = configMap.GetKey(user, id, ope.id, null);
                                r.doc = i < 0 ? ope.doc : config.keys[i];
                                r.repoResult = null;
                            }
                            break;
                        case DocOperationType.Update: {
                                var (config, i) = configMap.GetKey(user, id, ope.id, null);
                                r.doc = i < 0 ? ope.doc : config.keys[i];
                                r.repoResult = null;
                            }
                            break;
                        // Delete and Get results keep what the first pass set, so a Delete result
                        // carries no doc.
                        case DocOperationType.Delete:
                            break;
                        default:
                            break;
                        }
                    }
                }).ConfigureAwait(false);
                return bulkRes;
            }
        }

        /// <summary>
        /// Caches configuration documents by id for one bulk request, so each is read once and
        /// later edits land on the same in-memory model. An entry holds the database document, its
        /// model and a result slot that this code leaves null.
        /// </summary>
        public class BulkOpeConfigMap : Dictionary<string, (IDbDocument dbDoc, ConfigurationResource model, IDbOperationResult repoResult)>, IDisposable
        {
            protected IConfigRepository configRepo;

            protected BulkOpeConfigMap(IConfigRepository configRepo)
            {
                this.configRepo = configRepo;
            }

            /// <summary>
            /// Disposes each cached database document that implements IDisposable; the models are
            /// left alone.
            /// </summary>
            public void Dispose()
            {
                foreach (var (id, (dbDoc, _, _)) in this)
                {
                    if (dbDoc is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
            }

            /// <summary>
            /// Loads the document on first use and applies the owner rule on every call, so a
            /// User-type configuration of another user throws NotAllowed each time it is reached.
            /// </summary>
            public ConfigurationResource GetConfiguration(string user, string id)
            {
                // The document is cached before the owner check, so a refused document is still
                // disposed with the map.
                if (!ContainsKey(id)) {
                    var c = configRepo.GetDocument<ConfigurationResource>(id, false);
                    Add(id, (c.dbDoc, c.model, null));
                }
                var model = this[id].model;
                if (model.configurationType == ConfigurationType.User && model.user != user) {
                    throw new EHubException(EHubError.NotAllowed);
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
            /// Returns the cached configuration and the key's index, or -1 when the key or the
            /// whole keys list is missing.
            /// </summary>
            public (ConfigurationResource, int) GetKey(string user, string id, string key, string configRev)
            {
                var config = GetConfiguration(user, id);
                // The revision is compared with the cached model, which earlier operations in the
                // same request may already have edited; a null or empty configRev skips the check.
                if (!string.IsNullOrEmpty(configRev) && configRev != config.rev) {
                    throw new EHubException(EHubError.Conflict, $"Revision '{configRev}' is not matched.");
                }
                var i = config.keys != null ? config.keys.FindIndex(x => x.key == key) : -1;
                return (config, i);
            }
        }
    }
}
