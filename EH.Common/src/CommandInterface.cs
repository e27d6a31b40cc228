/*
 * Returns the process command-line arguments through ICommandLineInterface, read fresh from
 * Environment on each call.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    public class CommandInterface : ICommandLineInterface
    {
        public string[] GetCommandLineArgs() => Environment.GetCommandLineArgs();
    }
}
