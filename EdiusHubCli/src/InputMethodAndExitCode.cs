/*
 * Defines the input-source choices and the process exit codes, with success as zero.
 */
using System.IO;

namespace EdiusHubCli {
    enum InputMethod {
        Data,
        File,
        Stdin,
    }

    public enum ExitCode {
        Success = 0,
        ParseError = 1,
        UnhandledException = 2,
        ApiError = 3,
    }

}
