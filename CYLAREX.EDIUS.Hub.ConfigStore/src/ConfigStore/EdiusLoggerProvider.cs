/*
 * Routes Microsoft.Extensions.Logging output into Windows event tracing. The extension method
 * registers the provider, and the provider creates one EdiusLogger per category. Each logger
 * builds a message from its category, the active scopes, the formatted state and any exception. It
 * then writes that message through the shared ConfigStoreEventSource.Instance, using the event
 * that matches the log level. Scopes are held per async flow in an AsyncLocal array: BeginScope
 * extends the array and disposing the returned scope puts the previous array back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Tracing;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Logging;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public static class EdiusLoggerProviderExtension
    {
        public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
        {
            builder.AddProvider(new EdiusLoggerProvider());
            return builder;
        }
    }

    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider, IDisposable
    {

        /// <summary>
        /// A new logger is created on every call; loggers are not cached per category.
        /// </summary>
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            return new EdiusLogger(categoryName);
        }

        /// <summary>
        /// Nothing is released here because the provider keeps no state.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }

    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class ConfigStoreEventSource : EdiusHubEventSource
    {
        /// <summary>
        /// Every logger writes through this one shared instance.
        /// </summary>
        public static readonly ConfigStoreEventSource Instance = new ConfigStoreEventSource();

        [Event(1, Level = EventLevel.Critical, Task = EdiusHubEventSource.Task.ConfigStore, Channel = EventChannel.Admin, Keywords = EdiusHubEventSource.Keywords.Log)]
        public void WriteCritical(string message)
        {
            // A null message is turned into an empty string before it is passed to WriteEvent.
            WriteEvent(1, message ?? "");
        }

        [Event(2, Level = EventLevel.Error, Task = EdiusHubEventSource.Task.ConfigStore, Channel = EventChannel.Admin, Keywords = EdiusHubEventSource.Keywords.Log)]
        public void WriteError(string message)
        {
            WriteEvent(2, message ?? "");
        }

        [Event(3, Level = EventLevel.Warning, Task = EdiusHubEventSource.Task.ConfigStore, Channel = EventChannel.Admin, Keywords = EdiusHubEventSource.Keywords.Log)]
        public void WriteWarning(string message)
        {
            WriteEvent(3, message ?? "");
        }

        [Event(4, Level = EventLevel.Informational, Task = EdiusHubEventSource.Task.ConfigStore, Channel = EventChannel.Admin, Keywords = EdiusHubEventSource.Keywords.Log)]
        public void WriteInformational(string message)
        {
            WriteEvent(4, message ?? "");
        }

        [Event(5, Level = EventLevel.Verbose, Task = EdiusHubEventSource.Task.ConfigStore, Channel = EventChannel.Admin, Keywords = EdiusHubEventSource.Keywords.Log)]
        public new void WriteVerbose(string message)
        {
            WriteEvent(5, message ?? "");
        }
    }

    public class EdiusLogger : ILogger
    {
        private readonly ConfigStoreEventSource eventSource = ConfigStoreEventSource.Instance;

        /// <summary>
        /// Holds only the category name added by the constructor; Log locks on it while building
        /// the prefix.
        /// </summary>
        private readonly List<object> scopes = new List<object>();
        /// <summary>
        /// AsyncLocal keeps scopes begun in one async flow from showing up in log lines written by
        /// another flow.
        /// </summary>
        private readonly AsyncLocal<object[]> currentScopes = new AsyncLocal<object[]>();
        private struct Scope : IDisposable
        {
            private readonly Action onDispose;
            internal Scope(Action onDispose)
            {
                this.onDispose = onDispose;
            }
            void IDisposable.Dispose()
            {
                onDispose?.Invoke();
            }
        }

        //https://stackoverflow.com/a/1455076/11534511
        //https://stackoverflow.com/a/27903752/11534511
        //https://github.com/aspnet/Logging/tree/master/src/Microsoft.Extensions.Logging.EventSource

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        //Is enabled is called before log method.
        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level is reported as enabled, so the message is always built; LogLevel.None
            // then falls to the default case in Log and writes nothing.
            return true;
        }

        //Log the message based on the log level
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            //Prepend the scope to the message
            string message = "";
            lock (scopes)
            {
                // Example: category "Api" with scopes "req1" and "user" gives "Api => req1 =>
                // user:" followed by a newline. A null scope joins as an empty entry.
                message += String.Join(" => ", scopes.Concat(currentScopes.Value ?? new object[0]).Select(x => x?.ToString())) + ":\n";
            }
            // The formatter gets null for the exception, because the exception text is appended on
            // its own below.
            message += formatter(state, null);
            if (exception != null)
            {
                message += "\n" + exception.ToString();
            }

            //Log the event.  These can all go to the ETW, then the event viewer.
            //More info here: https://docs.microsoft.com/en-us/dotnet/framework/docs-etw-logging-with-tracelogging
            switch (logLevel)
            {
                case LogLevel.Critical:
                    eventSource.WriteCritical(message);
                    break;
                case LogLevel.Error:
                    eventSource.WriteError(message);
                    break;
                case LogLevel.Warning:
                    eventSource.WriteWarning(message);
                    break;
                case LogLevel.Information:
                    eventSource.WriteInformational(message);
                    break;
                case LogLevel.Debug:
                case LogLevel.Trace:
                    eventSource.WriteVerbose(message);
                    break;
                // LogLevel.None and any undefined level are dropped without writing an event.
                default:
                    break;
            }
        }

        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            // Disposing the scope restores this captured array rather than removing the last
            // entry. So disposing scopes out of order goes back to the state at the time that
            // scope began.
            var previous = currentScopes.Value;
            // A new array is built on each call, so the arrays captured by earlier scopes stay
            // unchanged.
            currentScopes.Value = (previous ?? new object[0]).Concat(new object[] { state }).ToArray();
            return new Scope(() =>
            {
                currentScopes.Value = previous;
            });
        }
    }
}
