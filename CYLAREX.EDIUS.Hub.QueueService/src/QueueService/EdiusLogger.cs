/*
 * Turns Microsoft.Extensions.Logging calls into one text message each and writes it to the shared
 * QueueServiceEventSource, choosing the event method by log level. The message starts with the
 * category name and the open scopes, outermost first, joined by " => ". BeginScope pushes a node
 * onto a chain kept per async flow. Disposing the returned handle sets the chain back to that
 * node's parent.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class EdiusLogger : ILogger
    {
        private readonly QueueServiceEventSource eventSource = QueueServiceEventSource.Instance;

        /// <summary>
        /// Holds the category name; active scopes are kept per async flow in currentScope.
        /// </summary>
        private readonly List<object> scopes = [];

        /// <summary>
        /// Each async flow sees its own chain. Child tasks inherit the node that was current when
        /// they started, and changes they make do not flow back.
        /// </summary>
        private readonly AsyncLocal<ScopeNode> currentScope = new();

        public EdiusLogger(string categoryName)
        {
            scopes.Add(categoryName);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level reports as enabled, so filtering is left to the logging framework's
            // rules and to whoever listens to the event source.
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            string message = "";
            lock (scopes)
            {
                var active = new List<string>();
                // The walk goes from the innermost scope outward, and inserting at index 0 gives
                // outermost-first order. For example, scopes "A" then "B" under category "C"
                // produce "C => A => B:\n".
                for (var node = currentScope.Value; node != null; node = node.Parent)
                {
                    active.Insert(0, node.State?.ToString());
                }
                message += string.Join(" => ", scopes.Select(x => x?.ToString()).Concat(active)) + ":\n";
            }
            // The formatter gets a null exception. The exception is appended separately as its
            // full ToString text after a newline.
            message += formatter(state, null);
            if (exception != null)
            {
                message += "\n" + exception.ToString();
            }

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
                // LogLevel.None and any other value write nothing.
                default:
                    break;
            }
        }

        IDisposable ILogger.BeginScope<TState>(TState state)
        {
            var node = new ScopeNode(state, currentScope.Value);
            currentScope.Value = node;

            // Disposal restores the parent of this node. Disposing an outer scope before an inner
            // one therefore drops the inner one as well.
            return new Scope(() =>
            {
                // Restores the scope that was active when this one was opened.
                currentScope.Value = node.Parent;
            });
        }

        private sealed class ScopeNode
        {
            internal ScopeNode(object state, ScopeNode parent)
            {
                State = state;
                Parent = parent;
            }

            internal object State { get; }

            internal ScopeNode Parent { get; }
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
