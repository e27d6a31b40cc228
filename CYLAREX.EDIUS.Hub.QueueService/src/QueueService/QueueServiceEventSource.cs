/*
 * Defines one shared event source whose five methods map the levels Critical through Verbose onto
 * event IDs 1 to 5. Each event goes to the Admin channel under the Log keyword. The ID passed to
 * WriteEvent matches the ID in that method's Event attribute, which EventSource relies on to find
 * the event's metadata.
 */
using System.Diagnostics.Tracing;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class QueueServiceEventSource : CYLAREX.EDIUS.Hub.Logging.EdiusHubEventSource
    {
        /// <summary>
        /// Every EdiusLogger writes through this one instance.
        /// </summary>
        public static readonly QueueServiceEventSource Instance = new();

        [Event(1, Level = EventLevel.Critical, Task = Task.QueueService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
        public void WriteCritical(string message)
        {
            // A null message becomes an empty string, so the event always carries a string
            // payload.
            WriteEvent(1, message ?? "");
        }

        [Event(2, Level = EventLevel.Error, Task = Task.QueueService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
        public void WriteError(string message)
        {
            WriteEvent(2, message ?? "");
        }

        [Event(3, Level = EventLevel.Warning, Task = Task.QueueService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
        public void WriteWarning(string message)
        {
            WriteEvent(3, message ?? "");
        }

        [Event(4, Level = EventLevel.Informational, Task = Task.QueueService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
        public void WriteInformational(string message)
        {
            WriteEvent(4, message ?? "");
        }

        [Event(5, Level = EventLevel.Verbose, Task = Task.QueueService, Channel = EventChannel.Admin, Keywords = Keywords.Log)]
        public void WriteVerbose(string message)
        {
            WriteEvent(5, message ?? "");
        }
    }
}
