/*
 * Exposes a single accessor that returns the underlying database instance.
 */
namespace CYLAREX.EDIUS.Hub.QueueService {
    public interface IDBProvider {
        CBL.CBLDatabase GetDB();
    }
}
