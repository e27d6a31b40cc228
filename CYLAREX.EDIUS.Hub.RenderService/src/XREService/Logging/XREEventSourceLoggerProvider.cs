/*
 * A logger provider that gives each category a new XREEventSourceLogger, all bound to the same
 * event source. The alias lets logging configuration refer to it as "XREEventSource".
 */
using System;
using Microsoft.Extensions.Logging;

namespace XREService.Logging
{
    [ProviderAlias("XREEventSource")]
    internal class XREEventSourceLoggerProvider : ILoggerProvider
    {
        private XREEventSource _eventSource;

        public XREEventSourceLoggerProvider(XREEventSource eventSource)
        {
            if (eventSource == null)
            {
                throw new ArgumentNullException(nameof(eventSource));
            }

            _eventSource = eventSource;
        }

        public ILogger CreateLogger(string categoryName)
        {
            // A new logger on every call: loggers for the same category do not share scope lists.
            return new XREEventSourceLogger(categoryName, _eventSource);
        }

        /// <summary>
        /// Nothing to release; the event source is shared and outlives the provider.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
