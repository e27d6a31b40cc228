/*
 * Runs the registered maintenance task once in the background, passing it the shared status and
 * the host's stopping token, and logs its start and end. On a non-cancellation exception the task
 * is shut down. In every case the status is marked complete, which releases callers of
 * WaitForComplete.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// IMaintenanceTask를 실행하고 IMaintenanceStatus를 PUT 합니다.
    /// </summary> 
    public class MaintenanceService : BackgroundService
    {
        private readonly ILogger<MaintenanceService> logger;
        private IMaintenanceStatus maintStatus;
        private IMaintenanceTask maintTask;
        /// <summary>
        /// 생성자
        /// </summary> 
        public MaintenanceService(
            IMaintenanceStatus maintStatus,
            IMaintenanceTask maintTask,
            ILogger<MaintenanceService> logger
        )
        {
            this.logger = logger;
            this.maintStatus = maintStatus;
            this.maintTask = maintTask;
        }
        
        /// <summary>
        /// 안전한 IMaintenanceTask 종료를 위한 처리 
        /// </summary> 
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                logger.LogInformation("Maintenance task started.");
                await maintTask.ExecuteAsync(maintStatus, stoppingToken);
                logger.LogInformation("Maintenance task completed.");
            }
            catch (OperationCanceledException ex)
            {
                logger.LogError(ex, 
                    $"Maintenance task canceled.\nStatus: {maintStatus.UnavailableReason}");
            }
            catch (Exception ex)
            {
                logger.LogError(ex,
                    $"Stopped during maintenance task.\nStatus: {maintStatus.UnavailableReason}");
                // Only reached for failures other than cancellation, so a canceled task is not
                // shut down here.
                maintTask.Shutdown();
            }
            finally
            {
                // Runs after success, cancellation or failure. WaitForComplete then throws if the
                // task never called SetAvailable.
                maintStatus.SetComplete();
            }
        }
    }
}
