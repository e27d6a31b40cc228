/*
 * Routes Microsoft.Extensions.Logging output to an EventSource. The provider creates one
 * EdiusLogger per category. Each logger builds a message from its category, its open scopes, the
 * formatted state and any exception. It then writes that message through the shared
 * ApiGatewayEventSource, which has one event per severity.
 */
using CYLAREX.EDIUS.Hub.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider, IDisposable
    {
        public EdiusLoggerProvider()
        {
        }
        /// <summary>
        /// A new logger is returned on each call and nothing is cached or tracked, which is why
        /// Dispose has nothing to release.
        /// </summary>
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            return new EdiusLogger(categoryName);
        }

        void IDisposable.Dispose()
        {
        }
    }

    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class ApiGatewayEventSource : EdiusHubEventSource
    {
        /// <summary>
        /// Every EdiusLogger writes through this single shared instance.
        /// </summary>
        public static readonly ApiGatewayEventSource Instance = new ApiGatewayEventSource();
        /// <summary>Event ids of the five levels, numbered as the other services' event sources number them.</summary>
        public enum EventId { Critical = 1, Error, Warning, Information, Verbose }
        [Event((int)EventId.Critical,
            Level = EventLevel.Critical, Channel = EventChannel.Admin, Task = Task.ApiGateway, Keywords = Keywords.Diagnostic)]
        public void WriteCritical(string message)
        {
            // Null messages are replaced with an empty string before the event is written.
            WriteEvent((int)EventId.Critical, message ?? "");
        }
        [Event((int)EventId.Error,
            Level = EventLevel.Error, Channel = EventChannel.Admin, Task = Task.ApiGateway, Keywords = Keywords.Diagnostic)]
        public void WriteError(string message)
        {
            WriteEvent((int)EventId.Error, message ?? "");
        }
        [Event((int)EventId.Warning,
            Level = EventLevel.Warning, Channel = EventChannel.Admin, Task = Task.ApiGateway, Keywords = Keywords.Diagnostic)]
        public void WriteWarning(string message)
        {
            WriteEvent((int)EventId.Warning, message ?? "");
        }
        [Event((int)EventId.Information,
            Level = EventLevel.Informational, Channel = EventChannel.Admin, Task = Task.ApiGateway, Keywords = Keywords.Diagnostic)]
        public void WriteInformational(string message)
        {
            WriteEvent((int)EventId.Information, message ?? "");
        }
        [Event((int)EventId.Verbose,
            Level = EventLevel.Verbose, Channel = EventChannel.Admin, Task = Task.ApiGateway, Keywords = Keywords.Diagnostic)]
        public void WriteVerbose(string message)
        {
            WriteEvent((int)EventId.Verbose, message ?? "");
        }
    }


    public class EdiusLogger : ILogger
    {
        /// <summary>
        /// All loggers share this event source, while scope state is held separately in each logger
        /// instance.
        /// </summary>
        private readonly ApiGatewayEventSource eventSource = ApiGatewayEventSource.Instance;

        /// <summary>
        /// Holds only the category name; the open scopes are kept per async flow in currentScopes,
        /// so concurrent requests do not see each other's scopes.
        /// </summary>
        private readonly List<object> scopes = new List<object>();
        /// <summary>
        /// AsyncLocal gives each async flow its own array, and each logger instance keeps its own
        /// AsyncLocal.
        /// </summary>
        private readonly AsyncLocal<object[]> currentScopes = new AsyncLocal<object[]>();

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        /// <summary>
        /// Every level is reported as enabled, so the choice of which levels to keep is left to the
        /// configured logging filters.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var scope = "";
            lock (scopes)
            {
                // For category "Ocelot.Gateway" with one open scope "req-1", the prefix is
                // "Ocelot.Gateway => req-1:\n". A null scope contributes an empty entry.
                scope += string.Join(" => ", scopes.Concat(currentScopes.Value ?? new object[0]).Select(x => x?.ToString())) + ":\n";
            }
            // The formatter is given a null exception because the full exception text is appended
            // separately below.
            scope += formatter(state, null);
            if (exception != null)
            {
                scope += "\n" + exception.ToString();
            }
            // LogLevel.None and any unlisted value match no case, so nothing is written for them.
            switch (logLevel)
            {
                case LogLevel.Critical:
                    eventSource.WriteCritical(scope);
                    break;
                case LogLevel.Error:
                    eventSource.WriteError(scope);
                    break;
                case LogLevel.Warning:
                    eventSource.WriteWarning(scope);
                    break;
                case LogLevel.Information:
                    eventSource.WriteInformational(scope);
                    break;
                case LogLevel.Trace:
                case LogLevel.Debug:
                    eventSource.WriteVerbose(scope);
                    break;
            }
        }

        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            var previous = currentScopes.Value;
            // A new array is built instead of changing the old one, so a flow still holding the
            // previous array does not see this scope.
            currentScopes.Value = (previous ?? new object[0]).Concat(new object[] { state }).ToArray();
            return new Scope(() =>
            {
                // Restores the scopes that were open when this scope began, so scopes must be
                // closed in reverse order of opening.
                currentScopes.Value = previous;
            });
        }

        /// <summary>
        /// Returned as IDisposable, so it is boxed. Disposing it runs the restore action; a default
        /// instance with no action does nothing.
        /// </summary>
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
    }
}
