/*
 * Declares the project service. Projects are created, read, updated, deleted, queried and counted
 * by project id. Project elements are patched by array requests, clips are moved between bins, and
 * project updates are checked.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// プロジェクトサービスのインターフェース
	/// </summary>
	public interface IProjectService 
	{
		Task<Project?>	                    CreateProject(Project project, UpdateDocumentOptions updOpt);
		Task<bool>                          ExistProject( string projectId );
		Task<Project?>                      GetProject(string projectId, GetDocumentOptions getOpt);
		Task<Project>                       UpdateProject(Project project, UpdateDocumentOptions updOpt);
		Task                                DeleteProject(string projectId);
		Task<List<Project>>                 QueryProjects( QueryProjectsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt );
		Task<CountResult>	                CountProjects( QueryProjectsExpressionSet exp );
		/// <summary>
		/// Applies an array patch to the elements of one project and returns the result of the
		/// patch.
		/// </summary>
		Task<ProjectElementArrayPatchResult>PatchProjectElements(string projectId, ProjectElementArrayPatchRequest patchReq, UpdateDocumentOptions updOpt);
		/// <summary>
		/// Moving clips returns a list of Bin objects.
		/// </summary>
		Task<List<Bin>>						MoveClips(string projectId, MoveClipRequest moveReq);
		/// <summary>
		/// The cancellation token has no default, so callers must supply one.
		/// </summary>
		Task<CheckProjectUpdateResult>		CheckProjectUpdate(string projectId, CheckProjectUpdateRequest checkRequest, CancellationToken cancellation);
	}
}
