/*
 * Supplies a new EdiusLogger per category name under the alias EdiusLogger; it holds nothing, so
 * disposal does nothing.
 */
using System;
using System.Diagnostics.Tracing;
using Microsoft.Extensions.Logging;


namespace CYLAREX.EDIUS.Hub.Logging
{
    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider
    {
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            return new EdiusLogger(categoryName);
        }

        void IDisposable.Dispose() { }
    }
}
