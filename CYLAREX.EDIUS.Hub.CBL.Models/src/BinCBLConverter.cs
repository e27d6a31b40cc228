/*
 * Converts a Bin to and from a Couchbase Lite dictionary: SetModel writes its id, rev, parentId,
 * metadata and clips under keys of the same names, and GetModel reads those keys back into a new
 * Bin.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class BinCBLConverter : CBLConverter<Bin>
    {
        public BinCBLConverter()
        {
            SetModel = (IMutableDictionary dict, Bin m, Bin? former, CBLConvertContext ctx) =>
            {
                // The id goes through SetString while the other fields use SetOrNone helpers; a
                // null metadata stops at the null-conditional and reaches SetOrNone as null, so
                // ToCBLDictionary is not called on it.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("parentId", m.parentId)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary(ctx))
                    .SetOrNoneList("clips", m.clips, ctx);
            };

            GetModel = (IDictionaryObject dict, CBLConvertContext ctx) =>
            {
                return new Bin
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    parentId = dict.GetString("parentId"),
                    metadata = dict.GetModel<Metadata>("metadata", ctx),
                    clips = dict.GetModelList<Clip>("clips", ctx),
                };
            };
        }
    }
}
