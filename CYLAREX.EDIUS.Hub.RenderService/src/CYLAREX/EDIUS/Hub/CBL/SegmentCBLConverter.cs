/*
 * Converts a Segment to and from a Couchbase Lite dictionary. Range and Fraction members are
 * stored as nested sub-dictionaries built with ToCBLDictionary and rebuilt with GetModel, and
 * state goes through the enum helpers.
 */
using System;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class SegmentCBLConverter : CBLConverter<Segment>
    {
        public SegmentCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("destinationUri", m?.destinationUri)
                    .SetOrRemove("range", m?.range?.ToCBLDictionary(ctx))
                    .SetOrRemove("segmetId", m?.segmentId)
                    .SetOrRemoveEnum("state", m?.state)
                    .SetOrRemove("progress", m?.progress?.ToCBLDictionary(ctx))
                    .SetOrRemove("tlsequenceId", m?.tlsequenceId);
            };

            GetModel = (dict, ctx) => new Segment
            {
                destinationUri = dict.GetString("destinationUri"),
                range = dict.GetModel<Range>("range", ctx),
                segmentId = dict.GetString("segmetId"),
                state = (State)dict.GetNullableEnum<State>("state"),
                progress = dict.GetModel<Fraction>("progress", ctx),
                tlsequenceId = dict.GetString("tlsequenceId"),
            };
        }
    }
}
