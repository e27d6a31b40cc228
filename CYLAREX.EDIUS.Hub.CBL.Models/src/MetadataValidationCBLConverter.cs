/*
 * Maps MetadataValidation rules to and from a Couchbase Lite dictionary. minimum and maximum are
 * stored and read as JsonElement values rather than a fixed numeric type, while the other rules
 * use plain nullable values.
 */
using System.Text.Json;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MetadataValidationCBLConverter : CBLConverter<MetadataValidation>
{
	public MetadataValidationCBLConverter()
	{
		SetModel = (IMutableDictionary dict, MetadataValidation m, MetadataValidation _, CBLConvertContext ctx) =>
		{
			dict.SetOrNone("nullable", m.nullable)
				.SetJsonElement("minimum", m.minimum)
				.SetJsonElement("maximum", m.maximum)
				.SetOrNone("minLength", m.minLength)
				.SetOrNone("maxLength", m.maxLength)
				.SetOrNone("pattern", m.pattern);
		};

		// The context parameter, here named options, is unused because no field is a nested model.
		GetModel = (IDictionaryObject dict, CBLConvertContext options) =>
		{
			return new MetadataValidation
			{
				nullable = dict.GetNullableBool("nullable"),
				minimum = dict.GetJsonElement("minimum"),
				maximum = dict.GetJsonElement("maximum"),
				minLength = dict.GetNullableInt("minLength"),
				maxLength = dict.GetNullableInt("maxLength"),
				pattern = dict.GetString("pattern"),
			};
		};
	}
}
