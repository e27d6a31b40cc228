/*
 * Registers one EdiusLoggerProvider instance with a logging builder and returns that builder so
 * further logging setup can chain.
 */
using System.Diagnostics.Tracing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;


namespace CYLAREX.EDIUS.Hub.Logging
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
