/*
 * Maps a Position to pos, a nested unit Fraction and the incalc enum. unit goes through
 * CompareAndUpdateDict, so an existing nested dictionary is updated in place, and it reads back as
 * null when the stored entry holds no dictionary.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{

    public class PositionCBLConverter : CBLConverter<Position>
    {
        public PositionCBLConverter()
        {
            SetModel = (dict, m, former, ctx) =>
            {
                dict.CompareAndUpdate("pos", m.pos, former?.pos, ctx.CAU)
                .CompareAndUpdateDict("unit", m.unit, former?.unit, ctx)
                .CompareAndUpdateEnum("incalc", m.incalc, former?.incalc, ctx.CAU);
            };

            GetModel = (dict, ctx) =>
            {
                return new Position()
                {
                    pos = dict.GetNullableLong("pos"),
                    unit = dict.GetModel<Fraction>("unit", ctx),
                    incalc = dict.GetNullableEnum<Incalculable>("incalc")
                };
            };

        }
    }
}
