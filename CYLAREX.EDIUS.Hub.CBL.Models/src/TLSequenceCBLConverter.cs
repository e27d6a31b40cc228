/*
 * Converts a TLSequence to and from a Couchbase Lite dictionary: its id, revision and metadata
 * plus lists of clips, associations, relations and attachments, with the caller's context passed
 * to each nested conversion.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class TLSequenceCBLConverter : CBLConverter<TLSequence>
    {
        public TLSequenceCBLConverter()
        {
            SetModel = (IMutableDictionary dict, TLSequence m, TLSequence? former, CBLConvertContext ctx) =>
            {
                // The keys written here are exactly the ones GetModel reads below, so a new field
                // needs an entry in both lambdas to survive a round trip.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary(ctx))
                    .SetOrNoneList("clips", m.clips, ctx)
                    .SetOrNoneList("associations", m.associations, ctx)
                    .SetOrNoneList("relations", m.relations, ctx)
                    .SetOrNoneList("attachments", m.attachments, ctx);
            };

            GetModel = (IDictionaryObject dict, CBLConvertContext ctx) =>
            {
                return new TLSequence
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    metadata = dict.GetModel<Metadata>("metadata", ctx),
                    clips = dict.GetModelList<Clip>("clips", ctx),
                    associations = dict.GetModelList<Association>("associations", ctx),
                    relations = dict.GetModelList<Relation>("relations", ctx),
                    attachments = dict.GetModelList<Attachment>("attachments", ctx),
                };
            };
        }
    }
}
