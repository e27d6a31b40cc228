/*
 * Maps MetadataSchema to and from a Couchbase Lite dictionary. Unlike the Asset converter,
 * SetModel ignores the former model and writes every field through SetOrNone variants, and no
 * GetModelFromJson is assigned. The nested validation object is written with ToCBLDictionary and
 * read back with GetModel<MetadataValidation>, whose type name matches
 * MetadataValidationCBLConverter under the factory's naming convention.
 */
using System.Text.Json;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MetadataSchemaCBLConverter : CBLConverter<MetadataSchema>
{
	public MetadataSchemaCBLConverter()
	{
		// The discard parameter means no comparison with a previous version is made. A null
		// validation passes null to SetOrNone through the ?. operator.
		SetModel = (IMutableDictionary dict, MetadataSchema m, MetadataSchema _, CBLConvertContext ctx) =>
		{
			dict.SetOrNone("key", m.key)
				.SetOrNone("version", m.version)
				.SetOrNoneEnum("type", m.type)
				.SetOrNone("name", m.name)
				.SetOrNone("description", m.description)
				.SetOrNone("isCustom", m.isCustom)
				.SetOrNone("isFullTextIndexed", m.isFullTextIndexed)
				.SetOrNone("isTagIndexed", m.isTagIndexed)
				.SetOrNone("canUpdate", m.canUpdate)
				.SetOrNone("canDelete", m.canDelete)
				.SetOrNone("defaultExactMatch", m.defaultExactMatch)
				.SetOrNoneList("choices", m.choices)
				.SetOrNone("validation", m.validation?.ToCBLDictionary(ctx))
				.SetOrNone("linkedPropertyKey", m.linkedPropertyKey)
				.SetOrNoneList("decimalPlaces", m.decimalPlaces)
				.SetOrNone("deleted", m.deleted)
				.SetOrNone("modified", m.modified);
		};

		// Key strings must match those in SetModel. choices comes back as a string list, and
		// decimalPlaces as a list of nullable ints.
		GetModel = (IDictionaryObject dict, CBLConvertContext ctx) =>
		{
			return new MetadataSchema
			{
				key = dict.GetString("key"),
				version = dict.GetNullableInt("version"),
				type = dict.GetNullableEnum<MetadataType>("type"),
				name = dict.GetString("name"),
				description = dict.GetString("description"),
				isCustom = dict.GetNullableBool("isCustom"),
				isFullTextIndexed = dict.GetNullableBool("isFullTextIndexed"),
				isTagIndexed = dict.GetNullableBool("isTagIndexed"),
				canUpdate = dict.GetNullableBool("canUpdate"),
				canDelete = dict.GetNullableBool("canDelete"),
				defaultExactMatch = dict.GetNullableBool("defaultExactMatch"),
				choices = dict.GetStringList("choices"),
				validation = dict.GetModel<MetadataValidation>("validation", ctx),
				linkedPropertyKey = dict.GetString("linkedPropertyKey"),
				decimalPlaces = dict.GetListNullableInt("decimalPlaces"),
				deleted = dict.GetNullableBool("deleted"),
				modified = dict.GetNullableDateTime("modified"),
			};
		};
	}
}
