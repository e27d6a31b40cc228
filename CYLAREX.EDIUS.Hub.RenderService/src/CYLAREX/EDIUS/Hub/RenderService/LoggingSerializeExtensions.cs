/*
 * Provides System.Text.Json settings for writing Job objects into logs. LoggingJobConverter writes
 * a job as a flat object of its public properties. It leaves out properties marked with the
 * logging-ignore or JsonIgnore attribute and any whose value is null, and serializes each value it
 * keeps with the same options. AddLoggingJobConverter applies the shared setup, turns on
 * indentation and registers this converter together with a TimeSpan converter.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class LoggingJobConverter : JsonConverter<Job>
    {
        /// <summary>
        /// The excluded names are computed on first use and then reused for every write.
        /// </summary>
        private static Lazy<List<string>> ignoreParams = new Lazy<List<string>>(() =>
            typeof(Job).GetProperties().Where(x => x.IsDefined(typeof(IgnoreLoggingTypeAttribute), false) || x.IsDefined(typeof(JsonIgnoreAttribute), false)).Select(x => x.Name).ToList()
        );
        public override Job? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return JsonSerializer.Deserialize<Job>(ref reader, options);
        }

        public override void Write(Utf8JsonWriter writer, Job value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            foreach (var prop in value.GetType().GetProperties().Where(x => !ignoreParams.Value.Contains(x.Name)))
            {
                var val = prop.GetValue(value);
                if (val is null)
                {
                    continue; // Skip null values
                }
                // Names are written exactly as declared, bypassing any naming policy in the
                // options.
                writer.WritePropertyName(prop.Name);
                JsonSerializer.Serialize(writer, val, options);
            }
            writer.WriteEndObject();

        }
    }
    public static class LoggingSerializeExtensions
    {
        public static JsonSerializerOptions AddLoggingJobConverter(this JsonSerializerOptions options)
        {
            options.SetupForEdius();
            options.WriteIndented = true;
            options.Converters.Add(new LoggingJobConverter());
            options.Converters.Add(new TimeSpanToStringConverter());
            return options;
        }
    }

}
