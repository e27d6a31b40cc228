/*
 * Defines a single shared EventSource that writes log messages at five severity levels. Each level
 * is its own event ID, routed to the Admin channel under the AssetAdminEngine task and the Log
 * keyword. Each method turns a null message into an empty string before calling WriteEvent, so a
 * null argument still produces an event.
 */
using CYLAREX.EDIUS.Hub.Logging;
using System.Diagnostics.Tracing;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine
{
	[EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
	public class AssetAdminEngineEventSource : EdiusHubEventSource
	{
		/// <summary>
		/// Callers log through this instance; the public constructor still lets other instances be
		/// created.
		/// </summary>
		public static readonly AssetAdminEngineEventSource Instance = new AssetAdminEngineEventSource();

		public AssetAdminEngineEventSource() { }

		/// <summary>
		/// The ID in each Event attribute must match the first argument passed to WriteEvent in
		/// that method, for example 1 here and WriteEvent(1, ...) below.
		/// </summary>
		[Event(1, Level = EventLevel.Critical, Task = Task.AssetAdminEngine, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
		public void WriteCritical(string message)
		{
			WriteEvent(1, message ?? "");
		}

		[Event(2, Level = EventLevel.Error, Task = Task.AssetAdminEngine, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
		public void WriteError(string message)
		{
			WriteEvent(2, message ?? "");
		}

		[Event(3, Level = EventLevel.Warning, Task = Task.AssetAdminEngine, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
		public void WriteWarning(string message)
		{
			WriteEvent(3, message ?? "");
		}

		[Event(4, Level = EventLevel.Informational, Task = Task.AssetAdminEngine, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
		public void WriteInformational(string message)
		{
			WriteEvent(4, message ?? "");
		}

		[Event(5, Level = EventLevel.Verbose, Task = Task.AssetAdminEngine, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
		public void WriteVerbose(string message)
		{
			WriteEvent(5, message ?? "");
		}
	}
}
