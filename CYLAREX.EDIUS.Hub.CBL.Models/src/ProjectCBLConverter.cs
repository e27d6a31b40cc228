/*
 * Converts a Project to and from a Couchbase Lite dictionary, carrying its id, revision, active
 * sequence id, metadata, timestamps and nested lists of sequences, bins, associations, relations
 * and attachments. The same CBLConvertContext goes from SetModel or GetModel into the metadata
 * call and every list call, so nested items are converted with the settings the caller chose.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ProjectCBLConverter : CBLConverter<Project>
    {
        public ProjectCBLConverter()
        {
            SetModel = (IMutableDictionary dict, Project m, Project? former, CBLConvertContext ctx) =>
            {
                // Nested sequences and bins go through SetOrNoneList with the caller's context, so
                // their converters see the same options.
                dict
                    .SetString("id", m.id)
                    .SetOrNone("rev", m.rev)
                    .SetOrNone("activeTlsequenceId", m.activeTlsequenceId)
                    .SetOrNone("metadata", m.metadata?.ToCBLDictionary(ctx))
                    .SetOrNoneList("tlsequences", m.tlsequences, ctx)
                    .SetOrNoneList("bins", m.bins, ctx)
                    .SetOrNoneList("associations", m.associations, ctx)
                    .SetOrNoneList("relations", m.relations, ctx)
                    .SetOrNoneList("attachments", m.attachments, ctx)
                    .SetOrNone("created", m.created)
                    .SetOrNone("modified", m.modified)
                    ;
            };

            // GetModel mirrors SetModel key for key, so renaming a key in one lambda but not the
            // other loses that field on a round trip; created and modified come back through
            // GetNullableDateTime.
            GetModel = (IDictionaryObject dict, CBLConvertContext ctx) =>
            {
                return new Project
                {
                    id = dict.GetString("id"),
                    rev = dict.GetString("rev"),
                    activeTlsequenceId = dict.GetString("activeTlsequenceId"),
                    metadata = dict.GetModel<Metadata>("metadata", ctx),
                    tlsequences = dict.GetModelList<TLSequence>("tlsequences", ctx),
                    bins = dict.GetModelList<Bin>("bins", ctx),
                    associations = dict.GetModelList<Association>("associations", ctx),
                    relations = dict.GetModelList<Relation>("relations", ctx),
                    attachments = dict.GetModelList<Attachment>("attachments", ctx),
                    created = dict.GetNullableDateTime("created"),
                    modified = dict.GetNullableDateTime("modified"),
                };
            };
        }
    }
}
