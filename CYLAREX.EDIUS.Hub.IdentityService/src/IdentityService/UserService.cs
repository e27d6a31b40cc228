/*
 * Manages User documents in the identity repository. Every write runs inside InBatchAsync: the
 * document is created, updated, patched or deleted through the batch context, and the resulting
 * Change record is pushed to the shared change buffer within the same batch. Reads and counts go
 * straight to the repository without a batch.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class UserService : IUserService
    {
        private readonly IIdentityRepository _repo;
        private readonly IChangeBuffer _changeBuffer;

        public UserService(IIdentityRepository repo, IChangeBuffer changeBuffer)
        {
            _repo = repo;
            _changeBuffer = changeBuffer;
        }

        /// <summary>
        /// A missing user is created with created and modified both set to the batch time. An
        /// existing user is rewritten only when the name has changed, and created is kept. With the
        /// same name, nothing is written and no change is pushed.
        /// </summary>
        public async Task UpdateUserAtSignInAsync(string id, string name)
        {
            await _repo.InBatchAsync(context => {
                // トランザクションの中で取得しているので、同一性を保証できます。
                using var doc = _repo.GetDocument<User>(id, true);
                if (doc?.model == null) {
                    var user = new User() { id = id, name = name, created = context.Modified, modified = context.Modified };
                    var ret = context.CreateDocument(user);
                    var changes = ChangeExtensions.GetChangeForDocument(user, ChangeOperation.Create, ret, null);
                    _changeBuffer.Push(changes);
                } else if (doc.model.name != name) {
                    // Built fresh rather than edited, so other fields of the stored user are not
                    // carried into the update.
                    var user = new User() { id = id, name = name, created = doc.model.created, modified = context.Modified };
                    // 退避しているとはいえ、直前に取得した量のモデルと違っているかもしれない。
                    // Model Operational Transformation (Model OT)
                    var ret = context.UpdateDocument(doc.dbDoc, user);
                    // The two parts returned by UpdateDocument are handed to the change record in
                    // order.
                    var changes = ChangeExtensions.GetChangeForDocument(user, ChangeOperation.Update, ret.Item1, ret.Item2);
                    _changeBuffer.Push(changes);
                }
            });
        }

        public async Task<User> GetUserAsync(string id)
        {
            using var doc = await _repo.GetDocumentAsync<User>(id, false);
            return doc.model;
        }

        public async Task<IEnumerable<User>> GetUsersAsync(int? startAt, int? maxResults)
        {
            // A null filter queries all users, and startAt and maxResults are passed through for
            // paging.
            var users = await _repo.QueryModelsAsync<User>(null, startAt, maxResults);
            return users;
        }

        public async Task<User> UpdateUserAsync(string id, User model)
        {
            // Rejects a null id, a null model, or a body whose id differs from the route id (e.g.
            // id "a" with model.id "b") before any batch starts.
            if (id == null || model == null || id != model.id) { throw new EHubException(EHubError.InvalidArg); }
            await _repo.InBatchAsync(context => {
                // トランザクションの中で取得しているので、同一性を保証できます。
                using var doc = _repo.GetDocument<User>(id, true);
                if (doc?.model == null) {
                    // A missing user is created from the supplied model as is, so this call is an
                    // upsert.
                    var ret = context.CreateDocument(model);
                    var changes = ChangeExtensions.GetChangeForDocument(model, ChangeOperation.Create, ret, null);
                    _changeBuffer.Push(changes);
                } else {
                    // 退避しているとはいえ、直前に取得した量のモデルと違っているかもしれない。
                    // Model Operational Transformation (Model OT)
                    var ret = context.UpdateDocument(doc.dbDoc, model);
                    var changes = ChangeExtensions.GetChangeForDocument(model, ChangeOperation.Update, ret.Item1, ret.Item2);
                    _changeBuffer.Push(changes);
                }
            });
            // Returns the caller's model, not a re-read of the stored document.
            return model;
        }

        public async Task<User> PatchUserAsync(string id, string rev, JsonElement patch)
        {
            // トランザクションの中で取得しているので、Patchを適用したモデルは必ず同一性が保証されています。
            // 競合が発生する際はここ以外の要求にコンフリクトする場合なのでどのような場合でも自動でリトライ
            // するのが望ましい。
            User model = null;
            // The patched model comes back as the third tuple part and is captured so it can be
            // returned after the batch completes.
            await _repo.InBatchAsync(context => {
                var ret = context.PatchDocument<User>(id, rev, patch);
                model = ret.Item3;
                var changes = ChangeExtensions.GetChangeForDocument(ret.Item3, ChangeOperation.Update, ret.Item1, ret.Item2);
                _changeBuffer.Push(changes);
            });
            return model;
        }

        public async Task DeleteUserAsync(string id)
        {
            await _repo.InBatchAsync(context => {
                // トランザクションの中で取得しているので、同一性を保証できます。
                var ret = context.DeleteDocument<User>(id);
                // The deleted model is the second part and is recorded with no later state.
                var changes = ChangeExtensions.GetChangeForDocument(ret.Item2, ChangeOperation.Delete, ret.Item1, null);
                _changeBuffer.Push(changes);
            });
        }

        public Task<CountResult> CountUsersAsync()
        {
            return _repo.CountAsync<User>(null);
        }

        public async Task<UserBulkResponse> UserBulkOperationAsync(UserBulkRequest bulkReq)
        {
            // Results come back in request order, one per operation, each echoing its ope and id;
            // all operations share one batch.
            var bulkRes = new UserBulkResponse() { results = new List<DocResult<User>>() };
            await _repo.InBatchAsync(context => {
                var pushChanges = new List<Change>();
                foreach (var operation in bulkReq.operations) {
                    var userResult = new DocResult<User>() { ope = operation.ope, id = operation.id };
                    switch (operation.ope) {
                    case DocOperationType.Get:
                        var doc = _repo.GetDocument<User>(operation.id, true);
                        // The handle is disposed right after the model is copied into the result.
                        using (doc.dbDoc) { userResult.doc = doc.model; }
                        break;
                    }
                    bulkRes.results.Add(userResult);
                }
                if (pushChanges.Count > 0) { _changeBuffer.Push(pushChanges); }
            }).ConfigureAwait(false);
            return bulkRes;
        }
    }
}
