/*
 * An ILogger for tests that formats each entry with the supplied formatter and appends it,
 * prefixed by the category and a colon, to a queue shared with the caller.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.Tests;

public class TestLogger : ILogger
{
	private readonly string _categoryName;
	private readonly ConcurrentQueue<string> _logs;

	public TestLogger(string categoryName, ConcurrentQueue<string> logs)
	{
		_categoryName = categoryName;
		// A null queue throws here, which is also where a null passed to AddTestLogger first
		// surfaces.
		_logs = logs ?? throw new ArgumentNullException(nameof(logs));
	}

	public IDisposable BeginScope<TState>(TState state) => NoopDisposable.Instance;
	/// <summary>
	/// Every level is enabled and Log ignores level and event id, so the queue gets all entries
	/// with no level marker.
	/// </summary>
	public bool IsEnabled(LogLevel logLevel) => true;

	public void Log<TState>(LogLevel logLevel,
		EventId eventId,
		TState state,
		Exception exception,
		Func<TState, Exception, string> formatter)
	{
		var log = formatter(state, exception);
		_logs.Enqueue(_categoryName + ": " + log);
	}

	private class NoopDisposable : IDisposable
	{
		public static readonly NoopDisposable Instance = new NoopDisposable();
		public void Dispose() { }
	}
}

public class TestLogger<T> : TestLogger, ILogger<T>
{
	public TestLogger(ConcurrentQueue<string> logs) : base(typeof(T).FullName, logs) { }
}
