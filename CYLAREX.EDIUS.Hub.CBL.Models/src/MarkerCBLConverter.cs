/*
 * Maps a Marker to and from a dictionary through paired delegates that use the same ten keys.
 * SetModel chains every field with the former marker's value, and GetModel rebuilds a Marker using
 * nullable getters. The Range alias selects the models' Range over System.Range.
 */
using CYLAREX.EDIUS.Hub.Models;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MarkerCBLConverter : CBLConverter<Marker>
{
    public MarkerCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            // markerType, markerSubtype and color are enums: they are written with
            // CompareAndUpdateEnum and read with GetNullableEnum as MarkerType, MarkerSubtype and
            // ColorName respectively.
            dict.CompareAndUpdate("id", m.id, former?.id, ctx.CAU)
                .CompareAndUpdateEnum("markerType", m.markerType, former?.markerType, ctx.CAU)
                .CompareAndUpdateEnum("markerSubtype", m.markerSubtype, former?.markerSubtype, ctx.CAU)
                .CompareAndUpdateDict("range", m.range, former?.range, ctx)
                .CompareAndUpdateEnum("color", m.color, former?.color, ctx.CAU)
                .CompareAndUpdate("comment", m.comment, former?.comment, ctx.CAU)
                .CompareAndUpdate("anchor", m.anchor, former?.anchor, ctx.CAU)
                .CompareAndUpdate("deleted", m.deleted, former?.deleted, ctx.CAU)
                .CompareAndUpdateIdArray("attachments", m.attachments, former?.attachments, ctx)
                .CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU);
        };
        // The deleted flag is read like any other field, so GetModel still returns a marker that
        // is flagged as deleted.
        GetModel = (dict, ctx) =>
            new Marker()
            {
                id = dict.GetString("id"),
                markerType = dict.GetNullableEnum<MarkerType>("markerType"),
                markerSubtype = dict.GetNullableEnum<MarkerSubtype>("markerSubtype"),
                range = dict.GetModel<Range>("range", ctx),
                color = dict.GetNullableEnum<ColorName>("color"),
                comment = dict.GetString("comment"),
                anchor = dict.GetNullableBool("anchor"),
                deleted = dict.GetNullableBool("deleted"),
                attachments = dict.GetModelList<Attachment>("attachments", ctx),
                modified = dict.GetNullableDateTime("modified"),
            };
    }
}
