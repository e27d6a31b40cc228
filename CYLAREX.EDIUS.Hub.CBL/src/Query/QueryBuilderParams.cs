/*
 * Holds the parts of a Couchbase Lite query (source, selects, joins, filters, grouping, ordering,
 * paging) as settable properties.
 */
using Couchbase.Lite.Query;

namespace CYLAREX.EDIUS.Hub.CBL.Query;

public class QueryBuilderParams : ICloneable
{
    public CBLDatabase DB { get; set; }
    public IDataSource Source { get; set; }
    public ISelectResult[] Selects { get; set; }
    public IJoin[] Joins {  get; set; }
    public IExpression Where { get; set; }
    public IExpression[] GroupBys { get; set; }
    public IExpression Having { get; set; }
    public IOrdering[] Orders { get; set; }
    public IExpression CountExp { get; set; }
    public int? Offset { get; set; }
    public int? Limit { get; set; }
    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone and the original share the same Selects,
    /// Joins, GroupBys and Orders arrays.
    /// </summary>
    public object Clone() => MemberwiseClone();
}
