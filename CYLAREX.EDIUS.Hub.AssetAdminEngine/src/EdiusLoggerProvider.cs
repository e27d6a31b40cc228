/*
 * Registers a logger provider that creates one EdiusLogger per category name; the provider holds
 * no state, so its Dispose does nothing.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine;

public static class EdiusLoggerProviderExtension
{
    public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
    {
        return builder.AddProvider(new EdiusLoggerProvider());
    }
}


[ProviderAlias("EdiusLogger")]
public class EdiusLoggerProvider : ILoggerProvider
{
    public EdiusLoggerProvider()
    {
    }

    ILogger ILoggerProvider.CreateLogger(string categoryName) => new EdiusLogger(categoryName);

    void IDisposable.Dispose()
    {
    }
}
