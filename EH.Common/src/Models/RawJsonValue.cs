/*
 * Holds an already serialized JSON value as UTF-8 bytes, and its converter writes those bytes back
 * out verbatim instead of re-serializing. The data lives in one of three places chosen at
 * creation: a plain byte array, a byte array rented from ArrayPool<byte>.Shared, or a
 * RecyclableMemoryStream for large text. Readers check the stream first and then the array, and
 * they throw once both are gone after Dispose or DetachStream. Cleanup returns rented arrays and
 * disposes the stream; the finalizer covers a missed Dispose.
 */
using System.Buffers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.IO;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

/// <summary>
/// JSON オブジェクトにマークされた属性。
/// この属性型でマークされたオブジェクトだった場合、
/// 当該属性型で定義されるクラスライブラリを用いて、
/// オブジェクト文字列を実際の内容で置換して処理する。
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class RawJsonValueHolderAttribute : Attribute
{ }

/// <summary>
/// JSON オブジェクトそのものから生成したデータをもつインスタンス。
/// </summary>
[JsonConverter(typeof(RawJsonValue.Converter))]
[SwaggerSchema(Nullable = false)]
public sealed class RawJsonValue : IDisposable, IMessagePayload, IDeepEquatable<RawJsonValue>
{
    public sealed class Converter : JsonConverter<RawJsonValue>
    {
        /// <summary>
        /// Reading JSON into this type is not supported; instances come only from the factory
        /// methods and constructors.
        /// </summary>
        public override RawJsonValue Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, RawJsonValue? value, JsonSerializerOptions options)
        {
            // Null and empty values are written as JSON null rather than as an empty token.
            if (value == null || value.IsEmpty)
            {
                writer.WriteNullValue();
                return;
            }

            if (value._stream != null)
            {
                value._stream.CopyToWriter(writer);
            }
            else if (value._utf8 != null)
            {
                value._utf8.AsSpan(0, value._length).CopyUtf8ToWriter(writer);
            }
            else
            {
                throw new InvalidOperationException("RawJsonValue is in an invalid state or disposed.");
            }
        }
    }

    /// <summary>
    /// 小さい文字列（128文字未満 / 約 256バイト未満）の閾値。
    /// 小規模アロケーション: 通常サイズのまま処理する。
    /// </summary>
    private const int SmallStringCharThreshold = 128;
    /// <summary>
    /// 中規模データ（2048文字未満）の閾値。
    /// ArrayPool<byte>.Shared 由来のバッファを使用。
    /// Dispose 時に返却される。
    /// </summary>
    private const int MediumStringCharThreshold = 2048;

    private byte[]? _utf8;
    private int _length;
    private bool _fromPool;
    private RecyclableMemoryStream? _stream;

    /// <summary>
    /// length is the count of valid bytes, which can be smaller than utf8.Length when the array was
    /// rented. fromPool marks an array that Cleanup must return to the pool.
    /// </summary>
    public RawJsonValue(byte[] utf8, int length, bool fromPool)
    {
        _utf8 = utf8;
        _length = length;
        _fromPool = fromPool;
    }

    public RawJsonValue(RecyclableMemoryStream stream)
    {
        _stream = stream;
    }

    public static RawJsonValue FromJsonElement(JsonElement element)
    {
        var utf8 = element.SerializeToJsonUtf8Bytes();
        return new RawJsonValue(utf8, utf8.Length, false);
    }

    public static RawJsonValue FromObject(object obj)
    {
        var utf8 = obj.SerializeToJsonUtf8Bytes();
        return new RawJsonValue(utf8, utf8.Length, false);
    }

    public static async Task<RawJsonValue> FromObjectToStreamAsync(object obj, CancellationToken cancellation = default)
    {
        var stream = await obj.SerializeToJsonStreamAsync(cancellation);
        return new RawJsonValue(stream);
    }

    /// <summary>
    /// Picks storage by character count: under 128 characters a plain array, under 2048 a rented
    /// array, otherwise a stream. For example, 500 ASCII characters encode to 500 bytes in a rented
    /// array of at least 500 bytes, and _length records 500. Null or empty input yields null rather
    /// than an empty instance.
    /// </summary>
    public static RawJsonValue? FromString(string json)
    {
        if (string.IsNullOrEmpty(json))
            return null;

        // 文字数が少ない場合は素直に string 変換（小規模アロケーションに準拠）
        if (json.Length < SmallStringCharThreshold)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            return new RawJsonValue(bytes, bytes.Length, false);
        }
        else if (json.Length < MediumStringCharThreshold)
        {
            var byteCount = Encoding.UTF8.GetByteCount(json);
            var pooled = ArrayPool<byte>.Shared.Rent(byteCount);
            var encodedLength = Encoding.UTF8.GetBytes(json.AsSpan(), pooled);
            return new RawJsonValue(pooled, encodedLength, true);
        }
        else
        {
            return new RawJsonValue(json.ToUtf8Stream());
        }
    }

    private void Cleanup()
    {
        _stream?.Dispose();
        _stream = null;
        // The exchange clears the array field, so a repeated call such as a second Dispose finds
        // null and cannot return the same array to the pool twice.
        var data = Interlocked.Exchange(ref _utf8, null);
        var fromPool = _fromPool;
        _length = 0;
        _fromPool = false;
        if (data != null && fromPool)
        {
            // clearArray false leaves the JSON bytes in the returned buffer for the pool's next
            // renter.
            ArrayPool<byte>.Shared.Return(data, clearArray: false);
        }
    }

    public void Dispose()
    {
        Cleanup();
        GC.SuppressFinalize(this);
    }

    ~RawJsonValue()
    {
        Cleanup();
    }

    /// <summary>
    /// Both properties look at the stream first. After disposal both fields are null, so IsEmpty is
    /// true and Length is 0.
    /// </summary>
    public bool IsEmpty => _stream == null ? (_utf8 == null || _length == 0) : _stream.Length == 0;
    public int Length => _stream == null ? (_utf8 == null ? 0 : _length) : checked((int)_stream.Length);

    public override string ToString()
    {
        return GetRawText();
    }

    public bool DeepEquals(RawJsonValue? v)
    {
        // Lengths are compared first so that unequal sizes skip the byte comparison. Two empty
        // values, including disposed ones, are equal.
        if (Length != v.Length)
            return false;

        if (Length == 0)
            return true;

        if (_stream == null && v._stream == null)
        {
            var src0span = _utf8 == null ? ReadOnlySpan<byte>.Empty : _utf8.AsSpan(0, _length);
            var src1span = v._utf8 == null ? ReadOnlySpan<byte>.Empty : v._utf8.AsSpan(0, v._length);
            return src0span.SequenceEqual(src1span);
        }
        else
        {
            var src0seq = GetReadOnlySequence();
            var src1seq = v.GetReadOnlySequence();
            // Mixed or stream-backed storage is compared as byte sequences, since a stream's data
            // can span several segments.
            return ComparerExtensions.SequenceEquals(src0seq, src1seq);
        }
    }

    private ReadOnlySequence<byte> GetReadOnlySequence()
    {
        if (_stream != null)
        {
            return _stream.GetReadOnlySequence();
        }
        else if (_utf8 != null)
        {
            return new ReadOnlySequence<byte>(_utf8, 0, _length);
        }
        else
        {
            return ReadOnlySequence<byte>.Empty;
        }
    }

    /// <summary>
    /// JSONリテラルを文字列にデシリアライズする。
    /// </summary>
    public string GetRawText()
    {
        if (_stream != null)
        {
            return _stream.Utf8ToString();
        }
        else if (_utf8 != null)
        {
            return Encoding.UTF8.GetString(_utf8, 0, _length);
        }
        else
        {
            throw new InvalidOperationException("RawJsonValue is in an invalid state or disposed.");
        }
    }

    /// <summary>
    /// RecyclableMemoryStream の所有権を取得する
    /// </summary>
    public RecyclableMemoryStream? DetachStream()
    {
        // After detaching, this instance no longer owns or disposes the stream, and if it held no
        // array its readers then throw. Position is reset to 0 so the new owner reads from the
        // start.
        var res = _stream;
        _stream = null;
        if (res != null)
            res.Position = 0;
        return res;
    }

    /// <summary>
    /// JSON オリジナルデータを UTF8 リテラルで取得する
    /// </summary>
    public ReadOnlySpan<byte> ToReadOnlySpan()
    {
        if (_stream != null)
        {
            var seq = _stream.GetReadOnlySequence();
            // A single-segment stream is returned without copying, so the span points into the
            // stream's buffer and is valid only while this instance keeps the stream.
            // Multi-segment data is copied into a new array.
            if (seq.IsSingleSegment)
            {
                return seq.FirstSpan;
            }

            byte[] buf = new byte[seq.Length];
            seq.CopyTo(buf);
            return buf;
        }
        else if (_utf8 != null)
        {
            return _utf8.AsSpan(0, _length);
        }
        else
        {
            throw new InvalidOperationException("RawJsonValue is in an invalid state or disposed.");
        }
    }

    /// <summary>
    /// JSON オリジナルデータを任意の型にデシリアライズする。
    /// </summary>
    public T? Deserialize<T>()
    {
        if (_stream != null)
        {
            // Rewinding lets repeated deserialization read the whole stream each time.
            _stream.Position = 0;
            return _stream.DeserializeStream<T?>();
        }
        else if (_utf8 != null)
        {
            return _utf8.AsSpan(0, _length).DeserializeJsonUtf8Bytes<T?>();
        }
        else
        {
            throw new InvalidOperationException("RawJsonValue is in an invalid state or disposed.");
        }
    }

    /// <summary>
    /// JSON オリジナルデータを任意の型に非同期でデシリアライズする。
    /// </summary>
    public async ValueTask<T?> DeserializeAsync<T>(CancellationToken cancellation = default)
    {
        if (_stream != null)
        {
            _stream.Position = 0;
            return await _stream.DeserializeStreamAsync<T?>(cancellation).ConfigureAwait(false);
        }
        else if (_utf8 != null)
        {
            // The array path runs synchronously because the bytes are already in memory.
            return _utf8.AsSpan(0, _length).DeserializeJsonUtf8Bytes<T?>();
        }
        else
        {
            throw new InvalidOperationException("RawJsonValue is in an invalid state or disposed.");
        }
    }
}
