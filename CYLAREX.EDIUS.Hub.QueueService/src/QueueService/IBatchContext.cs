/*
 * Declares the document operations that can run inside one repository batch: create, update,
 * JSON-patch, delete, fetch and search of models derived from QueueDocument. Most results pair an
 * operation result with the model. Patch also returns the pre-patch original, fetch may return
 * nulls, and search returns the matching document-model pairs with a total count.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public interface IBatchContext {
        DateTime Modified { set; get; }
        (IQueueDBOperationResult result, T model) CreateDocument<T>(T model)
            where T : QueueDocument;

        (IQueueDBOperationResult result, T model) UpdateDocument<T>(IDbDocument dbDoc, T model)
            where T : QueueDocument;

        (IQueueDBOperationResult result, T origin, T model) PatchDocument<T>(string docId, string docRev, Microsoft.AspNetCore.JsonPatch.JsonPatchDocument<T> patch)
            where T : QueueDocument;

        (IQueueDBOperationResult result, T model) DeleteDocument<T>(string docId)
            where T : QueueDocument;

        (IDbDocument? document, T? model) GetDocument<T>(string docId, bool allowNotFound = false)
            where T : QueueDocument;

        (IEnumerable<(IDbDocument document, T model)> docs, int total) SearchDocument<T>(ParameterSet searchParams)
            where T : QueueDocument;
    }
}
