/*
 * Creates a new EdiusLogger for each category name requested. It holds no state of its own, so
 * Dispose does nothing.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider
    {
        public EdiusLoggerProvider() { }
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            return new EdiusLogger(categoryName);
        }

        void IDisposable.Dispose() { }
    }
}
