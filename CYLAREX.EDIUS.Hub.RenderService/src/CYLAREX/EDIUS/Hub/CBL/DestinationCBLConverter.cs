/*
 * Converts a Destination to and from a Couchbase Lite dictionary, with the same key names in both
 * directions. The nested ExportInfo, Fraction and Result values are written as sub-dictionaries
 * through ToCBLDictionary and read back with GetModel. The ExtraDestination list goes through
 * SetOrRemoveList and GetModelList, with the shared ctx passed along in both directions.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class DestinationCBLConverter : CBLConverter<Destination>
    {
        public DestinationCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("uri", m?.uri)
                    .SetOrRemove("destinationId", m?.destinationId)
                    .SetOrRemove("displayUri", m?.displayUri)
                    .SetOrRemove("exportInfo", m?.exportInfo?.ToCBLDictionary(ctx))
                    .SetOrRemove("ignoreError", m?.ignoreError)
                    .SetOrRemove("exportProgress", m?.exportProgress?.ToCBLDictionary(ctx))
                    .SetOrRemove("exportResult", m?.exportResult?.ToCBLDictionary(ctx))
                    .SetOrRemove("assetId", m?.assetId)
                    .SetOrRemoveList("extraDestinations", m?.extraDestinations, ctx);
            };

            GetModel = (dict, ctx) => new Destination
            {
                uri = dict.GetString("uri"),
                destinationId = dict.GetString("destinationId"),
                displayUri = dict.GetString("displayUri"),
                exportInfo = dict.GetModel<ExportInfo>("exportInfo", ctx),
                ignoreError = dict.GetNullableBool("ignoreError"),
                exportProgress = dict.GetModel<Fraction>("exportProgress", ctx),
                exportResult = dict.GetModel<Result>("exportResult", ctx),
                assetId = dict.GetString("assetId"),
                extraDestinations = dict.GetModelList<ExtraDestination>("extraDestinations", ctx),
            };
        }
    }
}
