/*
 * Resolves CBL converters by naming convention. Its static constructor registers the Attachment
 * and Relation JSON converters in the shared CBLConvertOptions.DefaultJsonConverters table, once
 * per process.
 */
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLAssetConverterFactory : ICBLConverterFactory
{
	static CBLAssetConverterFactory()
	{
		CBLConvertOptions.DefaultJsonConverters[typeof(Attachment)] = new AttachmentConverter();
		CBLConvertOptions.DefaultJsonConverters[typeof(Relation)] = new RelationConverter();
	}

	public object? GetConverter(Type type)
	{
		// For example, Asset resolves to "CYLAREX.EDIUS.Hub.CBL.AssetCBLConverter". If no type has
		// that name, the result is null.
		var converter = Type.GetType($"{typeof(CBLAssetConverterFactory).Namespace}.{type.Name}CBLConverter");
		return converter == null ? null : Activator.CreateInstance(converter);
	}
}
