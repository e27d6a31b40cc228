/*
 * Describes where a search looks for its data and lets a provider supply special expressions for
 * properties, group-by aliases and conditions. The interface's default members return null, so an
 * implementation only has to supply GetSearchInfo.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.N1ql;
using N1qlExpr = CYLAREX.EDIUS.Hub.N1ql.N1qlExpr;

namespace CYLAREX.EDIUS.Hub.CBL.Query;

public class SearchInfo
{
    public  string?           schemaKey { get; set; }
    public  string?           docKey    { get; set; }
    public  string?           dbAlias   { get; set; }
    public  string?           indexName { get; set; }
    public  SearchDataSchema? schema    { get; set; }
}

public interface ISearchInfoProvider
{
    SearchInfo                   GetSearchInfo(string                                key);
    Couchbase.Lite.Query.IExpression? GetSpecialPropertyExpression(SearchInfo info, out string? resultName) { resultName = null; return null; }
    string?                      GetSpecialAliasForGroupBy(SearchInfo              info)                   => null;
    Couchbase.Lite.Query.IExpression? GetSpecialConditionExpression(SearchInfo     info, Condition cond) => null;
}

public class DefaultSearchInfoProvider : ISearchInfoProvider
{
    /// <summary>
    /// Uses the key as both the schema key and the document key, and leaves the alias, index name
    /// and schema null.
    /// </summary>
    public SearchInfo GetSearchInfo(string key) => new() { schemaKey = key, docKey = key };
}
