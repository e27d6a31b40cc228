/*
 * Serializes a value to JSON in a pooled stream through the pipe writer, then calls Complete to
 * rewind it and detaches it, so the caller owns and must dispose the returned stream.
 */
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IO;

namespace CYLAREX.EDIUS.Hub;

public static class RecyclableMemoryStreamExtensions
{
    public static async Task<RecyclableMemoryStream> SerializeToJsonStreamAsync<T>(this T value, CancellationToken cancellationToken = default)
    {
        using var writer = new RecyclableMemoryStreamPipeWriter();
        await JsonSerializer.SerializeAsync(writer, value, EHCommonExtensions.CustomJsonSerializerOptions, cancellationToken).ConfigureAwait(false);
        writer.Complete();
        return writer.DetachStream();
    }
}
