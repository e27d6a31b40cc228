/*
 * Builds ANY and EVERY array conditions in steps: Variable escapes a name, Any or Every puts the
 * keyword before it, In adds the array, and Satisfies closes the condition with END. For example,
 * Any(v).In(arr).Satisfies(c) yields "ANY <v> IN <arr> SATISFIES <c> END" as a N1qlCondExpr.
 */
namespace CYLAREX.EDIUS.Hub.N1ql {
    public class IN1qlVariableExpr : N1qlPropertyExpr
    {
        internal IN1qlVariableExpr(string name) : base(name)
        {            
        }
    }


    public class IN1qlArrayExprSatisfies
    {
        private string Statemant { get; }

        public IN1qlArrayExprSatisfies(string s)
        {
            Statemant = s;
        }
        public IN1qlExpr Satisfies(IN1qlExpr expr)
        {
            // expr must be a N1qlCondExpr; any other type makes the as-cast null, and reading
            // Statement then throws a NullReferenceException.
            return new N1qlCondExpr($"{Statemant} SATISFIES {(expr as N1qlCondExpr).Statement} END");
        }
    }

    public class IN1qlArrayExprIn
    {
        private string Statemant { get; }

        internal IN1qlArrayExprIn(string s)
        {
            Statemant = s;
        }

        public IN1qlArrayExprSatisfies In(IN1qlExpr expr)
        {
            // The array must be a N1qlValueExpr, for the same reason.
            return new IN1qlArrayExprSatisfies($"{Statemant} IN {(expr as N1qlValueExpr).Statement}");
        }
    }

    public static class N1qlArrayExpr
    {
        public static IN1qlArrayExprIn Any(IN1qlVariableExpr variable)
        {
            return new IN1qlArrayExprIn($"ANY {variable.Statement}");
        }

        public static IN1qlArrayExprIn Every(IN1qlVariableExpr variable)
        {
            return new IN1qlArrayExprIn($"EVERY {variable.Statement}");
        }

        public static IN1qlVariableExpr Variable(string name)
        {
            return new IN1qlVariableExpr(N1ql.EscapeProperty(name));
        }
    }
}
