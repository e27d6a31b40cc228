/*
 * Completes a search schema from the table of supported templates and derives sub-field schemas
 * for composite types. FillSchema finds the template matching the schema's type, full-text flag
 * and whether choices are present, then fills only the fields left null. GetAdditionalSchemas
 * builds child schemas for Range, Fraction and Size, naming each key by suffixing the parent key,
 * and sends each child through FillSchema.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.Search;

public class SearchDataSchemaHelper: ISearchDataSchemaHelper
{
    /// <summary>
    /// Mutates and returns the same instance; values the caller set are kept. Throws
    /// ArgumentException when no template matches, e.g. a Boolean schema with choices.
    /// </summary>
    public SearchDataSchema FillSchema(SearchDataSchema schema)
    {
        var s = schema.type.FindSupportedSchema(schema.isFullText, schema.choices != null);
        if (s == null)
            throw new ArgumentException();
        // Copies the template list so later edits to this schema's operators leave the shared
        // template list untouched.
        schema.operators ??= new List<Operator>(s.operators);
        schema.isSortable ??= s.isSortable;
        schema.isExactMatchSelectable ??= s.isExactMatchSelectable;
        schema.isArray ??= s.isArray;
        return schema;
    }

    public List<SearchDataSchema> GetAdditionalSchemas(SearchDataSchema schema)
    {
        var result = new List<SearchDataSchema>();
        // Key "clip" named "Clip" yields three Position schemas: "clip:inPoint" ("Clip : in"),
        // "clip:duration" and "clip:outPoint".
        if (schema.type == SearchDataType.Range)
        {
            void AddNewSchema(string key, string name)
            {
                result.Add(
                    new SearchDataSchema
                    {
                        name = name,
                        key = key,
                        type = SearchDataType.Position,
                    });
            }
            var keys = schema.key.GetRangePropertyKeys();
            AddNewSchema(keys.inPoint, schema.name + " : in");
            AddNewSchema(keys.duration, schema.name + " : duration");
            AddNewSchema(keys.outPoint, schema.name + " : out");
        }
        else if (schema.type == SearchDataType.Fraction)
        {
            // Nulls are dropped, duplicates removed and values clamped to 0..15; e.g. [2, null,
            // 20, 2] gives [2, 15].
            var decimalPlaces = schema.decimalPlaces.NormalizeDecimalPlaces();
            // A null or empty list adds no schemas for the fraction.
            if (decimalPlaces?.Length > 0)
            {
                var keys = schema.key.GetFractionPropertyKeys();
                // For key "fps" with places [2, 3], this adds "fps:decimal" with keyPrefix ":2",
                // then the loop adds "fps:decimal:2" and "fps:decimal:3". This first schema keeps
                // the caller's unnormalized decimalPlaces list.
                result.Add(
                    new SearchDataSchema
                    {
                        name = schema.name + " : decimal",
                        key = keys.decimalPlaces,
                        type = SearchDataType.Double,
                        decimalPlaces = schema.decimalPlaces,
                        keyPrefix = $":{decimalPlaces[0]}"
                    });
                foreach (var dec in decimalPlaces)
                {
                    result.Add(
                        new SearchDataSchema
                        {
                            name = schema.name + " : decimal",
                            key = $"{keys.decimalPlaces}:{dec}",
                            type = SearchDataType.Double
                        });
                }
            }
        }
        else if (schema.type == SearchDataType.Size)
        {
            // Size splits into two Int32 schemas keyed "<key>:width" and "<key>:height".
            var keys = schema.key.GetFrameSizePropertyKeys();
            result.Add(
                new SearchDataSchema
                {
                    name = schema.name + " : width",
                    key = keys.width,
                    type = SearchDataType.Int32
                });
            result.Add(
                new SearchDataSchema
                {
                    name = schema.name + " : height",
                    key = keys.height,
                    type = SearchDataType.Int32
                });
        }

        // The children have Position, Double or Int32 type with no full-text flag or choices, and
        // templates exist for each, so FillSchema finds a match for every child.
        return result.Select(x=>FillSchema(x)).ToList();
    }
}
