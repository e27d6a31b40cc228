/*
 * Validates metadata property lists and asset documents against a replaceable key-to-schema table,
 * and fills property display names from that same table. SetSchema swaps the table under a lock,
 * and every reader takes one snapshot through _GetSchemaDictionary, so a single validation or
 * naming pass sees one consistent table. Validate checks deletions, required fields, duplicates,
 * JSON value kind and per-type format, then hands schema-bound properties to _ValidateMDP for
 * update, choice, nullability, range, length and pattern rules. _ValidateArray applies each
 * element-level check to every element of array-typed values. ValidateAssetDocument walks an
 * asset's metadata, associations and clips and routes each into ValidateMetadata with the matching
 * previous state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using CYLAREX.EDIUS.Hub.Models;

using static CYLAREX.EDIUS.Hub.MetadataExtensions;
using static CYLAREX.EDIUS.Hub.EHCommonExtensions;
using static CYLAREX.EDIUS.Hub.JsonElementExtensions;

namespace CYLAREX.EDIUS.Hub
{
	// Metadata Validator
	// ************************************************************************
	public class MetadataValidator : IMetadataValidator, IMetadataNameResolver
	{
		/// <summary>
		/// Treats two properties as equal when their keys match, whatever their values, so set
		/// operations such as Except compare by key alone.
		/// </summary>
		class MetadataKeyComparer : IEqualityComparer<MetadataProperty>
		{
			public bool Equals(MetadataProperty lhs, MetadataProperty rhs)
			{
				return lhs.key == rhs.key;
			}

			public int GetHashCode(MetadataProperty obj)
			{
				// A constant hash puts every property in the same bucket, so equality is decided
				// only by Equals, that is, by key.
				return 0;
			}
		}

		delegate bool FormatValidator(JsonElement value);

		readonly MetadataKeyComparer keyComparer = new MetadataKeyComparer();

		/// <summary>
		/// Maps a metadata type to a check that the JSON value fits that type's range or structure;
		/// types not listed here get only the value-kind check in Validate.
		/// </summary>
		private readonly Dictionary<MetadataType, FormatValidator> fmtValidatorTable;

		/// <summary>
		/// Null until SetSchema is given a list; readers then see emptySchema, so every schema
		/// lookup misses.
		/// </summary>
		private Dictionary<string, MetadataSchema> schemaTable = null;

		private readonly List<MetadataProperty> emptyMdProps = new List<MetadataProperty>();

		private readonly Dictionary<string, MetadataSchema> emptySchema = new Dictionary<string, MetadataSchema>();

		public MetadataValidator()
		{
			FormatValidator dt_validator = (value) =>
			{
				return DateTime.TryParse(value.GetString(), out _);
			};

			FormatValidator Obj_validator = (value) =>
			{
				return _CanDeserialize<Position>(value);
			};

			FormatValidator r_validator = (value) =>
			{
				return _CanDeserialize<Models.Range>(value);
			};

			FormatValidator tc_validator = (value) =>
			{
				return _CanDeserialize<TimeCode>(value);
			};

			FormatValidator f_validator = (value) =>
			{
				return _CanDeserialize<Fraction>(value);
			};

			FormatValidator uf_validator = (value) =>
			{
				return _CanDeserialize<UFraction>(value);
			};

			FormatValidator fs_validator = (value) =>
			{
				return _CanDeserialize<FrameSize>(value);
			};

			// Integer entries use the JsonElement TryGet methods, so a number outside the type's
			// range fails, for example 300 for UInt8. Frame, Sample and Position all accept
			// anything that deserializes as Position.
			fmtValidatorTable = new Dictionary<MetadataType, FormatValidator>()
			{
				{ MetadataType.Int8, (v) => { return v.TryGetSByte(out _); } },
				{ MetadataType.UInt8, (v) => { return v.TryGetByte(out _); } },
				{ MetadataType.Int16, (v) => { return v.TryGetInt16(out _); } },
				{ MetadataType.UInt16, (v) => { return v.TryGetUInt16(out _); } },
				{ MetadataType.Int32, (v) => { return v.TryGetInt32(out _); } },
				{ MetadataType.UInt32, (v) => { return v.TryGetUInt32(out _); } },
				{ MetadataType.Int64, (v) => { return v.TryGetInt64(out _); } },
				{ MetadataType.UInt64, (v) => { return v.TryGetUInt64(out _); } },
				{ MetadataType.Double, (v) => { return v.TryGetDouble(out _); } },
				{ MetadataType.DateTime, dt_validator },
				{ MetadataType.Frame, Obj_validator },
				{ MetadataType.Sample, Obj_validator },
				{ MetadataType.Position, Obj_validator },
				{ MetadataType.Range, r_validator },
				{ MetadataType.TimeCode, tc_validator },
				{ MetadataType.Fraction, f_validator },
				{ MetadataType.UFraction, uf_validator },
				{ MetadataType.Size, fs_validator },
				{ MetadataType.FractionArray, f_validator },
				{ MetadataType.UFractionArray, uf_validator },
			};
		}


		Dictionary<string, MetadataSchema> _GetSchemaDictionary()
		{
			Dictionary<string, MetadataSchema> ret;
			// fmtValidatorTable is never reassigned after construction, so it serves as the lock
			// object guarding schemaTable swaps here and in SetSchema.
			lock (fmtValidatorTable)
			{
				ret = schemaTable ?? emptySchema;
			}
			return ret;
		}

		public void _GetNames(Dictionary<string, MetadataSchema> schemas, IEnumerable<MetadataProperty> properties)
		{
			if (properties != null)
			{
				// Null entries and entries without a key are skipped; properties whose key has no
				// schema keep their current name.
				foreach (var prop in properties.Where(x => x?.key != null))
				{
					var key = prop.key;
					if (schemas.TryGetValue(key, out var schema))
					{
						prop.name = schema.name;
					}
				}
			}
		}

		public void GetNames(IEnumerable<MetadataProperty> properties)
		{
			if (properties != null)
			{
				_GetNames(_GetSchemaDictionary(), properties);
			}
		}

		public void GetNames(IMetadataHolder mdh)
		{
			if (mdh != null)
			{
				var schemas = _GetSchemaDictionary();
				_GetNames(schemas, mdh.Original?.properties);
				_GetNames(schemas, mdh.Alternative?.properties);
			}
		}

		public void GetNames(IEnumerable<IMetadataHolder> mdhs)
		{
			if (mdhs != null)
			{
				var schemas = _GetSchemaDictionary();
				foreach (var mdh in mdhs)
				{
					_GetNames(schemas, mdh.Original?.properties);
					_GetNames(schemas, mdh.Alternative?.properties);
				}
			}
		}

		public void SetSchema(IList<MetadataSchema> schemas)
		{
			// ToDictionary throws on a duplicate key, so a schema list with a repeated key leaves
			// the previous table in place; a null list clears the table.
			var newDictionary = schemas?.ToDictionary(x => x.key);

			lock (fmtValidatorTable)
			{
				schemaTable = newDictionary;
			}
		}

		public MetadataSchema GetSchema(string key)
		{
			var tb = _GetSchemaDictionary();
			// Returns null for a key the current table does not contain.
			return (tb.TryGetValue(key, out var schema)) ? schema : null;
		}

		public void Validate(IList<MetadataProperty> properties, IList<MetadataProperty> current, bool baseLayer)
		{
			// A null list is treated as empty, so with nothing old and nothing new there is
			// nothing to check.
			var mds = properties ?? emptyMdProps;
			var befs = current ?? emptyMdProps;
			if (mds.Count == 0 && befs.Count == 0)
			{
				return;
			}
			var dict = _GetSchemaDictionary();

			// canDeleteのValidation
			var deleted = befs.Except(mds, keyComparer);
			foreach (var md0 in deleted)
			{
				if (dict.TryGetValue(md0.key, out var schema0))
				{
					if ((schema0.canDelete).GetValueOrDefault(true) == false)
					{
						throw new EHubException(EHubError.InvalidArg, $"'{md0.key}' isn't allowed to delete.");
					}
				}
			}

			var updated = new HashSet<string>();
			foreach (var md in mds)
			{
				if (string.IsNullOrWhiteSpace(md.key) || md.type.HasValue == false)
				{
					throw new EHubException(EHubError.InvalidArg, $"'key' or 'type' is missing.");
				}

				// The key is recorded before any value check, so a second entry with the same key
				// fails here even if the first entry had a valid value.
				if (updated.Contains(md.key))
				{
					throw new EHubException(EHubError.InvalidArg, $"'{md.key}' is duplicated.");
				}
				updated.Add(md.key);

				// A null or missing value skips both the value-kind and format checks; schema
				// rules in _ValidateMDP still run.
				if (md.value.IsNullOrMissing() == false)
				{
					var attr = md.type.Value.GetMetadataTypeAttribute();

					// format kind のバリデーション
					if (attr.kinds.Any(x => x == md.value.Value.ValueKind) == false)
					{
						throw new EHubException(EHubError.InvalidArg, $"'{md.key}': 'value' format ({md.type}) is inconsistent with the schema.");
					}

					// 型境界のバリデーション
					if (fmtValidatorTable.TryGetValue(md.type.Value, out var fmtValidator))
					{
						// For array types _ValidateArray passes each element to the format check,
						// so an array such as FractionArray must have every element deserialize as
						// the element model.
						_ValidateArray(md.type.Value, md.value.Value, (type, value) =>
						{
							if (fmtValidator(value) == false)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': invalid value.");
							}
						});
					}
				}

				if (dict.TryGetValue(md.key, out var schema))
				{
					_ValidateMDP(md, schema, befs, baseLayer);
				}
			}
		}

		private void _ValidateMDP(MetadataProperty md, MetadataSchema schema, IList<MetadataProperty> befs, bool baseLayer)
		{
			// mdのtypeとschemaのtypeの整合性チェックと型訂正
			if (md.CorrectToFitSchema(schema.type.Value) == false)
			{
				throw new EHubException(EHubError.InvalidArg, $"Type '{md.type}' of '{md.key}' isn't matched to the schema (type: {schema.type}).");
			}
			var typicalType = md.type.TypicalType().Value;

			// canUpdateのバリデーション
			if (schema.canUpdate.GetValueOrDefault(true) == false)
			{
				// 現在のmdにキーがあるか確認しなければならない
				var bfmd = befs.FirstOrDefault(x => x.key == md.key);
				if (bfmd != null)
				{
					if (_CompareValue(md, bfmd) == false)
					{
						throw new EHubException(EHubError.InvalidArg, $"'{md.key}' isn't allowed to update.");
					}
				}
			}

			// choicesのバリデーション
			// chiocesがnullでない場合は、必ず空配列である必要はない（候補に考えられない値はあり得る）
			if (schema.choices != null && schema.choices.Count > 0)
			{
				if (md.value.IsNullOrMissing())
				{
					// nullを設定することはできない
					if (baseLayer)
					{
						throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value is null and isn't matched to the choices");
					}
				}
				else
				{
					// 設定された値がchoice内に含まれか確認する
					_ValidateArray(typicalType, md.value.Value, (type, value) =>
					{
						// chioceに入っている値は必ずstringである必要がある（Content-Type: application/json）
						var strValue = value.GetString();
						if (schema.choices.Find(x => x == strValue) == null)
						{
							throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value isn't matched to the choices");
						}
					});
				}
			}

			// validationのバリデーション（minimum, maximum, minLength, maxLengthとか）
			if (schema.validation != null)
			{
				var val = schema.validation;

				// baseLayerの時のみ有効なバリデーション項目
				if (baseLayer)
				{
					// nullable
					if (val.nullable != null)
					{
						if (val.nullable.Value == false)
						{
							if (md.value.IsNullOrMissing())
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value isn't nullable.");
							}
						}
					}
				}

				if (md.value.IsNullOrMissing() == false)
				{
					// minimum
					if (val.minimum.IsNullOrMissing() == false)
					{
						_ValidateArray(typicalType, md.value.Value, (type, value) =>
						{
							// Only Int32, UInt32, Int64, UInt64 and Double are compared; any other
							// element type leaves succ true and passes. For example, an Int32
							// array [3, 10] with minimum 5 fails on 3.
							var succ = true;
							if (type == MetadataType.Int32) { succ = value.GetInt32() >= val.minimum.Value.GetInt32(); }
							if (type == MetadataType.UInt32) { succ = value.GetUInt32() >= val.minimum.Value.GetUInt32(); }
							if (type == MetadataType.Int64) { succ = value.GetInt64() >= val.minimum.Value.GetInt64(); }
							if (type == MetadataType.UInt64) { succ = value.GetUInt64() >= val.minimum.Value.GetUInt64(); }
							if (type == MetadataType.Double) { succ = value.GetDouble() >= val.minimum.Value.GetDouble(); }
							if (succ == false)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value is smaller then mininum.");
							}
						});
					}

					// maximum
					if (val.maximum.IsNullOrMissing() == false)
					{
						_ValidateArray(typicalType, md.value.Value, (type, value) =>
						{
							var succ = true;
							// The maximum is read with the same getter as the element, so it must
							// itself fit that type.
							if (type == MetadataType.Int32) { succ = value.GetInt32() <= val.maximum.Value.GetInt32(); }
							if (type == MetadataType.UInt32) { succ = value.GetUInt32() <= val.maximum.Value.GetUInt32(); }
							if (type == MetadataType.Int64) { succ = value.GetInt64() <= val.maximum.Value.GetInt64(); }
							if (type == MetadataType.UInt64) { succ = value.GetUInt64() <= val.maximum.Value.GetUInt64(); }
							if (type == MetadataType.Double) { succ = value.GetDouble() <= val.maximum.Value.GetDouble(); }
							if (succ == false)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value is larger then maximum.");
							}
						});
					}

					// minLength
					if (val.minLength != null)
					{
						_ValidateArray(typicalType, md.value.Value, (type, value) =>
						{
							// Length is counted in UTF-16 code units of the string; a minLength of
							// 3 rejects "ab" but accepts "abc".
							if (value.GetString().Length < val.minLength)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value length is shorter then minLength.");
							}
						});
					}

					// maxLength
					if (val.maxLength != null)
					{
						_ValidateArray(typicalType, md.value.Value, (type, value) =>
						{
							if (value.GetString().Length > val.maxLength)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value length is longer then maxLength.");
							}
						});
					}

					// regex
					if (string.IsNullOrEmpty(val.pattern) == false)
					{
						_ValidateArray(typicalType, md.value.Value, (type, value) =>
						{
							var str = value.GetString();
							// Regex.IsMatch succeeds on a match anywhere in the string unless the
							// pattern itself is anchored.
							if (Regex.IsMatch(str, val.pattern) == false)
							{
								throw new EHubException(EHubError.InvalidArg, $"'{md.key}': value isn't matched the pattern.");
							}
						});
					}
				}
			}
		}

		private void _ValidateArray(MetadataType type, JsonElement value, Action<MetadataType, JsonElement> fn)
		{
			// Array types hand each element with the element type to fn; other types hand the
			// whole value once with the given type.
			if (type.IsArray())
			{
				var elemType = type.ArrayElementType();
				foreach (var elem in value.EnumerateArray())
				{
					fn(elemType, elem);
				}
			}
			else
			{
				fn(type, value);
			}
		}

		/// <summary>
		/// Treats any exception from the conversion as a format mismatch; the converted value is
		/// discarded.
		/// </summary>
		bool _CanDeserialize<T>(JsonElement value)
		{
			try
			{
				value.JsonElementTo<T>();
			}
			catch
			{
				return false;
			}
			return true;
		}


		bool _CompareValue(MetadataProperty lhs, MetadataProperty rhs)
		{
			// A missing value equals only another missing value.
			return lhs.value.JsonCompare(rhs.value);
		}

		public void ValidateMetadata(Metadata metadata, Metadata current, bool baseLayer)
		{
			Validate(metadata?.properties, current?.properties, baseLayer);
		}

		public void ValidateAssetDocument<T>(T model, T formerModel) where T : IAssetDocument
		{
			// Document ids may not contain a colon.
			if (model.id.Contains(':'))
			{
				throw new EHubException(EHubError.InvalidArg, $"{model.id} contains ':'");
			}

			// relation.uriが重複していないことを確認
			if (model.relations != null)
			{
				// Groups relations by uri and reports only the first uri that appears more than
				// once, together with its count.
				var doubled = model.relations
					.GroupBy(x => x.uri)
					.Select(x => (x.Key, x.Count()))
					.Where(x => x.Item2 > 1)
					.ToArray();

				if (doubled.Length > 0)
				{
					throw new EHubException(EHubError.InvalidArg, $"{doubled[0].Item2} relations with uri of {doubled[0].Item1}");
				}
			}

			// metadataと型の整合性がとれているか確認
			if (model is IMetadataHolder mdh)
			{
				var mdh0 = formerModel as IMetadataHolder;
				// Document-level metadata is checked as a non-base layer against the former
				// document's metadata, or against nothing when there is no former holder.
				ValidateMetadata(mdh.Original, mdh0?.Original, false);
				ValidateMetadata(mdh.Alternative, mdh0?.Alternative, false);
			}

			// associationのmetadataと型の整合性がとれているか確認
			if (model is Asset asset)
			{
				var asset0 = formerModel as Asset;

				// Associations are matched by id: ones without a counterpart in the former asset
				// are validated with no current state, while matched pairs are checked against
				// their previous metadata so canDelete and canUpdate apply.
				var cmp = new IdEqComparer<Association>();
				var assos = asset.SafeAssociations();
				var assos0 = asset0.SafeAssociations();

				var newAssos = assos.Except(assos0, cmp);
				foreach(var asso in newAssos)
				{
					// An association's original metadata is the base layer, so nullability and
					// null-versus-choices rules apply to it but not to its alternative.
					ValidateMetadata(asso.original, null, true);
					ValidateMetadata(asso.alternative, null, false);
				}

				var updAssos = assos.Join(assos0, x => x.id, x => x.id, (a , b) => (a, b));
				foreach (var (a, b) in updAssos)
				{
					ValidateMetadata(a.original, b.original, true);
					ValidateMetadata(a.alternative, b.alternative, false);
				}

				asset.clips?.ForEach(x =>
				{
					// Clip metadata is always validated with no current state, so canDelete and
					// canUpdate never block a clip change.
					ValidateMetadata(x.metadata, null, false);
				});
			}
		}
	}


	/// <summary>
	/// Describes one metadata type: kinds lists the JSON value kinds Validate accepts for it, and
	/// the remaining fields describe its C# type, array shape, sign, bit width and search storage
	/// type.
	/// </summary>
	class MetadataTypeAttribute
	{
		public MetadataType? typicalType = null; // 対応するC#の型があれば（配列の場合は、配列要素の対応する型）
		public MetadataType? elementType = null; // 配列の場合の要素の型。配列でない場合は nullable
		public bool isArray = false; // 配列型かどうか
		public bool? signed = null; // 符号の有無
		public int? bits = null; // bit長
		public JsonValueKind[] kinds; // JsonValueKindの値から Json型に変換
		public SearchDataType searchDataType; // ElasticSearch上で格納するための最適な型
	}
}
