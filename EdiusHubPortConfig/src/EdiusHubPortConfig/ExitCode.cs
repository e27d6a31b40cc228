/*
 * Process exit codes from Main; zero means success, others name the failure kind.
 */
namespace EdiusHubPortConfig {
    public enum ExitCode : int {
        Success = 0,
        ParseError = 1,
        UnhandledException = 2,
        ApiError = 3,
    }
}
