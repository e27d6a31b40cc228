/*
 * Deserializes JSON from a stream or pipe in one forward pass. It builds objects of types marked
 * with RawJsonValueHolderAttribute by hand, and keeps selected values as raw JSON bytes in
 * RawJsonValue instances instead of parsing them. ProcessBuffer reads tokens with a resumable
 * Utf8JsonReader and keeps all progress in a ParseContext: a stack of open containers, the type
 * and property expected for the next value, and an optional writer that copies a value's tokens
 * into a pooled memory stream until that value is complete. ProcessRawJson turns the copy into a
 * RawJsonValue or hands it to JsonSerializer, and EndObject attaches each finished value to its
 * parent or makes it the result. Further helpers copy JSON token by token between readers and
 * writers and convert between strings and pooled UTF-8 streams.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.IO.Pipelines;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;
public static class RawJsonValueExtensions
{
    /// <summary>
    /// Per-type property map and holder flag, built once by reflection in GetTypeMetadata and
    /// shared across all parses and threads.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, TypeMetadata> s_typeMetadataCache = new();

    /// <summary>
    /// True for RawJsonValue itself or a type carrying RawJsonValueHolderAttribute; the Stream
    /// overload uses this to decide whether the token-by-token parser is needed at all.
    /// </summary>
    public static bool IsRawJsonValueOrHolder(this Type type)
    {
        return type == typeof(RawJsonValue)
            || type.GetCustomAttribute<RawJsonValueHolderAttribute>() is not null;
    }

    public static async Task<T> DeserializeUsingRawJsonValue<T>(this Stream stream, CancellationToken cancellation = default)
    {
        var result = await DeserializeUsingRawJsonValue(stream, typeof(T), cancellation).ConfigureAwait(false);
        return (T)result;
    }

    public static async Task<T> DeserializeUsingRawJsonValue<T>(this PipeReader pipeReader, CancellationToken cancellation = default)
    {
        var result = await DeserializeUsingRawJsonValue(pipeReader, typeof(T), cancellation).ConfigureAwait(false);
        return (T)result;
    }

    public static async Task<object> DeserializeUsingRawJsonValue(this Stream stream, Type returnType, CancellationToken cancellation = default)
    {
        // Types that neither are nor hold a RawJsonValue go to DeserializeStreamAsync, so only the
        // others take the streaming path below.
        if (!returnType.IsRawJsonValueOrHolder())
            return await stream.DeserializeStreamAsync(returnType, cancellation).ConfigureAwait(false);

        // The -1 values select the pipe's default buffer and read sizes, and leaveOpen keeps the
        // caller's stream open after the reader is completed in the finally block.
        var reader = PipeReader.Create(stream, new StreamPipeReaderOptions(bufferSize: -1, minimumReadSize: -1, leaveOpen: true));
        try
        {
            return await reader.DeserializeUsingRawJsonValue(returnType, cancellation).ConfigureAwait(false);
        }
        finally
        {
            await reader.CompleteAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Feeds each chunk read from the pipe to ProcessBuffer until the pipe reports completion, then
    /// returns the root value; the generic overloads cast this result.
    /// </summary>
    public static async Task<object> DeserializeUsingRawJsonValue(this PipeReader pipeReader, Type returnType, CancellationToken cancellation = default)
    {
        // The context starts with the requested type as the expected value type and empty stacks,
        // so the first token is treated as the root.
        var ctx = new ParseContext(returnType);

        try
        {
            ReadResult readResult;

            do
            {
                readResult = await pipeReader.ReadAsync(cancellation).ConfigureAwait(false);
                var buffer = readResult.Buffer;

                var consumed = ProcessBuffer(buffer, readResult.IsCompleted, ctx);
                // Only the bytes of fully read tokens are consumed; a token split across chunks
                // stays in the pipe, and marking the whole buffer as examined makes the next
                // ReadAsync wait for more data before returning it together with the rest.
                pipeReader.AdvanceTo(consumed, buffer.End);
            }
            while (!readResult.IsCompleted);

            // On failure the finally block disposes whatever the context still holds; detaching
            // first keeps the returned value out of that.
            return ctx.DetachResult();
        }
        finally { ctx?.Dispose(); }
    }

    /// <summary>
    /// Reads as many whole tokens as the buffer holds and drives a small state machine: holder
    /// objects and typed collections are built directly, and everything else is copied as raw JSON
    /// and finished in ProcessRawJson. Returns the position after the last complete token.
    /// </summary>
    private static SequencePosition ProcessBuffer(ReadOnlySequence<byte> buffer, bool isFinalBlock, ParseContext c)
    {
        // Resuming from the saved JsonState lets a document span several pipe chunks; isFinalBlock
        // is true only on the last chunk, so a number at the end of an earlier chunk is not taken
        // as complete.
        var reader = new Utf8JsonReader(buffer, isFinalBlock: isFinalBlock, state: c.JsonState);
        var consumed = buffer.Start;

        while (reader.Read())
        {
            consumed = buffer.GetPosition(reader.BytesConsumed);
            // While a raw copy is in progress, every token goes to the writer, including nested
            // objects and arrays, until the depth returns to zero.
            if (c.jsonWriter is not null)
            {
                ProcessRawJson(ref reader, c);
                continue;
            }

            if (reader.TokenType == JsonTokenType.StartObject)
            {
                // Only holder types are built field by field; any other object is buffered whole,
                // including one under an unknown property (null valueType).
                if (c.valueType is not null && GetTypeMetadata(c.valueType).IsRawJsonValueHolder)
                {
                    // The frame remembers the property this object will be assigned to, because
                    // property name tokens inside it overwrite valueProperty.
                    c.stackedTypes.Push((c.valueType, false, c.valueProperty));
                    var obj = Activator.CreateInstance(c.valueType);
                    c.stackedObjs.Push(obj);
                }
                else
                    StartRawJsonBuffering(ref reader, c);

                continue;
            }

            if (reader.TokenType == JsonTokenType.StartArray)
            {
                if (c.valueType is null || c.valueType == typeof(RawJsonValue))
                    StartRawJsonBuffering(ref reader, c);
                else
                {
                    var arrType = c.valueType;
                    // The element type comes from the array type, an array base type, the first
                    // generic argument, or the base type's first generic argument. For example,
                    // Foo[] gives Foo, List<Foo> gives Foo, and a class deriving from List<Bar>
                    // gives Bar.
                    c.valueType = arrType.GetElementType()
                        ?? arrType.BaseType?.GetElementType()
                        ?? arrType.GetGenericArguments().FirstOrDefault()
                        ?? arrType.BaseType?.GetGenericArguments().FirstOrDefault();

                    if (c.valueType is null)
                        throw new JsonException($"Cannot determine element type of array type {arrType.FullName}.");

                    c.stackedTypes.Push((arrType, true, c.valueProperty));
                    // Arrays cannot grow, so a List of the element type collects the items and is
                    // turned into a real array when the array closes. Other collection types are
                    // created directly; they need a parameterless constructor and must implement
                    // IList for EndObject to add to them.
                    var arr = Activator.CreateInstance(arrType.IsArray ? typeof(List<>).MakeGenericType(c.valueType) : arrType);
                    c.stackedObjs.Push(arr);
                }
                continue;
            }

            if (reader.TokenType == JsonTokenType.EndObject || reader.TokenType == JsonTokenType.EndArray)
            {
                // Popping restores the expected type and target property that were current before
                // the container opened, so the next sibling value in the parent is read correctly.
                var (vType, _, prop) = c.stackedTypes.Pop();
                c.valueType = vType;
                c.valueProperty = prop;

                var obj = c.stackedObjs.Pop();
                if (vType.IsArray)
                {
                    var list = (System.Collections.IList)obj;
                    // For example, a Foo[] with three elements closes as a List<Foo> of count 3
                    // and is copied into a new Foo[3].
                    var typedArr = Array.CreateInstance(vType.GetElementType()!, list.Count);
                    list.CopyTo(typedArr, 0);
                    obj = typedArr;
                }
                EndObject(obj, c);

                continue;
            }

            if (reader.TokenType == JsonTokenType.PropertyName)
            {
                var pName = reader.GetString()!;
                // Names are matched case-insensitively against JSON names. An unknown name leaves
                // both valueProperty and valueType null, so its value is buffered and then
                // dropped.
                var prop = GetPropertyByJsonName(c.stackedTypes.Peek().VType!, pName);
                c.valueProperty = prop;
                c.valueType = prop?.PropertyType;
                continue;
            }

            if (reader.TokenType == JsonTokenType.Null)
            {
                // A JSON null is attached as-is without buffering, so even a RawJsonValue-typed
                // property receives null rather than a raw value.
                EndObject(null, c);
                continue;
            }

            // Should really only get here when reading from the root, which means res should be default(T) anyway.
            StartRawJsonBuffering(ref reader, c);
        }

        // Saving the reader state lets the next call continue mid-document.
        c.JsonState = reader.CurrentState;
        return consumed;
    }

    /// <summary>
    /// Attaches a finished value. With no open container it becomes the root result; inside a
    /// collection it is appended; inside a holder it is set on the current property, and with no
    /// property it is discarded.
    /// </summary>
    private static void EndObject(object? obj, ParseContext c)
    {
        if (!c.stackedObjs.TryPeek(out var o))
        {
            // The stack is empty, it must be the root object
            c.result = obj;
        }
        else
        {
            // We're in the middle of deserializing an array or complex object
            var (_, isArray, _) = c.stackedTypes.Peek();
            if (isArray)
            {
                // o is already always a list
                (o as System.Collections.IList)!.Add(obj);
            }
            else if (c.valueProperty is not null)
            {
                // Assign this instance to the parent property
                c.valueProperty.SetValue(o, obj);
            }
        }
    }

    /// <summary>
    /// Built lazily per type as a case-insensitive map from JSON name (JsonPropertyName or the CLR
    /// name) to public instance property; if two properties map to the same name, the one
    /// reflection returns later wins.
    /// </summary>
    private static TypeMetadata GetTypeMetadata(Type type)
    {
        return s_typeMetadataCache.GetOrAdd(type, t =>
        {
            var map = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var jsonName = property.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name
                               ?? property.Name;
                map[jsonName] = property;
            }

            return new TypeMetadata
            {
                IsRawJsonValueHolder = t.GetCustomAttribute<RawJsonValueHolderAttribute>() is not null,
                PropertyMap = map
            };
        });
    }
    private static PropertyInfo? GetPropertyByJsonName(Type type, string jsonName)
    {
        var metadata = GetTypeMetadata(type);
        metadata.PropertyMap.TryGetValue(jsonName, out var property);
        return property;
    }

    /// <summary>
    /// Opens a pooled memory stream and a writer for a new raw value and copies the current token;
    /// for a scalar the depth stays zero, so the value completes at once.
    /// </summary>
    private static void StartRawJsonBuffering(ref Utf8JsonReader reader, ParseContext c)
    {
        c.bufferWriter = RecyclableMemory.StreamManager.GetStream();
        // Relaxed escaping lets strings that GetString has unescaped be written back without
        // escaping non-ASCII or HTML-sensitive characters.
        c.jsonWriter = new Utf8JsonWriter((Stream)c.bufferWriter, new JsonWriterOptions
        {
            SkipValidation = true, // We don't need round trip validation here, since if we're buffering, we've already passed through the only reader
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        });
        c.writerDepth = 0;

        ProcessRawJson(ref reader, c);
    }

    /// <summary>
    /// Runs after each copied token. Once the depth is back to zero, the buffered value is complete
    /// and is converted according to the expected type.
    /// </summary>
    private static void ProcessRawJson(ref Utf8JsonReader reader, ParseContext c)
    {
        CopyRawJsonToken(ref reader, c);
        if (c.writerDepth == 0)
        {
            c.jsonWriter!.Flush();
            using var _ = new ScopedDisposer();
            object? obj = null;

            if (c.valueType == typeof(RawJsonValue))
            {
                // The RawJsonValue takes over the memory stream, so the context's reference is
                // cleared to keep the stream from being disposed below.
                obj = new RawJsonValue(c.bufferWriter!);
                c.bufferWriter = null;
                // The new value stays attached to the ScopedDisposer while EndObject runs and is
                // detached once it has been handed to its parent or the result.
                _.Attach((IDisposable)obj);
            }
            else if (c.valueType is not null)
            {
                c.bufferWriter!.Position = 0;
                // Other known types are rewound and deserialized from the buffered copy with the
                // context's options. With a null expected type, obj stays null and EndObject drops
                // it.
                obj = JsonSerializer.Deserialize(c.bufferWriter!, c.valueType, c.options);
            }

            EndObject(obj, c);

            _.Detach();
            c.jsonWriter!.Dispose();
            c.bufferWriter?.Dispose();
            c.jsonWriter = null;
            c.bufferWriter = null;
        }
    }

    /// <summary>
    /// Changes the depth only for container tokens, so writerDepth counts the open objects and
    /// arrays in the raw copy.
    /// </summary>
    private static void CopyRawJsonToken(ref Utf8JsonReader reader, ParseContext c)
    {
        CopyJsonTokenToWriter(ref reader, c.jsonWriter!);
        switch (reader.TokenType)
        {
            default: 
                return;
            case JsonTokenType.StartObject:
            case JsonTokenType.StartArray:
                c.writerDepth++;
                break;
            case JsonTokenType.EndObject:
            case JsonTokenType.EndArray:
                c.writerDepth--;
                break;
        }
    }

    /// <summary>
    /// Re-emits one token; other token kinds, such as comments, are skipped.
    /// </summary>
    internal static void CopyJsonTokenToWriter(ref Utf8JsonReader reader, Utf8JsonWriter writer)
    {
        switch (reader.TokenType)
        {
            default: break;
            case JsonTokenType.StartObject: writer.WriteStartObject(); break;
            case JsonTokenType.EndObject: writer.WriteEndObject(); break;
            case JsonTokenType.StartArray: writer.WriteStartArray(); break;
            case JsonTokenType.EndArray: writer.WriteEndArray(); break;
            case JsonTokenType.True: writer.WriteBooleanValue(true); break;
            case JsonTokenType.False: writer.WriteBooleanValue(false); break;
            case JsonTokenType.Null: writer.WriteNullValue(); break;
            case JsonTokenType.PropertyName:
                // An unescaped single-segment name or string is written from its raw bytes.
                // Otherwise GetString unescapes it and joins its segments, and the writer escapes
                // the result again.
                if (!reader.ValueIsEscaped && !reader.HasValueSequence)
                    writer.WritePropertyName(reader.ValueSpan);
                else
                    writer.WritePropertyName(reader.GetString()!);
                break;
            case JsonTokenType.String:
                if (!reader.ValueIsEscaped && !reader.HasValueSequence)
                    writer.WriteStringValue(reader.ValueSpan);
                else
                    writer.WriteStringValue(reader.GetString());
                break;
            case JsonTokenType.Number:
                if (reader.HasValueSequence)
                    writer.WriteRawValue(reader.ValueSequence.ToArray(), skipInputValidation: true);
                else
                    writer.WriteRawValue(reader.ValueSpan, skipInputValidation: true);
                break;
        }
    }

    /// <summary>
    /// Replays every token of a complete UTF-8 JSON span into the given writer.
    /// </summary>
    public static void CopyUtf8ToWriter(this ReadOnlySpan<byte> utf8, Utf8JsonWriter writer)
    {
        var reader = new Utf8JsonReader(utf8);
        while (reader.Read())
            CopyJsonTokenToWriter(ref reader, writer);
    }

    /// <summary>
    /// Same as CopyUtf8ToWriter, applied to the bytes returned by the stream's GetReadOnlySequence
    /// regardless of its Position.
    /// </summary>
    public static void CopyToWriter(this Microsoft.IO.RecyclableMemoryStream stream, Utf8JsonWriter writer)
    {
        var sequence = stream.GetReadOnlySequence();
        var reader = new Utf8JsonReader(sequence);
        while (reader.Read())
            CopyJsonTokenToWriter(ref reader, writer);
    }

    /// <summary>
    /// Decodes the stream's UTF-8 bytes to a string. When the bytes lie in several segments, it
    /// uses one pass to count the characters and a second pass to fill them in.
    /// </summary>
    public static string Utf8ToString(this Microsoft.IO.RecyclableMemoryStream stream)
    {
        var sequence = stream.GetReadOnlySequence();
        // Fast path: if the buffer is a single segment, we can avoid the decoder.
        if (sequence.IsSingleSegment)
        {
            return System.Text.Encoding.UTF8.GetString(sequence.FirstSpan);
        }

        var decoder = System.Text.Encoding.UTF8.GetDecoder();
        var totalChars = 0;
        Span<char> scratch = stackalloc char[512];
        // The counting pass decodes into a 512-char scratch that is thrown away. The inner loop
        // repeats because a full scratch leaves bytes unconsumed, and flush false carries a
        // multibyte sequence split between segments into the next segment.
        foreach (var mem in sequence)
        {
            var bytes = mem.Span;
            while (bytes.Length > 0)
            {
                decoder.Convert(bytes, scratch, flush: false, out int bytesUsed, out int charsCounted, out _);
                totalChars += charsCounted;
                bytes = bytes.Slice(bytesUsed);
            }
        }
        // Counts what a trailing incomplete sequence flushes to, so the length matches the fill
        // pass.
        totalChars += decoder.GetCharCount(ReadOnlySpan<byte>.Empty, flush: true);

        // The fill pass decodes the same bytes again with a fresh decoder, writing straight into
        // the exact-length string memory.
        return string.Create(totalChars, stream, (chars, s) =>
        {
            var localSequence = s.GetReadOnlySequence();
            var localDecoder = System.Text.Encoding.UTF8.GetDecoder();
            var remainingChars = chars;
            foreach (var mem in localSequence)
            {
                localDecoder.Convert(mem.Span, remainingChars, flush: false, out _, out int charsUsed, out _);
                remainingChars = remainingChars.Slice(charsUsed);
            }
            localDecoder.Convert(ReadOnlySpan<byte>.Empty, remainingChars, flush: true, out _, out _, out _);
        });
    }

    /// <summary>
    /// Encodes a string as UTF-8 into a new pooled stream positioned at 0; the caller owns the
    /// stream, and an empty string gives an empty stream.
    /// </summary>
    public static Microsoft.IO.RecyclableMemoryStream ToUtf8Stream(this string s)
    {
        var ms = RecyclableMemory.StreamManager.GetStream();

        IBufferWriter<byte> bufWriter = ms;
        var encoder = System.Text.Encoding.UTF8.GetEncoder();
        var srcSpan = s.AsSpan();

        while (srcSpan.Length > 0)
        {
            // Asking for at least 4 bytes leaves room for the longest UTF-8 sequence, so each
            // iteration encodes at least one character and makes progress.
            var dstSpan = bufWriter.GetSpan(sizeHint: 4);
            encoder.Convert(srcSpan, dstSpan, flush: true, out int charsUsed, out int bytesWritten, out _);
            bufWriter.Advance(bytesWritten);
            srcSpan = srcSpan.Slice(charsUsed);
        }

        ms.Position = 0;
        return ms;
    }

    /// <summary>
    /// Mutable state of one parse that lives across ProcessBuffer calls.
    /// </summary>
    private class ParseContext : IDisposable
    {
        public JsonSerializerOptions options;
        public JsonReaderState JsonState;

        /// <summary>
        /// One frame per open holder or collection: its type, whether it collects items, and the
        /// property it will be assigned to in its parent. It is pushed and popped in step with
        /// stackedObjs.
        /// </summary>
        public Stack<(Type VType, bool ContainerIsArray, PropertyInfo? Prop)> stackedTypes;
        public Stack<object> stackedObjs;
        /// <summary>
        /// Type and target property expected for the next value; null means the value is not
        /// mapped.
        /// </summary>
        public Type? valueType;
        public PropertyInfo? valueProperty;

        public object? result;
        /// <summary>
        /// bufferWriter and jsonWriter are both set only while a raw value is being copied;
        /// bufferWriter is cleared early when a RawJsonValue takes it over.
        /// </summary>
        public Microsoft.IO.RecyclableMemoryStream? bufferWriter;

        public Utf8JsonWriter? jsonWriter;
        public int writerDepth;

        public ParseContext(Type? resultValue, JsonSerializerOptions? options = null)
        {
            stackedTypes = new();
            stackedObjs = new();
            valueType = resultValue;
            this.options = options ?? EHCommonExtensions.CustomJsonSerializerOptions;
        }

        /// <summary>
        /// Disposes the writer and any buffer, then passes each stacked object and the result to
        /// ScopedMultiDisposer.DisposeAll, cast to IDisposable (null where a value is not
        /// disposable).
        /// </summary>
        public void Dispose()
        {
            jsonWriter?.Dispose();
            bufferWriter?.Dispose();

            ScopedMultiDisposer.DisposeAll(stackedObjs.Select(x => x as IDisposable)
                .Append(result as IDisposable));
            stackedObjs.Clear();
            result = default;
        }

        /// <summary>
        /// Hands the result to the caller and clears it from the context, so Dispose does not touch
        /// it.
        /// </summary>
        public object? DetachResult()
        {
            var res = result;
            result = default;
            return res;
        }
    }
    private sealed class TypeMetadata
    {
        public bool IsRawJsonValueHolder;
        public Dictionary<string, PropertyInfo> PropertyMap = null!;
    }
}
