/*
 * Handles user records in the identity repository: reads, counts, paging, create-or-update, JSON
 * patch, delete and bulk requests. Every write runs inside a repository batch callback, and within
 * it the service performs the document operation and then pushes a change record built from the
 * operation result and the former document to the shared change buffer. Sign-in updates create a
 * missing user or rename an existing one, with timestamps taken from the batch context.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;


namespace CYLAREX.EDIUS.Hub
{
    public class UserService : IUserService
    {
        private readonly IIdentityRepository _repo;
        private readonly IChangeBuffer _changeBuffer;

        public UserService(
            IIdentityRepository repo,
            IChangeBuffer changeBuffer
            )
        {
            _repo = repo;
            _changeBuffer = changeBuffer;
        }

        /// <summary>
        /// A user whose stored name already matches gets no write and no change record.
        /// </summary>
        public async Task UpdateUserAtSignInAsync(string id, string name)
        {
            await _repo.InBatchAsync(context =>
            {
                using (var docRes = _repo.GetDocument<User>(id, true))
                {
                    // Covers both a missing document result and a result without a model.
                    if (docRes?.model is null)
                    {
                        var docuCreating = new User()
                        {
                            id = id,
                            name = name,
                            created = context.Modified,
                            modified = context.Modified
                        };
                        var opeRes = context.CreateDocument(docuCreating);
                        var changes = docuCreating.GetChangeForDocument(ChangeOperation.create, opeRes, null);
                        _changeBuffer.Push(changes);
                    }
                    else if (docRes.model.name != name)
                    {
                        // The replacement keeps the stored creation time and takes the new
                        // modification time from the batch context; it is built from only these
                        // four fields.
                        var docuModifying = new User()
                        {
                            id = id,
                            name = name,
                            created = docRes.model.created,
                            modified = context.Modified
                        };
                        var (opeRes, formerDoc) = context.UpdateDocument(docRes.dbDoc, docuModifying);
                        var changes = docuModifying.GetChangeForDocument(ChangeOperation.update, opeRes, formerDoc);
                        _changeBuffer.Push(changes);
                    }
                }
            });
        }

        public async Task<User> GetUserAsync(string id)
        {
            // The document result is disposed once the model has been read from it.
            using (var docRes = await _repo.GetDocumentAsync<User>(id))
            {
                return docRes.model;
            }
        }

        public async Task<IEnumerable<User>> GetUsersAsync(int? startAt, int? maxResults)
        {
            // Passes null as the query expression; startAt and maxResults go through unchanged,
            // null included.
            var users = await _repo.QueryModelsAsync<User>(null, startAt, maxResults);
            return users;
        }

        public async Task<User> UpdateUserAsync(string id, User model)
        {
            // Validation runs before any repository work; e.g. id "a" with model.id "b" throws
            // IncompleteRequest.
            if (id == null ||
                model == null ||
                id != model.id)
            {
                throw new EHubException(EHubError.IncompleteRequest);
            }

            await _repo.InBatchAsync(context =>
            {
                using (var docRes = _repo.GetDocument<User>(id, true))
                {
                    if (docRes?.model is null)
                    {
                        // Unlike sign-in, the model is stored exactly as the caller sent it; no
                        // timestamps are set here.
                        var opeRes = context.CreateDocument(model);
                        var changes = model.GetChangeForDocument(ChangeOperation.create, opeRes, null);
                        _changeBuffer.Push(changes);
                    }
                    else
                    {
                        var (opeRes, formerDoc) = context.UpdateDocument(docRes.dbDoc, model);
                        var changes = model.GetChangeForDocument(ChangeOperation.update, opeRes, formerDoc);
                        _changeBuffer.Push(changes);
                    }
                }
            });

            // Returns the caller's model object, not a reread of the stored document.
            return model;
        }

        public async Task<User> PatchUserAsync(string id, string rev, JsonElement patch)
        {
            // Assigned inside the batch callback, so it holds the patched user only after the
            // batch has been awaited.
            User model = null;
            await _repo.InBatchAsync(context =>
            {
                var (opeRes, formerDoc, modified) = context.PatchDocument<User>(id, rev, patch);
                model = modified;
                var changes = modified.GetChangeForDocument(ChangeOperation.update, opeRes, formerDoc);
                _changeBuffer.Push(changes);
            });

            return model;
        }

        public async Task DeleteUserAsync(string id)
        {
            await _repo.InBatchAsync(context =>
            {
                var (opeRes, formerDoc) = context.DeleteDocument<User>(id);
                // The delete change is built from the document as it was before deletion.
                var changes = formerDoc.GetChangeForDocument(ChangeOperation.delete, opeRes);
                _changeBuffer.Push(changes);
            });
        }

        public Task<CountResult> CountUsersAsync()
        {
            return _repo.CountAsync<User>();
        }
        public async Task<UserBulkResponse> UserBulkOperationAsync(UserBulkRequest bulkReq)
        {
            var bulkRes = new UserBulkResponse() { results = new List<DocResult<User>>() };

            // The continuation after the batch may resume on any thread, since the captured
            // context is not used.
            await _repo.InBatchAsync(context =>
            {
                var changes = new List<Change>();

                // Results follow the order of bulkReq.operations; only read fills doc, and every
                // other operation type gets an entry carrying just its ope and id.
                foreach (var operation in bulkReq.operations)
                {
                    var resultOpe = new DocResult<User>() { ope = operation.ope, id = operation.id };
                    switch (operation.ope)
                    {
                        case DocOperationType.read:
                            using (var docRes = _repo.GetDocument<User>(operation.id, true))
                            {
                                resultOpe.doc = docRes.model;
                            }
                            break;
                        default:
                            break;
                    }
                    bulkRes.results.Add(resultOpe);
                }

                if (changes.Count > 0)
                {
                    _changeBuffer.Push(changes);
                }
            }).ConfigureAwait(false);

            return bulkRes;
        }
    }
}
