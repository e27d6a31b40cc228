using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class EdiusLogger : ILogger
    {
        /// <summary>
        /// All loggers write through the one shared event source.
        /// </summary>
        private readonly QueueServiceEventSource eventSource = QueueServiceEventSource.Instance;

        /// <summary>
        /// Holds the category name first, then active scopes in the order they were opened.
        /// </summary>
        private readonly List<object> scopes = [];

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Always true, so filtering by level is left to event tracing listeners.
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            string message = "";
            // Locked because scopes may be added or removed on other threads while the message is
            // built.
            lock (scopes)
            {
                // For category "A" with scope "B" the header reads "A => B:" followed by a
                // newline.
                message += string.Join(" => ", scopes.Select(x => x?.ToString())) + ":\n";
            }
            // The exception is passed to the formatter as null and appended separately below, so
            // it appears only once.
            message += formatter(state, null);
            if (exception != null)
            {
                message += "\n" + exception.ToString();
            }

            // Debug and Trace both map to the Verbose event; LogLevel.None writes nothing.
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
                default:
                    break;
            }
        }

        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            lock (scopes)
            {
                scopes.Add(state);
            }

            return new Scope(() =>
            {
                lock (scopes)
                {
                    // Removes the last entry, so scopes must be disposed in reverse order of
                    // opening for the right entry to be dropped.
                    scopes.RemoveAt(scopes.Count - 1);
                }
            });
        }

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
