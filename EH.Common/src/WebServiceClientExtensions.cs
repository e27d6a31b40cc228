/*
 * Builds JSON request bodies that stay uncompressed while small and switch to streamed gzip once a
 * size threshold is crossed, and reads JSON responses. CreateUtf8JsonStreamContent starts
 * serialization into a ThresholdGZipStream without awaiting it, then waits for the stream's
 * compression decision. When the body stays under the threshold, the finished buffer is sent as
 * is. Otherwise, a PipeStreamContent reads compressed bytes from a pipe while serialization keeps
 * writing into it, and it owns both the stream and the serialization task.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.IO;
using System;
using System.IO;
using System.IO.Pipelines;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;


namespace CYLAREX.EDIUS.Hub
{
    public static class WebServiceClientExtensions
    {

        public static async Task<HttpContent> CreateUtf8JsonStreamContent<T>(this T body, long compressThreshold, CancellationToken cancellationToken = default)
        {
            ThresholdGZipStream? thresholdStream = null;

            try
            {
                // RunContinuationsAsynchronously keeps this method's continuation from running
                // inline on the serializing thread when the stream calls TrySetResult.
                var compressionDecidedTcs = new TaskCompletionSource<bool>(
                    TaskCreationOptions.RunContinuationsAsynchronously);
                thresholdStream = new ThresholdGZipStream(compressThreshold, compressionDecidedTcs);

                var serializeTask = SerializeJsonAsync(body, thresholdStream, cancellationToken);

                bool isCompressed;
                try
                {
                    // Completes as soon as the threshold is crossed, before serialization has
                    // finished, or with false once serialization ends under the threshold.
                    isCompressed = await compressionDecidedTcs.Task.ConfigureAwait(false);
                }
                catch
                {
                    // When the decision faulted, awaiting the serialization task first surfaces
                    // the serializer's own exception.
                    await serializeTask.ConfigureAwait(false);
                    throw;
                }

                HttpContent? content;
                if (!isCompressed)
                {
                    // Uncompressed path: serialization must be fully done before the buffer is
                    // detached and rewound.
                    await serializeTask.ConfigureAwait(false);
                    var buffer = thresholdStream.DetachBuffer();
                    content = new StreamContent(buffer);
                }
                else
                {
                    content = new PipeStreamContent(thresholdStream, serializeTask);
                    content.Headers.ContentEncoding.Add("gzip");
                    // Ownership moves to the content, so the finally block must not dispose the
                    // stream. In the compressed case, serialization is still running and is
                    // awaited by the content.
                    thresholdStream = null;
                }

                content.Headers.ContentType = new MediaTypeHeaderValue("application/json")
                {
                    CharSet = "utf-8",
                };

                return content;
            }
            finally
            {
                // Disposes the stream on the uncompressed and failure paths; after DetachBuffer,
                // the detached buffer is not touched.
                thresholdStream?.Dispose();
            }
        }

        /// <summary>
        /// With onlySuccess set, a non-success status returns default without reading the body.
        /// </summary>
        public static async Task<T?> GetJsonResponseAs<T>(this HttpResponseMessage response, bool onlySuccess = false)
        {
            if (onlySuccess && !response.IsSuccessStatusCode)
            {
                return default;
            }

            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return await stream.DeserializeUsingRawJsonValue<T>().ConfigureAwait(false);
        }

        /// <summary>
        /// Completing the stream flushes the gzip trailer and ends the pipe, or records the
        /// uncompressed decision. On failure, Fault pushes the exception to whoever is waiting
        /// before it is rethrown.
        /// </summary>
        internal static async Task SerializeJsonAsync<T>(T body, ThresholdGZipStream stream, CancellationToken ct)
        {
            try
            {
                await body.SerializeToJsonAsync(stream, ct).ConfigureAwait(false);
                await stream.CompleteAsync().ConfigureAwait(false);
            }
            catch (Exception serializeEx)
            {
                stream.Fault(serializeEx);
                throw;
            }
        }
    }

    /// <summary>
    /// PipeReader-backed HttpContent for zero-copy streaming of large payloads.
    /// </summary>
    public sealed class PipeStreamContent : HttpContent
    {
        private readonly ThresholdGZipStream _thresholdStream;
        private readonly PipeReader _reader;
        private readonly Task _producerTask;

        public PipeStreamContent(ThresholdGZipStream thresholdStream, Task producerTask)
        {
            _thresholdStream = thresholdStream;
            _reader = thresholdStream.PipeReader!;
            _producerTask = producerTask;
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext? context)
            => SerializeToStreamAsync(stream, context, default);

        /// <summary>
        /// Copies the compressed bytes from the pipe until the producer completes the writer; a
        /// fault passed to the writer surfaces here.
        /// </summary>
        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext? context, CancellationToken cancellationToken)
        {
            try
            {
                await _reader.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception consumerEx)
            {
                // On a send failure, the reader is completed so the producer is told nothing more
                // will be read. The producer's outcome is awaited and discarded, and the
                // consumer's exception is rethrown with its original stack.
                _reader.Complete(null);
                try
                {
                    await _producerTask.ConfigureAwait(false);
                }
                catch
                {
                }
                ExceptionDispatchInfo.Capture(consumerEx).Throw();
            }

            // The reader is completed before the producer is awaited, so the producer's pipe is
            // released.
            await _reader.CompleteAsync().ConfigureAwait(false);
            await _producerTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Length is unknown in advance, so the body is sent without a Content-Length.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = 0;
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Complete();
                // The stream is disposed only after the producer finishes, whatever its outcome,
                // so serialization never writes into a disposed stream.
                _producerTask.ContinueWith(
                    _ => _thresholdStream.Dispose(),
                    TaskContinuationOptions.None);
                // Reading Exception marks a producer fault as observed.
                _producerTask.ContinueWith(
                    t => { _ = t.Exception; },
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Stream that buffers writes up to a threshold.
    /// If threshold is not exceeded, writes directly to RecyclableMemoryStream (uncompressed).
    /// If exceeded, switches to GZipStream + Pipe to compress the buffered data and
    /// continue streaming without accumulating the full payload in memory.
    /// The compression decision is signalled via a TaskCompletionSource when the
    /// threshold is crossed or when serialization completes without exceeding it.
    /// </summary>
    public sealed class ThresholdGZipStream : Stream
    {
        private readonly long _threshold;
        private readonly TaskCompletionSource<bool> _compressionDecided;

        private RecyclableMemoryStream? _buffer;
        private System.IO.Compression.GZipStream? _gzip;
        private Stream? _pipeWriterStream;
        private System.IO.Pipelines.PipeWriter? _pipeWriter;
        /// <summary>
        /// Also true after DetachBuffer on the uncompressed path, since all four fields are then
        /// null.
        /// </summary>
        internal bool IsDisposed =>
            _buffer == null && _gzip == null && _pipeWriterStream == null && _pipeWriter == null;

        public bool IsCompressed { get; private set; }

        public System.IO.Pipelines.PipeReader? PipeReader { get; private set; }

        public ThresholdGZipStream(long threshold, TaskCompletionSource<bool> compressionDecided)
        {
            _threshold = threshold;
            _compressionDecided = compressionDecided;
            // Every instance starts in buffering mode with an empty recyclable buffer.
            _buffer = RecyclableMemory.StreamManager.GetStream();
        }

        /// <summary>
        /// Detach the internal buffer without disposing it.
        /// Ownership transfers to the caller (e.g. StreamContent).
        /// </summary>
        public RecyclableMemoryStream DetachBuffer()
        {
            var buf = _buffer!;
            _buffer = null;
            // Rewound so the receiving content reads from the start.
            buf.Position = 0;
            return buf;
        }

        public override bool CanWrite => true;
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        // Synchronous writes are blocked to enforce async-only path and prevent dual-write re-entry.
        // Use WriteAsync instead.
        public override void Write(byte[] buffer, int offset, int count)
            => throw new NotSupportedException("Synchronous writes are not supported. Use WriteAsync.");

        public override void Write(ReadOnlySpan<byte> buffer)
            => throw new NotSupportedException("Synchronous writes are not supported. Use WriteAsync.");

        public override async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (IsCompressed)
            {
                await _gzip!.WriteAsync(buffer, cancellationToken).ConfigureAwait(false);
                return;
            }

            // Switches when buffered plus incoming bytes exceed the threshold. With threshold 1000
            // and 900 bytes buffered, a 200-byte write goes to gzip, while a 100-byte write is
            // still buffered because 1000 is not greater than 1000.
            if (_buffer!.Length + buffer.Length > _threshold)
            {
                await SwitchToGZipAsync(cancellationToken).ConfigureAwait(false);
                await _gzip!.WriteAsync(buffer, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await _buffer!.WriteAsync(buffer, cancellationToken).ConfigureAwait(false);
            }
        }

        private async ValueTask SwitchToGZipAsync(CancellationToken cancellationToken)
        {
            IsCompressed = true;

            // The writer pauses once 1 MiB is unread and resumes below 512 KiB, which bounds
            // memory while the reader lags.
            var pipe = new System.IO.Pipelines.Pipe(
                new System.IO.Pipelines.PipeOptions(
                    pool: null,
                    pauseWriterThreshold: 1024 * 1024,
                    resumeWriterThreshold: 512 * 1024,
                    minimumSegmentSize: -1,
                    useSynchronizationContext: true));
            PipeReader = pipe.Reader;
            _pipeWriter = pipe.Writer;

            // leaveOpen keeps disposing the stream or the gzip wrapper from completing the pipe
            // writer; CompleteAsync does that explicitly.
            _pipeWriterStream = pipe.Writer.AsStream(leaveOpen: true);
            _gzip = new System.IO.Compression.GZipStream(
                _pipeWriterStream, System.IO.Compression.CompressionLevel.Fastest, leaveOpen: true);
            // Signalled before the buffered bytes are copied, so the consumer can start reading. A
            // copy whose output reaches the pause threshold would otherwise wait on a reader that
            // does not exist yet.
            _compressionDecided.TrySetResult(true);

            _buffer!.Position = 0;
            await _buffer.CopyToAsync(_gzip, cancellationToken).ConfigureAwait(false);
            _buffer!.Dispose();
            _buffer = null;
        }

        /// <summary>
        /// The order matters: disposing gzip writes its final block into the pipe before the writer
        /// is completed, and only then does the reader see the end. Under the threshold, only the
        /// false decision is signalled and the buffer is kept for DetachBuffer.
        /// </summary>
        public async ValueTask CompleteAsync()
        {
            if (IsCompressed)
            {
                await _gzip!.DisposeAsync().ConfigureAwait(false);
                _gzip = null;
                if (_pipeWriterStream != null)
                {
                    await _pipeWriterStream.DisposeAsync().ConfigureAwait(false);
                    _pipeWriterStream = null;
                }
                if (_pipeWriter != null)
                {
                    await _pipeWriter.CompleteAsync().ConfigureAwait(false);
                    _pipeWriter = null;
                }
            }
            else
            {
                _compressionDecided.TrySetResult(false);
            }
        }

        public void Fault(Exception ex)
        {
            // TrySetException has no effect if compression was already decided; in that case the
            // reader learns of the failure through the completed pipe writer.
            _compressionDecided.TrySetException(ex);
            if (_buffer != null)
            {
                _buffer!.Dispose();
                _buffer = null;
            }
            _pipeWriter?.Complete(ex);
            _pipeWriter = null;
            _gzip = null;
            _pipeWriterStream?.Dispose();
            _pipeWriterStream = null;
        }

        public override Task FlushAsync(CancellationToken cancellationToken)
            => IsCompressed ? _gzip!.FlushAsync(cancellationToken) : Task.CompletedTask;

        public override void Flush() { }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_gzip != null)
                {
                    // In compressed mode, completing the writer with ObjectDisposedException makes
                    // a pending reader fail instead of waiting.
                    _pipeWriter?.Complete(new ObjectDisposedException(nameof(ThresholdGZipStream)));
                    _pipeWriter = null;
                    _gzip = null;
                    _pipeWriterStream?.Dispose();
                    _pipeWriterStream = null;
                }
                _buffer?.Dispose();
                _buffer = null;
            }
            base.Dispose(disposing);
        }
    }
}
