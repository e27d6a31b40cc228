using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Converts a timeline sequence to and from a database dictionary; the keys written in SetModel
    /// must match the keys read back in GetModel.
    /// </summary>
    public class TLSequenceCBLConverter : CBLConverter<TLSequence>
    {
        public TLSequenceCBLConverter()
        {
            SetModel = (IMutableDictionary dict, TLSequence m, CBLConvertOptions? options) =>
            {
                // Only "id" is always written; every other field goes through SetOrNone, and its
                // handling of null values is defined outside this file.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("name", m.name)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary())
                    .SetOrNoneList("clips", m.clips)
                    .SetOrNoneList("associations", m.associations)
                    .SetOrNoneList("relations", m.relations)
                    .SetOrNoneList("attachments", m.attachments);
            };

            // Reads back exactly the keys SetModel writes, so a key renamed on one side alone is
            // lost when the record is read back.
            GetModel = (IDictionaryObject dict, CBLConvertOptions? options) =>
            {
                return new TLSequence
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    name = dict.GetString("name"),
                    metadata = dict.GetModel<Metadata>("metadata"),
                    clips = dict.GetModelList<Clip>("clips"),
                    associations = dict.GetModelList<Association>("associations"),
                    relations = dict.GetModelList<Relation>("relations"),
                    attachments = dict.GetModelList<Attachment>("attachments"),
                };
            };
        }
    }
}
