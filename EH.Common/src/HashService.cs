/*
 * Computes a Base64 digest over one or more objects by serializing each to UTF-8 JSON and hashing
 * the joined bytes. Two shared serializer option sets are built once at type load. One writes
 * properties in their declared order. The other adds converters that sort object keys, so JSON
 * with the same content but a different key order hashes alike. GetHash and GetHash2 both use the
 * instance's own SHA-256, and a lock guards it because a hash algorithm object keeps internal
 * state between calls.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public class GetHashOptions
    {
        /// <summary>
        /// When true, selects the option set that sorts the keys of GenericObject and JsonElement
        /// values, including nested ones; ordinary typed objects still follow their declared
        /// property order.
        /// </summary>
        public bool IgnorePropertyOrder { get; set; }

        /// <summary>
        /// Shared instance used by GetHash; IgnorePropertyOrder starts as false.
        /// </summary>
        public static GetHashOptions Default { get; } = new GetHashOptions();
    }

    public class HashService : IHashService, IDisposable
    {
        /// <summary>
        /// Shared by GetHash and GetHash2 and released in Dispose.
        /// </summary>
        private SHA256 sha256 = SHA256.Create();
        public void Dispose()
        {
            sha256?.Dispose();
        }

        public string GetHashOfAlgorithm(GetHashOptions options, HashAlgorithm algo, params object[] objects)
        {
            var jsonOpt = GetSerializerOptions(options);
            // Each object becomes its own UTF-8 JSON byte array, and SelectMany joins them end to
            // end in argument order, so swapping two arguments changes the hash.
            var data = objects.SelectMany(x => JsonSerializer.SerializeToUtf8Bytes(x, jsonOpt)).ToArray();
            byte[] hash;
            // HashAlgorithm instances do not support concurrent ComputeHash calls, so access is
            // serialized on the algorithm object itself.
            lock (algo)
            {
                hash = algo.ComputeHash(data);
            }
            // SHA-256 yields 32 bytes, which Base64 encodes as 44 characters ending in one '='.
            var hashString = Convert.ToBase64String(hash);
            return hashString;
        }

        public string GetHash(params object[] objects)
        {
            return GetHashOfAlgorithm(GetHashOptions.Default, sha256, objects);
        }

        public string GetHash2(GetHashOptions options, params object[] objects)
        {
            return GetHashOfAlgorithm(options, sha256, objects);
        }

        internal static JsonSerializerOptions CreateJsonSerializerOptions(GetHashOptions options)
        {
            // Nulls are left out, enums are written by name, and the encoder allows all Unicode
            // ranges so non-ASCII letters are not escaped; changing any of these changes the bytes
            // and so every resulting hash.
            var opt = new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                Converters =
                {
                    // NOTE: do not use custom because convert modifies its original format. Use it only for stable hash.
                    new JsonStringEnumConverter(),
                },
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
            };
            // Only this option set gets the sorting converters; the other keeps GenericObject and
            // JsonElement keys in their original order.
            if (options.IgnorePropertyOrder)
            {
                opt.Converters.Add(new GenericObjectConverter());
                opt.Converters.Add(new JsonElementConverter());
            }
            return opt;
        }

        /// <summary>
        /// Index 0 holds the ordered set and index 1 the key-sorting set. Building each set once
        /// lets its serializer metadata cache be reused across calls.
        /// </summary>
        public static JsonSerializerOptions[] serializerOptions = new JsonSerializerOptions[]
        {
            CreateJsonSerializerOptions(new GetHashOptions{ IgnorePropertyOrder = false }),
            CreateJsonSerializerOptions(new GetHashOptions{ IgnorePropertyOrder = true }),
        };
        public JsonSerializerOptions GetSerializerOptions(GetHashOptions options)
        {
            // A null options argument falls back to index 0, the same set that Default selects.
            var k = (options?.IgnorePropertyOrder ?? false) ? 1 : 0;
            return serializerOptions[k];
        }

        internal class GenericObjectConverter : JsonConverter<GenericObject>
        {
            /// <summary>
            /// Reading is not supported, because these converters only write hash input.
            /// </summary>
            public override GenericObject Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => throw new NotSupportedException();
            public override void Write(Utf8JsonWriter writer, GenericObject value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                // Keys are sorted with the default string comparer, which is culture-sensitive
                // rather than ordinal. Each value goes through WriteJsonElement, so nested objects
                // are sorted too.
                foreach (var k in value.Keys.OrderBy(x => x))
                {
                    writer.WritePropertyName(k);
                    WriteJsonElement(writer, value[k]);
                }
                writer.WriteEndObject();
            }
        }

        internal class JsonElementConverter : JsonConverter<JsonElement>
        {
            public override JsonElement Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => throw new NotSupportedException();
            public override void Write(Utf8JsonWriter writer, JsonElement value, JsonSerializerOptions options)
            {
                WriteJsonElement(writer, value);
            }
        }

        /// <summary>Basically, JsonElement.WriteTo(writer) writes keys by original order, but we sort for stable hash. GenericObject is also the same.</summary>
        internal static void WriteJsonElement(Utf8JsonWriter writer, JsonElement value)
        {
            // Arrays keep their element order; only object keys are reordered, and each element is
            // visited recursively.
            if (value.ValueKind == JsonValueKind.Array)
            {
                writer.WriteStartArray();
                foreach (var e in value.EnumerateArray())
                {
                    WriteJsonElement(writer, e);
                }
                writer.WriteEndArray();
                return;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                writer.WriteStartObject();
                // Example: {"b":1,"a":{"d":2,"c":3}} is written as {"a":{"c":3,"d":2},"b":1}.
                // Duplicate names stay in their original relative order because OrderBy is stable.
                var props = value.EnumerateObject().OrderBy(x => x.Name);
                foreach (var p in props)
                {
                    writer.WritePropertyName(p.Name);
                    WriteJsonElement(writer, p.Value);
                }
                writer.WriteEndObject();
                return;
            }
            // Strings, numbers, booleans and null are copied as they are.
            value.WriteTo(writer);
        }
    }
}
