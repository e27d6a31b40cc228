/*
 * Builds sort-key lambdas from a property path. Parse splits input such as "Name desc" into a path
 * and a direction flag, and uses RegistrationDate descending when the input is empty.
 * GetExpression walks the dotted path into a chain of member accesses, guards each intermediate
 * member against null, and converts the result to TResult.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace XREService.Filter
{
    public static class OrderByParser
    {
        /// <summary>
        /// Each path segment must name a property or field on the type reached so far;
        /// Expression.Property throws otherwise.
        /// </summary>
        public static Expression<Func<TEntity, TResult>> GetExpression<TEntity, TResult>(string prop)
        {
            var paramExpression = Expression.Parameter(typeof(TEntity), "x");
            // Consider this case: prop = "Organization.Name"
            var props = prop.Split('.');

            // expr = x.Organization.Name
            Expression expr = props.Aggregate<string, Expression>(paramExpression, Expression.Property);
            
            // expr = x.Organization != null ? x.Organization.Name : null
            if (props.Length >= 2)
            {
                // For "A.B.C", the loop builds x.A != null && x.A.B != null. The last segment is
                // not checked, because only intermediate members are dereferenced.
                Expression condExpr = null;
                Expression interimExpr = paramExpression;
                foreach (var interimProp in props.Take(props.Length - 1))
                {
                    interimExpr = Expression.Property(interimExpr, interimProp);
                    var neExpr =
                        Expression.NotEqual(interimExpr, Expression.Constant(null, interimExpr.Type));
                    condExpr = condExpr == null ? neExpr : Expression.AndAlso(condExpr, neExpr);
                }
                // When a guard fails, the key is the default of the final member's type: null for
                // reference types, zero-like for value types.
                expr = Expression.Condition(
                    condExpr,
                    expr,
                    Expression.Default(expr.Type)
                    );
            }

            // Converting to object boxes value-type keys, so one lambda type serves every
            // property.
            var convertExpr = Expression.Convert(expr, typeof(TResult));

            var result = Expression.Lambda<Func<TEntity, TResult>>(convertExpr, paramExpression);

            return result;
        }

        /// <summary>
        /// The flag is only ever set to true, never reset; without "desc" the caller's incoming
        /// value stays as it is.
        /// </summary>
        public static Expression<Func<TEntity, object>> Parse<TEntity>(string orderBy, ref bool bDescending)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "RegistrationDate";
                bDescending = true;
            }
            else
            {
                // Splitting on a single space means "Name  desc" yields ["Name", "", "desc"], so
                // parts[1] is empty and the direction is ignored.
                var parts = orderBy.Split(" ");
                if (parts.Length > 0)
                {
                    orderBy = parts[0];
                }
                // The direction word is matched without regard to case, so "DESC" and "Desc" both
                // count.
                if (parts.Length > 1 && StringComparer.CurrentCultureIgnoreCase.Equals("desc", parts[1])) bDescending = true;
            }

            var expr = GetExpression<TEntity, object>(orderBy);
            return expr;
            
        }
    }
}
