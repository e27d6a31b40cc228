/*
 * Registers a test logger provider that writes into the given queue, as a singleton
 * ILoggerProvider.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.Tests;

public static class TestLoggerFactoryExtensions
{
    public static ILoggingBuilder AddTestLogger(this ILoggingBuilder builder, ConcurrentQueue<string> logs)
    {
        if (builder == null)
            throw new ArgumentNullException(nameof(builder));

        var provider = new TestLoggerProvider(logs);
        // TryAddEnumerable skips a second descriptor with the same implementation type, so only
        // the first AddTestLogger call's queue receives entries.
        builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider>(provider));
        return builder;
    }
}
