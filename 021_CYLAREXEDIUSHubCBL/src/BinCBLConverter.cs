using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Converts a bin and its clips; the parent is held only as the id string "parentId", not as a
    /// nested object.
    /// </summary>
    public class BinCBLConverter : CBLConverter<Bin>
    {
        public BinCBLConverter()
        {
            SetModel = (IMutableDictionary dict, Bin m, CBLConvertOptions? options) =>
            {
                // Only "id" is always written; every other field goes through SetOrNone, whose
                // handling of null values is defined outside this file.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("name", m.name)
                    .SetOrNone("parentId", m.parentId)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary())
                    .SetOrNoneList("clips", m.clips);
            };

            GetModel = (IDictionaryObject dict, CBLConvertOptions? options) =>
            {
                return new Bin
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    name = dict.GetString("name"),
                    parentId = dict.GetString("parentId"),
                    metadata = dict.GetModel<Metadata>("metadata"),
                    clips = dict.GetModelList<Clip>("clips"),
                };
            };
        }
    }
}
