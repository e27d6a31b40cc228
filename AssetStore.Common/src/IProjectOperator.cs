using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Deletion of a project within a batch context supplied by the caller.
    /// </summary>
    public interface IProjectOperator
    {
        /// <summary>
        /// Process of Project deleteing.
        /// </summary>
        /// <param name="context">The repository context that is required for this process.</param>
        /// <param name="projectId">Identifier of the Project asset.</param>
        /// <param name="flags">Specifies how to delete.</param>
        /// <returns>List of this process, to notify other users.</returns>
        List<Change> DeleteProject(IBatchContext context, string projectId, DeleteDocFlags flags);
    }
}
