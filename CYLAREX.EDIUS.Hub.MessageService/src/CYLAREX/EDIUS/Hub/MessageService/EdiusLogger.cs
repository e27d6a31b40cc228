/*
 * Routes Microsoft.Extensions.Logging output into an EventSource. The extension method registers a
 * provider, the provider creates one EdiusLogger per category, and every logger writes through the
 * single shared MessageServiceEventSource instance. Each entry is built from a chain of the
 * category name and the open scopes, then the formatted text and any exception, and is sent as one
 * of five events chosen by log level. Open scopes are tracked per async flow, so concurrent
 * requests that share a logger keep separate scope chains.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics.Tracing;

using CYLAREX.EDIUS.Hub.Logging;

namespace CYLAREX.EDIUS.Hub.MessageService;

public static class EdiusLoggerProviderExtension
{
    public static ILoggingBuilder AddEdiusLogger(this ILoggingBuilder builder)
    {
        return builder.AddProvider(new EdiusLoggerProvider());
    }
}

[ProviderAlias("EdiusLogger")]
public class EdiusLoggerProvider : ILoggerProvider
{
    public EdiusLoggerProvider() 
    {
    }

    #region ILoggerProvider members
    /// <summary>
    /// A new logger is made on every call; the only state it carries is the category name.
    /// </summary>
    ILogger ILoggerProvider.CreateLogger(string categoryName)
    {
        return new EdiusLogger(categoryName);
    }

    /// <summary>
    /// Nothing to release: the loggers write to a shared static event source that the provider does
    /// not own.
    /// </summary>
    void IDisposable.Dispose() { }
    #endregion
}

[EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88" )]
public class MessageServiceEventSource : EdiusHubEventSource
{
    /// <summary>
    /// Every EdiusLogger writes through this one instance.
    /// </summary>
    public static readonly MessageServiceEventSource Instance = new MessageServiceEventSource();

    #region for message_service
    /// <summary>
    /// Event ids 1 to 5 go from Critical down to Verbose; all five use the Admin channel and the
    /// Log keyword.
    /// </summary>
    [Event(1, Level = EventLevel.Critical, Task = Task.MessageService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
    public void WriteCritical(string message)
    {
        // A null message is written as an empty string, so the payload is never null.
        WriteEvent(1, message ?? "");
    }

    [Event(2, Level = EventLevel.Error, Task = Task.MessageService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
    public void WriteError(string message)
    {
        WriteEvent(2, message ?? "");
    }

    [Event(3, Level = EventLevel.Warning, Task = Task.MessageService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
    public void WriteWarning(string message)
    {
        WriteEvent(3, message ?? "");
    }

    [Event(4, Level = EventLevel.Informational, Task = Task.MessageService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
    public void WriteInformational(string message)
    {
        WriteEvent(4, message ?? "");
    }

    [Event(5, Level = EventLevel.Verbose, Task = Task.MessageService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
    public void WriteVerbose(string message)
    {
        WriteEvent(5, message ?? "");
    }
    #endregion
}

public class EdiusLogger : ILogger
{
    #region private properties

    private readonly MessageServiceEventSource eventSource = MessageServiceEventSource.Instance;

    /// <summary>
    /// Holds the category name; the open scopes are kept per async flow in currentScopes.
    /// </summary>
    private readonly List<object> scopes = [];
    /// <summary>
    /// Each async flow sees its own value and changes made inside a child flow do not leak back, so
    /// scopes from one request never show up in another request's messages.
    /// </summary>
    private readonly AsyncLocal<object[]> currentScopes = new();
    #endregion

    public EdiusLogger(string categoryName) 
    {
        scopes.Add(categoryName); // add the application name.
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        // we support all log levels for EDIUS
        return true;
    }

    /// <summary>
    /// Example: category "MessageController" with scope "req1" open gives "MessageController =&gt;
    /// req1:\n" followed by the formatted text, then a newline and the exception text if there is
    /// one.
    /// </summary>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        var message = "";
        lock(scopes)
        {
            message += string.Join(" => ", scopes.Concat(currentScopes.Value ?? []).Select(x => x?.ToString())) + ":\n";
        }

        // The formatter gets null for the exception, so the exception is written once, appended
        // below, rather than possibly also inside the formatted text.
        message += formatter(state, null);

        if (exception != null)
        {
            message += "\n" + exception.ToString();
        }

        // Debug and Trace both map to the Verbose event; None and unknown levels are dropped,
        // which is where the always-true IsEnabled is filtered.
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
            case LogLevel.None:
            default:
                break;
        }

    }

    /// <summary>
    /// Disposal restores the scopes open when this scope began, so scopes must be disposed in
    /// reverse order of creation.
    /// </summary>
    IDisposable ILogger.BeginScope<TState>(TState state)
    {
        var previous = currentScopes.Value;
        // A new array is built rather than the old one being changed, because outer flows may
        // still hold the previous array. Example: previous [A] plus state B gives [A, B];
        // disposing restores [A].
        currentScopes.Value = [.. previous ?? [], state];
        return new Scope(() => currentScopes.Value = previous);
    }

    private struct Scope : IDisposable
    {
        private readonly Action onDispose;

        public Scope(Action onDispose) => this.onDispose = onDispose;

        /// <summary>
        /// A default Scope has a null action, so disposing it does nothing.
        /// </summary>
        public void Dispose() => this.onDispose?.Invoke();
    }
}
