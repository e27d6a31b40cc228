/*
 * Maps every MetadataType to a static attribute record and answers type questions from it through
 * extension methods: the JSON value kinds it accepts, whether it is an array and of what element
 * type, a wider typical type, a search data type, and signedness and bit width. CorrectToFitSchema
 * uses the same table to rewrite a MetadataProperty's JSON value and type so they match a schema
 * type. It wraps or unwraps arrays, recurses per element, and converts string↔number or between
 * number widths through ConvertStringToNumber and ConvertNumber. Those helpers throw
 * FormatException or OverflowException on values that do not fit, which CorrectToFitSchema turns
 * into false. Nullable overloads answer null or false for a null type instead of indexing the
 * table.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class MetadataExtensions {
	/// <summary>
	/// Every lookup below indexes this table directly, so a MetadataType with no entry throws
	/// KeyNotFoundException. signed and bits are set only on the numeric scalars and their array
	/// forms, which is what IsNumber tests; Double records 53 bits. An entry without typicalType
	/// counts as its own typical type.
	/// </summary>
	static Dictionary<MetadataType,MetadataTypeAttribute> mdTypeAttr = new() {
		{ MetadataType.Int8, new(){ kinds = [JsonValueKind.Number] ,typicalType = MetadataType.Int32, searchDataType = Models.SearchDataType.Int32, signed = true, bits = 8 } },
		{ MetadataType.Int16, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.Int32, searchDataType = Models.SearchDataType.Int32, signed = true, bits = 16 } },
		{ MetadataType.Int32, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.Int32, searchDataType = Models.SearchDataType.Int32, signed = true, bits = 32 } },
		{ MetadataType.Int64, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.Int64, searchDataType = Models.SearchDataType.Int64, signed = true, bits = 64 } },
		{ MetadataType.UInt8, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.UInt32,  searchDataType = Models.SearchDataType.UInt32,  signed = false, bits = 8 } },
		{ MetadataType.UInt16, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.UInt32,  searchDataType = Models.SearchDataType.UInt32, signed = false, bits = 16 } },
		{ MetadataType.UInt32, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.UInt32,  searchDataType = Models.SearchDataType.UInt32, signed = false, bits = 32 } },
		{ MetadataType.UInt64, new(){ kinds = [JsonValueKind.Number], typicalType = MetadataType.UInt64,  searchDataType = Models.SearchDataType.UInt64, signed = false, bits = 64 } },
		{ MetadataType.String, new(){ kinds = [JsonValueKind.String], typicalType = MetadataType.String,   searchDataType = Models.SearchDataType.String } },
		{ MetadataType.Binary, new(){ kinds = [JsonValueKind.String],     searchDataType = Models.SearchDataType.String } },
		{ MetadataType.Boolean, new(){ kinds = [JsonValueKind.True, JsonValueKind.False],  searchDataType = Models.SearchDataType.Boolean } },
		{ MetadataType.Double, new(){ kinds = [JsonValueKind.Number],   searchDataType = Models.SearchDataType.Double, signed = true, bits = 53 } },
		{ MetadataType.DateTime, new(){ kinds = [JsonValueKind.String],   searchDataType = Models.SearchDataType.DateTime } },
		{ MetadataType.Frame, new(){ kinds = [JsonValueKind.Object], typicalType = MetadataType.Position,     searchDataType = Models.SearchDataType.Position } },
		{ MetadataType.Sample, new(){ kinds = [JsonValueKind.Object], typicalType = MetadataType.Position,      searchDataType = Models.SearchDataType.Position } },
		{ MetadataType.Position, new(){ kinds = [JsonValueKind.Object],    searchDataType = Models.SearchDataType.Position } },
		{ MetadataType.Range, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.Range } },
		{ MetadataType.TimeCode, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.TimeCode } },
		{ MetadataType.Fraction, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.Fraction } },
		{ MetadataType.UFraction, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.Fraction } },
		{ MetadataType.Size, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.Size } },
		{ MetadataType.SearchRequest, new(){ kinds = [JsonValueKind.Object],       searchDataType = Models.SearchDataType.Unsupported } },
		{ MetadataType.Any, new(){ kinds = [JsonValueKind.Object,JsonValueKind.Array,JsonValueKind.String,JsonValueKind.Number,JsonValueKind.True,JsonValueKind.False,JsonValueKind.Null]
										, searchDataType = Models.SearchDataType.Unsupported } },
		{ MetadataType.Int8Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Int8, typicalType = MetadataType.Int32Array, searchDataType = Models.SearchDataType.Int32Array, signed = true, bits = 8 } },
		{ MetadataType.Int16Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Int16, typicalType = MetadataType.Int32Array, searchDataType = Models.SearchDataType.Int32Array, signed = true, bits = 16 } },
		{ MetadataType.Int32Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Int32, typicalType = MetadataType.Int32Array, searchDataType = Models.SearchDataType.Int32Array, signed = true, bits = 32 } },
		{ MetadataType.Int64Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Int64, typicalType = MetadataType.Int64Array, searchDataType = Models.SearchDataType.Int64Array, signed = true, bits = 64 } },
		{ MetadataType.UInt8Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.UInt8, typicalType = MetadataType.UInt32Array, searchDataType = Models.SearchDataType.UInt32Array, signed = false, bits = 8 } },
		{ MetadataType.UInt16Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.UInt16, typicalType = MetadataType.UInt32Array, searchDataType = Models.SearchDataType.UInt32Array, signed = false, bits = 16 } },
		{ MetadataType.UInt32Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.UInt32, typicalType = MetadataType.UInt32Array, searchDataType = Models.SearchDataType.UInt32Array, signed = false, bits = 32 } },
		{ MetadataType.UInt64Array, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.UInt64, typicalType = MetadataType.UInt64Array, searchDataType = Models.SearchDataType.UInt64Array, signed = false, bits = 64 } },
		{ MetadataType.StringArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.String,   searchDataType = Models.SearchDataType.StringArray } },
		{ MetadataType.BooleanArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Boolean, searchDataType = Models.SearchDataType.BooleanArray } },
		{ MetadataType.DoubleArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Double, searchDataType = Models.SearchDataType.DoubleArray, signed = true, bits = 53 } },
		{ MetadataType.DateTimeArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.DateTime,   searchDataType = Models.SearchDataType.DateTimeArray } },
		{ MetadataType.FrameArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Frame,     typicalType = MetadataType.PositionArray, searchDataType = Models.SearchDataType.PositionArray } },
		{ MetadataType.SampleArray, new(){ isArray = true, kinds = [JsonValueKind.Array], elementType = MetadataType.Sample,      typicalType = MetadataType.PositionArray, searchDataType = Models.SearchDataType.PositionArray } },
		{ MetadataType.PositionArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.Position,    searchDataType = Models.SearchDataType.PositionArray } },
		{ MetadataType.RangeArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.Range, searchDataType = Models.SearchDataType.RangeArray } },
		{ MetadataType.TimeCodeArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.TimeCode, searchDataType = Models.SearchDataType.TimeCodeArray } },
		{ MetadataType.FractionArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.Fraction, searchDataType = Models.SearchDataType.FractionArray } },
		{ MetadataType.UFractionArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.UFraction, searchDataType = Models.SearchDataType.FractionArray } },
		{ MetadataType.SizeArray, new(){ isArray = true, kinds = [JsonValueKind.Array],   elementType = MetadataType.Size, searchDataType = Models.SearchDataType.SizeArray } },
	};

	/// <summary>
	/// A null type yields null; any other value indexes the table.
	/// </summary>
	internal static MetadataTypeAttribute GetMetadataTypeAttribute(this MetadataType? type) {
		if (type is null)
			return null;
		return mdTypeAttr[type.Value];
	}

	internal static MetadataTypeAttribute GetMetadataTypeAttribute(this MetadataType type) {
		return mdTypeAttr[type];
	}

	public static MetadataType? TypicalType(this MetadataType? type) {
		if (type is null)
			return null;
		// Falls back to the type itself when no typical type is recorded, e.g. Int8 gives Int32,
		// UInt16Array gives UInt32Array, Double stays Double.
		return mdTypeAttr[type.Value].typicalType ?? type.Value;
	}
	public static MetadataType TypicalType(this MetadataType type) {
		return mdTypeAttr[type].typicalType ?? type;
	}

	/// <summary>
	/// Several metadata types share one search type, e.g. Frame, Sample and Position all give
	/// Position, and UFraction gives Fraction.
	/// </summary>
	public static SearchDataType? SearchDataType(this MetadataType? type) {
		if (type is null)
			return null;
		return mdTypeAttr[type.Value].searchDataType;
	}

	public static SearchDataType SearchDataType(this MetadataType type) {
		return mdTypeAttr[type].searchDataType;
	}

	public static bool IsNumber(this MetadataType? type) {
		if (type is null)
			return false;
		return IsNumber(type.Value);
	}
	public static bool IsNumber(this MetadataType type) {
		// True for the integer types, Double and also their array forms, since those entries carry
		// signed too; String, Boolean and the object types are false.
		return mdTypeAttr[type].signed is not null;
	}

	public static bool IsArray(this MetadataType? type) {
		if (type is null)
			return false;
		return IsArray(type.Value);
	}
	public static bool IsArray(this MetadataType type) {
		return mdTypeAttr[type].isArray;
	}

	public static MetadataType ArrayElementType(this MetadataType type) {
		// Non-array types return themselves, e.g. Int8Array gives Int8 but String gives String.
		return mdTypeAttr[type].elementType ?? type;
	}

	/// <summary>
	/// メタデータの型をスキーマの型に合わせて修正する
	/// </summary>
	/// <returns>
	///	修正できればtrue / 修正できなかったらfalse
	/// </returns>
	public static bool CorrectToFitSchema(this MetadataProperty mdp, MetadataType schemaType) {
		try {
			// With a null type, a null value or an already matching type nothing is converted, and
			// the final check decides: equal types return true, while a null type or a null value
			// with a differing type throws EHubException.
			if (mdp.type is not null && mdp.value is not null && mdp.type != schemaType) {
				var mdpType = mdTypeAttr[mdp.type.Value];
				var schemaTypeAttr = mdTypeAttr[schemaType];
				// Array to array: each element is converted to the schema's element type through a
				// temporary property. mdp is written only after every element succeeds, so a
				// failing element leaves it untouched; e.g. Int32Array [1, 2] to StringArray gives
				// ["1", "2"].
				if(mdpType.isArray && schemaTypeAttr.isArray) {
					List<JsonElement?> retValue = new List<JsonElement?>();
					foreach(var value in mdp.value.Value.EnumerateArray()) {
						// The element carries the array's key and takes the array's element type
						// from the table.
						MetadataProperty elementProp = new() { key = mdp.key, type = mdpType.elementType, value = value };
						if (!elementProp.CorrectToFitSchema(schemaTypeAttr.elementType.Value))
							return false;

						retValue.Add(elementProp.value);
					}
					// Rebuilds the JSON array from the converted elements, then sets the schema
					// type.
					mdp.value = retValue.ObjectToJsonElement();
					mdp.type = schemaType;
				} else if (mdpType.isArray && !schemaTypeAttr.isArray) {
					// Taking two elements is enough to tell empty, single and multiple apart
					// without enumerating the rest.
					var arrayValues = mdp.value.Value.EnumerateArray().Take(2).ToArray();
					if(arrayValues.Length == 0) {
						// An empty array becomes a JSON null under the schema type.
						mdp.value = ((object?)null).ObjectToJsonElement();
						mdp.type = schemaType;
					} else if (arrayValues.Length == 1) {
						// A single element is unwrapped and converted recursively, e.g.
						// StringArray ["5"] to Int32 becomes String "5" and then Int32 5. mdp is
						// already changed at this point, so on false it holds the unwrapped
						// element with its element type.
						mdp.value = arrayValues[0];
						mdp.type = mdpType.elementType;
						if (!mdp.CorrectToFitSchema(schemaType))
							return false;
					} else {
						// Two or more elements cannot fit a scalar schema type.
						return false;
					}
				} else if (!mdpType.isArray && schemaTypeAttr.isArray) {
					// Scalar to array: the value is first converted to the element type, then
					// wrapped in a one-element array, e.g. Int32 7 to StringArray becomes "7" and
					// then ["7"].
					if (!mdp.CorrectToFitSchema(schemaTypeAttr.elementType.Value))
						return false;
					mdp.value = (new JsonElement?[] { mdp.value }).ObjectToJsonElement();
					mdp.type = schemaType;

				} else if (mdp.type == MetadataType.String && schemaType.IsNumber()) {
					// 文字列 -> 数値
					mdp.value = mdp.value.Value.ConvertStringToNumber(schemaType);
					// Parsing rules and failures are those of ConvertStringToNumber; only scalar
					// numeric targets reach this branch because array targets were handled above.
					mdp.type = schemaType;
				} else if (mdp.type.IsNumber() && schemaType == MetadataType.String) {
					// 数値 -> 文字列
					mdp.value = mdp.value.Value.GetRawText().ObjectToJsonElement();
					// The number's raw JSON text is kept as written, so 42 becomes "42" and 1.50
					// becomes "1.50".
					mdp.type = schemaType;
				} else if (mdp.type.IsNumber() && schemaType.IsNumber()) {
					// 数値 -> 数値
					mdp.value = mdp.value.Value.ConvertNumber(schemaType);
					// Scalar numbers only reach here, e.g. Int64 100 to Int8 gives 100, while 300
					// fails in ConvertNumber and the method returns false.
					mdp.type = schemaType;

				} else {
					// Any other pair, such as Boolean to String or Position to Range, is not
					// converted.
					return false;
				}
			}
		} catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
			// Unparsable or out-of-range values report false instead of throwing; other
			// exceptions, including EHubException, still propagate.
			return false;
		}
		// Reached with a mismatch only when conversion was skipped because the type or value was
		// null.
		if (mdp.type != schemaType)
			throw new EHubException(EHubError.InvalidArg);

		return true;
	}

	/// <summary>
	/// Integer targets parse with the type's own Parse, so bad text throws FormatException and
	/// out-of-range text throws OverflowException, e.g. "300" to Int8. Both are caught by
	/// CorrectToFitSchema.
	/// </summary>
	internal static JsonElement ConvertStringToNumber(this JsonElement value, MetadataType targetType) {
		switch (targetType) {
			case MetadataType.Int8: return sbyte.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.UInt8: return byte.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.Int16: return short.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.UInt16: return ushort.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.Int32: return int.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.UInt32: return uint.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.Int64: return long.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.UInt64: return ulong.Parse(value.GetString()!).ObjectToJsonElement();
			case MetadataType.Double:
				var dValue = value.GetString()!;
				// Double parses with the invariant culture, then requires the resulting element's
				// raw text to equal the input exactly. A string that would not come back as the
				// same JSON text is rejected rather than silently normalised.
				var retVal = double.Parse(dValue, CultureInfo.InvariantCulture).ObjectToJsonElement();
				if (retVal.GetRawText() != dValue)
					throw new FormatException();
				return retVal;
			default:
				// Non-numeric targets are an argument error, which CorrectToFitSchema's exception
				// filter does not catch.
				throw new EHubException(EHubError.InvalidArg);
		}
	}

	/// <summary>
	/// The JsonElement getters throw FormatException when the number is not integral or does not
	/// fit the target width, e.g. 300 to UInt8 or 1.5 to Int32. CorrectToFitSchema then returns
	/// false.
	/// </summary>
	internal static JsonElement ConvertNumber(this JsonElement value, MetadataType targetType) {
		switch (targetType) {
			case MetadataType.Int8: return value.GetSByte().ObjectToJsonElement();
			case MetadataType.UInt8: return value.GetByte().ObjectToJsonElement();
			case MetadataType.Int16: return value.GetInt16().ObjectToJsonElement();
			case MetadataType.UInt16: return value.GetUInt16().ObjectToJsonElement();
			case MetadataType.Int32: return value.GetInt32().ObjectToJsonElement();
			case MetadataType.UInt32: return value.GetUInt32().ObjectToJsonElement();
			case MetadataType.Int64: return value.GetInt64().ObjectToJsonElement();
			case MetadataType.UInt64: return value.GetUInt64().ObjectToJsonElement();
			case MetadataType.Double:
				var retVal = value.GetDouble().ObjectToJsonElement();
				// A conversion to Double is accepted only if the JSON text is unchanged after the
				// double round trip, so a value that loses digits, such as a large 64-bit integer,
				// fails.
				if (retVal.GetRawText() != value.GetRawText())
					throw new FormatException();
				return retVal;
			default:
				// As in ConvertStringToNumber, a non-numeric target raises EHubException rather
				// than a caught format error.
				throw new EHubException(EHubError.InvalidArg);
		}
	}
}
