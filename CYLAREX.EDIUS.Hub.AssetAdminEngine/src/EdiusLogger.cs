/*
 * Routes Microsoft logging calls to the asset admin event source. Each message is prefixed with
 * the category name followed by the active scopes, joined by " => ". Every level is reported as
 * enabled, and Log maps each level to the matching event-source write.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine
{
	public class EdiusLogger : ILogger
	{
		readonly AssetAdminEngineEventSource eventSource = AssetAdminEngineEventSource.Instance;
		readonly List<object> scopes = new List<object>();
		/// <summary>
		/// Held in an AsyncLocal, so each async flow sees only the scopes it opened; the category
		/// list is shared and guarded by the lock.
		/// </summary>
		readonly AsyncLocal<object[]> currentScopes = new AsyncLocal<object[]>();

		public EdiusLogger(string categoryName)
		{
			scopes.Add(categoryName);
		}

		public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
		{

			return true;
		}

		public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
		{
			string message = "";
			lock (scopes)
			{
				// For category "Cat" inside a scope "Req", the prefix is "Cat => Req:" followed by
				// a newline.
				message += string.Join(" => ", scopes.Concat(currentScopes.Value ?? new object[0]).Select(x => x?.ToString())) + ":\n";
			}

			// The formatter receives null for the exception, which is appended once below as its
			// full ToString.
			message += formatter(state, null);
			if (exception != null)
			{
				message += "\n" + exception.ToString();
			}


			switch(logLevel)
			{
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
				// LogLevel.None and any unknown level write nothing.
				default:
					break;
			}
		}

		private struct Scope : IDisposable
		{
			readonly Action onDispose;
			internal Scope(Action onDispose) => this.onDispose = onDispose;
			void IDisposable.Dispose() => onDispose?.Invoke();
		}

		IDisposable ILogger.BeginScope<TState>(TState state)
		{
			var previous = currentScopes.Value;
			// A new array is built rather than the old one being changed, so flows that captured
			// the previous array keep their own scopes.
			currentScopes.Value = (previous ?? new object[0]).Concat(new object[] { state }).ToArray();

			var scope = new Scope(() =>
			{
				// Restores the scopes that were open when this scope began, so scopes must be
				// closed in reverse order of opening.
				currentScopes.Value = previous;
			});

			return scope;
		}
	}
}
