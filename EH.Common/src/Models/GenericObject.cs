/*
 * Holds an arbitrary JSON object as a string-keyed dictionary of JsonElement values.
 */
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models;

public class GenericObject : Dictionary<string, JsonElement>, IDeepEquatable<GenericObject>, IDeepCloneable<GenericObject>
{
    public GenericObject() : base() { }
    public GenericObject(Dictionary<string, JsonElement> src) : base(src) { }

    public bool DeepEquals(GenericObject? v)
    {
        return ((Dictionary<string, JsonElement>?)this).SafeDeepEquals(v);
    }

    public GenericObject DeepClone()
    {
        // Builds a new dictionary with the same keys and values, so later edits to either
        // dictionary stay separate.
        return new GenericObject(this);
    }
}
