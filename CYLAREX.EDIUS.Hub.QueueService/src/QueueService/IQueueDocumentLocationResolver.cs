/*
 * Exposes one method that returns a document location as a string.
 */
namespace CYLAREX.EDIUS.Hub.QueueService {
    public interface IQueueDocumentLocationResolver {
        string GetDocumentLocation();
    }
}
