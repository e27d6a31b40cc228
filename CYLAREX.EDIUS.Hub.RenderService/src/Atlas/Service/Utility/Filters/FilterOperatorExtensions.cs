/*
 * Turns a FilterOperator into an expression-tree node, or into its text token. Ordering operators
 * first pass both operands through ConvertCondition. When the right side is a string, this
 * rewrites the comparison as CompareTo against zero; DateTime and nullable DateTime left sides are
 * first formatted as "o" strings. Equality, inequality and the string-method operators build their
 * nodes from the operands unchanged.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Atlas.Service.Utility.Filters
{
    public static class FilterOperatorExtensions
    {

        /// <summary>
        /// Reflection lookups are resolved once per type and reused by every ToExpression call;
        /// each picks the overload that takes one string.
        /// </summary>
        private static readonly MethodInfo StartsWithInfo = typeof(string).GetMethod("StartsWith", new[] { typeof(string) });
        private static readonly MethodInfo EndsWithInfo = typeof(string).GetMethod("EndsWith", new[] { typeof(string) });
        private static readonly MethodInfo ContainsInfo = typeof(string).GetMethod("Contains", new[] { typeof(string) });
        private static readonly MethodInfo CompareTo = typeof(string).GetMethod(nameof(string.CompareTo), new[] { typeof(string) });


        private static readonly MethodInfo DateTimeToString = typeof(DateTime).GetMethod(nameof(DateTime.ToString), new[] { typeof(string) });
        /// <summary>
        /// The parameterless overload turns a null DateTime? into default(DateTime), so null values
        /// still yield a string to compare.
        /// </summary>
        private static readonly MethodInfo GetValueOrDefault = typeof(DateTime?).GetMethod(nameof(Nullable<DateTime>.GetValueOrDefault), Type.EmptyTypes);

        /// <summary>
        /// Acts only when the right operand is a string; otherwise both operands are returned
        /// untouched. Example: left "apple", right "banana" gives "apple".CompareTo("banana") = -1,
        /// so LESS_THAN becomes -1 &lt; 0, which is true.
        /// </summary>
        static (Expression Left, Expression Right) ConvertCondition (Expression left, Expression right)
        {
            if (right.Type == typeof(string))
            {
                var leftType = left.Type;
                if (leftType.IsGenericType && leftType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    leftType = leftType.GetGenericArguments()[0];
                    if (leftType == typeof(DateTime)) left = Expression.Call(left, GetValueOrDefault);
                }
                if (leftType == typeof(DateTime))
                {
                    // The round-trip "o" format begins with the year and pads every field, so for
                    // values of the same kind, string order follows time order.
                    left = Expression.Call(left, DateTimeToString, Expression.Constant("o"));
                }
                // The left side becomes an int, so the caller's comparison node is built as int
                // against the constant 0.
                left = Expression.Call(left, CompareTo, right);
                right = Expression.Constant(0);
            }
            return (left, right);
        }

        public static Expression ToExpression(this FilterOperator @operator, Expression left, Expression right)
        {
            switch (@operator)
            {
                case FilterOperator.EQUAL:
                    // Equal and NotEqual get no conversion, so both operand types must already
                    // agree.
                    return Expression.Equal(left, right);
                case FilterOperator.NOT_EQUAL:
                    return Expression.NotEqual(left, right);
                case FilterOperator.LESS_THAN:
                    (left, right) = ConvertCondition(left, right);
                    return Expression.LessThan(left, right);
                case FilterOperator.GREATER_THAN:
                    (left, right) = ConvertCondition(left, right);
                    return Expression.GreaterThan(left, right);
                case FilterOperator.LESS_THAN_OR_EQUAL:
                    (left, right) = ConvertCondition(left, right);
                    return Expression.LessThanOrEqual(left, right);
                case FilterOperator.GREATER_THAN_OR_EQUAL:
                    (left, right) = ConvertCondition(left, right);
                    return Expression.GreaterThanOrEqual(left, right);
                case FilterOperator.STARTS_WITH:
                    // The three text operators call instance methods on the left operand, so it
                    // must be a string expression.
                    return Expression.Call(left, StartsWithInfo, right);
                case FilterOperator.ENDS_WITH:
                    return Expression.Call(left, EndsWithInfo, right);
                case FilterOperator.CONTAINS:
                    return Expression.Call(left, ContainsInfo, right);
                default:
                    // Any enum value outside the nine handled ones is rejected here, and also in
                    // ToToken.
                    throw new ArgumentException("Operator could not be found");
            }
        }

        /// <summary>
        /// Symbolic operators map to their symbols; word operators are wrapped in square brackets.
        /// </summary>
        public static string ToToken(this FilterOperator @operator)
        {
            switch (@operator)
            {
                case FilterOperator.EQUAL:
                    return "=";
                case FilterOperator.NOT_EQUAL:
                    return "!=";
                case FilterOperator.LESS_THAN:
                    return "<";
                case FilterOperator.GREATER_THAN:
                    return ">";
                case FilterOperator.LESS_THAN_OR_EQUAL:
                    return "<=";
                case FilterOperator.GREATER_THAN_OR_EQUAL:
                    return ">=";
                case FilterOperator.STARTS_WITH:
                    return "[startswith]";
                case FilterOperator.ENDS_WITH:
                    return "[endswith]";
                case FilterOperator.CONTAINS:
                    return "[contains]";
                default:
                    throw new ArgumentException("Operator could not be found");
            }
        }
    }
}
