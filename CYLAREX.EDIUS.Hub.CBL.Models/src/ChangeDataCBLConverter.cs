/*
 * Converts a ChangeData bundle of projects, assets, associations, markers, clips, attachments,
 * sync contexts, sync targets and metadata schemas to and from a Couchbase Lite dictionary. Both
 * directions replace null options with a full conversion, then pass each list to the helper for
 * its element type.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ChangeDataCBLConverter : CBLConverter<ChangeData>
    {
        public ChangeDataCBLConverter()
        {
            SetModel = (IMutableDictionary dict, ChangeData m, CBLConvertOptions? options) =>
            {
                // With this default, a caller that passes null still sends Full = true to the
                // nested lists, which matches what ChangeCBLConverter's GetConvertOptions
                // supplies.
                options = options ?? new CBLConvertOptions() {
                    Full = true
                };
                // Projects, assets, sync contexts and sync targets are passed without options,
                // while associations, markers, clips, attachments and metadata schemas receive
                // them; GetModel keeps the same split.
                dict
                    .SetOrNoneList("projects", m.projects)
                    .SetOrNoneList("assets", m.assets)
                    .SetOrNoneList("associations", m.associations, options)
                    .SetOrNoneList("markers", m.markers, options)
                    .SetOrNoneList("clips", m.clips, options)
                    .SetOrNoneList("attachments", m.attachments, options)
                    .SetOrNoneList("syncContexts", m.syncContexts)
                    .SetOrNoneList("syncTargets", m.syncTargets)
                    .SetOrNoneList("metadataSchemas", m.metadataSchemas, options);
            };

            GetModel = (IDictionaryObject dict, CBLConvertOptions? options) =>
            {
                options = options ?? new CBLConvertOptions()
                {
                    Full = true
                };
                return new ChangeData
                {
                    projects = dict.GetModelList<Project>("projects"),
                    assets = dict.GetModelList<Asset>("assets"),
                    associations = dict.GetModelList<Association>("associations", options),
                    markers = dict.GetModelList<Marker>("markers", options),
                    clips = dict.GetModelList<Clip>("clips", options),
                    attachments = dict.GetModelList<Attachment>("attachments", options),
                    syncContexts = dict.GetModelList<SyncContext>("syncContexts"),
                    syncTargets = dict.GetModelList<SyncTarget>("syncTargets"),
                    metadataSchemas = dict.GetModelList<MetadataSchema>("metadataSchemas", options),
                };
            };
        }
    }
}
