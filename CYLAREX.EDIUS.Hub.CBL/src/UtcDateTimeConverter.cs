/*
 * A JSON converter for DateTime that returns every parsed value in UTC.
 */
using System;
using System.Buffers.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class UtcDateTimeConverter : JsonConverter<DateTime>
{

	public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		// Parsing first tries the round-trip 'O' format straight from the raw UTF-8 bytes, then
		// falls back to the reader's own DateTime parsing. ToUniversalTime treats an Unspecified
		// value as local time and shifts it.
		if ( Utf8Parser.TryParse(reader.ValueSpan, out DateTime value, out int _, 'O') )
			return value.ToUniversalTime();

		if ( reader.TryGetDateTime(out value) )
			return value.ToUniversalTime();

		// Reached only when both parses fail.
		throw new FormatException($"'{reader.GetString()}' is not DateTime formet.");
	}

	public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
	{
		// Writing does not convert to UTC, so the value's Kind decides whether a Z, an offset or
		// neither is written.
		writer.WriteStringValue(value);
	}
}
