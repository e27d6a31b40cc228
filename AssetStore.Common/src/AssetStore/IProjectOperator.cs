/*
 * Deletes a project within a batch context the caller already holds, and returns the list of
 * changes made. DeleteDocFlags can request Purge.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

using __Type_LocalDateTime = System.DateTime;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public interface IProjectOperator
	{
		List<Change>  DeleteProject(IBatchContext context, string projectId, DeleteDocFlags flags);
	}
}
