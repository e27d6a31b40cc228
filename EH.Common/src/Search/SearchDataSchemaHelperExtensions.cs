/*
 * Holds the table of supported search schema templates, built once in the static constructor,
 * together with key-naming and numeric helpers. The key helpers append colon suffixes to a base
 * key and are used by SearchDataSchemaHelper to name sub-fields. FindSupportedSchema returns the
 * template matching a type, full-text flag and presence of choices. Several templates share one
 * operator list object, so callers copy a list before changing it, as FillSchema does.
 */
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.Search;

public static class SearchDataSchemaHelperExtensions
{
    /// <summary>
    /// These operator lists are shared by several templates and assigned only in the static
    /// constructor.
    /// </summary>
    static List<Operator> NumArrayOperators;
    static List<Operator> StringArrayOperators;
    static List<Operator> BoolArrayOperators;
    static List<Operator> NumOperators;
    /// <summary>
    /// Each combination of type, full-text flag and has-choices appears once, so the first match in
    /// FindSupportedSchema is the only match.
    /// </summary>
    static SearchDataSchema[] supportedSchemas;

    /// <summary>
    /// "rate" gives ("rate:numerator", "rate:denominator", "rate:decimal").
    /// </summary>
    public static (string numerator, string denominator, string decimalPlaces) GetFractionPropertyKeys(this string key)
    {
        return (key + ":numerator", key + ":denominator", key + ":decimal");
    }

    /// <summary>
    /// Rounds half away from zero: 1/8 = 0.125 at 2 places gives 0.13, not the default to-even
    /// 0.12. Math.Round throws for places outside 0..15, the range NormalizeDecimalPlaces clamps
    /// to. A zero denominator gives infinity or NaN rather than an exception.
    /// </summary>
    public static double Fraction_to_Decimal(double numerator, double denominator, int decimalPlaces)
    {
        return Math.Round(numerator / denominator, decimalPlaces, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Null input returns null; otherwise nulls are dropped, values clamped to 0..15 and duplicates
    /// removed, e.g. [-1, 3, 3, null, 40] gives [0, 3, 15]. The result can be empty.
    /// </summary>
    public static int[] NormalizeDecimalPlaces(this IList<int?> decimalPlaces)
    {
        if (decimalPlaces == null)
            return null;
        return decimalPlaces.Where(x => x != null).Select(x => Math.Clamp(x.Value, 0, 15)).Distinct().ToArray();
    }

    /// <summary>
    /// "t" gives ("t:pos", "t:incalc", "t:microseconds").
    /// </summary>
    public static (string pos, string incalc, string microseconds) GetPositionPropertyKeys(this string key)
    {
        return (key + ":pos", key + ":incalc", key +":microseconds");
    }

    /// <summary>
    /// "clip" gives ("clip:inPoint", "clip:duration", "clip:outPoint"), the keys
    /// GetAdditionalSchemas assigns.
    /// </summary>
    public static (string inPoint, string duration, string outPoint) GetRangePropertyKeys(this string key)
    {
        return (key + ":inPoint", key + ":duration", key + ":outPoint");
    }

    /// <summary>
    /// "frame" gives ("frame:width", "frame:height").
    /// </summary>
    public static (string width, string height) GetFrameSizePropertyKeys(this string key)
    {
        return (key + ":width", key + ":height");
    }

    /// <summary>
    /// Returns a new list on each call, so templates built with it get their own list, unlike those
    /// that use the shared fields.
    /// </summary>
    static List<Operator> _NewOpes(params Operator[] operators)
    {
        return operators.ToList();
    }

    /// <summary>
    /// Runs once, before the first use of any member. The operator fields are assigned before
    /// supportedSchemas because the initializers read them; reversed, those templates would hold
    /// null operator lists.
    /// </summary>
    static SearchDataSchemaHelperExtensions()
    {
        NumArrayOperators = _NewOpes(Operator.Exists, Operator.Contains);

        StringArrayOperators = _NewOpes(Operator.Exists, Operator.Contains);

        BoolArrayOperators = _NewOpes(Operator.Exists);

        // Scalar numeric types allow comparisons and In, but not Contains or the string prefix and
        // suffix operators.
        NumOperators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte, Operator.In);
        supportedSchemas = new[]
        {
            new SearchDataSchema() //string
            {
                // Scalar templates leave isArray null, so FillSchema leaves a null isArray null on
                // scalar schemas. isExactMatchSelectable is set only on this template and the
                // plain string array one, and stays null elsewhere.
                type = SearchDataType.String,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte, Operator.Contains, Operator.StartsWith, Operator.EndsWith, Operator.In),
                isSortable = true,
                isExactMatchSelectable = true,
            },
            new SearchDataSchema() //string with choices
            {
                type = SearchDataType.String,
                choices = new List<string>(),
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.In),
                isSortable = true,
            },
            new SearchDataSchema() //string with full text search
            {
                type = SearchDataType.String,
                isFullText = true,
                operators = _NewOpes(Operator.Eq, Operator.StartsWith),
                isSortable = false,
            },
            new SearchDataSchema() //int32
            {
                type = SearchDataType.Int32,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //int64
            {
                type = SearchDataType.Int64,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //uint32
            {
                type = SearchDataType.UInt32,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //uint64
            {
                type = SearchDataType.UInt64,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //double
            {
                type = SearchDataType.Double,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //datetime
            {
                type = SearchDataType.DateTime,
                operators = NumOperators,
                isSortable = true,
            },
            new SearchDataSchema() //boolean
            {
                type = SearchDataType.Boolean,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne),
                isSortable = true,
            },
            new SearchDataSchema() //position
            {
                type = SearchDataType.Position,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte),
                isSortable = true,
            },
            new SearchDataSchema() //range
            {
                type = SearchDataType.Range,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Overlapped),
                isSortable = true,
            },
            new SearchDataSchema() // timecode
            {
                type = SearchDataType.TimeCode,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte, Operator.In),
                isSortable = true,
            },
            new SearchDataSchema() // fraction
            {
                type = SearchDataType.Fraction,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte),
                isSortable = true,
                
            },
            new SearchDataSchema() // size
            {
                type = SearchDataType.Size,
                operators = _NewOpes(Operator.Exists, Operator.Eq, Operator.Ne, Operator.Gt, Operator.Gte, Operator.Lt, Operator.Lte),
                isSortable = true,
            },
            new SearchDataSchema() //int32 array
            {
                type = SearchDataType.Int32Array,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() //int64 array
            {
                type = SearchDataType.Int64Array,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() //uint32 array
            {
                type = SearchDataType.UInt32Array,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() //uint64 array
            {
                type = SearchDataType.UInt64Array,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // string array
            {
                type = SearchDataType.StringArray,
                operators = StringArrayOperators,
                isSortable = false,
                isArray = true,
                isExactMatchSelectable = true,
            },
            new SearchDataSchema() // string array with choices
            {
                type = SearchDataType.StringArray,
                choices = new List<string>(),
                operators = StringArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // boolean array
            {
                type = SearchDataType.BooleanArray,
                operators = BoolArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() //double array
            {
                type = SearchDataType.DoubleArray,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema()//datetimeArray
            {
                type = SearchDataType.DateTimeArray,
                operators = NumArrayOperators,
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // position array
            {
                type = SearchDataType.PositionArray,
                operators = _NewOpes(Operator.Exists, Operator.Contains),
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // range array
            {
                type = SearchDataType.RangeArray,
                operators = _NewOpes(Operator.Exists, Operator.Contains),
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // timecode array
            {
                type = SearchDataType.TimeCodeArray,
                operators = _NewOpes(Operator.Exists, Operator.Contains),
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // fraction array
            {
                type = SearchDataType.FractionArray,
                operators = _NewOpes(Operator.Exists, Operator.Contains),
                isSortable = false,
                isArray = true,
            },
            new SearchDataSchema() // size array
            {
                type = SearchDataType.SizeArray,
                operators = _NewOpes(Operator.Exists, Operator.Contains),
                isSortable = false,
                isArray = true,
            },
        };
    }

    /// <summary>
    /// A null isFullText or hasChoices counts as false. Choices count as present whenever the list
    /// is non-null, which is why the choices templates carry an empty list. Every template sets a
    /// type, so a null type matches nothing and yields null.
    /// </summary>
    public static SearchDataSchema FindSupportedSchema(this SearchDataType? type, bool? isFullText, bool? hasChoices)
    {
        // E.g. (String, true, false) returns the full-text template with Eq and StartsWith, while
        // (String, true, true) returns null because no full-text template has choices.
        var ss = supportedSchemas.FirstOrDefault(x => x.type == type && (x.isFullText ?? false) == (isFullText ?? false) && (x.choices != null) == (hasChoices ?? false));
        return ss;
    }
}
