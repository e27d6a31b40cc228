/*
 * Adds a single EdiusLoggerProvider instance to the logging builder and returns the builder so
 * calls can be chained.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public static class EdiusLoggerProviderExtension
    {
        public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
        {
            builder.AddProvider(new EdiusLoggerProvider());
            return builder;
        }
    }
}
