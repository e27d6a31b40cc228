/*
 * Maps a Clip to and from a dictionary through the SetModel and GetModel delegates. Sources are
 * written with CompareAndUpdateArray and attachments with CompareAndUpdateIdArray. Both are read
 * back as lists with GetModelList through ctx.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ClipCBLConverter : CBLConverter<Clip>
{
    public ClipCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdate("id", m.id, former?.id, ctx.CAU)
                .CompareAndUpdateEnum("clipType", m.clipType, former?.clipType, ctx.CAU)
                .CompareAndUpdate("sourceId", m.sourceId, former?.sourceId, ctx.CAU)
                .CompareAndUpdateArray("sources", m.sources, former?.sources, ctx)
                .CompareAndUpdateDict("metadata", m.metadata, former?.metadata, ctx)
                .CompareAndUpdateIdArray("attachments", m.attachments, former?.attachments, ctx)
                .CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU);
        };
        // GetModel reads the same seven keys that SetModel writes; metadata is a single nested
        // Metadata, not a list.
        GetModel = (dict, ctx) =>
            new Clip()
            {
                id = dict.GetString("id"),
                clipType = dict.GetNullableEnum<ClipType>("clipType"),
                sourceId = dict.GetString("sourceId"),
                sources = dict.GetModelList<ClipSource>("sources", ctx),
                metadata = dict.GetModel<Metadata>("metadata", ctx),
                attachments = dict.GetModelList<Attachment>("attachments", ctx),
                modified = dict.GetNullableDateTime("modified"),
            };
    }
}
