using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Days.Tools
{
    /// <summary>
    /// Dynamic JSON of the settings and plug-in strings: Parse gives an object whose members are
    /// the JSON properties (obj.ID, obj["items"]), IsDefined tells whether a property is there,
    /// members can be set, Delete removes one, and ToString gives the JSON text back. Strings
    /// come back as string, numbers as double, true/false as bool, arrays as object[], objects as
    /// Json.
    /// </summary>
    public class Json : DynamicObject
    {
        private readonly JsonObject node;

        private Json(JsonObject node)
        {
            this.node = node;
        }

        public static dynamic Parse(string json)
        {
            return Wrap(JsonNode.Parse(json));
        }

        public static dynamic Parse(Stream stream)
        {
            return Wrap(JsonNode.Parse(stream));
        }

        /// <summary>
        /// JSON object of a dictionary (or any object, by its public properties).
        /// </summary>
        public static dynamic CreateJson(object obj)
        {
            return Wrap(JsonSerializer.SerializeToNode(obj));
        }

        public bool IsDefined(string name)
        {
            return node.ContainsKey(name);
        }

        public void Delete(string name)
        {
            node.Remove(name);
        }

        public object this[string name]
        {
            get { return node.TryGetPropertyValue(name, out var value) ? Wrap(value) : null; }
            set { node[name] = ToNode(value); }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A missing member throws like a missing property of a class would.
            if (!node.TryGetPropertyValue(binder.Name, out var value))
                throw new KeyNotFoundException(binder.Name);
            result = Wrap(value);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            node[binder.Name] = ToNode(value);
            return true;
        }

        public override string ToString()
        {
            return node.ToJsonString();
        }

        private static object Wrap(JsonNode value)
        {
            switch (value)
            {
                case null:
                    return null;
                case JsonObject o:
                    return new Json(o);
                case JsonArray a:
                    return a.Select(Wrap).ToArray();
                default:
                    var element = value.GetValue<JsonElement>();
                    switch (element.ValueKind)
                    {
                        case JsonValueKind.String: return element.GetString();
                        case JsonValueKind.Number: return element.GetDouble();
                        case JsonValueKind.True: return true;
                        case JsonValueKind.False: return false;
                        default: return null;
                    }
            }
        }

        private static JsonNode ToNode(object value)
        {
            if (value is Json j)
                return JsonNode.Parse(j.ToString());
            return JsonSerializer.SerializeToNode(value);
        }
    }
}
