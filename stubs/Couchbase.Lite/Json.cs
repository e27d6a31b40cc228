// Replacement for Couchbase Lite written for this tree (the package is not served): the JSON form
// in which document bodies are stored in SQLite.
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Couchbase.Lite
{
    internal static class Json
    {
        /// <summary>Writes plain content as JSON; with a database path, new blobs are written to its Attachments folder.</summary>
        public static string Serialize(object? plain, string? dbPath)
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
            {
                Write(w, plain, dbPath);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        private static void Write(Utf8JsonWriter w, object? v, string? dbPath)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case long l: w.WriteNumberValue(l); break;
                case ulong u: w.WriteNumberValue(u); break;
                case double d:
                    if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNullValue();
                    break;
                case bool b: w.WriteBooleanValue(b); break;
                case Blob blob:
                    if (dbPath != null) blob.Install(dbPath);
                    Write(w, blob.ToMeta(), dbPath);
                    break;
                case Dictionary<string, object?> dict:
                    w.WriteStartObject();
                    foreach (var kv in dict)
                    {
                        w.WritePropertyName(kv.Key);
                        Write(w, kv.Value, dbPath);
                    }
                    w.WriteEndObject();
                    break;
                case List<object?> list:
                    w.WriteStartArray();
                    foreach (var x in list) Write(w, x, dbPath);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture));
                    break;
            }
        }

        public static Dictionary<string, object?> ParseObject(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return ToPlain(doc.RootElement) as Dictionary<string, object?> ?? new();
        }

        public static object? ToPlain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object?>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = ToPlain(p.Value);
                    return d;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(ToPlain).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt64(out var l)) return l;
                    if (e.TryGetUInt64(out var u)) return u;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
