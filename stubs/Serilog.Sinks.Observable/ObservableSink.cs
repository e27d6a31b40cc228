// Stand-in for the package Serilog.Sinks.Observable, which no registry here serves.
// Only what CYLAREX.EDIUS.Hub.ApplicationHost calls: LoggerSinkConfiguration.Observers(Action<IObservable<LogEvent>>),
// a sink that hands every event it receives to the observers subscribed to it.
using System;
using System.Collections.Generic;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.Observable;

namespace Serilog
{
    public static class LoggerSinkConfigurationObservableExtensions
    {
        /// <summary>
        /// Writes events to the observers that <paramref name="configureObservers"/> subscribes
        /// to the sink's observable.
        /// </summary>
        public static LoggerConfiguration Observers(
            this LoggerSinkConfiguration sinkConfiguration,
            Action<IObservable<LogEvent>> configureObservers,
            LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose)
        {
            if (sinkConfiguration == null) throw new ArgumentNullException(nameof(sinkConfiguration));
            if (configureObservers == null) throw new ArgumentNullException(nameof(configureObservers));

            var sink = new ObservableSink();
            configureObservers(sink);
            return sinkConfiguration.Sink(sink, restrictedToMinimumLevel);
        }
    }
}

namespace Serilog.Sinks.Observable
{
    /// <summary>A sink that is also the observable of the events written to it.</summary>
    public sealed class ObservableSink : ILogEventSink, IObservable<LogEvent>, IDisposable
    {
        readonly object _sync = new();
        IObserver<LogEvent>[] _observers = Array.Empty<IObserver<LogEvent>>();

        public IDisposable Subscribe(IObserver<LogEvent> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            lock (_sync)
            {
                _observers = [.. _observers, observer];
            }
            return new Unsubscriber(this, observer);
        }

        public void Emit(LogEvent logEvent)
        {
            if (logEvent == null) throw new ArgumentNullException(nameof(logEvent));
            foreach (var observer in _observers)
            {
                observer.OnNext(logEvent);
            }
        }

        public void Dispose()
        {
            IObserver<LogEvent>[] observers;
            lock (_sync)
            {
                observers = _observers;
                _observers = Array.Empty<IObserver<LogEvent>>();
            }
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }

        void Remove(IObserver<LogEvent> observer)
        {
            lock (_sync)
            {
                var list = new List<IObserver<LogEvent>>(_observers);
                list.Remove(observer);
                _observers = list.ToArray();
            }
        }

        sealed class Unsubscriber(ObservableSink sink, IObserver<LogEvent> observer) : IDisposable
        {
            public void Dispose() => sink.Remove(observer);
        }
    }
}
