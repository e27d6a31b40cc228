/*
 * Bridges Couchbase Lite documents, dictionaries and arrays to nullable .NET values and
 * System.Text.Json elements, with debug helpers for checking queries and comparing databases.
 * Readers treat a missing key as the caller's default. Writers come in three styles: SetOrRemove
 * deletes the key on null, SetOrNone leaves it untouched, and CompareAndUpdate writes only when
 * the new value differs from a former one or comparison is off. JSON conversion is recursive in
 * both directions: SetJsonElement and AddJsonElement call each other for nested objects and
 * arrays, and CBLObjectToJsonElement and the ToJsonElement overloads call each other on the way
 * back. Configure fills the static loggers that this and the query, N1ql and convert extension
 * classes share.
 */
#nullable enable

using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;

using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.CBL.N1ql;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public static class CBLExtensions
	{
		#region Internal

		/// <summary>
		/// Shared static logger, null until Configure runs; callers must tolerate null.
		/// </summary>
		internal static ILogger? Logger { get; set; } = null;

		#endregion

		#region Public

		/// <summary>
		/// Configure sets the loggers of four extension classes at once. A null factory resets all
		/// of them to null through the null-conditional calls, so it can also switch logging off.
		/// </summary>
		public static void Configure(ILoggerFactory loggerFactory)
		{
			Logger = loggerFactory?.CreateLogger(typeof(CBLExtensions));

			CBLQueryExtensions.Logger = loggerFactory?.CreateLogger(typeof(CBLQueryExtensions));
			CBLN1qlExtensions.Logger = loggerFactory?.CreateLogger(typeof(CBLN1qlExtensions));
			CBLConvertExtensions.Logger = loggerFactory?.CreateLogger(typeof(CBLConvertExtensions));
		}

		#endregion

		#region Debug

		/// <summary>
		/// Under the Conditional attribute, calls and the evaluation of their arguments are dropped
		/// from builds without DEBUG defined. The Explain text is searched for either index phrase,
		/// and a query using neither is printed to the console with its optional name.
		/// </summary>
		[Conditional("DEBUG")]
		public static void CheckQuery(this global::Couchbase.Lite.Query.IQuery query, string name = null)
		{
			string q = query.Explain();

			if ((q.Contains("USING INDEX") == false) &&
				(q.Contains("VIRTUAL TABLE INDEX") == false))
			{
				name ??= string.Empty;
				Console.WriteLine($"CBL QUERY (no using index) `{name}`: {q}");
			}
		}

		internal static long QuerySeqNo = 0;

		#endregion

		#region Dictionary - Get

		/// <summary>
		/// Only whether the key is present decides the result. A key that is present still goes
		/// through the getter whatever it holds, so the getter's own conversion rules apply to such
		/// values.
		/// </summary>
		public static T? GetNullable<T>(this IDictionaryObject dict, string key, T? def, Func<T> get)
			where T : struct
		{
			if (dict.Contains(key) == false)
				return def;

			return get();
		}

		/// <summary>
		/// A missing array gives null rather than an empty list. Elements whose fragment value is
		/// null become null entries, so positions are kept: [1, null, 3] reads back as 1, null, 3.
		/// </summary>
		public static List<T?>? GetListNullable<T>(this IDictionaryObject dict, string key, Func<IFragment, T> cast)
			where T : struct
		{
			ArrayObject array = dict.GetArray(key);
			if (array == null)
				return null;

			int count = array.Count;
			List<T?> list = new List<T?>(count);
			for (int i = 0; i < count; i++)
			{
				IFragment frag = array[i];
				if (frag.Value != null)
					list.Add(cast.Invoke(frag));
				else
					list.Add(default);
			}
			return list;
		}

		public static int? GetNullableInt(this IDictionaryObject dict, string key, int? def = default)
		=> GetNullable<int>(dict, key, def, () => dict.GetInt(key));

		public static long? GetNullableLong(this IDictionaryObject dict, string key, long? def = default)
		=> GetNullable<long>(dict, key, def, () => dict.GetLong(key));

		public static double? GetNullableDouble(this IDictionaryObject dict, string key, double? def = default)
		=> GetNullable<double>(dict, key, def, () => dict.GetDouble(key));

		public static bool? GetNullableBool(this IDictionaryObject dict, string key, bool? def = default)
		=> GetNullable<bool>(dict, key, def, () => dict.GetBoolean(key));

		/// <summary>
		/// Reads back as UTC whatever offset was stored. A Local value written through SetOrRemove
		/// or SetOrNone therefore returns with Kind Utc.
		/// </summary>
		public static DateTime? GetNullableDateTime(this IDictionaryObject dict, string key, DateTime? def = default)
		=> GetNullable<DateTime>(dict, key, def, () => dict.GetDate(key).UtcDateTime);

		/// <summary>
		/// A null string, including a missing key, gives def. Otherwise Enum.Parse runs
		/// case-sensitively and throws ArgumentException for a name the enum does not define.
		/// </summary>
		public static T? GetNullableEnum<T>(this IDictionaryObject dict, string key, T? def = default)
			where T : struct, Enum
		{
			string s = dict.GetString(key);

			if (s == null)
				return def;

			return Enum.Parse<T>(s);
		}

		public static List<int?>? GetListNullableInt(this IDictionaryObject dict, string key)
		=> dict.GetListNullable<int>(key, (IFragment f) => f.Int);

		public static List<long?>? GetListNullableLong(this IDictionaryObject dict, string key)
		=> dict.GetListNullable<long>(key, (IFragment f) => f.Long);

		public static List<bool?>? GetListNullableBool(this IDictionaryObject dict, string key)
		=> dict.GetListNullable<bool>(key, (IFragment f) => f.Boolean);

		#endregion

		#region Dictionary - Set

		/// <summary>
		/// The value is copied to keyTo before keyFrom is removed, and the dictionary returned by
		/// Remove is passed back for chaining.
		/// </summary>
		public static IMutableDictionary ChangeKey(this IMutableDictionary dict, string keyFrom, string keyTo)
		{
			dict.SetValue(keyTo, dict.GetValue(keyFrom));
			return dict.Remove(keyFrom);
		}

		/// <summary>
		/// The set action writes the value itself; value here only chooses between calling it and
		/// removing the key.
		/// </summary>
		public static IMutableDictionary SetOrRemove<T>(this IMutableDictionary dict, string key, T? value, Action set)
			where T : class
		{
			if (value != null)
				set.Invoke();
			else
				dict.Remove(key);

			return dict;
		}
		public static IMutableDictionary SetOrRemoveNullable<T>(this IMutableDictionary dict, string key, T? value, Action<T> set)
			where T : struct
		{
			if (value.HasValue)
				set.Invoke(value.Value);
			else
				dict.Remove(key);

			return dict;
		}

		/// <summary>
		/// A null list gives a null array, which makes SetOrRemoveList remove the key and
		/// SetOrNoneList leave it alone. An empty list gives an empty array, which is stored. Null
		/// items become explicit null entries so indices line up.
		/// </summary>
		public static MutableArrayObject ToMutableArray<T>(this IList<T?> value, Action<MutableArrayObject, T> add)
			where T : struct
		{
			MutableArrayObject mao = null;
			if (value != null)
			{
				mao = new MutableArrayObject();
				foreach (T? item in value)
					if (item.HasValue)
						add.Invoke(mao, item.Value);
					else
						mao.AddValue(null);
			}

			return mao;
		}
		/// <summary>
		/// Reference-type form of the conversion above, with the same null handling for the list
		/// and for its items.
		/// </summary>
		public static MutableArrayObject ToMutableArray<T>(this IList<T> value, Action<MutableArrayObject, T> add)
			where T : class
		{
			MutableArrayObject mao = null;
			if (value != null)
			{
				mao = new MutableArrayObject();
				foreach (T item in value)
					if (item != null)
						add.Invoke(mao, item);
					else
						mao.AddValue(null);
			}

			return mao;
		}

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, int? value)
		=> SetOrRemoveNullable(dict, key, value, t => dict.SetInt(key, t));
		/// <summary>
		/// With compare false the write always happens. With compare true and value 5, former 5,
		/// nothing changes. With value null, former 5, the key is removed.
		/// </summary>
		public static IMutableDictionary CompareAndUpdate(this IMutableDictionary dict, string key, int? value, int? former, bool compare)
		{
			if (compare == false || value != former)
				return dict.SetOrRemove(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, long? value)
		=> SetOrRemoveNullable(dict, key, value, t => dict.SetLong(key, t));
		public static IMutableDictionary CompareAndUpdate(this IMutableDictionary dict, string key, long? value, long? former, bool compare)
		{
			if (compare == false || value != former)
				return dict.SetOrRemove(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, bool? value)
		=> SetOrRemoveNullable(dict, key, value, t => dict.SetBoolean(key, t));
		public static IMutableDictionary CompareAndUpdate(this IMutableDictionary dict, string key, bool? value, bool? former, bool compare)
		{
			if (compare == false || value != former)
				return dict.SetOrRemove(key, value);

			return dict;
		}

		/// <summary>
		/// new DateTimeOffset takes its offset from the DateTime's Kind: Utc gives offset zero,
		/// while Local and Unspecified take the local offset.
		/// </summary>
		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, DateTime? value)
		=> SetOrRemoveNullable(dict, key, value, t => dict.SetDate(key, new DateTimeOffset(t)));
		public static IMutableDictionary CompareAndUpdate(this IMutableDictionary dict, string key, DateTime? value, DateTime? former, bool compare)
		{
			if (compare == false || value != former)
				return dict.SetOrRemove(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, string value)
			=> SetOrRemove(dict, key, value, () => dict.SetString(key, value));
		/// <summary>
		/// Strings are compared through SafeStringEquals rather than !=, and a null value removes
		/// the key through the SetOrRemove overload.
		/// </summary>
		public static IMutableDictionary CompareAndUpdate(this IMutableDictionary dict, string key, string value, string former, bool compare)
		{
			if (compare == false || value.SafeStringEquals(former) == false)
				return dict.SetOrRemove(key, value);

			return dict;
		}

		/// <summary>
		/// Enums are stored by their name string, which GetNullableEnum parses back.
		/// </summary>
		public static IMutableDictionary SetOrRemoveEnum<T>(this IMutableDictionary dict, string key, T? value)
			where T : struct, Enum
			=> SetOrRemoveNullable(dict, key, value, t => dict.SetString(key, t.ToString()));

		public static IMutableDictionary CompareAndUpdateEnum<T>(this IMutableDictionary dict, string key, T? value, T? former, bool compare)
			where T : struct, Enum
		{
			if (compare == false || value.SafeEnumEquals(former) == false)
				return dict.SetOrRemoveEnum(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, MutableDictionaryObject value)
			=> SetOrRemove(dict, key, value, () => dict.SetDictionary(key, value));

		public static IMutableDictionary SetOrRemove(this IMutableDictionary dict, string key, MutableArrayObject value)
			=> SetOrRemove(dict, key, value, () => dict.SetArray(key, value));

		/// <summary>
		/// The SetOrNone family never removes anything: a null value keeps whatever the key already
		/// held.
		/// </summary>
		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, int? value)
		{
			if (value.HasValue)
				dict.SetInt(key, value.Value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, long? value)
		{
			if (value.HasValue)
				dict.SetLong(key, value.Value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, double? value)
		{
			if (value.HasValue)
				dict.SetDouble(key, value.Value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, bool? value)
		{
			if (value.HasValue)
				dict.SetBoolean(key, value.Value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, DateTime? value)
		{
			if (value.HasValue)
				dict.SetDate(key, new DateTimeOffset(value.Value));

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, string value)
		{
			if (value != null)
				dict.SetString(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, MutableDictionaryObject value)
		{
			if (value != null)
				dict.SetDictionary(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrNone(this IMutableDictionary dict, string key, MutableArrayObject value)
		{
			if (value != null)
				dict.SetArray(key, value);

			return dict;
		}

		public static IMutableDictionary SetOrNoneEnum<T>(this IMutableDictionary dict, string key, T? value)
			where T : struct, Enum
		{
			if (value.HasValue)
				dict.SetString(key, value.Value.ToString());

			return dict;
		}

		public static IMutableDictionary SetEnum<T>(this IMutableDictionary dict, string key, T value)
			where T : struct, Enum
		{
			dict.SetString(key, value.ToString());
			return dict;
		}

		/// <summary>
		/// Pairs ToMutableArray with SetOrRemove. A null list removes the key, and [2, null] is
		/// stored as an array holding 2 and a null.
		/// </summary>
		public static IMutableDictionary SetOrRemoveList(this IMutableDictionary dict, string key, IList<int?>? value)
		=> SetOrRemove(
			dict, key,
			value.ToMutableArray<int>((MutableArrayObject array, int t) => array.AddInt(t)));

		public static IMutableDictionary SetOrRemoveList(this IMutableDictionary dict, string key, IList<long?>? value)
		=> SetOrRemove(
			dict, key,
			value.ToMutableArray<long>((MutableArrayObject array, long t) => array.AddLong(t)));

		public static IMutableDictionary SetOrRemoveList(this IMutableDictionary dict, string key, IList<bool?>? value)
		=> SetOrRemove(
			dict, key,
			value.ToMutableArray<bool>((MutableArrayObject array, bool t) => array.AddBoolean(t)));

		/// <summary>
		/// Picks the reference-type ToMutableArray overload, so null strings become null entries.
		/// </summary>
		public static IMutableDictionary SetOrRemoveList(this IMutableDictionary dict, string key, IList<string>? value)
		=> SetOrRemove(
			dict, key,
			value.ToMutableArray<string>((MutableArrayObject array, string t) => array.AddString(t)));

		/// <summary>
		/// Pairs ToMutableArray with SetOrNone, so a null list leaves any stored array in place.
		/// </summary>
		public static IMutableDictionary SetOrNoneList(this IMutableDictionary dict, string key, IList<int?>? value)
		=> SetOrNone(
			dict, key,
			value.ToMutableArray<int>((MutableArrayObject array, int t) => array.AddInt(t)));

		public static IMutableDictionary SetOrNoneList(this IMutableDictionary dict, string key, IList<long?>? value)
		=> SetOrNone(
			dict, key,
			value.ToMutableArray<long>((MutableArrayObject array, long t) => array.AddLong(t)));

		public static IMutableDictionary SetOrNoneList(this IMutableDictionary dict, string key, IList<bool?>? value)
		=> SetOrNone(
			dict, key,
			value.ToMutableArray<bool>((MutableArrayObject array, bool t) => array.AddBoolean(t)));

		public static IMutableDictionary SetOrNoneList(this IMutableDictionary dict, string key, IList<string>? value)
		=> SetOrNone(
			dict, key,
			value.ToMutableArray<string>((MutableArrayObject array, string t) => array.AddString(t)));

		#endregion

		#region Dictionary - Extension data

		/// <summary>
		/// Key of the nested dictionary that holds extension data; the get, set and
		/// compare-and-update methods below all use it.
		/// </summary>
		internal static string ExtensionDataKey = "_extensionData";

		/// <summary>
		/// Returns null when the nested dictionary is absent. Otherwise each entry is converted
		/// recursively, so nested CBL dictionaries and arrays become JSON objects and arrays.
		/// </summary>
		public static Dictionary<string, JsonElement> GetExtensionData(this IDictionaryObject dict)
		{
			DictionaryObject extensionData = dict.GetDictionary(ExtensionDataKey);
			if (extensionData == null)
				return null;

			Dictionary<string, JsonElement>	result = new();

			foreach (KeyValuePair<string, object?> kvp in extensionData!)
			{
				JsonElement element = kvp.Value.CBLObjectToJsonElement();
				result.Add(kvp.Key, element);
			}

			return result;
		}
		/// <summary>
		/// A null or empty dictionary leaves extensionData null, so SetOrRemove removes the key
		/// instead of storing an empty dictionary.
		/// </summary>
		public static IMutableDictionary SetExtensionData(this IMutableDictionary dict, Dictionary<string, JsonElement> value)
		{
			MutableDictionaryObject extensionData = null;

			if ((value != null) && (value.Count > 0))
			{
				extensionData = new();
				foreach (KeyValuePair<string, JsonElement> kvp in value)
					SetJsonElement(extensionData, kvp.Key, kvp.Value);
			}

			return dict.SetOrRemove(ExtensionDataKey, extensionData);
		}
		/// <summary>
		/// When a write is due, a null or empty value removes the key directly; anything else goes
		/// through SetExtensionData.
		/// </summary>
		public static IMutableDictionary CompareAndUpdateExtensionData(this IMutableDictionary dict, Dictionary<string, JsonElement> value, Dictionary<string, JsonElement> former, bool compare)
		{
			if ((compare == false) || value.SafeDeepEquals(former) == false)
			{
				if ((value == null) || (value.Count == 0))
					dict.Remove(ExtensionDataKey);
				else
					dict.SetExtensionData(value);
			}

			return dict;
		}

		#endregion

		#region Dictionary - JsonElement

		public static JsonElement? GetJsonElement(this IDictionaryObject dict, string key)
		{
			if (dict.Contains(key) == false)
				return null;

			object? value = dict.GetValue(key);
			return value.CBLObjectToJsonElement();
		}

		public static IMutableDictionary CompareAndUpdateJsonElement(this IMutableDictionary dict, string key, JsonElement? value, JsonElement? former, bool compare)
		{
			if ((compare == false) || value.JsonCompare(former) == false)
				return dict.SetJsonElement(key, value);

			return dict;
		}

		/// <summary>
		/// A null nullable removes the key; JSON null in a present element is stored as an explicit
		/// null by the overload below.
		/// </summary>
		public static IMutableDictionary SetJsonElement(this IMutableDictionary dict, string key, JsonElement? value)
		{
			if (value == null)
				return dict.Remove(key);

			return dict.SetJsonElement(key, value.Value);
		}
		/// <summary>
		/// Undefined removes the key and Null stores an explicit null, so the two stay distinct.
		/// Objects and arrays are rebuilt into new mutable containers through recursion with
		/// AddJsonElement. Kinds outside the listed ones throw InvalidOperationException.
		/// </summary>
		public static IMutableDictionary SetJsonElement(this IMutableDictionary dict, string key, JsonElement value)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Undefined:
					{
						return dict.Remove(key);
					}

				case JsonValueKind.Object:
					{
						MutableDictionaryObject mdo = new();
						foreach (var prop in value.EnumerateObject())
							mdo.SetJsonElement(prop.Name, prop.Value);

						return dict.SetDictionary(key, mdo);
					}

				case JsonValueKind.Array:
					{
						MutableArrayObject mao = new();
						foreach (var item in value.EnumerateArray())
							mao.AddJsonElement(item);

						return dict.SetArray(key, mao);
					}

				case JsonValueKind.String:
					{
						return dict.SetString(key, value.GetString());
					}

				case JsonValueKind.Number:
					{
						// Numbers try long first, then ulong for positive values beyond long's
						// range, then double. So 42 is stored as long, 18446744073709551615 as
						// ulong, and 1.5 as double.
						if (value.TryGetInt64(out long lValue))
						return dict.SetLong(key, lValue);

						if (value.TryGetUInt64(out ulong uValue))
							return dict.SetValue(key, uValue);

						return dict.SetDouble(key, value.GetDouble());
					}

				case JsonValueKind.True:
					{
						return dict.SetBoolean(key, true);
					}

				case JsonValueKind.False:
					{
						return dict.SetBoolean(key, false);
					}

				case JsonValueKind.Null:
					{
						return dict.SetValue(key, null);
					}

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Mirrors SetJsonElement for arrays, but Undefined is skipped and leaves the array
		/// unchanged instead of adding an entry. Null adds an explicit null entry.
		/// </summary>
		public static IMutableArray AddJsonElement(this IMutableArray array, JsonElement value)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Undefined:
					{
						return array;
					}

				case JsonValueKind.Object:
					{
						MutableDictionaryObject mdo = new();
						foreach (var prop in value.EnumerateObject())
							mdo.SetJsonElement(prop.Name, prop.Value);

						return array.AddDictionary(mdo);
					}

				case JsonValueKind.Array:
					{
						MutableArrayObject mao = new();
						foreach (var item in value.EnumerateArray())
							mao.AddJsonElement(item);

						return array.AddArray(mao);
					}

				case JsonValueKind.String:
					{
						return array.AddString(value.GetString());
					}

				case JsonValueKind.Number:
					{
						if (value.TryGetInt64(out long lValue))
							return array.AddLong(lValue);

						if (value.TryGetUInt64(out ulong uValue))
							return array.AddValue(uValue);

						return array.AddDouble(value.GetDouble());
					}

				case JsonValueKind.True:
					{
						return array.AddBoolean(true);
					}

				case JsonValueKind.False:
					{
						return array.AddBoolean(false);
					}

				case JsonValueKind.Null:
					{
						return array.AddValue(null);
					}

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Each value goes through CBLObjectToJsonElement, so nested containers are converted
		/// recursively before the whole dictionary becomes one element.
		/// </summary>
		public static JsonElement ToJsonElement(this IDictionaryObject dict)
		{
			Dictionary<string, JsonElement>	result = new();
			foreach (var kvp in dict)
				result.Add(kvp.Key, kvp.Value.CBLObjectToJsonElement());

			return result.ObjectToJsonElement();
		}
		
		public static JsonElement ToJsonElement(this IArray array)
		{
			List<JsonElement>	result = new(array.Count);
			foreach (var item in array)
				result.Add(item.CBLObjectToJsonElement());

			return result.ObjectToJsonElement();
		}

		/// <summary>
		/// "_Id" is added first and document properties are written with the indexer, so a document
		/// property named "_Id" replaces the ID entry. With includeMETA, revision and sequence are
		/// added under their own keys too.
		/// </summary>
		public static JsonElement ToJsonElement(this Document doc, bool	includeMETA = false)
		{
			Dictionary<string, JsonElement>	result = new();
			
			result.Add("_Id", doc.Id.ObjectToJsonElement());
			if (includeMETA)
			{
				result.Add("_RevisionID", doc.RevisionID.ObjectToJsonElement());
				result.Add("_Sequence", doc.Sequence.ObjectToJsonElement());
			}

			foreach (var kvp in doc)
				result[kvp.Key] = kvp.Value.CBLObjectToJsonElement();

			return result.ObjectToJsonElement();
		}

		/// <summary>
		/// Only objects are accepted; anything else throws ArgumentException. With an existing
		/// document, the JSON properties are merged in and keys absent from the JSON keep their
		/// current values.
		/// </summary>
		public static MutableDocument ToCBLDocument(this JsonElement je, MutableDocument? existingDoc = null)
		{
			if (je.ValueKind != JsonValueKind.Object)
				throw new ArgumentException();

			MutableDocument doc = existingDoc ?? new MutableDocument();
			foreach (var prop in je.EnumerateObject())
				doc.SetJsonElement(prop.Name, prop.Value);

			return doc;
		}

		/// <summary>
		/// Same object-only rule as ToCBLDocument, but always builds a fresh dictionary.
		/// </summary>
		public static MutableDictionaryObject ToCBLDictionary(this JsonElement je)
		{
			if (je.ValueKind != JsonValueKind.Object)
				throw new ArgumentException();

			MutableDictionaryObject mdo = new();
			foreach (var prop in je.EnumerateObject())
				mdo.SetJsonElement(prop.Name, prop.Value);

			return mdo;
		}

		#endregion

		#region Conversion - All

		/// <summary>
		/// Arrays are tested before dictionaries. Anything that is neither, including null, is
		/// handed to ObjectToJsonElement.
		/// </summary>
		public static JsonElement CBLObjectToJsonElement(this object? value)
		{
			if (value is IArray arrayObj)
				return arrayObj.ToJsonElement();
			if (value is IDictionaryObject dictObj)
				return dictObj.ToJsonElement();

			return value.ObjectToJsonElement();
		}

		#endregion

		#region Debug

		/// <summary>
		/// Both default collections are read in ID order and walked in lockstep. The first
		/// differing ID or differing document content ends the walk with false and a message in
		/// details.
		/// </summary>
		public static bool CompareDB(this Database	lhs, Database rhs, out string details)
		{
			var clhs = lhs.GetDefaultCollection();
			var crhs = rhs.GetDefaultCollection();

			var query_lhs = QueryBuilder
				.Select(SelectResult.Expression(Meta.ID))
				.From(DataSource.Collection(clhs))
				.OrderBy(Ordering.Expression(Meta.ID));

			var query_rhs = QueryBuilder
				.Select(SelectResult.Expression(Meta.ID))
				.From(DataSource.Collection(crhs))
				.OrderBy(Ordering.Expression(Meta.ID));

			using (query_lhs)
			using (query_rhs)
			{
				IResultSet results_lhs = query_lhs.Execute();
				IResultSet results_rhs = query_rhs.Execute();

				var enumerator_lhs = results_lhs.GetEnumerator();
				var enumerator_rhs = results_rhs.GetEnumerator();
				while (true)
				{
					bool	moveNextLHS = enumerator_lhs.MoveNext();
					bool	moveNextRHS = enumerator_rhs.MoveNext();

					// Ending only when both result sets run out makes unequal counts visible: the
					// side that ran out keeps an empty ID, which then differs from the other
					// side's ID.
					if ((moveNextLHS == false) && (moveNextRHS == false))
						break;

					string idLHS = string.Empty;
					string idRHS = string.Empty;

					if (moveNextLHS)
						idLHS = enumerator_lhs.Current.GetString(0);
					if (moveNextRHS)
						idRHS = enumerator_rhs.Current.GetString(0);

					if (idLHS != idRHS)
					{
						details = $"ID mismatch: {idLHS} != {idRHS}";
						return false;
					}

					using var docLHS = clhs.GetDocument(idLHS);
					using var docRHS = crhs.GetDocument(idRHS);

					// Documents are converted without META, so "_Id" and properties are compared
					// but revision and sequence are not.
					var jeLHS = docLHS.ToJsonElement();
					var jeRHS = docRHS.ToJsonElement();
					if (jeLHS.JsonCompare(jeRHS) == false)
					{
						details = $"Document mismatch: {idLHS}";
						return false;
					}
				}

				details = string.Empty;
				return true;
			}
		}

		#endregion
	}
}
