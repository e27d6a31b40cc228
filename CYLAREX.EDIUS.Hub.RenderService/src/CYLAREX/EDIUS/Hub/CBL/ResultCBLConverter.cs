/*
 * Converts a Result, a numeric code plus a message string, to and from a Couchbase Lite
 * dictionary, reading code back through the nullable int getter.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ResultCBLConverter : CBLConverter<Result>
    {
        public ResultCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("code", m?.code)
                    .SetOrRemove("message", m?.message);
            };

            GetModel = (dict, ctx) => new Result
            {
                code = dict.GetNullableInt("code"),
                message = dict.GetString("message"),
            };
        }
    }
}
