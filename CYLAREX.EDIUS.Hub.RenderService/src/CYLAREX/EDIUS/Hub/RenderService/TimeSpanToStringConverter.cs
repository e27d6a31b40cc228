/*
 * Serializes TimeSpan as a JSON string with ToString and reads it back with TimeSpan.Parse; for
 * example, 90 minutes is written as "01:30:00".
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class TimeSpanToStringConverter : JsonConverter<TimeSpan>
    {
        public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var stringValue = reader.GetString();
            // A null or non-string token makes GetString or Parse throw.
            return TimeSpan.Parse(stringValue!);
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }
}
