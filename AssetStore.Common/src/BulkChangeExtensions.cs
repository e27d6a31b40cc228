/*
 * Turns the per-operation results of a bulk request into a list of change records. Request
 * operations and response results are paired by position. Each pair is classified as Create,
 * Update or Delete, or skipped. Consecutive pairs with the same classification are gathered into
 * shared lists of repository results, new models, former models and ids. When the classification
 * changes, and once at the end, these lists are flushed through GetChanges. The changes list is
 * threaded through every flush.
 */
using System.Collections.Generic;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public static class BulkChangeExtensions
    {
        public static List<Models.Change> GetBulkChanges<T>(this BulkRequest<T> bulkReq, BulkResponse<T> bulkRes) where T : class, IIDHolder
        {
            List<Models.Change> changes = new List<Models.Change>();
            // Holds the kind of the run being accumulated; null means no change-producing
            // operation has been seen yet.
            ChangeOperation? currentChangeOperation = null;
            List<IDbOperationResult> repoResults = new List<IDbOperationResult>();
            List<T> models = new List<T>();
            List<T> formers = new List<T>();
            List<string> ids = new List<string>();
            // Zip stops at the shorter sequence, so request operations without a matching response
            // result are ignored.
            foreach (var x in bulkReq.GetDocOperations().Zip(bulkRes.results, (first, second) => (first, second)))
            {
                var (docOpe, docRes) = x;
                // Each pair holds the former document from the request (t1) and the resulting
                // document from the response (t2).
                var docOpeDocsDocResDocsZip = docOpe.docs.SafeZip(docRes.docs).ToList();
                var docResRepoResults = docRes.repoResults;
                ChangeOperation? changeOpe = null;
                switch (docOpe.ope)
                {
                    case DocOperationType.Create:
                        changeOpe = ChangeOperation.Create;
                        break;
                    case DocOperationType.Update:
                        // An Update that the response reports as having created the document is
                        // recorded as a Create.
                        if (docRes.created == true)
                            changeOpe = ChangeOperation.Create;
                        else
                            changeOpe = ChangeOperation.Update;
                        break;
                    case DocOperationType.Patch:
                        changeOpe = ChangeOperation.Update;
                        break;
                    case DocOperationType.Delete:
                        changeOpe = ChangeOperation.Delete;
                        break;
                    case DocOperationType.FindOrCreate:
                        // FindOrCreate produces a change only when at least one repository result
                        // reports a modification; otherwise changeOpe stays null and the pair is
                        // skipped like a Get.
                        if (docRes.repoResults.Any(x => x.Modified))
                        {
                            if (docRes.created == true)
                                changeOpe = ChangeOperation.Create;
                            else
                            {
                                changeOpe = ChangeOperation.Update;
                                // Filters repoResults by index against the unfiltered pairs so the
                                // two lists stay aligned. This must run before the next line
                                // replaces the pairs, because the index checks refer to the
                                // original positions.
                                docResRepoResults = docRes.repoResults.Where((r, i) => i < docOpeDocsDocResDocsZip.Count && docOpeDocsDocResDocsZip[i].t1 != null && docOpeDocsDocResDocsZip[i].t2 != null).ToList();
                                docOpeDocsDocResDocsZip = docOpeDocsDocResDocsZip.Where(x => x.t1 != null && x.t2 != null).ToList();
                            }
                        }
                        break;
                    case DocOperationType.Get:
                        break;
                }

                if (changeOpe != null)
                {
                    // A change of kind closes the current run. For example, Create, Create, Update
                    // yields one GetChanges call with two creates, and the final flush then emits
                    // the update.
                    if (currentChangeOperation != null && currentChangeOperation != changeOpe)
                    {
                        changes = models.GetChanges(currentChangeOperation.Value, repoResults, ids, formers, changes);
                        repoResults = new List<IDbOperationResult>();
                        models = new List<T>();
                        formers = new List<T>();
                        ids = new List<string>();
                    }
                    currentChangeOperation = changeOpe.Value;

                    // Alias documents have no former version, so each gets a default former to
                    // keep the four lists the same length.
                    if (docRes.alias != null)
                    {
                        docRes.aliasRepoResults.ForEach(x => repoResults.Add(x));
                        docRes.alias.ForEach(x =>
                        {
                            models.Add(x);
                            formers.Add(default);
                            ids.Add(x.id);
                        });
                    }
                    if (docOpeDocsDocResDocsZip.Count > 0)
                    {
                        docResRepoResults.ForEach(x => repoResults.Add(x));
                        docOpeDocsDocResDocsZip.ForEach(x =>
                        {
                            models.Add(x.t2);
                            formers.Add(x.t1);
                            ids.Add(x.t2.id);
                        });
                    }
                    else
                    {
                        // With no per-document pairs, the single result is used, and the model
                        // falls back to the request document when the response returns none.
                        repoResults.Add(docRes.repoResult);
                        models.Add(docRes.doc ?? docOpe.doc);
                        formers.Add(docOpe.doc);
                        ids.Add(docRes.id);
                    }
                }
            }
            // Flushes the last run, which the loop never closes by itself.
            if (currentChangeOperation != null)
                changes = models.GetChanges(currentChangeOperation.Value, repoResults, ids, formers, changes);
            return changes;
        }
    }
}
