/*
 * Sends Microsoft.Extensions.Logging output to an EventSource provider so that ETW or EventPipe
 * listeners can collect it. EdiusLogger.Log builds one text message from the category, the scopes
 * open in the current async flow, the formatted state and any exception text. It then maps the log
 * level to one of five events on the shared AssetStoreEventSource. Scopes are kept per async flow
 * in an AsyncLocal array, and BeginScope's disposable puts back the array that was current before
 * the scope began.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics.Tracing;
using System.Linq;
using EHServiceUtility;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Logging;

namespace CYLAREX.EDIUS.Hub.AssetStore {
  /// <summary>
  /// Listeners enable this provider by its name or Guid, so changing either stops existing trace
  /// sessions from receiving these events.
  /// </summary>
  [EventSource(Name ="Chorus Hub", Guid ="12005204-6A6D-4108-928F-CEB95F49CC88")]
  public class AssetStoreEventSource : EdiusHubEventSource {
    /// <summary>
    /// There is one shared instance, and every EdiusLogger writes through it.
    /// </summary>
    public static readonly AssetStoreEventSource Instance = new AssetStoreEventSource();

    /// <summary>
    /// The id in each Event attribute must equal the id passed to WriteEvent, or the EventSource
    /// manifest and the payloads disagree. The "new" methods hide the base class's writers so that
    /// these AssetStore-tagged events are used instead.
    /// </summary>
    [Event(1, Level = EventLevel.Critical, Task = EdiusHubEventSource.Task.AssetStore, Keywords = EdiusHubEventSource.Keywords.Diagnostic, Channel = EventChannel.Admin)]
    public new void WriteCritical(String message) { if (IsEnabled()) WriteEvent(1, message ?? string.Empty); }

    [Event(2, Level = EventLevel.Error, Task = EdiusHubEventSource.Task.AssetStore, Keywords = EdiusHubEventSource.Keywords.Diagnostic, Channel = EventChannel.Admin)]
    public new void WriteError(String message) { if (IsEnabled()) WriteEvent(2, message ?? string.Empty); }

    [Event(3, Level = EventLevel.Warning, Task = EdiusHubEventSource.Task.AssetStore, Keywords = EdiusHubEventSource.Keywords.Diagnostic, Channel = EventChannel.Admin)]
    public new void WriteWarning(String message) { if (IsEnabled()) WriteEvent(3, message ?? string.Empty); }

    [Event(4, Level = EventLevel.Informational, Task = EdiusHubEventSource.Task.AssetStore, Keywords = EdiusHubEventSource.Keywords.Diagnostic, Channel = EventChannel.Admin)]
    public new void WriteInformational(String message) { if (IsEnabled()) WriteEvent(4, message ?? string.Empty); }

    [Event(5, Level = EventLevel.Verbose, Task = EdiusHubEventSource.Task.AssetStore, Keywords = EdiusHubEventSource.Keywords.Diagnostic, Channel = EventChannel.Admin)]
    public new void WriteVerbose(String message) { if (IsEnabled()) WriteEvent(5, message ?? string.Empty); }
  }

  public class EdiusLogger : Microsoft.Extensions.Logging.ILogger {
    /// <summary>
    /// Every logger instance writes through the same event source singleton.
    /// </summary>
    readonly AssetStoreEventSource eventSource = AssetStoreEventSource.Instance;
    /// <summary>
    /// This list holds only the category; it is also the lock object that guards the join in Log.
    /// </summary>
    readonly System.Collections.Generic.List<object> scopes = new();
    /// <summary>
    /// This holds the scope states open in the current async flow, oldest first, or null when no
    /// scope is open.
    /// </summary>
    readonly System.Threading.AsyncLocal<object[]> currentScopes = new();

    public EdiusLogger(string categoryName) {
      scopes.Add(categoryName);
    }

    /// <summary>
    /// This returns true for every level, so filtering is left to the logging builder's filter
    /// rules and to the event source's own IsEnabled check.
    /// </summary>
    public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;

    public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel,
                            Microsoft.Extensions.Logging.EventId eventId,
                            TState state,
                            Exception? exception,
                            Func<TState, Exception?, string> formatter) {
      string message = "";

      lock(scopes) {
        // The category is followed by the scopes open in this async flow. With only the category
        // present, the prefix is "Category:\n".
        message += string.Join(" => ", scopes.Concat(currentScopes.Value ?? new object[0]).Select(x => x?.ToString())) + ":\n";
      }

      // The formatter gets a null exception because the exception text is appended separately
      // below.
      message += formatter(state, null);

      if(exception != null) {
        message += "\n" + exception.ToString();
      }

      // For example, a category of "Store" with an open scope "Req1" and Warning level produces
      // "Store => Req1:\n" plus the text, written as event 3. LogLevel.None matches no case and
      // writes nothing.
      switch (logLevel) {
          case Microsoft.Extensions.Logging.LogLevel.Critical:
            eventSource.WriteCritical(message);
            break;
          case Microsoft.Extensions.Logging.LogLevel.Error:
            eventSource.WriteError(message);
            break;
          case Microsoft.Extensions.Logging.LogLevel.Warning:
            eventSource.WriteWarning(message);
            break;
          case Microsoft.Extensions.Logging.LogLevel.Information:
            eventSource.WriteInformational(message);
            break;
          case Microsoft.Extensions.Logging.LogLevel.Trace:
          case Microsoft.Extensions.Logging.LogLevel.Debug:
            eventSource.WriteVerbose(message);
            break;
      }
    }

    /// <summary>
    /// The category added in the constructor is never removed. Disposal restores the scopes open
    /// when this scope began, so scopes must be disposed in reverse order of creation.
    /// </summary>
    IDisposable Microsoft.Extensions.Logging.ILogger.BeginScope<TState>(TState state) {
      var previous = currentScopes.Value;
      // A new array is assigned rather than the old one being changed, so async flows that already
      // captured the previous array keep their own scope chain.
      currentScopes.Value = (previous ?? new object[0]).Concat(new object[] { state }).ToArray();

      return new Scope(() => {
        currentScopes.Value = previous;
      });
    }

    /// <summary>
    /// A default Scope has a null action, and disposing it does nothing.
    /// </summary>
    struct Scope : IDisposable {
      readonly Action? onDispose;
      internal Scope(Action? onDispose) {
        this.onDispose = onDispose;
      }

      void IDisposable.Dispose()
      {
        onDispose?.Invoke();
      }
    }
  }
}
