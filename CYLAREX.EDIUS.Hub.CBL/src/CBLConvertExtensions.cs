/*
 * Routes model-to-Couchbase Lite conversions, in both directions, to the per-type converter from
 * CBLConverter.Get<T>, and fills in CBLConvertContext.Default where the caller gives no context.
 * The CompareAndUpdate helpers write a field into a mutable dictionary only when CAU is off or the
 * new value differs from former. When they build a fresh nested dictionary, they pass a copy of
 * the context with CAU cleared. GetGenericObject and SetGenericObject are paired so that null,
 * empty and filled objects round-trip. The Utf8JsonReader helpers read one value token for custom
 * JSON converters and return null on a JSON null.
 */
using Couchbase.Lite;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Couchbase.Lite.Query;
using System.Text.Json.Serialization;
using System.Text.Json;
using System;
using CYLAREX.EDIUS.Hub.Models;
using Result = Couchbase.Lite.Query.Result;
using System.Diagnostics.SymbolStore;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public static class CBLConvertExtensions
    {
        internal static Microsoft.Extensions.Logging.ILogger Logger { get; set; }
        internal static Microsoft.Extensions.Logging.LogLevel ProfileLogLevel;


        /// <summary>
        /// IIDRevHolderCBLConverter reads the model's dictionary from the result column named
        /// dbName and takes id and revision from the metadata columns.
        /// </summary>
        public static T CBLResultToModel<T>(this Result result, string dbName)
        {
            return result.CBLResultToModel<T>(dbName, CBLConvertContext.Default);
        }

        public static T CBLResultToModel<T>(this Result result, string dbName, CBLConvertContext ctx)
        {
            return CBLConverter.Get<T>().CBLResultToModel!.Invoke(result, dbName, ctx);
        }

        public static T CBLDocToModel<T>(this Document doc)
        {
            return doc.CBLDocToModel<T>(CBLConvertContext.Default);
        }

        public static T CBLDocToModel<T>(this Document doc, CBLConvertContext ctx)
        {
            return CBLConverter.Get<T>().CBLDocToModel.Invoke(doc, ctx);
        }


        public static T CBLDictToModel<T>(this IDictionaryObject dict)
        {
            return dict.CBLDictToModel<T>(CBLConvertContext.Default);
        }

        public static T CBLDictToModel<T>(this IDictionaryObject dict, CBLConvertContext ctx)
        {
            return CBLConverter.Get<T>().CBLDictToModel(dict, ctx);
        }



        public static MutableDocument ToCBLDocument<T>(this T m)
        {
            // Default has CAU off, so every field is written and no former is needed.
            return m.ToCBLDocument<T>(default, null, CBLConvertContext.Default);
        }

        public static MutableDocument ToCBLDocument<T>(this T m, MutableDocument existingDoc)
        {
            return m.ToCBLDocument<T>(default, existingDoc, CBLConvertContext.Default);
        }

        public static MutableDocument ToCBLDocument<T>(this T m,
            T? former, MutableDocument? existingDoc, CBLConvertContext ctx)
        {
            var converter = CBLConverter.Get<T>();
            return converter.ToCBLDocument(m, former, existingDoc, ctx);
        }


        public static MutableDictionaryObject ToCBLDictionary<T>(this T m)
        {
            return m.ToCBLDictionary<T>(default, null, CBLConvertContext.Default);
        }

        public static MutableDictionaryObject ToCBLDictionary<T>(this T m, CBLConvertContext ctx)
        {
            return m.ToCBLDictionary<T>(default, null, ctx);
        }

        public static MutableDictionaryObject ToCBLDictionary<T>(this T m, MutableDictionaryObject existingDict,
            CBLConvertContext ctx)
        {
            return m.ToCBLDictionary<T>(default, existingDict, ctx);
        }


        public static MutableDictionaryObject ToCBLDictionary<T>(this T m,
            T? former, MutableDictionaryObject? existingDict, CBLConvertContext ctx)
        {
            var converter = CBLConverter.Get<T>();
            return converter.ToCBLDictionary(m, former, existingDict, ctx);
        }


        public static T SyncDocToModel<T>(this IDictionaryObject dict)
        {
            return CBLConverter.Get<T>().SyncDocToModel(dict, CBLConvertContext.Default);
        }

        public static MutableDictionaryObject ToSyncDocument<T>(this T m)
        {
            return CBLConverter.Get<T>().ToSyncDocument(m, CBLConvertContext.Default);
        }


        public static T JsonToModel<T>(this CBLConvertJsonInformation json, CBLConvertContext ctx)
        {
            return CBLConverter.Get<T>().JsonToModel(json, ctx);
        }

        /// <summary>
        /// Returns default when GetDictionary finds no dictionary at key; otherwise the nested
        /// converter reads it with the caller's context.
        /// </summary>
        public static T? GetModel<T>(this IDictionaryObject dict, string key, CBLConvertContext ctx)
        {
            var value = dict.GetDictionary(key);
            if (value == null) return default;
            return value.CBLDictToModel<T>(ctx);
        }

        /// <summary>
        /// A null list gives null, so SetOrRemoveList and SetOrNoneList pass null on to SetOrRemove
        /// and SetOrNone. Each element is converted with the caller's context unchanged, unlike
        /// CompareAndUpdateArray, which clears CAU.
        /// </summary>
        public static MutableArrayObject? ToMutableArray<T>(this IList<T> value, CBLConvertContext ctx)
        {
            MutableArrayObject? array = null;
            if (value != null)
            {
                var dictArray = value?.Select(x => x.ToCBLDictionary<T>(ctx)).ToArray();
                array = new MutableArrayObject(dictArray);
            }

            return array;
        }

        public static IMutableDictionary SetOrRemoveList<T>(
            this IMutableDictionary dict, string key, IList<T> value, CBLConvertContext ctx)
        {
            return dict.SetOrRemove(key, value.ToMutableArray<T>(ctx));
        }

        public static IMutableDictionary SetOrNoneList<T>(this IMutableDictionary dict, string key, IList<T> value,
            CBLConvertContext ctx)
        {
            return dict.SetOrNone(key, value.ToMutableArray<T>(ctx));
        }

        /// <summary>
        /// A null array gives null; elements that aren't strings become null entries, so the list
        /// keeps the array's length.
        /// </summary>
        public static List<string>? GetStringList(this IArray array)
        {
            if (array == null) return null;
            return array.Select(obj => obj as string).ToList();
        }

        /// <summary>
        /// Elements are cast with as, so a non-dictionary element reaches CBLDictToModel as null.
        /// </summary>
        public static List<T>? GetModelList<T>(this IArray array, CBLConvertContext ctx)
        {
            if (array == null) return null;
            var dictArray = array.Select(obj => obj as IDictionaryObject).ToArray();
            return dictArray.Select(x => x.CBLDictToModel<T>(ctx)).ToList();
        }


        public static List<string>? GetStringList(this IDictionaryObject dict, string key)
            => dict.GetArray(key).GetStringList();

        public static List<T>? GetModelList<T>(this IDictionaryObject dict, string key, CBLConvertContext ctx)
            => dict.GetArray(key).GetModelList<T>(ctx);


        /// <summary>
        /// If the key already holds a dictionary, it is updated in place and former is passed so
        /// the nested converter can diff field by field; otherwise a new dictionary is built and
        /// stored.
        /// </summary>
        public static IMutableDictionary CompareAndUpdateDict<T>(this IMutableDictionary dict,
            string key, T? value, T? former, CBLConvertContext ctx) where T : IDeepEquatable<T>
        {
            {
                // Work is skipped only when CAU is set and SafeDeepEquals reports value equal to
                // former; with CAU off every call writes.
                if (!ctx.CAU || value.SafeDeepEquals(former) == false)
                {
                    if (value == null)
                    {
                        dict.Remove(key);
                    }
                    else
                    {
                        var existingDict = dict.GetDictionary(key);
                        if (existingDict == null)
                        {
                            // A new dictionary has nothing earlier to compare with, so CAU is
                            // cleared and every field of value is written.
                            var nullCtx = new CBLConvertContext(ctx) { CAU = false };
                            dict.SetOrNone(key, value.ToCBLDictionary<T>(nullCtx));
                        }
                        else
                        {
                            // The converter writes into existingDict itself, so no SetDictionary
                            // call follows and the return value is not used.
                            value.ToCBLDictionary<T>(former, existingDict, ctx);
                        }
                    }
                }

                return dict;
            }
        }


        /// <summary>
        /// Any change detected by OrderedDeepEquals rebuilds the whole array from value, with CAU
        /// cleared for every element dictionary; element dictionaries are never reused.
        /// </summary>
        public static IMutableDictionary CompareAndUpdateArray<T>(this IMutableDictionary dict,
            string key, IList<T>? value, IList<T>? former, CBLConvertContext ctx) where T : class, IDeepEquatable<T>
        {
            {
                if (!ctx.CAU || value.OrderedDeepEquals(former) == false)
                {
                    if (value == null)
                    {
                        dict.Remove(key);
                    }
                    else
                    {
                        var nullCtx = new CBLConvertContext(ctx) { CAU = false };
                        var dictArray = value.Select(x => x.ToCBLDictionary<T>(nullCtx)).ToArray();
                        dict.SetArray(key, new MutableArrayObject(dictArray));
                    }
                }

                return dict;
            }
        }




        /// <summary>
        /// Reconciles the stored array with value by element id. Existing dictionaries are reused
        /// and rewritten only when changed, new ones are inserted and leftovers are dropped. CAU is
        /// not checked up front. former must describe the stored array element for element.
        /// </summary>
        public static IMutableDictionary CompareAndUpdateIdArray<T>(this IMutableDictionary dict,
            string key, IList<T>? value, IList<T>? former, CBLConvertContext ctx)
                 where T : class, IIDHolder, IDeepEquatable<T>
        {
            {
                if (value == null)
                {
                    dict.Remove(key);
                }
                else
                {
                    var nullCtx = new CBLConvertContext(ctx) { CAU = false };
                    var existingArray = dict.GetArray(key);
                    if (existingArray == null)
                    {
                        var dictArray = value.Select(x => x.ToCBLDictionary<T>(nullCtx)).ToArray();
                        dict.SetArray(key, new MutableArrayObject(dictArray));
                    }
                    else
                    {
                        // former's indexes must line up with existingArray; a length mismatch
                        // throws EHubException(NotFound) before anything is changed.
                        if (former != null && former.Count != existingArray.Count)
                        {
                            throw new EHubException(EHubError.NotFound);
                        }

                        // With no former but an existing array, every value element is inserted as
                        // new ahead of the old entries, and the trim loop then removes those old
                        // entries.
                        former = former ?? Array.Empty<T>();

                        using var value_enum = value.GetEnumerator();
                        bool hasValue = value_enum.MoveNext();
                        // Working copy that mirrors existingArray's order as entries are inserted
                        // and swapped, so for every index from i onward both lists refer to the
                        // same element.
                        var former_list = new List<T>(former);
                        int i = 0;

                        while (hasValue)
                        {
                            // Same id at the same position: the dictionary stays where it is and
                            // is rewritten only if SafeDeepEquals reports a difference.
                            if (i < former_list.Count && value_enum.Current.id == former_list[i].id)
                            {
                                if (value_enum.Current.SafeDeepEquals(former_list[i]) == false)
                                {
                                    value_enum.Current.ToCBLDictionary<T>(former_list[i], existingArray.GetDictionary(i), ctx);
                                }
                            }
                            else
                            {
                                // Searches for the id further along, since positions before i are
                                // settled. Example: former [A,B,C], value [C,A]. C is found at 2
                                // and swapped to 0, giving [C,B,A]. A is then found at 2 and
                                // swapped to 1, giving [C,A,B]. The trim removes B.
                                var findIndex = i + 1 >= former_list.Count ? -1
                                    : former_list.FindIndex(i + 1, x => x.id == value_enum.Current.id);
                                if (findIndex < 0)
                                {
                                    var newDict = value_enum.Current.ToCBLDictionary<T>(nullCtx);
                                    existingArray.InsertDictionary(i, newDict);
                                    // A placeholder keeps former_list aligned with the array after
                                    // the insert; it sits at i, which is passed next, so it is
                                    // never read again.
                                    former_list.Insert(i, default);
                                }
                                else
                                {
                                    var existingDict = existingArray.GetDictionary(findIndex);
                                    if (value_enum.Current.SafeDeepEquals(former_list[findIndex]) == false)
                                    {
                                        value_enum.Current.ToCBLDictionary<T>(former_list[findIndex], existingDict, ctx);
                                    }
                                    // Swaps the found dictionary into position i; the displaced
                                    // one moves to findIndex so a later value element can still
                                    // match it.
                                    existingArray.SetDictionary(findIndex, existingArray.GetDictionary(i));
                                    existingArray.SetDictionary(i, existingDict);

                                    // former_list[i] is left stale because i is passed next.
                                    former_list[findIndex] = former_list[i];
                                }
                            }

                            ++i;
                            hasValue = value_enum.MoveNext();
                        }

                        // Every entry from i, which now equals value's count, matched no id in
                        // value and is removed back to front.
                        for (int j = existingArray.Count - 1; j >= i; --j)
                        {
                            existingArray.RemoveAt(j);
                        }
                    }
                }

                return dict;
            }
        }





        public static IMutableDictionary CompareAndUpdateGenericObject(this IMutableDictionary dict,
            string key, GenericObject value, GenericObject former, CBLConvertContext ctx)
        {
            // When it writes, the whole object is replaced through SetGenericObject; nested fields
            // are not diffed.
            if (!ctx.CAU || value.SafeDeepEquals(former) == false)
            {
                return dict.SetGenericObject(key, value, ctx);
            }

            return dict;
        }

        public static IMutableDictionary SetGenericObject(this IMutableDictionary dict,
            string key, GenericObject? value, CBLConvertContext ctx)
        {
            // null removes the key, an empty object stores an explicit null, and anything else is
            // stored as a dictionary; GetGenericObject maps these three cases back.
            if (value == null)
            {
                dict.Remove(key);
            }
            else if (value.Count == 0)
            {
                dict.SetValue(key, null);
            }
            else
            {
                dict.SetDictionary(key, value.ToCBLDictionary(ctx));
            }

            return dict;
        }

        public static GenericObject? GetGenericObject(this IDictionaryObject dict, string key, CBLConvertContext ctx)
        {
            if (!dict.Contains(key)) return null;
            var value = dict.GetValue(key);
            // A present key with a null value stands for an empty object, matching
            // SetGenericObject's encoding.
            if (value == null) return new GenericObject();
            return CBLDictToModel<GenericObject>((value as DictionaryObject)!, ctx);
        }



        public static string? GetPropertyName(this ref Utf8JsonReader reader)
        {
            // Only checks the token type; the caller still has to call Read to move onto the
            // property's value.
            if (reader.TokenType != JsonTokenType.PropertyName)
                throw new JsonException("Must be property name.");

            return reader.GetString();
        }

        public static int? GetNullableInt(this ref Utf8JsonReader reader)
        {
            if (reader.TokenType == JsonTokenType.Null) return null;
            return reader.GetInt32();
        }

        public static DateTime? GetNullableDateTime(this ref Utf8JsonReader reader, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null) return null;
            // Uses whichever DateTime converter options carries, such as the UtcDateTimeConverter
            // in options built by CBLConvertOptions.
            var dateTimeConverter = (JsonConverter<DateTime>)options.GetConverter(typeof(DateTime));
            return dateTimeConverter.Read(ref reader, typeof(DateTime), options);
        }

        public static T? GetNullableEnum<T>(this ref Utf8JsonReader reader) where T : struct, Enum
        {
            if (reader.TokenType == JsonTokenType.Null) return null;
            // The enum is read from its name as a string; Enum.Parse throws when the name matches
            // no member.
            return Enum.Parse<T>(reader.GetString());
        }

        public static JsonElement? GetNullableJsonElement(this ref Utf8JsonReader reader)
        {
            if (reader.TokenType == JsonTokenType.Null) return null;
            // ParseValue consumes the whole value, including any nested objects or arrays.
            return JsonElement.ParseValue(ref reader);
        }

        public static T? GetClass<T>(this ref Utf8JsonReader reader, JsonSerializerOptions options) where T : class
        {
            if (reader.TokenType == JsonTokenType.Null) return null;
            // The converter comes from options, so one registered for T is used instead of the
            // default serialization.
            var converter = (JsonConverter<T>)options.GetConverter(typeof(T));
            return converter.Read(ref reader, typeof(T), options);
        }
    }
}
