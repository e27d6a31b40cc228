/*
 * Reads Attachment objects from JSON with System.Text.Json; writing always throws
 * NotSupportedException. Read walks the object's properties one by one and assigns the known ones.
 * The nested content object's digest becomes an ExistingBlobHolder bound to the database path
 * given at construction.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

using static CYLAREX.EDIUS.Hub.CBL.CBLConvertExtensions;

namespace CYLAREX.EDIUS.Hub.CBL;

public class AttachmentConverter : JsonConverter<Attachment>
{
	/// <summary>
	/// Passed to every ExistingBlobHolder built from a digest. With the parameterless constructor
	/// it stays null, and GetBlob on such holders then throws EHubException(Internal).
	/// </summary>
	private string? databasePath;
	public AttachmentConverter()
	{
	}
	public AttachmentConverter(string? databasePath)
	{
		this.databasePath = databasePath;
	}

	public override Attachment? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		var attachment = new Attachment();

		// Precondition: the reader must sit on the object's StartObject token, otherwise
		// JsonException is thrown.
		if (reader.TokenType != JsonTokenType.StartObject)
			throw new JsonException();

		while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
		{
			var propertyName = reader.GetPropertyName();
			// Moves from the property name to its value, so each case reads a value token.
			reader.Read();
			// Unknown properties are skipped whole, including a nested object or array.
			switch (propertyName)
			{
				case "id":
					attachment.id = reader.GetString();
					break;
				case "type":
					attachment.type = reader.GetNullableEnum<AttachmentType>();
					break;
				case "thumbnail":
					attachment.thumbnail = reader.GetClass<Thumbnail>(options);
					break;
				case "userDataType":
					attachment.userDataType = reader.GetString();
					break;
				case "userData":
					attachment.userData = reader.GetNullableJsonElement();
					break;
				case "contentType":
					attachment.contentType = reader.GetString();
					break;
				case "contentLength":
					attachment.contentLength = reader.GetNullableInt();
					break;
				case "modified":
					attachment.modified = reader.GetNullableDateTime(options);
					break;
				case "content":
					// content must itself be an object. Only its digest member is used, and if
					// digest appears more than once the last one wins.
					if (reader.TokenType != JsonTokenType.StartObject)
						throw new JsonException();

					while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
					{
						propertyName = reader.GetPropertyName();
						reader.Read();
						if (propertyName == "digest")
							attachment.blobHolder = ExistingBlobHolder.FromDigest(databasePath, reader.GetString()!);
					}
					break;
				default:
					reader.Skip();
					break;
			}
		}

		return attachment;
	}

	/// <summary>
	/// Serializing an Attachment with options that contain this converter throws.
	/// </summary>
	public override void Write(Utf8JsonWriter writer, Attachment value, JsonSerializerOptions options) => throw new NotSupportedException();
}
