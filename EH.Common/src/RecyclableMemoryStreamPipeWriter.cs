/*
 * Adapts a pooled RecyclableMemoryStream to the PipeWriter contract so serializers can write
 * straight into its buffers. GetMemory or GetSpan borrow space at the end of the stream, and
 * Advance commits it. Flushing moves no data; it only resets the unflushed count and reports
 * cancellation or completion. Complete rewinds the stream for reading, and after DetachStream
 * every member that checks for disposal throws.
 */
using System;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IO;

namespace CYLAREX.EDIUS.Hub;

public sealed class RecyclableMemoryStreamPipeWriter : PipeWriter, IDisposable
{
    /// <summary>
    /// Null once the writer is disposed or the stream is detached; ThrowIfDisposed treats both
    /// cases the same way.
    /// </summary>
    private RecyclableMemoryStream? _stream;
    private bool _isCompleted;
    /// <summary>
    /// Set by CancelPendingFlush and cleared by the next FlushAsync.
    /// </summary>
    private volatile bool _cancelPending;
    private long _unflushedBytes;
    public RecyclableMemoryStreamPipeWriter(string? tag = default) => _stream = RecyclableMemory.StreamManager.GetStream(tag);

    public RecyclableMemoryStream GetStream()
    {
        ThrowIfDisposed();
        return _stream;
    }
    public RecyclableMemoryStream DetachStream()
    {
        ThrowIfDisposed();
        var re = _stream;
        _stream = null;
        return re;
    }

    public override void Advance(int bytes)
    {
        ThrowIfDisposed();
        ArgumentOutOfRangeException.ThrowIfNegative(bytes, nameof(bytes));
        _stream.Advance(bytes);
        // Counts the bytes committed since the last successful flush and backs UnflushedBytes.
        _unflushedBytes += bytes;
    }

    public override Memory<byte> GetMemory(int sizeHint = 0)
    {
        ThrowIfDisposed();
        ArgumentOutOfRangeException.ThrowIfNegative(sizeHint, nameof(sizeHint));
        return _stream.GetMemory(sizeHint);
    }

    public override Span<byte> GetSpan(int sizeHint = 0)
    {
        ThrowIfDisposed();
        ArgumentOutOfRangeException.ThrowIfNegative(sizeHint, nameof(sizeHint));
        return _stream.GetSpan(sizeHint);
    }

    /// <summary>
    /// This method does not call ThrowIfDisposed, so a flush after detaching still succeeds. A
    /// token that already requests cancellation reports canceled and leaves the count in place.
    /// </summary>
    public override ValueTask<FlushResult> FlushAsync(CancellationToken cancellationToken = default)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return ValueTask.FromResult(new FlushResult(isCanceled: true, isCompleted: false));
        }

        // One flush consumes a pending cancel, and that flush also leaves the unflushed count
        // unchanged.
        if (_cancelPending)
        {
            _cancelPending = false;
            return ValueTask.FromResult(new FlushResult(isCanceled: true, isCompleted: _isCompleted));
        }

        _unflushedBytes = 0;
        return ValueTask.FromResult(new FlushResult(isCanceled: false, isCompleted: _isCompleted));
    }

    public override bool CanGetUnflushedBytes => true;
    public override long UnflushedBytes => _unflushedBytes;

    public override void CancelPendingFlush() => _cancelPending = true;

    /// <summary>
    /// The exception argument is ignored. Rewinding lets a reader start at the first written byte;
    /// after DetachStream, Complete only sets the flag.
    /// </summary>
    public override void Complete(Exception? exception = null)
    {
        if (_stream != null)
        {
            _stream.Position = 0;
        }
        _isCompleted = true;
    }  

    public void Dispose()
    {
        // Disposes the stream only if it has not been detached.
        _stream?.Dispose();
        _stream = null;
    }

    private void ThrowIfDisposed()
    {
        if (_stream == null)
            throw new ObjectDisposedException(this.GetType().FullName!);
    }
}
