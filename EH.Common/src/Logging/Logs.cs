/*
 * Declares two event sources for writing diagnostics through .NET EventSource tracing. Each source
 * has a fixed name and GUID and nested classes of constants for channels, tasks and keywords.
 * EdiusEventSource logs a text message at five levels through a shared static Instance. Each Write
 * method's attribute ties its event ID, level, task, channel and keyword together.
 * EdiusHubEventSource defines only its constant sets.
 */
using CYLAREX.EDIUS.Hub.Logging;
using System.Diagnostics.Tracing;

namespace CYLAREX.EDIUS.Hub.Logging
{
    /// <summary>
    /// The Name and Guid identify this provider to trace listeners, so changing either breaks any
    /// session or manifest that refers to the old values.
    /// </summary>
    [EventSource(Name = "EDIUS", Guid = "B34B0A4D-73E2-4AE6-B94F-96DEEFDD41E7")]
    public class EdiusEventSource : EventSource
    {
        #region Nested Types

        /// <summary>
        /// Maps this provider's channel names onto EventChannel values. Log equals
        /// EventChannel.Analytic, which every event below uses directly.
        /// </summary>
        public class Channel
        {
            public const EventChannel Operation = EventChannel.Admin;
            public const EventChannel Diagnostic = EventChannel.Operational;
            public const EventChannel Log = EventChannel.Analytic;
            public const EventChannel Misc = EventChannel.Debug;
        }

        public class Task
        {
            public const EventTask AssetStore = (EventTask)23;
        }

        public class Keywords
        {
            /// <summary>
            /// This is the only keyword, and every event below carries it, so a listener that
            /// filters on any other keyword receives none of these events.
            /// </summary>
            public const EventKeywords Log = (EventKeywords)0x2000000000000000;
        }



        #endregion
        /// <summary>
        /// The ID in the attribute must match the first argument to WriteEvent, or EventSource
        /// reports a mismatch. A null message is sent as an empty string, so the payload is always
        /// a string.
        /// </summary>
        [Event(3, Level = EventLevel.Informational, Task = Task.AssetStore, Channel = EventChannel.Analytic, Keywords = Keywords.Log)]
        public void WriteInformational(string message) { WriteEvent(3, message ?? ""); }

        /// <summary>
        /// Critical-level event 11. Apart from ID and level it matches WriteInformational.
        /// </summary>
        [Event(11, Level = EventLevel.Critical, Task = Task.AssetStore, Channel = EventChannel.Analytic, Keywords = Keywords.Log)]
        public void WriteCritical(string message) { WriteEvent(11, message ?? ""); }

        [Event(12, Level = EventLevel.Error, Task = Task.AssetStore, Channel = EventChannel.Analytic, Keywords = Keywords.Log)]
        public void WriteError(string message) { WriteEvent(12, message ?? ""); }

        [Event(13, Level = EventLevel.Warning, Task = Task.AssetStore, Channel = EventChannel.Analytic, Keywords = Keywords.Log)]
        public void WriteWarning(string message) { WriteEvent(13, message ?? ""); }

        /// <summary>
        /// Verbose events are seen only by listeners enabled at Verbose level.
        /// </summary>
        [Event(14, Level = EventLevel.Verbose, Task = Task.AssetStore, Channel = EventChannel.Analytic, Keywords = Keywords.Log)]
        public void WriteVerbose(string message) { WriteEvent(14, message ?? ""); }


        #region Public Static Fields

        /// <summary>
        /// Instance to use for logging.
        /// </summary>
        public static readonly EdiusEventSource Instance = new EdiusEventSource();

        #endregion
    }


    /// <summary>
    /// A second provider with its own name and GUID. It declares constants but no event methods.
    /// </summary>
    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class EdiusHubEventSource : EventSource
    {
        #region Nested Types

        public class Channel
        {
            /// <summary>
            /// Application uses a raw numeric channel value rather than a named EventChannel
            /// member.
            /// </summary>
            public const EventChannel Application = (EventChannel)9;
            public const EventChannel Log = EventChannel.Admin;
            public const EventChannel Diagnostic = EventChannel.Operational;
        }

        public class Task
        {
            public const EventTask RenderService = (EventTask)1;
            public const EventTask AssetStore = (EventTask)2;
            public const EventTask ConfigStore = (EventTask)3;
            public const EventTask MessageService = (EventTask)4;
            public const EventTask ApplicationHost = (EventTask)5;
            public const EventTask IdentityService = (EventTask)6;
            public const EventTask SyncService = (EventTask)7;
            public const EventTask AssetAdminEngine = (EventTask)8;
            public const EventTask QueueService = (EventTask)9;
            public const EventTask ApiGateway = (EventTask)10;
        }

        public class Keywords
        {
            /// <summary>
            /// The two keyword constants are distinct single-bit masks, so a listener can enable
            /// them independently.
            /// </summary>
            public const EventKeywords Log = (EventKeywords)0x4000000000000000;
            public const EventKeywords Diagnostic = (EventKeywords)0x2000000000000000;
        }



        #endregion
    }


}
