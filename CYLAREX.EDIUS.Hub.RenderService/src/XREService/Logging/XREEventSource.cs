/*
 * Defines an EventSource named "XRE" with one event method per severity, plus variants that carry
 * a related activity id. Each method writes with the same id as its Event attribute and replaces a
 * null message with an empty string. Events 1 to 5 and 7 to 12 use the Admin channel and the Log
 * keyword. The two debug events, 6 and 13, use the Operational channel and the Diagnostic keyword.
 */
using System;
using System.Diagnostics.Tracing;

namespace XREService.Logging
{
    /// <summary>
    /// Listeners find the source by this Name and Guid, so changing either stops existing listeners
    /// from receiving events.
    /// </summary>
    [EventSource(Name = "XRE", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public sealed class XREEventSource : EventSource
    {
        /// <summary>
        /// The logger provider extensions pass this single instance to every logger they create.
        /// </summary>
        public static readonly XREEventSource Instance = new XREEventSource();

        public class Keywords
        {
            /// <summary>
            /// Keywords are bit flags, so a listener can enable Log and Diagnostic events on their
            /// own by mask.
            /// </summary>
            public const EventKeywords Log = (EventKeywords)(1L << 62);
            public const EventKeywords Diagnostic = (EventKeywords)(1L << 61);
        }

        public class Channel
        {
            public const EventChannel Application = (EventChannel)9;
            /// <summary>
            /// Channel aliases let the Event attributes below name channels by purpose.
            /// </summary>
            public const EventChannel Log = EventChannel.Admin;
            public const EventChannel Diagnostic = EventChannel.Operational;
        }

        public class Task
        {
            public const EventTask XREService = (EventTask)1;
        }

        public class Level
        {
            public const EventLevel Debug = (EventLevel)16;
        }


        [Event(1, Level = EventLevel.Critical,
            Task = Task.XREService, Channel = Channel.Log, Keywords = Keywords.Log)]
        public void Critical(string message)
        {
            // The id passed to WriteEvent must equal the id in the Event attribute. Coalescing to
            // "" keeps the payload a non-null string.
            WriteEvent(1, message ?? "");
        }

        [Event(2, Level = EventLevel.Error,
            Task = Task.XREService, Channel = Channel.Log, Keywords = Keywords.Log)]
        public void Error(string message)
        {
            WriteEvent(2, message ?? "");
        }

        [Event(3, Level = EventLevel.Warning,
            Task = Task.XREService, Channel = Channel.Log, Keywords = Keywords.Log)]
        public void Warning(string message)
        {
            WriteEvent(3, message ?? "");
        }

        [Event(4, Level = EventLevel.Informational,
            Task = Task.XREService, Channel = Channel.Log, Keywords = Keywords.Log)]
        public void Informational(string message)
        {
            WriteEvent(4, message ?? "");
        }

        [Event(5, Level = EventLevel.Verbose,
            Task = Task.XREService, Channel = Channel.Log, Keywords = Keywords.Log)]
        public void Verbose(string message)
        {
            WriteEvent(5, message ?? "");
        }

        /// <summary>
        /// Debug events use a custom level value and the Diagnostic keyword, so they can be enabled
        /// apart from the Log events.
        /// </summary>
        [Event(6, Level = Level.Debug,
            Task = Task.XREService, Channel = Channel.Diagnostic, Keywords = Keywords.Diagnostic)]
        public void Debug(string message)
        {
            WriteEvent(6, message ?? "");
        }

        /// <summary>
        /// LogAlways events are written whenever the source is enabled, whatever level a listener
        /// asks for. This event uses the Receive opcode, while events 8 to 13 use Send.
        /// </summary>
        [Event(7, Level = EventLevel.LogAlways,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Receive,
            Keywords = Keywords.Log)]
        public void LogAlwaysRelatedActivityId(Guid relatedActivityId, string message)
        {
            // EventSource expects the related-activity Guid as the first parameter, named
            // relatedActivityId, for this write method.
            WriteEventWithRelatedActivityId(7, relatedActivityId, message ?? "");
        }

        [Event(8, Level = EventLevel.Critical,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Send, Keywords = Keywords.Log)]
        public void CriticalRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(8, relatedActivityId, message ?? "");
        }

        [Event(9, Level = EventLevel.Error,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Send, Keywords = Keywords.Log)]
        public void ErrorRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(9, relatedActivityId, message ?? "");
        }

        [Event(10, Level = EventLevel.Warning,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Send, Keywords = Keywords.Log)
        ]
        public void WarningRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(10, relatedActivityId, message ?? "");
        }

        [Event(11, Level = EventLevel.Informational,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Send, Keywords = Keywords.Log)
        ]
        public void InformationalRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(11, relatedActivityId, message ?? "");
        }

        [Event(12, Level = EventLevel.Verbose,
            Task = Task.XREService, Channel = Channel.Log, Opcode = EventOpcode.Send, Keywords = Keywords.Log)
        ]
        public void VerboseRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(12, relatedActivityId, message ?? "");
        }

        /// <summary>
        /// The related-activity debug event shares event 6's custom level, channel and keyword.
        /// </summary>
        [Event(13, Level = Level.Debug,
            Task = Task.XREService, Channel = Channel.Diagnostic, Opcode = EventOpcode.Send, Keywords = Keywords.Diagnostic)]
        public void DebugRelatedActivityId(Guid relatedActivityId, string message)
        {
            WriteEventWithRelatedActivityId(13, relatedActivityId, message ?? "");
        }
    }
}
