/*
 * Converts an ExportInfo model to and from a Couchbase Lite dictionary under three keys:
 * exportPresetId and exportPresetXml as strings, and exportFormat as a JSON element. The key names
 * in SetModel and GetModel must match for values to round-trip.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ExportInfoCBLConverter : CBLConverter<ExportInfo>
    {
        public ExportInfoCBLConverter()
        {
            SetModel = (dict, m, _, ctx) => dict
                .SetOrRemove("exportPresetId", m?.exportPresetId)
                .SetOrRemove("exportPresetXml", m?.exportPresetXml)
                .SetJsonElement("exportFormat", m?.exportFormat)
                ;

            GetModel = (dict, ctx) => new ExportInfo()
            {
                exportPresetId = dict.GetString("exportPresetId"),
                exportPresetXml = dict.GetString("exportPresetXml"),
                exportFormat = dict.GetJsonElement("exportFormat"),
            };
        }
    }
}
