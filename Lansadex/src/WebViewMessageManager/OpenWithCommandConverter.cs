using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Days.WebViewCommandProcessor;

namespace Days.WebViewMessageManager
{
    /// <summary>
    /// Writes an OpenWithCommand of the "Open with" list sent to the web page with the members of
    /// its own kind (win32: command; uwp: package family name and path; withDialog: path) beside its
    /// type, which the declared abstract type alone would leave out. Reading picks the kind by the
    /// "type" member.
    /// </summary>
    public class OpenWithCommandConverter : JsonConverter<OpenWithCommand>
    {
        public override OpenWithCommand? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var doc = JsonDocument.ParseValue(ref reader);
            string? type = null;
            foreach (var property in doc.RootElement.EnumerateObject())
            {
                if (string.Equals(property.Name, "type", StringComparison.OrdinalIgnoreCase))
                {
                    type = property.Value.GetString();
                }
            }

            Type? target = type switch
            {
                "win32" => typeof(OpenWithCommandWin32),
                "uwp" => typeof(OpenWithCommandUWP),
                "withDialog" => typeof(OpenWithCommandWithDialog),
                _ => null,
            };
            if (target == null)
            {
                throw new JsonException($"unknown open-with command type '{type}'");
            }

            return (OpenWithCommand?)doc.RootElement.Deserialize(target, options);
        }

        public override void Write(Utf8JsonWriter writer, OpenWithCommand value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }
}
