/*
 * Adds null-aware checks and value equality for JsonElement and JsonElement?, since the struct has
 * no == operator. Every JsonCompare overload funnels into _Compare, which relies on
 * JsonElement.DeepEquals.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class JsonElementExtensions
{
    //---------------------------
    // JsonElement 비교
    // JsonElementTo<T>, JsonCompare() on null
    //---------------------------
    public static bool IsNullOrMissing(this JsonElement? je)
    {
        return (je is not { } v) || v.IsNullOrMissing();
    }

    public static bool IsNullOrMissing(this JsonElement je)
    {
        return (je.ValueKind == JsonValueKind.Undefined) || (je.ValueKind == JsonValueKind.Null);
    }

    private static bool _Compare(this JsonElement lhs, JsonElement rhs)
    {
        // Two Undefined elements, such as default(JsonElement), count as equal before DeepEquals
        // is reached.
        if ((lhs.ValueKind == JsonValueKind.Undefined) && (rhs.ValueKind == JsonValueKind.Undefined)) return (true);
        return (JsonElement.DeepEquals(lhs, rhs));
    }

    // Json 값 비교 (JsonElement 는 ==, != 연산자가 없음)
    public static bool JsonCompare(this JsonElement lhs, JsonElement rhs)
    {
        return lhs._Compare(rhs);
    }

    public static bool JsonCompare(this JsonElement? lhs, JsonElement rhs)
    {
        if (lhs is not { } v) return (false);
        return v._Compare(rhs);
    }

    public static bool JsonCompare(this JsonElement? lhs, JsonElement? rhs)
    {
        // Two nulls are equal and a single null is unequal. In the overload above, a null left
        // side is always unequal.
        if ((lhs == null) != (rhs == null)) return (false);
        if (lhs is not { } v) return (true);
        return (v._Compare(rhs!.Value));
    }
}
