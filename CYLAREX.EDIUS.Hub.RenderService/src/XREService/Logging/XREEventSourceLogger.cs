/*
 * Adapts ILogger to XREEventSource. Each Log call builds a message from the current scope chain,
 * joined by " => ", the formatted state, and any exception text, then sends it to the event method
 * for its level. Scopes are kept per async flow: every change stores a new list in an AsyncLocal,
 * and the category-only list serves when a flow has none yet.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace XREService.Logging
{
    /// <summary>
    /// Each logger keeps a scope stack per async flow, starting with the category name, and prefixes every
    /// message with it.
    /// </summary>
    internal class XREEventSourceLogger : ILogger
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Holds only the category name and is never changed after construction; it is the base for
        /// every flow's scope list.
        /// </summary>
        private readonly List<string> _scopes = new List<string>();
        // Scopes of the current async flow; each change stores a new list so other flows are unaffected.
        private readonly AsyncLocal<List<string>> _flowScopes = new AsyncLocal<List<string>>();
        private readonly XREEventSource _eventSource;

        public XREEventSourceLogger(string categoryName, XREEventSource eventSource)
        {
            CategoryName = categoryName;
            _eventSource = eventSource;

            _scopes.Add(CategoryName);
        }

        public string CategoryName { get; }

        public IDisposable BeginScope<TState>(TState state)
        {
            // Only string states open a scope. Other states get a do-nothing disposable and never
            // appear in messages.
            string stateString = state as string;
            if (stateString != null)
            {
                lock (_lock)
                {
                    // The list is copied, then extended, so lists already seen by parent flows
                    // stay unchanged. Example: base ["Cat"] plus BeginScope("A") gives ["Cat",
                    // "A"].
                    _flowScopes.Value = new List<string>(_flowScopes.Value ?? _scopes) { stateString };
                }
                return new ScopeDisposable(EndScope);
            }
            return NoopDisposable.Instance;
        }

        internal void EndScope()
        {
            lock (_lock)
            {
                // Removes the last scope of the current flow, not the one this disposable added, so
                // scopes must be disposed in reverse order of creation.
                var current = new List<string>(_flowScopes.Value ?? _scopes);
                // In a flow with no added scopes, this removes the category name itself from that
                // flow's list.
                current.RemoveAt(current.Count - 1);
                _flowScopes.Value = current;
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level counts as enabled; filtering is left to the logging framework and to
            // event listeners.
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            string logMessage = GetLogMessge();

            // The formatter gets a null exception, so the exception is not formatted twice; its
            // full ToString is appended on its own line.
            logMessage += formatter(state, null);

            if (exception != null)
            {
                logMessage += '\n' + exception.ToString();
            }

            switch (logLevel)
            {
                case LogLevel.Information:
                    _eventSource.Informational(logMessage);
                    break;

                case LogLevel.Warning:
                    _eventSource.Warning(logMessage);
                    break;

                case LogLevel.Error:
                    _eventSource.Error(logMessage);
                    break;

                case LogLevel.Critical:
                    _eventSource.Critical(logMessage);
                    break;

                // Trace and Debug both go to the Verbose event on the Log channel, not to the
                // Debug event.
                case LogLevel.Trace:
                case LogLevel.Debug:
                    _eventSource.Verbose(logMessage);
                    break;

                // LogLevel.None and any other value drop the message without writing.
                default:
                    break;
            }

            string GetLogMessge()
            {
                var result = string.Empty;
                lock (_lock)
                {
                    // Reads the flow's list under the same lock that BeginScope and EndScope use
                    // when they replace it.
                    result += string.Join(" => ", _flowScopes.Value ?? _scopes) + ":\n";
                }
                return result;
            }
        }

        /// <summary>
        /// Disposing calls EndScope each time, so disposing twice removes two scopes.
        /// </summary>
        private class ScopeDisposable : IDisposable
        {
            private readonly Action _dispose;

            public ScopeDisposable(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                _dispose();
            }
        }

        private class NoopDisposable : IDisposable
        {
            /// <summary>
            /// Holds no state, so one shared instance serves every non-string scope.
            /// </summary>
            public static readonly NoopDisposable Instance = new NoopDisposable();
            public void Dispose()
            {
            }
        }
    }
}
