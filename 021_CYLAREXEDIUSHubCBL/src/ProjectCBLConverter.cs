using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Converts a project together with its nested sequences, bins, associations, relations and
    /// attachments, plus the created and modified timestamps.
    /// </summary>
    public class ProjectCBLConverter : CBLConverter<Project>
    {
        public ProjectCBLConverter()
        {
            SetModel = (IMutableDictionary dict, Project m, CBLConvertOptions? options) =>
            {
                // Nested sequences and bins go through SetOrNoneList with no options argument, so
                // a caller's options never reach their converters.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("name", m.name)
                    .SetOrNone("activeTlsequenceId", m.activeTlsequenceId)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary())
                    .SetOrNoneList("tlsequences", m.tlsequences)
                    .SetOrNoneList("bins", m.bins)
                    .SetOrNoneList("associations", m.associations)
                    .SetOrNoneList("relations", m.relations)
                    .SetOrNoneList("attachments", m.attachments)
                    .SetOrNone("created", m.created)
                    .SetOrNone("modified", m.modified)
                    ;
            };

            // The timestamps are read back as nullable values, so a record saved without them
            // keeps them null.
            GetModel = (IDictionaryObject dict, CBLConvertOptions? options) =>
            {
                return new Project
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    name = dict.GetString("name"),
                    activeTlsequenceId = dict.GetString("activeTlsequenceId"),
                    metadata = dict.GetModel<Metadata>("metadata"),
                    tlsequences = dict.GetModelList<TLSequence>("tlsequences"),
                    bins = dict.GetModelList<Bin>("bins"),
                    associations = dict.GetModelList<Association>("associations"),
                    relations = dict.GetModelList<Relation>("relations"),
                    attachments = dict.GetModelList<Attachment>("attachments"),
                    created = dict.GetNullableDateTime("created"),
                    modified = dict.GetNullableDateTime("modified"),
                };
            };
        }
    }
}
