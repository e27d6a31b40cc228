/*
 * Converts a ReplaceClip, which holds the clipName, clipId and uri strings, to and from a
 * Couchbase Lite dictionary under keys equal to the field names. The writer and reader list the
 * keys in different orders, which does not affect lookup by key.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ReplaceClipCBLConverter : CBLConverter<ReplaceClip>
    {
        public ReplaceClipCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("clipName", m?.clipName)
                    .SetOrRemove("clipId", m?.clipId)
                    .SetOrRemove("uri", m?.uri);
            };

            GetModel = (dict, ctx) => new ReplaceClip
            {
                uri = dict.GetString("uri"),
                clipId = dict.GetString("clipId"),
                clipName = dict.GetString("clipName"),
            };
        }
    }
}
