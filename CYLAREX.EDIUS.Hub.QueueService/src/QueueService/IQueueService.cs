/*
 * Declares asynchronous create, delete, get, list and update operations on queues, each addressed
 * by name.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public interface IQueueService {
        Task<Queue> PostQueue(Queue queue);
        Task DeleteQueue(string name);
        Task<Queue> GetQueue(string name);
        Task<List<Queue>> GetQueues();
        Task<Queue> UpdateQueue(string name, UpdateQueue updateQueue);
    }
}
