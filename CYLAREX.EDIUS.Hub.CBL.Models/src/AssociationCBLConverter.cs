/*
 * Maps an Association model to and from a dictionary keyed by field names by assigning the two
 * delegates that CBLConverter<Association> exposes. SetModel writes every field in one fluent
 * chain, passing the new value along with the same field of the former model; the null-conditional
 * access makes each former value null when no former model is given. GetModel reads the same keys
 * back into a new Association, so a key added to one delegate must also be added to the other for
 * the model to round-trip.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class AssociationCBLConverter : CBLConverter<Association>
{
    public AssociationCBLConverter()
    {
        // Scalar fields take only ctx.CAU, while nested Metadata and Attachment values go through
        // CompareAndUpdateDict or CompareAndUpdateIdArray and take the whole ctx.
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdate("id", m.id, former?.id, ctx.CAU)
                .CompareAndUpdateEnum("type", m.type, former?.type, ctx.CAU)
                .CompareAndUpdateEnum("state", m.state, former?.state, ctx.CAU)
                .CompareAndUpdate("uri", m.uri, former?.uri, ctx.CAU)
                .CompareAndUpdate("fileId", m.fileId, former?.fileId, ctx.CAU)
                .CompareAndUpdate("diskId", m.diskId, former?.diskId, ctx.CAU)
                .CompareAndUpdateEnum("mediaType", m.mediaType, former?.mediaType, ctx.CAU)
                .CompareAndUpdate("hasVideo", m.hasVideo, former?.hasVideo, ctx.CAU)
                .CompareAndUpdate("hasAudio", m.hasAudio, former?.hasAudio, ctx.CAU)
                .CompareAndUpdateDict("original", m.original, former?.original, ctx)
                .CompareAndUpdateDict("alternative", m.alternative, former?.alternative, ctx)
                .CompareAndUpdateIdArray("attachments", m.attachments, former?.attachments, ctx)
                .CompareAndUpdate("created", m.created, former?.created, ctx.CAU)
                .CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU);
        };
        // Enums, bools and dates are read with the nullable getters, matching the nullable values
        // written above; original and alternative are both read as Metadata through ctx.
        GetModel = (dict, ctx) =>
            new Association()
            {
                id = dict.GetString("id"),
                type = dict.GetNullableEnum<AssociationType>("type"),
                state = dict.GetNullableEnum<AssociationState>("state"),
                uri = dict.GetString("uri"),
                fileId = dict.GetString("fileId"),
                diskId = dict.GetString("diskId"),
                mediaType = dict.GetNullableEnum<MediaType>("mediaType"),
                hasVideo = dict.GetNullableBool("hasVideo"),
                hasAudio = dict.GetNullableBool("hasAudio"),
                original = dict.GetModel<Metadata>("original", ctx),
                alternative = dict.GetModel<Metadata>("alternative", ctx),
                attachments = dict.GetModelList<Attachment>("attachments", ctx),
                created = dict.GetNullableDateTime("created"),
                modified = dict.GetNullableDateTime("modified"),
            };
    }
}
