/*
 * Maps Metadata, a list of properties plus a list of markers, to and from a dictionary. Markers,
 * which carry an id, go through CompareAndUpdateIdArray, while properties, which have none, go
 * through CompareAndUpdateArray.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MetadataCBLConverter : CBLConverter<Metadata>
{
    public MetadataCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdateArray("properties", m.properties, former?.properties, ctx)
                .CompareAndUpdateIdArray("markers", m.markers, former?.markers, ctx);
        };
        GetModel = (dict, ctx) =>
            new Metadata()
            {
                properties = dict.GetModelList<MetadataProperty>("properties", ctx),
                markers = dict.GetModelList<Marker>("markers", ctx),
            };
    }
}
