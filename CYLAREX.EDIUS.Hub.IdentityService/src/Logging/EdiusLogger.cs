/*
 * Writes Microsoft.Extensions.Logging messages to the identity service event source, prefixing
 * each with the category and any open scopes. One scope list per logger holds the category first
 * and active scope states after it, guarded by a lock so concurrent logging and scope changes do
 * not interleave.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using Microsoft.Extensions.Logging;


namespace CYLAREX.EDIUS.Hub.Logging
{
    public class EdiusLogger : ILogger
    {
        private readonly IdentityServiceEventSource eventSource = IdentityServiceEventSource.Instance;
        /// <summary>
        /// The first entry is always the category name; scopes stack after it and each is removed
        /// by its own dispose.
        /// </summary>
        private readonly List<object> scopes = new List<object>();

        public EdiusLogger(string categoryName)
        {
            this.scopes.Add(categoryName);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level reports enabled; LogLevel.None still writes nothing because Log has no
            // case for it.
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var message = "";
            lock (this.scopes)
            {
                // With category Auth and scopes A then B, the prefix is "Auth => A => B:" followed
                // by a newline.
                message += string.Join(" => ", this.scopes.Select(x => x?.ToString())) + ":\n";
            }
            // The exception is passed to the formatter as null because it is appended on its own
            // line below.
            message += formatter(state, null);
            if (exception != null)
            {
                message += $"\n{exception.ToString()}";
            }

            switch (logLevel)
            {
                case LogLevel.Critical:
                    this.eventSource.WriteCritical(message);
                    break;
                case LogLevel.Error:
                    this.eventSource.WriteError(message);
                    break;
                case LogLevel.Warning:
                    this.eventSource.WriteWarning(message);
                    break;
                case LogLevel.Information:
                    this.eventSource.WriteInformational(message);
                    break;
                case LogLevel.Debug:
                case LogLevel.Trace:
                    this.eventSource.WriteVerbose(message);
                    break;
            }
        }

        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            var entry = (object)state;
            lock (this.scopes)
            {
                this.scopes.Add(entry);
            }
            return new Scope(() =>
            {
                lock (this.scopes)
                {
                    // Removes this scope's own entry, whatever order scopes are disposed in.
                    var index = this.scopes.FindLastIndex(x => ReferenceEquals(x, entry));
                    // FindLastIndex returns -1 once the entry is gone, so a second dispose is
                    // harmless; index 0 is skipped so the category entry stays. Disposing A from
                    // [Cat, A, B] leaves [Cat, B].
                    if (index > 0)
                    {
                        this.scopes.RemoveAt(index);
                    }
                }
            });
        }

        /// <summary>
        /// A default Scope has no action, so disposing it does nothing.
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
                this.onDispose?.Invoke();
            }
        }
    }
}
