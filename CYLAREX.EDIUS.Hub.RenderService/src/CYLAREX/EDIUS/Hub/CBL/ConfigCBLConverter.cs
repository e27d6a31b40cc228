/*
 * Maps a Config model to and from a Couchbase Lite dictionary. SetModel writes a fixed docType tag
 * and then each Config field, and GetModel builds a new Config from the same keys.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ConfigCBLConverter : IIDRevHolderCBLConverter<Config>
    {
        public ConfigCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                // docType is written even when m is null; every other value comes through m?. and
                // so is null for a null model.
                dict.SetEnum("docType", RenderServiceDocType.Config)
                    .SetOrRemove("created", m?.created)
                    .SetOrRemove("modified", m?.modified)
                    .SetOrRemove("projectFolderPath", m?.projectFolderPath)
                    .SetOrRemove("daysKeepHistory", m?.daysKeepHistory);
            };

            GetModel = (dict, ctx) => new Config
            {
                modified = dict.GetNullableDateTime("modified"),
                created = dict.GetNullableDateTime("created"),
                projectFolderPath = dict.GetString("projectFolderPath"),
                daysKeepHistory = dict.GetInt("daysKeepHistory")
            };
        }
    }
}
