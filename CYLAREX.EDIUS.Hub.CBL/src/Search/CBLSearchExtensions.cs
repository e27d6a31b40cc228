/*
 * Writes model values into Couchbase Lite mutable dictionaries and arrays in a form that queries
 * can match and sort. Next to the raw value it adds derived properties under suffixed keys:
 * lowercased copies, URI scheme and location, unsigned numbers shifted into signed range, fraction
 * decimals and positions in microseconds. The array overloads wrap each element in a new
 * dictionary under the key "p" and reuse the dictionary overloads. Elements therefore carry the
 * same derived properties. Queries must build keys with the same Get…PropertyKeys helpers to find
 * these values.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Search;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL.Search;

public static class CBLSearchExtensions
{
    /// <summary>
    /// A null input stays null, so SetOrNone receives null for the filter key too.
    /// </summary>
    public static string ApplyFilter(this string m) => m?.ToLowerInvariant();
    public static string GetNotExactKey(this string key) => key + ":filter";
    public static (string CaseInsens, string CaseSens) GetUriPropertyKeys(this string key) => new (key + ":caseInsens", key + ":caseSens");
    /// <summary>
    /// The filter key is always null, so tags have no lowercased companion.
    /// </summary>
    public static (string Tag, string Filter) GetTagPropertyKeys(this string key) => new (key + ":tag", null);

    /// <summary>
    /// Shifts by 2^63 so that signed order matches unsigned order. For example, 0 becomes
    /// long.MinValue, 2^63 becomes 0, and ulong.MaxValue becomes long.MaxValue.
    /// </summary>
    public static long UInt64_to_ConstValue(this ulong value) => (long)value + long.MinValue;
    /// <summary>
    /// Inverse of UInt64_to_ConstValue; stored ulong values must be read back through it.
    /// </summary>
    public static ulong UInt64_from_ConstValue(this long value) => (ulong)(value - long.MinValue);
    public static DateTimeOffset ToDateTimeOffsetAsUTC(this JsonElement value) => new DateTimeOffset(DateTime.Parse(value.GetString()!).ToUniversalTime());
    /// <summary>
    /// An empty or null variable yields just "p", the key the array overloads give each wrapped
    /// element.
    /// </summary>
    public static string AddArrayElementPrefix(this string variable) => !string.IsNullOrEmpty(variable) ? variable + ".p" : "p";

    /// <summary>
    /// The exact value goes under key and a lowercased copy under key:filter, so exact and
    /// case-insensitive matches each hit their own property.
    /// </summary>
    public static IMutableDictionary StoreAndIndex(this IMutableDictionary dict, string key, string m)
    {
        dict.SetOrNone(key, m);
        dict.SetOrNone(key.GetNotExactKey(), m.ApplyFilter());
        return dict;
    }

    /// <summary>
    /// Keeps two parallel arrays, the exact values and their lowercased copies, in the same element
    /// order.
    /// </summary>
    public static void StoreAndIndex(this IMutableArray array, IMutableArray arrayFilter, string m)
    {
        array.AddString(m);
        arrayFilter.AddString(m.ApplyFilter());
    }
    public static IMutableDictionary StoreAndIndex(this IMutableDictionary dict, string key, MutableArrayObject array, MutableArrayObject arrayFilter)
    {
        dict.SetOrNone(key, array);
        dict.SetOrNone(key.GetNotExactKey(), arrayFilter);
        return dict;
    }

    /// <summary>
    /// When a scheme is found, only the lowercased scheme and the unchanged location are written,
    /// and key itself stays unset. Without a scheme, the raw string goes under key.
    /// </summary>
    public static IMutableDictionary StoreAndIndexUriForEq(this IMutableDictionary dict, string key, string m)
    {
        var split = m.SplitUri();
        if (split.scheme != null)
        {
            var keys = key.GetUriPropertyKeys();
            dict.SetString(keys.CaseInsens, split.scheme.ToLower());
            dict.SetString(keys.CaseSens, split.location);
        } 
        else
            dict.SetOrNone(key, m);
        return dict;
    }

    /// <summary>
    /// Unlike StoreAndIndexUriForEq, this always writes the raw and lowercased values. A string
    /// without a scheme is stored whole under the case-sensitive key.
    /// </summary>
    public static IMutableDictionary StoreAndIndexUri(this IMutableDictionary dict, string key, string m)
    {
        var keys = key.GetUriPropertyKeys();
        var split = m.SplitUri();
        if (split.scheme != null)
        {
            dict.SetString(keys.CaseInsens, split.scheme.ToLower());
            dict.SetString(keys.CaseSens, split.location);
        }
        else
            dict.SetString(keys.CaseSens, m);
        dict.SetOrNone(key, m);
        dict.SetOrNone(key.GetNotExactKey(), m.ApplyFilter());
        return dict;
    }

    public static IMutableDictionary StoreAndIndexTag(this IMutableDictionary dict, string key, string m)
    {
        var keys = key.GetTagPropertyKeys();
        return dict.SetString(keys.Tag ,m);
    }

    //AddLong doesn't support unsigned type. They are the same in binary representation.
    public static void StoreAndIndex(this IMutableDictionary doc, string key, uint m) =>
        doc.SetLong(key, m);

    /// <summary>
    /// Widening to long keeps every uint value non-negative, so no shift is needed.
    /// </summary>
    public static void StoreAndIndex(this IMutableArray array, uint m) =>
        array.AddLong(m);

    /// <summary>
    /// Stored shifted, so range bounds in queries must go through UInt64_to_ConstValue as well.
    /// </summary>
    public static void StoreAndIndex(this IMutableDictionary doc, string key, ulong m) =>
        doc.SetLong(key, m.UInt64_to_ConstValue());

    public static void StoreAndIndex(this IMutableArray array, ulong m) =>
        array.AddLong(m.UInt64_to_ConstValue());

    /// <summary>
    /// Stores the numerator and denominator. For each normalized place it also stores a decimal
    /// value under "{decimalPlaces key}:{place}". The decimals are skipped when the denominator is
    /// 0.
    /// </summary>
    private static void _StoreAndIndex(this IMutableDictionary doc, string key, long numerator, long denominator, IList<int?> decimalPlaces = null)
    {
        var keys = key.GetFractionPropertyKeys();
        doc.SetLong(keys.numerator, numerator);
        doc.SetLong(keys.denominator, denominator);

        if (decimalPlaces != null && denominator != 0)
        {
            foreach (var place in decimalPlaces.NormalizeDecimalPlaces())
                doc.SetDouble($"{keys.decimalPlaces}:{place}", SearchDataSchemaHelperExtensions.Fraction_to_Decimal(numerator, denominator, place));
        }
    }

    public static void StoreAndIndex(this IMutableDictionary doc, string key, LongFraction m, IList<int?> decimalPlaces = null) =>
        _StoreAndIndex(doc, key, m.numerator, m.denominator, decimalPlaces);

    public static void StoreAndIndex(this IMutableDictionary doc, string key, Fraction m, IList<int?> decimalPlaces = null) =>
        _StoreAndIndex(doc, key, m.numerator, m.denominator, decimalPlaces);

    public static void StoreAndIndex(this IMutableArray array, LongFraction m, IList<int?> decimalPlaces = null)
    {
        var dict = new MutableDictionaryObject();
        dict.StoreAndIndex("".AddArrayElementPrefix(), m, decimalPlaces);
        array.AddDictionary(dict);
    }

    /// <summary>
    /// The unit falls back to sampleRate and is used as units per second. With a unit of 48000/1,
    /// pos 48000 gives 48000 × 1 / 48000 × 1e6 = 1,000,000 microseconds. No microseconds are
    /// written without a usable unit.
    /// </summary>
    public static void StoreAndIndex(this IMutableDictionary doc, string key, Position m, Fraction sampleRate)
    {
        var keys = key.GetPositionPropertyKeys();
        if (m.pos != null)
        {
            doc.SetLong(keys.pos, m.pos.Value);
            var unit = m.unit ?? sampleRate;
            if (unit != null && unit.numerator != 0 && unit.denominator != 0)
            {
                var reduced = unit.Reduce();
                long sec = (long)((double)m.pos.Value * reduced.denominator / reduced.numerator * 1e6);
                doc.SetLong(keys.microseconds, sec);
            }
        }
        else if (m.incalc != null)
        {
            doc.SetEnum(keys.incalc, m.incalc.Value);
            switch (m.incalc.Value)
            {
                // Other Incalculable values store only the enum, with no microseconds.
                case Incalculable.Infinite:
                    // Infinite sorts after every real seek time.
                    doc.SetLong(keys.microseconds, long.MaxValue);
                    break;
                // long.MinValue sorts before every real seek time.
                case Incalculable.Invalid:
                    doc.SetLong(keys.microseconds, long.MinValue);
                    break;
            }
        }
    }

    public static void StoreAndIndex(this IMutableArray array, Position m, Fraction sampleRate)
    {
        var dict = new MutableDictionaryObject();
        dict.StoreAndIndex("".AddArrayElementPrefix(), m, sampleRate);
        array.AddDictionary(dict);
    }

    /// <summary>
    /// Writes nothing unless inPoint is set. The duration is converted with the in-point's unit
    /// when it has one.
    /// </summary>
    public static void StoreAndIndex(this IMutableDictionary doc, string key, Range m, Fraction sampleRate)
    {
        if (m.inPoint != null)
        {
            var keys = key.GetRangePropertyKeys();
            doc.StoreAndIndex(keys.inPoint, m.inPoint, sampleRate);
            if (m.duration != null)
                doc.StoreAndIndex(keys.duration, m.duration, m.inPoint.unit ?? sampleRate);
            if (m.inPoint.pos != null)
            {
                // The out point is inPoint.pos + duration.pos. For example, in 100 with duration
                // 25 gives 125, and a missing duration or duration pos gives 101. It takes the
                // in-point's unit, so both convert to microseconds alike.
                var outPoint = new Position()
                {
                    pos = m.inPoint.pos + (m.duration?.pos ?? 1),
                    unit = m.inPoint.unit
                };
                doc.StoreAndIndex(keys.outPoint, outPoint, sampleRate);
            }
        }
    }

    public static void StoreAndIndex(this IMutableArray array, Range m, Fraction sampleRate)
    {
        var dict = new MutableDictionaryObject();
        dict.StoreAndIndex("".AddArrayElementPrefix(), m, sampleRate);
        array.AddDictionary(dict);
    }

    public static void StoreAndIndex(this IMutableDictionary doc, string key, TimeCode m)
    {
        // str1 goes under key and str2 under key:comp.
        var v = m.ToSearchString();
        doc.SetString(key, v.str1);
        doc.SetString($"{key}:comp", v.str2);
    }

    public static void StoreAndIndex(this IMutableArray array, TimeCode m)
    {
        var dict = new MutableDictionaryObject();
        dict.StoreAndIndex("".AddArrayElementPrefix(), m);
        array.AddDictionary(dict);
    }

    public static void StoreAndIndex(this IMutableDictionary doc, string key, FrameSize m)
    {
        // Width and height go under separate keys so each can be queried alone.
        var keys = key.GetFrameSizePropertyKeys();
        doc.SetInt(keys.width, m.width);
        doc.SetInt(keys.height, m.height);
    }

    public static void StoreAndIndex(this IMutableArray array, FrameSize m)
    {
        var dict = new MutableDictionaryObject();
        dict.StoreAndIndex("".AddArrayElementPrefix(), m);
        array.AddDictionary(dict);
    }
}
