/*
 * Converts ConfigurationResource models to and from Couchbase Lite dictionaries. The fields
 * written here are the ones the repository indexes and filters on. Writing always stamps docType
 * as Config. Reading does not read docType back.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Text;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ConfigurationResourceCBLConverter : IIDRevHolderCBLConverter<ConfigurationResource>
{
    public ConfigurationResourceCBLConverter()
    {
        SetModel = (dict, m, _, ctx) =>
        {
            // The docType stamp is what the repository's ConvertToModel and GetDocument compare
            // against. The model's workspace is stored under "environment", the field name that
            // queries filter by.
            dict
            .SetEnum("docType", ConfigDocType.Config)
            .SetOrRemove("user", m.user)
            .SetOrRemove("created", m.created)
            .SetOrRemove("modified", m.modified)
            .SetOrRemoveEnum("configurationType", m.configurationType)
            .SetOrRemove("classId", m.classId)
            .SetOrRemove("environment", m.workspace)

            .SetOrRemoveList("keys", m.keys, ctx)
            ;
        };
        // The key list is rebuilt through the context's ConfigurationKey converter. workspace is
        // read from the "environment" field.
        GetModel = (dict, ctx) =>
        {
            return new()
            {
                user = dict.GetString("user"),

                created = dict.GetNullableDateTime("created"),
                modified = dict.GetNullableDateTime("modified"),

                configurationType = dict.GetNullableEnum<ConfigurationType>("configurationType"),

                classId = dict.GetString("classId"),
                workspace = dict.GetString("environment"),

                keys = dict.GetModelList<ConfigurationKey>("keys", ctx),
            };
        };
    }
}
