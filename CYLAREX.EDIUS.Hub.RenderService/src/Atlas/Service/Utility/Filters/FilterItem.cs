/*
 * Holds one parsed filter condition, fixed once constructed: the field path, the comparison
 * operator and the raw string value.
 */
namespace Atlas.Service.Utility.Filters;

public class FilterItem
{
    public FilterItem(string field, FilterOperator @operator, string value)
    {
        Field = field;
        Value = value;
        Operator = @operator;
    }

    public FilterOperator Operator { get; private set; }

    public string Value { get; private set; }

    public string Field { get; private set; }
}
