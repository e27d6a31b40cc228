/*
 * Hands out a new TestLogger per category, all writing to one shared queue; disposal releases
 * nothing.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.Tests;

internal class TestLoggerProvider : ILoggerProvider
{
	private readonly ConcurrentQueue<string> _logs;

	public TestLoggerProvider(ConcurrentQueue<string> logs)
	{
		_logs = logs;
	}

	public ILogger CreateLogger(string categoryName)
	{
		return new TestLogger(categoryName, _logs);
	}

	public void Dispose()
	{
	}
}
