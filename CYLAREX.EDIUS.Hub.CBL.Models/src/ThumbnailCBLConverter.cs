/*
 * Maps a Thumbnail to and from a dictionary as three nested models: position and duration both use
 * the Position type, and frameSize uses FrameSize. Each is written through CompareAndUpdateDict
 * with the whole ctx and read back with GetModel.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ThumbnailCBLConverter : CBLConverter<Thumbnail>
{
    public ThumbnailCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdateDict("position", m.position, former?.position, ctx)
                .CompareAndUpdateDict("duration", m.duration, former?.duration, ctx)
                .CompareAndUpdateDict("frameSize", m.frameSize, former?.frameSize, ctx);
        };
        GetModel = (dict, ctx) =>
            new Thumbnail
            {
                position = dict.GetModel<Position>("position", ctx),
                duration = dict.GetModel<Position>("duration", ctx),
                frameSize = dict.GetModel<FrameSize>("frameSize", ctx)
            };
    }
}
