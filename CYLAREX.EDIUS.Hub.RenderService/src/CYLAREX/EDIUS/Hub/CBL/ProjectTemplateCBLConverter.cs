/*
 * Converts a ProjectTemplate to and from a Couchbase Lite dictionary. The uri is a plain string,
 * and replaceClips is a list of ReplaceClip models handed to SetOrRemoveList and GetModelList
 * together with ctx.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ProjectTemplateCBLConverter : CBLConverter<ProjectTemplate>
    {
        public ProjectTemplateCBLConverter()
        {
            SetModel = (dict, m, _, ctx) =>
            {
                dict.SetOrRemove("uri", m?.uri)
                    .SetOrRemoveList("replaceClips", m?.replaceClips, ctx);
            };

            GetModel = (dict, ctx) => new ProjectTemplate
            {
                uri = dict.GetString("uri"),
                replaceClips = dict.GetModelList<ReplaceClip>("replaceClips", ctx),
            };
        }
    }
}
