/*
 * Tracks how long a value has stayed the same. Each Update returns a new struct that keeps the
 * first-seen time and counts repeats while the value is unchanged, and restarts both when it
 * changes. Expiry is recomputed on every update, and IsContinuing combines these checks. Because
 * this is a struct and Update returns a copy, callers must store the result.
 */
using System;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Models;

public struct HubTimedValue<T>
{
    static public HubTimedValue<T> Create(T newValue)
    {
        return new HubTimedValue<T>().Update(newValue);
    }

    /// <summary>
    /// Drops sub-millisecond ticks: 10,000 ticks make a millisecond, so a time ending in 12,345
    /// ticks loses 2,345.
    /// </summary>
    static DateTime _Floor(DateTime dt)
    {
        return dt.AddTicks(-(dt.Ticks % TimeSpan.TicksPerMillisecond));
    }

    public HubTimedValue<T> Update(T newValue, int? expiryMilliseconds, IEqualityComparer<T> comparer)
    {
        var res = new HubTimedValue<T>();
        // A default struct has count null, so its first update takes the reset branch and starts
        // at count 1.
        if (count != null && comparer.Equals(value, newValue))
        {
            res.value = value;
            res.since = since;
            res.count = count.Value + 1;
        }
        else
        {
            res.value = newValue;
            res.since = _Floor(DateTime.UtcNow);
            res.count = 1;
        }
        // Expiry is measured from this call, not from since; a null expiry never expires.
        res.expiry = expiryMilliseconds == null ? null : _Floor(DateTime.UtcNow + TimeSpan.FromMilliseconds(expiryMilliseconds.Value));
        return res;
    }

    public HubTimedValue<T> Update(T newValue, int? expiryMilliseconds)
    {
        return Update(newValue, expiryMilliseconds, EqualityComparer<T>.Default);
    }

    public HubTimedValue<T> Update(T newValue)
    {
        return Update(newValue, null, EqualityComparer<T>.Default);
    }

    public HubTimedValue<T> Patch(HubTimedValuePatch? patch)
    {
        // Undefined means the property was absent and the value is left as is. Null stores
        // default(T), and any other JSON is converted to T. Both update paths pass the patch
        // expiry.
        if (patch != null && patch.value.ValueKind != System.Text.Json.JsonValueKind.Undefined)
        {
            if(patch.value.ValueKind == System.Text.Json.JsonValueKind.Null)
            {
                return Update(default, patch.expiry);
            }
            else
            {
                return Update(patch.value.JsonElementTo<T>(), patch.expiry);
            }
        }
        return this;
    }

    public bool IsExpired()
    {
        if (expiry != null)
        {
            return expiry.Value < DateTime.UtcNow;
        }
        else
        {
            return false;
        }
    }

    public bool IsContinuing(T comp, int milliseconds, IEqualityComparer<T> comparer)
    {
        // For example, with since at 10:00:00, now at 10:00:05 and milliseconds at 3000, a value
        // seen at least twice and not expired yields true.
        if (
            comparer.Equals(value, comp) &&
            !IsExpired() &&
            since != null &&
            count != null &&
            count.Value >= 2 &&
            since.Value < DateTime.UtcNow - TimeSpan.FromMilliseconds(milliseconds)
        )
        {
            return true;
        }
        return false;
    }

    public bool IsContinuing(T comp, int milliseconds)
    {
        return IsContinuing(comp, milliseconds, EqualityComparer<T>.Default);
    }

    public DateTime? since { get; set; }
    public int? count { get; set; }
    public DateTime? expiry { get; set; }
    public T? value { get; set; }
}

public class HubTimedValuePatch
{
    /// <summary>
    /// Undefined   ... no change
    /// Null        ... Update(Default(T), expiry)
    /// else        ... Update(value, expiry)
    /// </summary>
    public System.Text.Json.JsonElement value { get; set; }
    public int? expiry { get; set; }
}
