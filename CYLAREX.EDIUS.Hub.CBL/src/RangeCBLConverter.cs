/*
 * Maps a Range to two nested Position dictionaries, inPoint and duration, each updated in place
 * through CompareAndUpdateDict. Each Position nests a Fraction in turn, so one write or read
 * passes through Range, Position and Fraction.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.Models;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL
{

    public class RangeCBLConverter : CBLConverter<Range>
    {
        public RangeCBLConverter()
        {
            SetModel = (dict, m, former, ctx) =>
            {
                dict.CompareAndUpdateDict("inPoint", m.inPoint, former?.inPoint, ctx)
                .CompareAndUpdateDict("duration", m.duration, former?.duration, ctx);
            };

            GetModel = (dict, ctx) =>
            {
                return new Range()
                {
                    inPoint = dict.GetModel<Position>("inPoint", ctx),
                    duration = dict.GetModel<Position>("duration", ctx)
                };
            };

        }
    }
}
