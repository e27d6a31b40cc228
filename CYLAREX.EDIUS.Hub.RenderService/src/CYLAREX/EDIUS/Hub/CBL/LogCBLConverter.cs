/*
 * Converts a Log entry to and from a Couchbase Lite dictionary. dateTime and content are stored
 * under same-named keys, and the LogCategory goes through the enum-specific setter and getter.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class LogCBLConverter : CBLConverter<Log>
    {
        public LogCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("dateTime", m?.dateTime)
                    .SetOrRemoveEnum("category", m?.category)
                    .SetOrRemove("content", m?.content);
            };

            GetModel = (dict, ctx) => new Log
            {
                dateTime = dict.GetNullableDateTime("dateTime"),
                category = (LogCategory)dict.GetNullableEnum<LogCategory>("category"),
                content = dict.GetString("content"),
            };
        }
    }
}
