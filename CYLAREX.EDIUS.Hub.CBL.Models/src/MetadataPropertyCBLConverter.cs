/*
 * Maps a MetadataProperty to and from a dictionary as a key, a MetadataType enum and a value held
 * as a JsonElement, written with CompareAndUpdateJsonElement and read with GetJsonElement. The
 * value's meaning depends on type, but neither delegate checks the two against each other.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MetadataPropertyCBLConverter : CBLConverter<MetadataProperty>
{
    public MetadataPropertyCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdate("key", m.key, former?.key, ctx.CAU)
                .CompareAndUpdateEnum("type", m.type, former?.type, ctx.CAU)
                .CompareAndUpdateJsonElement("value", m.value, former?.value, ctx.CAU);
        };
        GetModel = (dict, ctx) =>
            new MetadataProperty()
            {
                key = dict.GetString("key"),
                type = dict.GetNullableEnum<MetadataType>("type"),
                value = dict.GetJsonElement("value"),
            };
    }
}
