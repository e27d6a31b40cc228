/*
 * Registers the maintenance hosted service together with singleton hash and status services, so
 * the middleware and the hosted service share one status. The type argument T is registered as the
 * maintenance task.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub
{
    public static class MaintenanceServiceExtensions
    {
        /// <summary>
        /// 서비스 등록
        /// </summary>
        public static IServiceCollection AddMaintenanceService<T>(
            this IServiceCollection services
        ) where T : class, IMaintenanceTask
        {
            return services
            .AddHostedService<MaintenanceService>()
            .AddSingleton<IHashService, HashService>()
            .AddSingleton<IMaintenanceStatus, MaintenanceStatus>()
            .AddTransient<IMaintenanceTask, T>();
        }
    }
}
