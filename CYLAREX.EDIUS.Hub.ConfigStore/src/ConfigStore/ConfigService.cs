/*
 * Creates, reads, queries, updates, patches and deletes whole configuration documents. Each public
 * write runs in a repository batch and pushes its change records to the change buffer from inside
 * the batch callback. Single-document reads and writes allow a User-type configuration only for
 * the user stored on it, while other types accept any caller. The underscore helpers take the
 * batch context, so ConfigurationBulkOperation can run many operations in one batch and push all
 * their changes once.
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
    /// <summary>
    /// The Configuration Store
    /// </summary>
    public partial class ConfigService : IConfigService
    {
        readonly IConfigRepository _repo;
        readonly IModelService _modelService;
        /// <summary>
        /// Every write in this class pushes its change records here; reads push nothing.
        /// </summary>
        readonly IChangeBuffer _changeBuffer;

        public ConfigService(IConfigRepository repo, IModelService modelService, IChangeBuffer changeBuffer)
        {
            _repo = repo;
            _modelService = modelService;
            _changeBuffer = changeBuffer;
        }

        static string GetDefaultWorkspace()
        {
            return "default";
        }

        static bool IsDefaultWorkspace(string workspace)
        {
            return workspace == GetDefaultWorkspace();
        }

        static string GetSystemUser()
        {
            return "system";
        }

        static bool IsSystemUser(string user)
        {
            return user == GetSystemUser();
        }

        #region Changes and notifications

        private void MakeupAfterGet(ConfigurationResource model)
        {
            var user = model.user;
            var classId = model.classId;
            var workspace = model.workspace;
        }

        #endregion

        #region create configuration

        (ConfigurationResource, List<Change>) _CreateConfiguration(string user, ConfigurationResource model, IBatchContext context)
        {
            // SetupNewModel prepares the model with the batch time and user before CreateDocument,
            // and the caller's object itself is returned as the new configuration.
            _modelService.SetupNewModel(model, context.Modified, user);
            var repoResult = context.CreateDocument(model);
            MakeupAfterGet(model);
            var changes = model.GetChangeForDocument(ChangeOperation.Create, repoResult, null, null, null, null);
            return (model, changes);
        }

        /// <summary>
        /// Creates one configuration in its own batch and returns the prepared model; its Create
        /// change is pushed inside the batch callback.
        /// </summary>
        public async Task<ConfigurationResource> CreateConfiguration(string user, ConfigurationResource model)
        {
            ConfigurationResource res = null;
            await _repo.InBatchAsync(context =>
            {
                var (newmodel, changes) = _CreateConfiguration(user, model, context);
                res = newmodel;
                _changeBuffer.Push(changes);
            });
            return res;
        }

        #endregion

        #region get configuration

        /// <summary>
        /// Reads one configuration by id and applies the owner rule. If the read yields no model,
        /// null is returned without any check.
        /// </summary>
        private ConfigurationResource _GetConfiguration(string user, string id, bool allowNotFound = false)
        {
            var doc = _repo.GetDocument<ConfigurationResource>(id, allowNotFound);
            if (doc.model != null)
            {
                switch (doc.model.configurationType)
                {
                    case ConfigurationType.User:
                        if (doc.model.user != user) {
                            throw new EHubException(EHubError.NotAllowed); }
                        break;
                }

                MakeupAfterGet(doc.model);
            }

            return doc.model;
        }

        public ConfigurationResource GetConfiguration(string user, string id)
        {
            return _GetConfiguration(user, id);
        }

        #endregion

        #region get configurations

        private IEnumerable<ConfigurationResource> _GetConfigurations(string user, ConfigurationType? configurationType, string classId, string workspace)
        {
            // Filtering by user, type, class and workspace is left to the query; no owner check
            // runs on the results here.
            var docs = _repo.QueryModels<ConfigurationResource>(QueryExpression.Config(user, configurationType, classId, workspace));
            return docs;
        }

        public IEnumerable<ConfigurationResource> GetConfigurations(string user, ConfigurationType? configurationType, string classId, string workspace)
        {
            return _GetConfigurations(user, configurationType, classId, workspace);
        }

        #endregion

        #region update configuration

        /// <summary>
        /// The incoming model replaces the stored document as a whole, after MakeupModel has been
        /// given it, the stored model and the batch time. The change pairs the write result with
        /// the former model.
        /// </summary>
        private (ConfigurationResource, List<Change>) _UpdateConfiguration(string user, string id, ConfigurationResource model, IBatchContext context)
        {
            // All steps run inside this using block, so the stored document is disposed only after
            // the write and the change have been built.
            using (var docResult = _repo.GetDocument<ConfigurationResource>(id, false))
            {
                switch (docResult.model.configurationType)
                {
                    case ConfigurationType.User:
                        if (docResult.model.user != user) {
                            throw new EHubException(EHubError.NotAllowed); }
                        break;
                }

                _modelService.MakeupModel(model, docResult.model, context.Modified);

                var saveResult = context.UpdateDocument(docResult.dbDoc, model);

                MakeupAfterGet(model);

                var changes = model.GetChangeForDocument(ChangeOperation.Update, saveResult.dbOperationResult, saveResult.formerModel);

                return (model, changes);
            }
        }

        /// <summary>
        /// Updates one configuration in its own batch and returns the model that was written.
        /// </summary>
        public async Task<ConfigurationResource> UpdateConfiguration(string user, string id, ConfigurationResource model)
        {
            ConfigurationResource res = null;
            await _repo.InBatchAsync(context =>
            {
                var (newModel, changes) = _UpdateConfiguration(user, id, model, context);
                res = newModel;
                _changeBuffer.Push(changes);
            });
            return res;
        }
        
        /// <summary>
        /// Applies a JSON patch to one configuration at the given revision and returns the patched
        /// model that the batch context produced.
        /// </summary>
        public async Task<ConfigurationResource> PatchConfiguration(string user, string id, string rev, JsonElement patch)
        {
            IDbOperationResult repoResult = null;
            ConfigurationResource formerModel = null;
            ConfigurationResource model = null;
            await _repo.InBatchAsync(context =>
            {
                // The result is discarded; the call runs only for its owner check, which throws
                // NotAllowed before any patch is applied.
                _GetConfiguration(user, id, false);
                (repoResult, formerModel, model) = context.PatchDocument<ConfigurationResource>(id, rev, patch);
                var changes = model.GetChangeForDocument(ChangeOperation.Update, repoResult, formerModel);
                _changeBuffer.Push(changes);
            }).ConfigureAwait(false);
            MakeupAfterGet(model);
            return model;
        }

        #endregion

        #region delete configuration

        /// <summary>
        /// Checks ownership on the stored document, deletes it through the batch context and
        /// returns a Delete change built from the model that the deletion returned.
        /// </summary>
        private List<Change> _DeleteConfiguration(string user, string id, IBatchContext context)
        {
            using (var docResult = _repo.GetDocument<ConfigurationResource>(id, false))
            {
                switch (docResult.model.configurationType)
                {
                    case ConfigurationType.User:
                        if (docResult.model.user != user) {
                            throw new EHubException(EHubError.NotAllowed);
                        }
                        break;
                }

                var (repoResult, deletedModel) = context.DeleteDocument<ConfigurationResource>(id);
                var changes = deletedModel.GetChangeForDocument(ChangeOperation.Delete, repoResult, null);
                return changes;
            }
        }

        public async Task DeleteConfiguration(string user, string id)
        {
            await _repo.InBatchAsync(context =>
            {
                var changes = _DeleteConfiguration(user, id, context);
                _changeBuffer.Push(changes);
            });
        }

        #endregion

        /// <summary>
        /// Runs a list of configuration operations in one batch and returns one result per
        /// operation in request order. Changes from creates, updates and deletes are collected and
        /// pushed once after the loop, so if any operation throws, none of the request's changes
        /// are buffered.
        /// </summary>
        public async Task<ConfigurationBulkResponse> ConfigurationBulkOperation(string user, ConfigurationBulkRequest bulkReq)
        {
            var bulkRes = new ConfigurationBulkResponse() {
                results = new List<DocResult<ConfigurationResource>>(),
            };
            await _repo.InBatchAsync(context =>
            {
                var changes = new List<Change>();
                foreach (var ope in bulkReq.operations) {
                    var r = new DocResult<ConfigurationResource> {
                        ope = ope.ope,
                        id = ope.id,
                    };
                    // CreateConfiguration, GetConfiguration, UpdateConfiguration, DeleteConfiguration
                    switch (ope.ope) {
                    case DocOperationType.Create: {
                            var (newModel, _changes) = _CreateConfiguration(user, ope.doc, context);
                            r.doc = newModel;
                            // The result id is taken from the returned model, so a Create result
                            // carries the new configuration's id rather than the request's id.
                            r.id = r.doc.id;
                            changes.AddRange(_changes);
                        }
                        break;
                    case DocOperationType.Get:
                        r.doc = _GetConfiguration(user, ope.id, false);
                        break;
                    case DocOperationType.Update: {
                            var (newModel, _changes) = _UpdateConfiguration(user, ope.id, ope.doc, context);
                            r.doc = newModel;
                            r.id = r.doc.id;
                            changes.AddRange(_changes);
                        }
                        break;
                    case DocOperationType.Delete: {
                            var _changes = _DeleteConfiguration(user, ope.id, context);
                            changes.AddRange(_changes);
                        }
                        break;
                    // Find fills docs and the matching ids instead of doc. An operation type not
                    // handled here adds a result holding only its type and id.
                    case DocOperationType.Find:
                        r.docs = _GetConfigurations(user, ope.configurationType, ope.classId, ope.workspace).ToList();
                        r.ids = r.docs.Select(x => x.id).ToList();
                        break;
                    }
                    bulkRes.results.Add(r);
                }

                _changeBuffer.Push(changes);
            }).ConfigureAwait(false);
            return bulkRes;
        }
    }
}
