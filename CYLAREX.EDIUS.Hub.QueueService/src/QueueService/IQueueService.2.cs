/*
 * Declares asynchronous operations to list, fetch, create, delete and update queue models, with
 * single queues addressed by their name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public interface IQueueService
    {
        Task<List<Queue>> GetQueues();
        Task<Queue> GetQueue(string queueName);
        Task<Queue> PostQueue(Queue queue);
        Task DeleteQueue(string queueName);
        Task<Queue> UpdateQueue(string queueName, UpdateQueue updateQueue);
    }
}
