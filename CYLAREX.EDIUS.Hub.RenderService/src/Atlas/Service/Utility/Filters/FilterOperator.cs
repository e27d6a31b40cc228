/*
 * Comparison operators for filter conditions; FilterExpressionBuilder converts each one to a text
 * token with ToToken.
 */
namespace Atlas.Service.Utility.Filters
{
    public enum FilterOperator
    {
        EQUAL,
        NOT_EQUAL,
        LESS_THAN,
        GREATER_THAN,
        LESS_THAN_OR_EQUAL,
        GREATER_THAN_OR_EQUAL,
        STARTS_WITH,
        ENDS_WITH,
        CONTAINS
    }
}
