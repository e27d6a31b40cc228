/*
 * Decides whether this process is the secondary node of a redundant hub by combining the
 * configured hub flag with server settings and the local machine name.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public static class SystemContextProviderExtensions
    {
        public static bool IsRunningOnSecondaryServer(this ISystemContextProvider systemContextProvider, HubServerSettings sttg)
        {
            // All three must hold: hub flag set, a redundant setup reported, and this machine not
            // named as the primary.
            if(systemContextProvider.IsRunningOnHubServer() && sttg.HasRedundant() && !sttg.IsRunningOnPrimaryServer(System.Environment.MachineName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
