/*
 * Publishes log messages as events at five levels, from critical to verbose, through a shared
 * event source instance on the admin channel. Each method passes an empty string in place of a
 * null message.
 */
using System;
using System.Diagnostics.Tracing;


namespace CYLAREX.EDIUS.Hub.Logging
{
    /// <summary>
    /// EventSource for this application.
    /// </summary>
    [EventSource(Name = "Chorus Hub", Guid = "12005204-6A6D-4108-928F-CEB95F49CC88")]
    public class IdentityServiceEventSource : EdiusHubEventSource
    {
        /// <summary>
        /// Gets the singleton instance of the IdentityServiceEventSource event source.
        /// </summary>
        public static readonly IdentityServiceEventSource Instance = new IdentityServiceEventSource();
        #region Debugging Event-Writing methods.
        /// <summary>
        /// EventSource requires each Event attribute ID to equal the first WriteEvent argument in
        /// the same method, here 1 through 5; EdiusLogger sends both Debug and Trace to event 5.
        /// </summary>
        [Event(1, Level = EventLevel.Critical, Channel = EventChannel.Admin, Task = Tasks.EDIUS, Keywords = Keywords.DotNETRuntime)]
        public void WriteCritical(string message) => 
            WriteEvent(1, message ?? "");

        [Event(2, Level = EventLevel.Error, Channel = EventChannel.Admin, Task = Tasks.EDIUS, Keywords = Keywords.DotNETRuntime)]
        public void WriteError(string message) => 
            WriteEvent(2, message ?? "");

        [Event(3, Level = EventLevel.Warning, Channel = EventChannel.Admin, Task = Tasks.EDIUS, Keywords = Keywords.DotNETRuntime)]
        public void WriteWarning(string message) => 
            WriteEvent(3, message ?? "");

        [Event(4, Level = EventLevel.Informational, Channel = EventChannel.Admin, Task = Tasks.EDIUS, Keywords = Keywords.DotNETRuntime)]
        public void WriteInformational(string message) => 
            WriteEvent(4, message ?? "");

        /// <summary>
        /// Verbose is the most detailed level, so listeners enabled at any less detailed level skip
        /// these events.
        /// </summary>
        [Event(5, Level = EventLevel.Verbose, Channel = EventChannel.Admin, Task = Tasks.EDIUS, Keywords = Keywords.DotNETRuntime)]
        public void WriteVerbose(string message) => 
            WriteEvent(5, message ?? "");
        #endregion
    }
}
