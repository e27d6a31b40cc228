/*
 * Sends Microsoft.Extensions.Logging output to an EventSource. The provider creates an EdiusLogger
 * per category, every logger writes through the shared AssetStoreEventSource.Instance, and the log
 * level picks which of five event methods is called. Each message starts with the category and any
 * scopes opened in the current async flow, joined with " => ".
 */
using System.Diagnostics.Tracing;

using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.Logging
{
    /// <summary>
    /// The alias lets the Logging configuration section name this provider "EdiusLogger" in filter
    /// rules.
    /// </summary>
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

    /// <summary>
    /// Listeners find this source by its Name and Guid, so changing either detaches existing
    /// collectors.
    /// </summary>
    [EventSource(Name="Chorus Hub", Guid="12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class AssetStoreEventSource : EdiusHubEventSource
    {
        /// <summary>
        /// Each method's Event id must equal the id passed to WriteEvent, or EventSource cannot
        /// build its manifest for the event.
        /// </summary>
        [Event(1, Level = EventLevel.Critical, Task = (EventTask)2, Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteCritical(string message)
        {
            WriteEvent(1, message ?? "");
        }

        [Event(2, Level = EventLevel.Error, Task = (EventTask)2, Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteError(string message)
        {
            WriteEvent(2, message ?? "");
        }

        [Event(3, Level = EventLevel.Warning, Task = (EventTask)2, Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteWarning(string message)
        {
            WriteEvent(3, message ?? "");
        }

        [Event(4, Level = EventLevel.Informational, Task = (EventTask)2, Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteInformational(string message)
        {
            WriteEvent(4, message ?? "");
        }

        [Event(5, Level = EventLevel.Verbose, Task = (EventTask)2, Channel = EventChannel.Admin, Keywords = (EventKeywords)0x4000000000000000)]
        public void WriteVerbose(string message)
        {
            WriteEvent(5, message ?? "");
        }

        public static readonly AssetStoreEventSource Instance = new AssetStoreEventSource();
    }



    public class EdiusLogger : ILogger
    {
        private readonly AssetStoreEventSource eventSource = AssetStoreEventSource.Instance;
        /// <summary>
        /// The only entry is the category name; active scopes are held per async flow in
        /// activeScopes, in the order they were opened.
        /// </summary>
        private readonly List<object> scopes = new List<object>();
        /// <summary>
        /// Each async flow sees its own array, and child flows start with the value current when
        /// they began. Arrays are replaced, never changed in place, so flows sharing an array don't
        /// affect each other.
        /// </summary>
        private readonly System.Threading.AsyncLocal<object[]> activeScopes = new System.Threading.AsyncLocal<object[]>();

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        /// <summary>
        /// Returns true for every level, None included; None then reaches the switch's default case
        /// and nothing is written.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            string logMessage = "";
            lock (scopes)
            {
                // Null entries become empty text: category "Foo" with scopes "req-1" and null
                // gives "Foo => req-1 => :\n".
                logMessage += string.Join(" => ", scopes.Concat(activeScopes.Value ?? Array.Empty<object>()).Select(x => x?.ToString())) + ":\n";
            }

            // The formatter gets no exception; the exception's full ToString is added separately
            // below, so it is not written twice.
            logMessage += formatter(state, null);
            if (exception != null)
            {
                logMessage += "\n" + exception.ToString();
            }

            switch (logLevel)
            {
                case LogLevel.Critical:
                    eventSource.WriteCritical(logMessage);
                    break;
                case LogLevel.Error:
                    eventSource.WriteError(logMessage);
                    break;
                case LogLevel.Warning:
                    eventSource.WriteWarning(logMessage);
                    break;
                case LogLevel.Information:
                    eventSource.WriteInformational(logMessage);
                    break;
                case LogLevel.Trace:
                case LogLevel.Debug:
                    eventSource.WriteVerbose(logMessage);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opening A gives [A], then B gives [A, B]; disposing B restores [A]. Disposing A while B
        /// is still open restores [] and drops B too.
        /// </summary>
        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            var previous = activeScopes.Value ?? Array.Empty<object>();
            activeScopes.Value = previous.Append((object)state).ToArray();
            return new Scope(() =>
            {
                // Restores the scopes that were active in this flow when this scope was opened.
                activeScopes.Value = previous;
            });
        }

        /// <summary>
        /// Returned boxed as IDisposable; a default Scope has no action, so its Dispose does
        /// nothing.
        /// </summary>
        struct Scope : IDisposable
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
