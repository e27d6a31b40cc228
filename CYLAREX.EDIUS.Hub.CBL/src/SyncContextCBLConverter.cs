/*
 * Maps a SyncContext to and from a Couchbase Lite dictionary by assigning two delegates in the
 * constructor: one writes each model field under a string key, and the other builds a new
 * SyncContext by reading the same keys back.
 */
using System.Text.Json;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class SyncContextCBLConverter : CBLConverter<SyncContext>
    {
        public SyncContextCBLConverter()
        {
            // Each key written here must match its key in GetModel below, or that field comes back
            // unset when the document is read.
            SetModel = (dict, m, _, options) =>
            {
                dict
                    .SetOrNone("targetHost", m.targetHost)
                    .SetOrNone("continuous", m.continuous)
                    .SetOrNone("expiry", m.expiry)
                    .SetOrNoneEnum("state", m.state)
                    .SetOrNone("error", m.error)
                    .SetOrNone("completed", m.completed)
                    .SetOrNone("total", m.total)
                    .SetOrNone("modified", m.modified);
            };

            // Builds a new SyncContext on every call; state is read through the enum getter typed
            // to SyncState, pairing with SetOrNoneEnum above.
            GetModel = (dict, options) =>
            {
                return new SyncContext
                {
                    targetHost = dict.GetString("targetHost"),
                    continuous = dict.GetNullableBool("continuous"),
                    expiry = dict.GetNullableDateTime("expiry"),
                    state = dict.GetNullableEnum<SyncState>("state"),
                    error = dict.GetString("error"),
                    completed = dict.GetNullableLong("completed"),
                    total = dict.GetNullableLong("total"),
                    modified = dict.GetNullableDateTime("modified")
                };
            };
        }
    }
}
