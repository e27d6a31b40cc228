using System;
using System.Collections.Generic;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class DeepCloneExtensions
{
    /// <summary>
    /// Returns null for a null source; otherwise the clone comes from the item's own DeepClone.
    /// </summary>
    public static T? SafeDeepClone<T>(this T? source) where T : class, IDeepCloneable<T>
    {
        if (source is not IDeepCloneable<T> c) return null;
        return c.DeepClone();
    }

    /// <summary>
    /// A null sequence yields an empty sequence. The clone is lazy, so each enumeration clones the
    /// items again.
    /// </summary>
    public static IEnumerable<T> SafeDeepClone<T>(this IEnumerable<T> source) where T : class, IDeepCloneable<T>
    {
        return (source ?? Enumerable.Empty<T>()).Select(x => x.SafeDeepClone()!);
    }

    /// <summary>The usually expected deep cloning is a static target [T item = orig.DeepClone();].
    /// So This method helps the need to deep clone a list.</summary>
    public static List<T> DeepCloneList<T>(this IReadOnlyList<T> source) where T : class, IDeepCloneable<T>
    {
        // Presized to the source count, so the result keeps the same length and order as the
        // source.
        var r = new List<T>(source.Count);
        foreach (var x in source)
        {
            r.Add(x.SafeDeepClone()!);
        }
        return r;
    }


    /// <returns>null if source is null. May return empty data. but never the same instance.</returns>
    public static T? DeepCloneViaJson<T>(this T? source) where T : class
    {
        // Any non-null value goes through a JSON round trip, so the result is always a new
        // instance.
        if (source is not object d) return null;
        return ((T)d).DuplicateViaJson();
    }

    /// <summary>
    /// Strings are immutable, so a shallow copy of the list is enough for a deep copy.
    /// </summary>
    public static List<string> DeepClone(this List<string> source)
    {
        return new List<string>(source);
    }

    /// <summary>Isolated fast path for dictionaries of value types</summary>
    public static Dictionary<string, T> DeepClone<T>(this Dictionary<string, T> source) where T : struct
    {
        // Value-type entries are copied by value, so copying the dictionary is enough.
        return new(source);
    }
}
