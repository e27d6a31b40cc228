/*
 * Maps a Fraction to a dictionary with numerator and denominator entries, each written through
 * CompareAndUpdate with the context's CAU flag and read back as integers; PositionCBLConverter
 * uses it for its nested unit.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{

    public class FractionCBLConverter : CBLConverter<Fraction>
    {
        public FractionCBLConverter()
        {
            SetModel = (dict, m, former, ctx) =>
            {
                dict.CompareAndUpdate("numerator", m.numerator, former?.numerator, ctx.CAU)
                .CompareAndUpdate("denominator", m.denominator, former?.denominator, ctx.CAU);
            };

            GetModel = (dict, x) =>
            {
                return new Fraction()
                {
                    numerator = dict.GetInt("numerator"),
                    denominator = dict.GetInt("denominator"),
                };
            };

        }
    }
}
