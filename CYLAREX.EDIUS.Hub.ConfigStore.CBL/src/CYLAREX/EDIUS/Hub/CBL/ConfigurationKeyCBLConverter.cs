/*
 * Maps a ConfigurationKey to and from a Couchbase Lite dictionary. The key is stored as a string
 * and the value as a JSON element, each under a field of the same name.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ConfigurationKeyCBLConverter : CBLConverter<ConfigurationKey>
{
    public ConfigurationKeyCBLConverter()
    {
        SetModel = (dict, m, _, ctx) =>
        {
            dict
            .SetString("key", m.key)
            .SetJsonElement("value", m.value)
            ;
        };
        GetModel = (dict, ctx) =>
        {
            return new()
            {
                key = dict.GetString("key"),
                value = dict.GetJsonElement("value")
            };
        };
    }
}
