/*
 * Supplies ready-made select lists for whole-document and row-count queries.
 */
using Couchbase.Lite.Query;

namespace CYLAREX.EDIUS.Hub.CBL.Query;

public static class Select
{
    /// <summary>
    /// Puts the ID, revision ID and sequence ahead of the document body, and builds a new array on
    /// each access.
    /// </summary>
    public static ISelectResult[] All => [
            SelectResult.Expression(Meta.ID),
            SelectResult.Expression(Meta.RevisionID),
            SelectResult.Expression(Meta.Sequence),
            SelectResult.All()
        ];
    public static ISelectResult[] Count => [
            SelectResult.Expression(Function.Count(Expression.All()))
        ];
}
