/*
 * Declares a hub-server check and a uint sync-job hour getter.
 */
namespace CYLAREX.EDIUS.Hub
{
    public interface ISystemContextProvider
    {
        bool IsRunningOnHubServer();

        uint GetHourSyncJobs();
       
    }
}
