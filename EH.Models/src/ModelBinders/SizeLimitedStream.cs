/*
 * Wraps a readable stream and keeps a running count of the bytes read through it. It throws
 * EHubException with RequestTooLarge as soon as that total passes maxBytes. Every read overload
 * sends its result through Count, so synchronous and asynchronous reads share one total. Seeking,
 * writing and Length are unsupported.
 */
namespace CYLAREX.EDIUS.Hub.ModelBinders
{
    /// <summary>
    /// Read-only view of a stream that fails with RequestTooLarge once more than maxBytes have been
    /// read through it. The inner stream is left open.
    /// </summary>
    public class SizeLimitedStream : Stream
    {
        private readonly Stream inner;
        private readonly long maxBytes;
        private long total;

        public SizeLimitedStream(Stream inner, long maxBytes)
        {
            this.inner = inner;
            this.maxBytes = maxBytes;
        }

        /// <summary>
        /// The check runs after the inner read, so the bytes that cross the limit are already in
        /// the caller's buffer when it throws. With maxBytes 10, reads of 8 and then 3 bytes throw
        /// on the second read; a total of exactly 10 passes.
        /// </summary>
        private int Count(int read)
        {
            total += read;
            if (total > maxBytes)
                throw new EHubException(EHubError.RequestTooLarge, $"request body exceeds {maxBytes} bytes");
            return read;
        }

        public override int Read(byte[] buffer, int offset, int count) => Count(inner.Read(buffer, offset, count));
        public override int Read(Span<byte> buffer) => Count(inner.Read(buffer));
        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
            => Count(await inner.ReadAsync(buffer, cancellationToken).ConfigureAwait(false));
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            => ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        /// <summary>
        /// Position reports the number of bytes read so far and cannot be set.
        /// </summary>
        public override long Position { get => total; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
