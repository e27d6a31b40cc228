/*
 * Manages projects: create, read, update, delete, query and count. It also patches project
 * elements, moves clips and gets a list of bins back, and checks whether a project needs updating.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IProjectService
    {
        Task<Project> CreateProject(Project project, UpdateDocumentOptions updOpt);
        Task<bool> ExistProject(string projectId);
        Task<Project> GetProject(string projectId, GetDocumentOptions getOpt);
        Task<Project> UpdateProject(Project project, UpdateDocumentOptions updOpt);
        Task DeleteProject(string projectId);

        Task<List<Project>> QueryProjects(QueryProjectsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt);
        Task<CountResult> CountProjects(QueryProjectsExpressionSet exp);

        Task<ProjectElementArrayPatchResult> PatchProjectElements(string projectId, ProjectElementArrayPatchRequest patchReq, UpdateDocumentOptions updOpt);

        Task<List<Bin>> MoveClips(string projectId, MoveClipRequest moveReq);

        /// <summary>
        /// The cancellation token has no default, so every caller must pass one.
        /// </summary>
        Task<CheckProjectUpdateResult> CheckProjectUpdate(string projectId, CheckProjectUpdateRequest checkRequest, CancellationToken cancellation);
    }
}
