// Stand-in for the Facebook C# SDK (not served here): the Graph API's JSON answer as a
// dictionary that can also be read dynamically (result.access_token, me["name"]).
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json;

namespace Facebook
{
    public class JsonObject : DynamicObject, IDictionary<string, object>
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static object Parse(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return Convert(doc.RootElement);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject())
                        o.values[p.Name] = Convert(p.Value);
                    return o;
                case JsonValueKind.Array:
                    // Arrays come back as a plain List<object>, while the SDK gives a JsonArray, a
                    // List<object> subclass, so a test for JsonArray will not match here.
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out var l) ? l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return values.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            values[binder.Name] = value;
            return true;
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(values);
        }

        public object this[string key] { get => values[key]; set => values[key] = value; }
        public ICollection<string> Keys => values.Keys;
        public ICollection<object> Values => values.Values;
        public int Count => values.Count;
        public bool IsReadOnly => false;
        public void Add(string key, object value) => values.Add(key, value);
        public void Add(KeyValuePair<string, object> item) => values.Add(item.Key, item.Value);
        public void Clear() => values.Clear();
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)values).Contains(item);
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();
        public bool Remove(string key) => values.Remove(key);
        public bool Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)values).Remove(item);
        public bool TryGetValue(string key, out object value) => values.TryGetValue(key, out value);
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => values.GetEnumerator();
    }
}
