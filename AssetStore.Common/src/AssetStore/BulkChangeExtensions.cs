/*
 * Turns a completed bulk request and its response into change records. Operations and results are
 * paired by position, and each operation type is mapped to a change kind. Consecutive operations
 * of the same kind are collected into parallel lists of models, former documents, ids and
 * repository results, which are handed to GetChanges as one group.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    public static class BulkChangeExtensions {

        /// <summary>
        /// Example: Create, Create, Get, Delete, Create. Get adds nothing, so GetChanges runs for
        /// the two creates, then the delete, then the last create, and each call extends the same
        /// changes list.
        /// </summary>
        public static List<Change> GetBulkChanges<T>(this BulkRequest<T> bulkReq, BulkResponse<T> bulkRes) where T : class, IIDHolder {
            var changes = new List<Change>();
            ChangeOperation? chOpe = null;
            var repoResults = new List<IDbOperationResult>();
            var models = new List<T>();
            var formers = new List<T>();
            var ids = new List<string>();
            // Zip pairs by position and stops at the shorter sequence, so surplus operations or
            // results are ignored.
            foreach (var (opDocOpe, resDocRes) in bulkReq.GetDocOperations().Zip(bulkRes.results, (first, second) => (first, second))) {
                var docPairs = opDocOpe.docs.SafeZip(resDocRes.docs).ToList();
                var docRepoResults = resDocRes.repoResults;
                ChangeOperation? docChOpe = null;
                switch (opDocOpe.ope) {
                    case DocOperationType.Create:
                        docChOpe = ChangeOperation.Create;
                        break;
                    case DocOperationType.Update:
                        // An upsert that created the document counts as Create; a false or null
                        // created flag counts as Update.
                        if (resDocRes.created ?? false) {
                            docChOpe = ChangeOperation.Create;
                        } else {
                            docChOpe = ChangeOperation.Update;
                        }
                        break;
                    case DocOperationType.Patch:
                        docChOpe = ChangeOperation.Update;
                        break;
                    case DocOperationType.Delete:
                        docChOpe = ChangeOperation.Delete;
                        break;
                    case DocOperationType.FindOrCreate:
                        // FindOrCreate records a change only if some repository result reports a
                        // modification. Otherwise docChOpe stays null and the operation is
                        // skipped.
                        if (resDocRes.repoResults.Any(x => x.Modified)) {
                            if (resDocRes.created ?? false) {
                                docChOpe = ChangeOperation.Create;
                            } else {
                                docChOpe = ChangeOperation.Update;
                                // For updates found rather than created, only pairs with both a
                                // former and a new document are kept, with their repository results.
                                docRepoResults = resDocRes.repoResults.Where((r, i) => i < docPairs.Count && docPairs[i].Item1 != null && docPairs[i].Item2 != null).ToList();
                                docPairs = docPairs.Where(x => x.Item1 != null && x.Item2 != null).ToList();
                            }
                        }
                        break;
                    case DocOperationType.Get:
                    default:
                        break;
                }

                if (docChOpe != null) {
                    // A change of kind flushes the collected group first. The four lists stay
                    // index-aligned: entry n of each describes the same document.
                    if (chOpe != null && chOpe != docChOpe) {
                        changes = models.GetChanges(chOpe.Value, repoResults, ids, formers, changes);
                        repoResults = new List<IDbOperationResult>();
                        models = new List<T>();
                        formers = new List<T>();
                        ids = new List<string>();
                    }
                    chOpe = docChOpe;

                    // Alias documents are added ahead of the operation's own documents, each with
                    // a null former.
                    if (resDocRes.alias != null) {
                        resDocRes.aliasRepoResults.ForEach(x => repoResults.Add(x));
                        resDocRes.alias.ForEach(x => {
                            models.Add(x);
                            formers.Add(null);
                            ids.Add(x.id);
                        });
                    }

                    // Multi-document results add one entry per former/new pair. Otherwise the
                    // single result is used, with the response doc preferred over the request doc
                    // as the model and the request doc as the former.
                    if (docPairs.Count > 0) {
                        docRepoResults.ForEach(x => repoResults.Add(x));
                        docPairs.ForEach(x => {
                            models.Add(x.Item2);
                            formers.Add(x.Item1);
                            ids.Add(x.Item2.id);
                        });
                    } else {
                        repoResults.Add(resDocRes.repoResult);
                        models.Add(resDocRes.doc ?? opDocOpe.doc);
                        formers.Add(opDocOpe.doc);
                        ids.Add(resDocRes.id);
                    }
                }
            }

            // Flushes the last open group; if no operation produced a change, the list is returned
            // empty.
            if (chOpe != null) {
                changes = models.GetChanges(chOpe.Value, repoResults, ids, formers, changes, null);
            }

            return changes;
        }
    }
}
