/*
 * Logging builder extension adding a new EdiusLoggerProvider instance on each call.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.Logging
{
    public static class EdiusLoggerProviderExtension
    {
        public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
        {
            return builder.AddProvider(new EdiusLoggerProvider());
        }
    }
}
