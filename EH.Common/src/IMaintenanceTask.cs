/*
 * A maintenance job: ExecuteAsync receives the IMaintenanceStatus to work with and a stopping
 * token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMaintenanceTask
    {
        Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken);

        // 종료 인터럽트가 걸렸을때 빠르게 종료시킴.
        void Shutdown();
    }
}
