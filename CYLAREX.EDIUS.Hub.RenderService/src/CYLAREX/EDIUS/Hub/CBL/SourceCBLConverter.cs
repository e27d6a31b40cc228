/*
 * Converts a Source to and from a Couchbase Lite dictionary. Plain strings map to same-named keys,
 * and projectTemplate and range are nested models converted with the shared ctx. edl and
 * preprocess are kept as raw JSON elements through SetJsonElement and GetJsonElement rather than
 * as typed models.
 */
using System;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class SourceCBLConverter : CBLConverter<Source>
    {
        public SourceCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("uri", m?.uri)
                    .SetOrRemove("displayUri", m?.displayUri)
                    .SetJsonElement("edl", m?.edl)
                    .SetOrRemove("projectTemplate", m?.projectTemplate?.ToCBLDictionary(ctx))
                    .SetOrRemove("range", m?.range?.ToCBLDictionary(ctx))
                    .SetOrRemove("closedCaptionFile", m?.closedCaptionFile)
                    .SetJsonElement("preprocess", m?.preprocess);
            };

            GetModel = (dict, ctx) => new Source
            {
                uri = dict.GetString("uri"),
                displayUri = dict.GetString("displayUri"),
                edl = dict.GetJsonElement("edl"),
                projectTemplate = dict.GetModel<ProjectTemplate>("projectTemplate", ctx),
                range = dict.GetModel<Range>("range", ctx),
                closedCaptionFile = dict.GetString("closedCaptionFile"),
                preprocess = dict.GetJsonElement("preprocess"),
            };
        }
    }
}
