/*
 * Registers a logger provider whose CreateLogger returns a new EdiusLogger for every category name
 * it is asked for; the provider holds no state, and its Dispose does nothing.
 */
namespace CYLAREX.EDIUS.Hub.AssetStore;

public static class EdiusLoggerProviderExtension
{
    public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
    {
        builder.AddProvider(new EdiusLoggerProvider());
        return builder;
    }
}

[ProviderAlias("EdiusLogger")]
public class EdiusLoggerProvider : ILoggerProvider
{
    public EdiusLoggerProvider()
    {
    }

    ILogger ILoggerProvider.CreateLogger(string categoryName)
    {
        return new EdiusLogger(categoryName);
    }

    void IDisposable.Dispose()
    {
    }
}
