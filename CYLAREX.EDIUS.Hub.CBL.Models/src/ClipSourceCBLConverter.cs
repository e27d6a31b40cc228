/*
 * Maps a ClipSource, made up of a track type, a track number and a Range, to and from a
 * dictionary; the alias makes Range mean the models' Range rather than System.Range.
 */
using CYLAREX.EDIUS.Hub.Models;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ClipSourceCBLConverter : CBLConverter<ClipSource>
{
    public ClipSourceCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdateEnum("trackType", m.trackType, former?.trackType, ctx.CAU)
                .CompareAndUpdate("trackNo", m.trackNo, former?.trackNo, ctx.CAU)
                .CompareAndUpdateDict("range", m.range, former?.range, ctx);
        };
        // ClipSource has no id or modified field, so it is rebuilt from these three keys alone.
        GetModel = (dict, ctx) =>
            new ClipSource
            {
                trackType = dict.GetNullableEnum<SourceTrackType>("trackType"),
                trackNo = dict.GetNullableInt("trackNo"),
                range = dict.GetModel<Range>("range", ctx),
            };
    }
}
