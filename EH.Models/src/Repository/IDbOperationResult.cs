using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.Repository;

/// <summary>
/// Database Operation Result Hub.
/// </summary>
[SwaggerExclude]
public interface IDbOperationResult
{
    /// <summary>
    /// Whether the operation changed anything in the database.
    /// </summary>
    bool Modified { get; }

    /// <summary>
    /// Patch Output Data for Caller.
    /// </summary>
    /// <param name="results">Source Hub.</param>
    /// <param name="change">Change Info.</param>
    void PatchChange(IList<IDbOperationResult> results, Change change);
}
