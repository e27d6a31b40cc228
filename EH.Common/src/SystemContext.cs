/*
 * Records at construction whether the process started with the -server or -flx argument, then
 * answers from those stored flags.
 */
using System;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public class SystemContext : ISystemContext
    {
        private readonly bool _isRunningOnHubServer;
        private readonly bool _isFLX;

        public SystemContext(ICommandLineInterface commandLineInterface)
        {
            var args = commandLineInterface.GetCommandLineArgs();
            _isRunningOnHubServer = args.Contains("-server");
            _isFLX = args.Contains("-flx");
        }

        public bool IsRunningOnHubServer() => _isRunningOnHubServer;
        public bool IsRunningOnFrameLightX() => _isFLX;
    }

    public static class SystemContextProviderExtensions
    {
        /// <summary>
        /// True only on a hub server run with servers configured, where this machine's name does
        /// not match the primary's host. This also covers a server list with no primary entry,
        /// because the primary check then returns false.
        /// </summary>
        public static bool IsRunningOnSecondaryServer(this ISystemContext systemContext, HubServerSettings sttg)
        {
            if (systemContext.IsRunningOnHubServer() &&
                sttg.HasRedundant() &&
                !sttg.IsRunningOnPrimaryServer(System.Environment.MachineName))
            {
                // running on hub2server.
                return true;
            }
            return false;
        }
    }
}
