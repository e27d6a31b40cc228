/*
 * Reads Relation objects from JSON with System.Text.Json; Write always throws
 * NotSupportedException. Known properties are assigned directly. Members of an _extensionData
 * object are collected into relation.properties, each kept as a JsonElement, and anything else is
 * skipped.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

using static CYLAREX.EDIUS.Hub.CBL.CBLConvertExtensions;

namespace CYLAREX.EDIUS.Hub.CBL;

public class RelationConverter : JsonConverter<Relation>
{
	public override Relation? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		var relation = new Relation();

		if (reader.TokenType != JsonTokenType.StartObject)
			throw new JsonException();

		while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
		{
			var propertyName = reader.GetPropertyName();
			reader.Read();
			switch (propertyName)
			{
				case "type":
					relation.type = reader.GetNullableEnum<RelationType>();
					break;
				case "uri":
					relation.uri = reader.GetString();
					break;
				case "ranges":
					// Models.Range is qualified so it does not resolve to System.Range. The list
					// is deserialized with the caller's options.
					relation.ranges = reader.GetClass<List<Models.Range>>(options);
					break;
				case "modified":
					relation.modified = reader.GetNullableDateTime(options);
					break;
				case "_extensionData":
					if (reader.TokenType != JsonTokenType.StartObject)
						throw new JsonException();

					// A fresh collection replaces any earlier one, so if _extensionData appears
					// twice only the last object's members remain.
					relation.properties = new();
					while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
					{
						propertyName = reader.GetPropertyName();
						reader.Read();
						// ParseValue consumes the whole value, including nested objects or arrays.
						// This leaves the reader on its last token, so the next Read lands on the
						// following property name.
						relation.properties.Add(propertyName, JsonElement.ParseValue(ref reader));
					}
					break;
				default:
					// Skipping consumes the whole unknown value, so nested content cannot
					// desynchronize the loop.
					reader.Skip();
					break;
			}
		}

		return relation;
	}

	public override void Write(Utf8JsonWriter writer, Relation value, JsonSerializerOptions options) => throw new NotSupportedException();
}
