/*
 * Adds an unsigned GetHourSyncJobs value and one boolean host check to ISystemContext.
 */
namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IRenderServiceContext : ISystemContext
    {
        uint GetHourSyncJobs();

        bool IsRunningOnHubServerOrRunningOnFramelightX();
    }
}
