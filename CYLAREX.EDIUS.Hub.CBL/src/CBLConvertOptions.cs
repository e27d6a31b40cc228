/*
 * Builds and holds the System.Text.Json options used to deserialize stored document JSON into
 * models. Common options are built lazily, once, from DefaultJsonConverters. An instance can carry
 * its own options, made by merging those defaults with per-type overrides, and
 * DeserializeJsonString prefers these.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Channels;
using static CYLAREX.EDIUS.Hub.EHCommonExtensions;


namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLConvertOptions
    {
        public static JsonSerializerOptions GetJsonSerializerOptions(IEnumerable<JsonConverter> converters)
        {
            var options = EHCommonExtensions.GetJsonSerializerOptions();
            foreach (var converter in converters) options.Converters.Add(converter);
            return options;
        }

        public static JsonSerializerOptions CommonJsonSerializerOptions => jsonOptionsLazy.Value;


        public void SetCustomJsonConverter(IEnumerable<(Type, JsonConverter)> converters)
        {
            // An override replaces the default for the same type, and a later entry for a type
            // wins over an earlier one.
            var dic = new Dictionary<Type, JsonConverter>(DefaultJsonConverters);
            foreach (var converter in converters) dic[converter.Item1] = converter.Item2;
            CustomJsonSerializerOptions = GetJsonSerializerOptions(dic.Values);
        }

        public JsonSerializerOptions? CustomJsonSerializerOptions { get; set; }


        /// <summary>
        /// Every context made by CBLConvertContext's constructor shares this instance, so setting
        /// custom options on it changes all default conversions.
        /// </summary>
        public static CBLConvertOptions Default { get; } = new CBLConvertOptions();

        /// <summary>
        /// Holds UtcDateTimeConverter from the start, so every option set built from the defaults
        /// reads and writes DateTime through it.
        /// </summary>
        public static Dictionary<Type, JsonConverter> DefaultJsonConverters { get; }
            = new Dictionary<Type, JsonConverter> { [typeof(DateTime)] = new UtcDateTimeConverter() };

        /// <summary>
        /// Built on first use; entries added to DefaultJsonConverters afterwards never reach
        /// CommonJsonSerializerOptions.
        /// </summary>
        private static Lazy<JsonSerializerOptions> jsonOptionsLazy = new Lazy<JsonSerializerOptions>(() =>
        {
            return GetJsonSerializerOptions(DefaultJsonConverters.Values);
        });


        public T? DeserializeJsonString<T>(string? json_str)
        {
            return JsonSerializer.Deserialize<T>(json_str, CustomJsonSerializerOptions ?? CommonJsonSerializerOptions);
        }
    }

}
