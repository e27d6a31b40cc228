using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.CBL;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public interface IBatchContext {
        DateTime Modified { set; get; }
        (IQueueDBOperationResult, T) CreateDocument<T>(T model)
            where T : QueueDocument;

        (IQueueDBOperationResult, T) UpdateDocument<T>(IDbDocument dbDoc, T model)
            where T : QueueDocument;

        (IQueueDBOperationResult, T, T) PatchDocument<T>(string docId, string docRev, Microsoft.AspNetCore.JsonPatch.JsonPatchDocument<T> patch)
            where T : QueueDocument;

        (IQueueDBOperationResult, T) DeleteDocument<T>(string docId)
            where T : QueueDocument;

        (IDbDocument?, T?) GetDocument<T>(string docId, bool allowNotFound = false)
            where T : QueueDocument;

        (IEnumerable<(IDbDocument, T)>, int) SearchDocument<T>(ParameterSet searchParams)
            where T : QueueDocument;
    }
}
