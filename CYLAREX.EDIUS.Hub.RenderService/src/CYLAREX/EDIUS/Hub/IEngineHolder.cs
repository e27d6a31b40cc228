/*
 * Declares an Update/Remove flag and a contract for tracking render engines. Through it, callers
 * record engine info, update or remove jobs and queues, list engines and delete them.
 */
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub
{
    public enum UpdateOperation : int
    {
        Update,
        Remove
    }

    public interface IEngineHolder
    {
        Task UpdateEngine(EngineInfo engine);
        
        /// <summary>
        /// Job updates come in an awaitable form and a blocking form with identical parameters;
        /// engine and queue names default to null.
        /// </summary>
        Task UpdateJobAsync(UpdateOperation op, string jobId, string engineName = null, string queueName = null);
        void UpdateJob(UpdateOperation op, string jobId, string engineName = null, string queueName = null);

        Task UpdateQueue(UpdateOperation op, string queueName = null);

        Task<List<EngineInfo>> GetEngines();

        void DeleteEngines();
    }
}
