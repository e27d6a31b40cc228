/*
 * Maps a search key to a SearchInfo that gives its document path and a SearchDataSchema with its
 * type and whether it can be sorted or exact-matched. The fixed job fields get built-in schemas.
 * Keys under "contents." are resolved against the queue schemas given to the constructor. Each
 * call builds new objects and caches nothing.
 */
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.QueueService;

internal class SearchInfoProvider(List<QueueSchema> schemas) : ISearchInfoProvider
{
    private readonly List<QueueSchema> _schemas = schemas;

    public SearchInfo? GetSearchInfo(string key)
    {
        SearchInfo? info = null;
        // docKey turns the dotted key into a slash path, so "contents.a.b" becomes "contents/a/b".
        info = new SearchInfo()
        {
            schemaKey = key,
            docKey = key.Replace(".", "/"),
            schema = GetSchemaByKey(key, _schemas),
        };
        return info;
    }

    private SearchDataSchema? GetSchemaByKey(string key,  List<QueueSchema> schemas)
    {
        switch (key)
        {
            // These three string fields let a search choose exact matching, which is off unless
            // the caller asks for it.
            case "name":
            case "owner":
            case "processBy":
                return new SearchDataSchema()
                {
                    isExactMatchSelectable = true,
                    defaultExactMatch = false,
                    isSortable = true,
                    key = key,
                    type = SearchDataType.String,
                };
            case "state":
                // The allowed values are the names of QueueJobState, so a filter on state is
                // limited to those names.
                return new SearchDataSchema()
                {
                    isSortable = true,
                    key = key,
                    type = SearchDataType.String,
                    choices = Enum.GetNames(typeof(QueueJobState)).ToList(),
                };
            case "progress":
                return new SearchDataSchema()
                {
                    isSortable = true,
                    key = key,
                    type = SearchDataType.Double,
                };
            case "finished":
            // These fields are sortable as DateTime here, but a DateTime property under
            // "contents." is not sortable, because IsSortable excludes it.
            case "modified":
            case "created":
                return new SearchDataSchema()
                {
                    isSortable = true,
                    key = key,
                    type = SearchDataType.DateTime,
                };
            // Unknown keys outside "contents." return null and are left to the caller; unknown
            // "contents." keys throw instead.
            default:
                if (key.StartsWith("contents.", StringComparison.OrdinalIgnoreCase))
                {
                    return GetSearchDataSchema(key, schemas);
                }

                return null;
        }
    }

    private SearchDataSchema? GetSearchDataSchema(string key, List<QueueSchema> schemas)
    {
        QueueSchema? curSchema = null;
        // "contents.a.b" selects schema "a", then its property "b". Segments past the third are
        // ignored, so "contents.a.b.c" resolves to "b". A bare "contents" leaves the schema null
        // and throws.
        string[] subKeys = key.Split(".");
        if (subKeys.Length >= 2)
        {
            // Schema keys are compared exactly and case-sensitively; if two schemas share a key,
            // the first one wins.
            curSchema = schemas.FirstOrDefault(x => x.key == subKeys[1]);
            if (subKeys.Length >= 3)
            {
                curSchema = curSchema?.properties?.FirstOrDefault(x => x.key == subKeys[2]);
            }
        }

        if (curSchema == null)
        {
            throw new EHubException(EHubError.InvalidArg);
        }

        // Type, sortability and exact-match come from the resolved schema, or from its property
        // when three segments were given. For example, a String property is exact-match
        // selectable, sortable, and maps to SearchDataType.String.
        return new SearchDataSchema()
        {
            key = key,
            isExactMatchSelectable = IsExactMatchSelectable(curSchema.type),
            defaultExactMatch = false,
            isSortable =IsSortable(curSchema.type),
            type = GetSearchDataTypeBy(curSchema.type), 
        };
    }

    private bool IsExactMatchSelectable(QueueJobDataType type)
    {
        // Only String fields offer an exact-match choice.
        return type == QueueJobDataType.String;
    }

    private bool IsSortable(QueueJobDataType type)
    {
        return type switch
        {
            QueueJobDataType.Object => false,
            QueueJobDataType.ObjectArray => false,
            QueueJobDataType.DateTime => false,
            _ => true
        };
    }
    private SearchDataType GetSearchDataTypeBy(QueueJobDataType type)
    {
        // Timestamp and Array map to the enum default. Every other type name must also exist in
        // SearchDataType, or Enum.Parse throws.
        if (type == QueueJobDataType.DateTime || type == QueueJobDataType.ObjectArray)
        {
            return default;
        }
        // The mapping is by name, so a QueueJobDataType value converts to the SearchDataType
        // member that has the same name.
        return (SearchDataType)Enum.Parse(typeof(SearchDataType), type.ToString());
    }
}
