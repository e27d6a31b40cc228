/*
 * Converts an ExtraDestination, a flat record of uri, displayUri and assetId strings, to and from
 * a Couchbase Lite dictionary. It uses the same three key names that DestinationCBLConverter uses
 * for those fields.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ExtraDestinationCBLConverter : CBLConverter<ExtraDestination>
    {
        public ExtraDestinationCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("uri", m?.uri)
                    .SetOrRemove("displayUri", m?.displayUri)
                    .SetOrRemove("assetId", m?.assetId);
            };

            GetModel = (dict, options) => new ExtraDestination
            {
                uri = dict.GetString("uri"),
                displayUri = dict.GetString("displayUri"),
                assetId = dict.GetString("assetId"),
            };
        }
    }
}
