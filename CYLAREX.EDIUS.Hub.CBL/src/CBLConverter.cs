/*
 * Maps each model type to a converter made of delegates that read and write Couchbase Lite
 * documents, dictionaries, query results and JSON. Get<T> first looks for a converter by the
 * type's name, then asks the registered factories in order, and caches the result per type. The
 * extension methods in CBLConvertExtensions route every call through Get<T>.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLConverter<T>
    {
        public Action<IMutableDictionary, T, T?, CBLConvertContext>? SetModel;
        public Func<IDictionaryObject, CBLConvertContext, T?>? GetModel;
        public Func<string, CBLConvertContext, T?>? GetModelFromJson;
        public Func<Result, string, CBLConvertContext, T>? CBLResultToModel;
        public Func<Document, CBLConvertContext, T?>? CBLDocToModel;
        public Func<IDictionaryObject, CBLConvertContext, T?> CBLDictToModel;
        public Func<IDictionaryObject, CBLConvertContext, T?>? SyncDocToModel;
        public Func<CBLConvertJsonInformation, CBLConvertContext, T>? JsonToModel;
        public Func<T, T?, MutableDocument?, CBLConvertContext, MutableDocument>? ToCBLDocument;
        public Func<T, T?, MutableDictionaryObject?, CBLConvertContext, MutableDictionaryObject> ToCBLDictionary;
        public Func<T, CBLConvertContext, MutableDictionaryObject> ToSyncDocument;


        public CBLConverter()
        {
            // These defaults build CBLDictToModel and ToCBLDictionary on SetModel and GetModel.
            // The lambdas read those fields only when called, so a derived constructor can still
            // assign them after this constructor runs.
            CBLDictToModel = (dict, ctx) => GetModel(dict, ctx);
            ToCBLDictionary = (m, former, existingDict, ctx) =>
            {
                MutableDictionaryObject dict = existingDict ?? new MutableDictionaryObject();
                SetModel(dict, m, former, ctx);
                return dict;
            };
        }
    }

    public class CBLConverter
    {
        static List<ICBLConverterFactory> factories = new List<ICBLConverterFactory>();

        static ConcurrentDictionary<Type, object> cache = new ConcurrentDictionary<Type, object>();


        static CBLConverter()
        {
            CBLConvertOptions.DefaultJsonConverters[typeof(DateTime)] = new UtcDateTimeConverter();

        }

        private static object Factory<T>(Type type)
        {
            // Example: Fraction resolves to CYLAREX.EDIUS.Hub.CBL.FractionCBLConverter, which is
            // accepted only because it derives from CBLConverter<Fraction>.
            Type? convertertype = Type.GetType($"CYLAREX.EDIUS.Hub.CBL.{type.Name}CBLConverter");
            if (convertertype == null || !convertertype.IsSubclassOf(typeof(CBLConverter<T>)))
            {
                return null;
            }

            return Activator.CreateInstance(convertertype);
        }

        public static void AddFactory(ICBLConverterFactory factory)
        {
            // Factories are asked only when a type is first requested, and a cached type keeps its
            // converter, so register factories before the first Get for the types they serve.
            factories.Add(factory);
        }


        public static CBLConverter<T> Get<T>()
        {
            var converter = cache.GetOrAdd(typeof(T), (type) =>
            {
                object? converter = Factory<T>(type);
                if (converter == null)
                {
                    foreach (var factory in factories)
                    {
                        converter = factory.GetConverter(type);
                        if (converter != null) break;
                    }

                    if (converter == null)
                    {
                        throw new NotSupportedException($"Converter for {type.Name} not found.");
                    }

                }


                return converter;
            });

            return converter as CBLConverter<T>;
        }
    }
}
