/*
 * Combines boolean lambda predicates over the same element type into a single expression tree. And
 * and Or keep the first predicate's parameters, invoke the second predicate with them, and join
 * the two bodies with short-circuit AndAlso or OrElse. True and False give neutral starting
 * values, for chains built with And and with Or respectively.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Atlas.Service.Utility.Expressions
{
    /// <summary>
    ///     Predicate Builder for expressions.
    ///     This class is used to provide a simple mechanism to apply logical operators between lambda expressions.
    /// </summary>
    public static class PredicateBuilder
    {
        public static Expression<Func<T, bool>> True<T>() => f => true;

        public static Expression<Func<T, bool>> False<T>() => f => false;

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            // The second lambda is not rewritten. An Invoke node calls it with the first lambda's
            // parameter, so the result has one parameter list even though the two inputs declared
            // separate parameters.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }
    }
}
