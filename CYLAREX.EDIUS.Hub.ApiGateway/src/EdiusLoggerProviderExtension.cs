/*
 * Registers the EdiusLogger provider on a logging builder and returns the builder for chaining.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.ApiGateway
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
