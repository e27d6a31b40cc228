/*
 * Sends Microsoft.Extensions.Logging output to an EventSource. The provider creates a new
 * EdiusLogger for each category, and every logger writes through one shared event source instance.
 * A logger prefixes each message with its chain of scope entries, starting with the category name,
 * and picks one of five events by log level. Every level reports as enabled, so filtering is left
 * to the logging configuration and to whoever listens to the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Diagnostics.Tracing;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public static class EdiusLoggerProviderExtension
    {
        public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
        {
            return builder.AddProvider(new EdiusLoggerProvider());
        }
    }

    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class IdentityServiceEventSource : Logging.EdiusHubEventSource
    {
        public static readonly IdentityServiceEventSource Instance = new();

        public class EventID
        {
            /// <summary>
            /// These ids must equal the numbers in the Event attributes below, because each method
            /// passes its own id to WriteEvent.
            /// </summary>
            public const int Critical = 1;
            public const int Error = 2;
            public const int Warning = 3;
            public const int Informational = 4;
            public const int Verbose = 5;
        }

        [Event(1, Level = EventLevel.Critical, Channel = EventChannel.Admin, Keywords = Keywords.Diagnostic, Task = Task.IdentityService)]
        public void WriteCritical(string message)
        {
            // A null message is written as an empty string.
            WriteEvent(EventID.Critical, message ?? "");
        }

        [Event(2, Level = EventLevel.Error, Channel = EventChannel.Admin, Keywords = Keywords.Diagnostic, Task = Task.IdentityService)]
        public void WriteError(string message)
        {
            WriteEvent(EventID.Error, message ?? "");
        }

        [Event(3, Level = EventLevel.Warning, Channel = EventChannel.Admin, Keywords = Keywords.Diagnostic, Task = Task.IdentityService)]
        public void WriteWarning(string message)
        {
            WriteEvent(EventID.Warning, message ?? "");
        }

        [Event(4, Level = EventLevel.Informational, Channel = EventChannel.Admin, Keywords = Keywords.Diagnostic, Task = Task.IdentityService)]
        public void WriteInformational(string message)
        {
            WriteEvent(EventID.Informational, message ?? "");
        }

        [Event(5, Level = EventLevel.Verbose, Channel = EventChannel.Admin, Keywords = Keywords.Diagnostic, Task = Task.IdentityService)]
        public void WriteVerbose(string message)
        {
            WriteEvent(EventID.Verbose, message ?? "");
        }
    }

    public class EdiusLogger : ILogger
    {
        private IdentityServiceEventSource eventSource = IdentityServiceEventSource.Instance;
        /// <summary>
        /// Index 0 always holds the category name; the list is guarded by locks because any thread
        /// may log or open scopes on the same logger.
        /// </summary>
        private List<object?> scopes = new List<object?>();

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            string eventMsg = "";

            lock (scopes)
            {
                // Example: category "App" with one open scope "Req 7" produces the prefix "App =>
                // Req 7:" and then a newline.
                eventMsg += string.Join(" => ", scopes.Select(x => x?.ToString())) + ":\n";
            }

            // The formatter is given no exception; the exception's full text is appended on its
            // own line.
            eventMsg += formatter(state, null);
            if (exception != null)
                eventMsg += "\n" + exception.ToString();

            // LogLevel.None matches no case, so nothing is written.
            switch (logLevel)
            {
                case LogLevel.Critical:
                    eventSource.WriteCritical(eventMsg);
                    break;
                case LogLevel.Error:
                    eventSource.WriteError(eventMsg);
                    break;
                case LogLevel.Warning:
                    eventSource.WriteWarning(eventMsg);
                    break;
                case LogLevel.Information:
                    eventSource.WriteInformational(eventMsg);
                    break;
                case LogLevel.Debug:
                case LogLevel.Trace:
                    eventSource.WriteVerbose(eventMsg);
                    break;
            }
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull
        {
            object? entry = state;
            lock (scopes)
            {
                // The state is boxed once into entry, so the reference comparison in Dispose finds
                // exactly this instance, even for value types.
                scopes.Add(entry);
            }
            return new Scope(() => {
                lock (scopes)
                {
                    int index = scopes.FindLastIndex(x => ReferenceEquals(x, entry));
                    // Not found (-1) and index 0 (the category name) are both skipped, so the
                    // category prefix is never removed; scopes may be closed out of order.
                    if (index > 0)
                        scopes.RemoveAt(index);
                }
            });
        }

        /// <summary>
        /// Dispose on a default instance is harmless because the action is null and is invoked with
        /// ?.
        /// </summary>
        private readonly struct Scope : IDisposable
        {
            private readonly
                Action onDispose;

            internal Scope(Action onDispose)
            {
                this.onDispose = onDispose;
            }

            public void Dispose()
            {
                onDispose?.Invoke();
            }
        }
    }

    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider
    {
        // ILoggerProvider
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            // No logger is cached; each call builds a fresh logger with its own scope list, and
            // the provider has nothing to release on Dispose.
            return new EdiusLogger(categoryName);
        }

        void IDisposable.Dispose()
        {
        }
    }
}
