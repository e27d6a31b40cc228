/*
 * Maps an Attachment to and from a dictionary, including its binary content. When writing, content
 * is stored under "content" only when blobHolder is a CreatingBlobHolder; any other holder leaves
 * that key untouched. When reading, the content itself is not loaded: only the blob's Digest and
 * the DatabasePath from CBLAssetConvertOptions are handed to ExistingBlobHolder.FromDigest.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class AttachmentCBLConverter : CBLConverter<Attachment>
{
    public AttachmentCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            // The blob is set before the field chain and without consulting the former model, so
            // it is written each time SetModel runs with a CreatingBlobHolder.
            if (m.blobHolder is CreatingBlobHolder creatingBlobHolder)
            {
                dict.SetBlob("content", creatingBlobHolder.Blob);
            }
            
            dict.CompareAndUpdate("id", m.id, former?.id, ctx.CAU)
                .CompareAndUpdateEnum("type", m.type, former?.type, ctx.CAU)
                .CompareAndUpdateDict("thumbnail", m.thumbnail, former?.thumbnail, ctx)
                .CompareAndUpdate("userDataType", m.userDataType, former?.userDataType, ctx.CAU)
                .CompareAndUpdateJsonElement("userData", m.userData, former?.userData, ctx.CAU)
                .CompareAndUpdate("contentType", m.contentType, former?.contentType, ctx.CAU)
                .CompareAndUpdate("contentLength", m.contentLength, former?.contentLength, ctx.CAU)
                .CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU);
        };
        GetModel = (dict, ctx) =>
            new Attachment
            {
                id = dict.GetString("id"),
                type = dict.GetNullableEnum<AttachmentType>("type"),
                thumbnail = dict.GetModel<Thumbnail>("thumbnail", ctx),
                userDataType = dict.GetString("userDataType"),
                userData = dict.GetJsonElement("userData"),
                contentType = dict.GetString("contentType"),
                contentLength = dict.GetNullableInt("contentLength"),
                modified = dict.GetNullableDateTime("modified"),
                blobHolder = ExistingBlobHolder.FromDigest((ctx.Options as CBLAssetConvertOptions)?.DatabasePath, dict.GetBlob("content")?.Digest),
            };
    }
}
