/*
 * Turns query filter strings and an order-by string into JsonElement trees whose operators are
 * named Eq, Ne, Lt and so on. Request field names are matched, ignoring case, against the dotted
 * property paths of T, which reflection collects. A few aliases are mapped to fixed names. Filter
 * conversion caches the property paths per type in a static concurrent dictionary, while order-by
 * conversion rebuilds them on each call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Atlas.Service.Utility.Filters;

namespace CYLAREX.EDIUS.Hub.Models
{
    public static class SearchFilterConvertExtension
    {
        /// <summary>
        /// Maps a type's full name to its list of property paths, so the reflection walk for
        /// filters runs once per type.
        /// </summary>
        private static ConcurrentDictionary<string, List<string>> _dict = new ConcurrentDictionary<string, List<string>>();
        
        /// <summary>
        /// Covers the nine FilterOperator members handled here; any other value throws
        /// ArgumentException.
        /// </summary>
        private static string GetOperator(FilterOperator op)
        {
            switch (op)
            {
                case FilterOperator.EQUAL: return "Eq";
                case FilterOperator.NOT_EQUAL: return "Ne";
                case FilterOperator.LESS_THAN: return "Lt";
                case FilterOperator.GREATER_THAN: return "Gt";
                case FilterOperator.LESS_THAN_OR_EQUAL: return "Lte";
                case FilterOperator.GREATER_THAN_OR_EQUAL: return "Gte";
                case FilterOperator.STARTS_WITH: return "StartsWith";
                case FilterOperator.ENDS_WITH: return "EndsWith";
                case FilterOperator.CONTAINS: return "Contains";
                default: throw new ArgumentException("Invalid Enum", nameof(op));
            };
        }

        /// <summary>
        /// Each filter string becomes one OR group, and the groups are joined under And.
        /// </summary>
        public static JsonElement ConvertSearchFilterQuery<T>(this Query query)
        {
            // a single request can have multiple filter conditions.
            // each condition has format FIELD OPERATOR VALUE.
            // return default if the filters property is null or there's no filter
            if (query.filters == null || !query.filters.Any())
                return default(JsonElement);

            // One entry per filter string that parses to at least one condition, each shaped as
            // {"OR":[...]}.
            List<object> filters = new List<object>();
            foreach(var filterStr in query.filters) 
            {
                var orClauses = new List<object>();

                // The key is T's full name, so generic types with different arguments get separate
                // entries.
                var propList = _dict.GetOrAdd(typeof(T).ToString(), CreatePropertyInfoList(typeof(T)));
                var filterParsers = FilterParser.SplitFilters(filterStr);
                if (filterParsers != null && filterParsers.Any() ) 
                {
                    // SplitFilters gives groups of conditions, and all conditions from all groups
                    // of one string go into the same OR list.
                    foreach(var fieldsInItems in filterParsers)
                    {
                        foreach(var filter in fieldsInItems)
                        {
                            var correctFieldName = CorrectFieldName(propList, filter.Field);
                            // ExpandoObject lets the JSON key be chosen at runtime; for example,
                            // Field JobId, operator EQUAL and value v give {"Eq":{"id":v}}.
                            dynamic condition =  JsonSerializer.Deserialize<ExpandoObject>("{}");
                            dynamic item = JsonSerializer.Deserialize<ExpandoObject>("{}");
                            ((IDictionary<string, object>)item).Add(correctFieldName ?? filter.Field, filter.Value);
                            ((IDictionary<string, object>)condition).Add(GetOperator(filter.Operator), item);
                            orClauses.Add(condition);
                        }
                    }

                    // A string that yields no parsed conditions adds no group, so if every string
                    // is like that the result is {"And":[]}.
                    filters.Add(new { OR = orClauses });
                }
            }

            // Anonymous type property names are serialized as written, giving the keys "And" and
            // "OR".
            var x = new  { And = filters };
            var json = System.Text.Json.JsonSerializer.Serialize(x, new System.Text.Json.JsonSerializerOptions(){ WriteIndented = true});
            // Serializing and then parsing turns the dynamic object graph into a JsonElement.
            return JsonDocument.Parse(json).RootElement;
        }

        /// <summary>
        /// For example, "created desc" gives [{"created":"Desc"}] and "jobName" gives
        /// [{"jobName":"Asc"}]. Tokens after the second are ignored.
        /// </summary>
        public static JsonElement ConvertOrderBy<T>(this string orderBy)
        {
            if (string.IsNullOrEmpty(orderBy))
                return default(JsonElement);
            
            var desc = false;
            var field = "";
            var splits = orderBy.Split(" ");
            var propList = CreatePropertyInfoList(typeof(T));

            if (splits.Length >= 1)
            {
                field = splits[0];
            }
            // The direction word is matched ignoring case, and any second word other than desc
            // means ascending.
            if (splits.Length > 1 && StringComparer.CurrentCultureIgnoreCase.Equals("desc", splits[1]))
            {
                desc = true;
            }
            var correctFieldName = CorrectFieldName(propList, field);
            dynamic result =  JsonSerializer.Deserialize<ExpandoObject>("{}");

            ((IDictionary<string, object>)result).Add(correctFieldName ?? field, desc ? "Desc" : "Asc");
            var json = JsonSerializer.Serialize<dynamic>(result, new JsonSerializerOptions(){ WriteIndented = true});
            // The single sort object is wrapped in a JSON array.
            return JsonDocument.Parse($"[{json}]").RootElement;
        }

        /// <summary>
        /// Paths are built from public properties only, and for a property whose type is from T's
        /// own assembly, only the nested paths such as "source.x" are listed, never the property
        /// itself.
        /// </summary>
        private static List<string> CreatePropertyInfoList(Type t)
        {
            List<string> list = new List<string>();
            foreach (var p in t.GetProperties())
            {
                var ti = p.PropertyType.GetTypeInfo();
                // Nullable enums, lists and framework types come from other assemblies, so they
                // fall to the else branch and are listed by name only.
                if (t.Assembly == ti.Assembly) {
                    if (ti.IsEnum)
                    {
                        list.Add(p.Name);
                    }
                    else
                    {
                        // Recursion descends into model types from the same assembly and prefixes
                        // each child path with the parent property's name and a dot.
                        var _propList = CreatePropertyInfoList(ti.AsType());
                        foreach(var prop in _propList)
                        {
                            list.Add(p.Name + "." + prop);    
                        }
                    }
                }
                else
                {
                    list.Add(p.Name);
                }
            }

            return list;
        }

        private static string CorrectFieldName(List<string> properties, string fieldName) 
        {
            string correct;
            // Three request names are aliases for fixed storage fields, matched ignoring case,
            // before the property-path lookup is tried.
            if (fieldName.Equals("creationTimeUtc", StringComparison.CurrentCultureIgnoreCase))
            {
                correct = "created";
            }
            else if (fieldName.Equals("LastUpdateTimeUtc", StringComparison.CurrentCultureIgnoreCase))
            {
                correct = "modified";
            }
            else if (fieldName.Equals("JobId", StringComparison.CurrentCultureIgnoreCase))
            {
                correct = "id";
            }
            else
            {
                // Returns the first path equal to the field name ignoring case, or null when none
                // matches, so the callers fall back to the raw field name.
                correct = properties.Find(x => x.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase));
            }

            return correct;
        }
    }
}
