/*
 * Sends Microsoft.Extensions.Logging output to an EventSource. The provider hands out one
 * EdiusLogger per category. Each logger keeps its own list with the category name first and active
 * scopes after it. Each message is that list joined with " => ", then a colon and newline, the
 * formatted text and any exception. The log level picks one of five event methods on the single
 * shared QueueServiceEventSource.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics.Tracing;

namespace CYLAREX.EDIUS.Hub.Logging
{
    [ProviderAlias("EdiusLogger")]
    public class EdiusLoggerProvider : ILoggerProvider
    {
        /// <summary>
        /// A new logger on every call; nothing is cached per category.
        /// </summary>
        ILogger ILoggerProvider.CreateLogger(string categoryName)
        {
            return new EdiusLogger(categoryName);
        }

        /// <summary>
        /// The provider holds no resources, so there is nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
           
        }
    }

    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class QueueServiceEventSource : EdiusHubEventSource
    {
        /// <summary>
        /// A single instance shared by every logger, so every message goes through one event
        /// source.
        /// </summary>
        public static readonly QueueServiceEventSource Instance = new QueueServiceEventSource();

        /// <summary>
        /// Each Event id matches the id passed to WriteEvent. A null message is sent as an empty
        /// string.
        /// </summary>
        [Event(1, Level = EventLevel.Critical, Task = (EventTask)9,
             Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteCritical(string message) { WriteEvent(1, message ?? ""); }

        [Event(2, Level = EventLevel.Error, Task = (EventTask)9,
             Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteError(string message) { WriteEvent(2, message ?? ""); }

        [Event(3, Level = EventLevel.Warning, Task = (EventTask)9,
             Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteWarning(string message) { WriteEvent(3, message ?? ""); }

        [Event(4, Level = EventLevel.Informational, Task = (EventTask)9,
             Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteInformational(string message) { WriteEvent(4, message ?? ""); }

        [Event(5, Level = EventLevel.Verbose, Task = (EventTask)9,
            Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteVerbose(string message) { WriteEvent(5, message ?? ""); }
    }

    public class EdiusLogger : ILogger
    {
        readonly QueueServiceEventSource eventSource = QueueServiceEventSource.Instance;

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        readonly List<object> scopes = new List<object>();

        /// <summary>
        /// Reports every level as enabled, so callers always build their messages.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            string message = "";
            // Locked because BeginScope and scope disposal change the same list. A null scope
            // joins as an empty string.
            lock (scopes)
            {
                message += string.Join(" => ", scopes.Select(x =>
               {
                   if (x == null) return null;
                   return x.ToString();
               })) + ":\n";
            }

            // The formatter gets null for the exception, and the full exception text is added
            // below.
            message += formatter(state, null);

            if (exception != null)
                message += "\n" + exception.ToString();

            // Debug and Trace both go to the verbose event. LogLevel.None, and any other value,
            // writes nothing.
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

        /// <summary>
        /// Scopes act as a stack: disposing the returned handle removes the most recently added
        /// entry.
        /// </summary>
        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            lock (scopes)
                scopes.Add(state!);

            return new Scope(() =>
            {
                lock (scopes)
                    scopes.RemoveAt(scopes.Count - 1);
            });
        }

        /// <summary>
        /// A default Scope has a null action, so disposing it does nothing.
        /// </summary>
        private struct Scope : IDisposable
        {
            readonly Action onDispose;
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
