/*
 * Declares how a job repository is created for a queue, then removed or fetched by queue name.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public interface IRepositoryProvider
    {
        void CreateRepository(Queue queue);
        void RemoveRepository(string queueName);
        IQueueJobRepository GetRepositoryService(string queueName);
    }
}
