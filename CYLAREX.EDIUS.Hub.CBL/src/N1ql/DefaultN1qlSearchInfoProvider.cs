/*
 * Supplies the search metadata and grouping expressions used to build N1QL queries.
 * IN1qlSearchInfoProvider maps a key to an N1qlSearchInfo. Its default methods return null for the
 * special property, group, condition and compare hooks, so implementers override only the hooks
 * they need. DefaultN1qlSearchInfoProvider uses the key as both schema key and document key.
 * GroupInfo holds either a fixed exists expression or factories, and GroupByInfo resolves them for
 * one key.
 */
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.N1ql;

namespace CYLAREX.EDIUS.Hub.CBL.N1ql
{
    public class GroupByInfo
    {
        public string   Key           { get; set; }
        public IN1qlExpr ExistExpr    { get; set; }
        public IN1qlExpr GroupByExpr  { get; set; }

        public GroupByInfo(GroupInfo grInfo, string key)
        {
            Key = key;
            // A fixed ExistExpr wins over the factory. If both are null, or the factory returns
            // null, ExistExpr stays null.
            ExistExpr = grInfo.ExistExpr ?? grInfo.GetExistExpression?.Invoke(key);
            GroupByExpr = grInfo.GetGroupByExpression?.Invoke(key);
        }
    }

    public class GroupInfo
    {
        public delegate IN1qlExpr GetExpressionDelegate(string key);

        public IN1qlExpr            ExistExpr               { get; set; }
        public GetExpressionDelegate GetExistExpression     { get; set; }
        public GetExpressionDelegate GetGroupByExpression   { get; set; }
        public static GetExpressionDelegate GetDefaultExistExpression(string alias)
        {
            // The ID key gets no exists check (null). Any other key becomes its property under the
            // alias, tested with IsValued.
            return key => key == MetaResult.ID ? null : key.ToN1qlPropExpr(alias).IsValued();
        }
        public static GetExpressionDelegate GetDefaultGroupByExpression(string alias)
        {
            // Maps the ID key to the meta ID expression instead of a document property. Other keys
            // group by their property under the alias.
            return key => key == MetaResult.ID ? N1qlMeta.ID.ToN1qlPropExpr(alias) : key.ToN1qlPropExpr(alias);
        }
    }

    public interface IN1qlSearchInfoProvider
    {
        N1qlSearchInfo GetSearchInfo(string key);

        IN1qlExpr GetSpecialPropertyExpression(N1qlSearchInfo info, out string resultName)
        {
            // A null return with a null resultName means there is no special expression.
            // resultName must be set because it is an out parameter.
            resultName = null;
            return null;
        }

        GroupInfo GetSpecialGroupInfo(N1qlSearchInfo info)
            => null;

        IN1qlExpr GetSpecialConditionExpression(N1qlSearchInfo info, Condition cond)
            => null;

        IN1qlExpr GetSpecialCompareExpression(N1qlSearchInfo info, bool? overrideExactMatch)
            => null;

    }

    public class DefaultN1qlSearchInfoProvider : IN1qlSearchInfoProvider
    {
        public N1qlSearchInfo GetSearchInfo(string key)
        {
            return new N1qlSearchInfo()
            {
                schemaKey = key,
                docKey    = key,
            };
        }
    }
}
