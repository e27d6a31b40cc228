/*
 * Builds N1QL query text by composing string fragments through a small class hierarchy. Every
 * operation returns a new expression object whose Statement joins the operands' text, and no
 * object is ever changed. Value expressions support arithmetic and comparisons, property
 * expressions add IS checks and alias prefixes, and condition expressions combine with AND, OR,
 * ANY and EVERY. Any operation a kind does not override falls back to the base, which throws
 * EHubException(Internal). Operands are cast to the kind an operation expects, so passing the
 * wrong kind throws InvalidCastException. The static N1qlExpr factory creates the leaves from
 * literals and property names, escaping text through N1ql helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.N1ql
{
    /// <summary>
    /// Holds the finished text of a fragment. The protected constructor means instances come only
    /// from subclasses.
    /// </summary>
    public class IN1qlStatement
    {
        protected IN1qlStatement(string s)
        {
            Statement = s;
        }

        public string Statement { get; }
    }

    /// <summary>
    /// Every operation here throws EHubException(Internal). A subclass supports an operation only
    /// by overriding it, for example And on a value expression throws.
    /// </summary>
    public class IN1qlExpr : IN1qlStatement
    {
        protected IN1qlExpr(string s) : base(s) { }

        #region Number and String Expressions

        public virtual IN1qlExpr Add(IN1qlExpr expression) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Subtract(IN1qlExpr expression) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Multiply(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Divide(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Modulo(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }

        #endregion

        #region Condition Expressions

        public virtual IN1qlExpr And(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Or(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr EqualTo(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr NotEqualTo(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr LessThan(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr LessThanOrEqualTo(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr GreaterThan(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr GreaterThanOrEqualTo(IN1qlExpr expr) { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr IsValued() { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr IsNotValued() { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr IsMissing() { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr IsNotMissing() { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr IsNull() { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr IsNotNull() { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr Like(IN1qlExpr expr, bool not = false) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr Between(IN1qlExpr expr1, IN1qlExpr expr2, bool not = false) { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr In(params IN1qlExpr[] exprs) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr NotIn(params IN1qlExpr[] exprs) { throw new EHubException(EHubError.Internal); }

        public virtual IN1qlExpr AnyInSatisfies(string variable, IN1qlExpr arrayExpr) { throw new EHubException(EHubError.Internal); }
        public virtual IN1qlExpr EveryInSatisfies(string variable, IN1qlExpr arrayExpr) { throw new EHubException(EHubError.Internal); }

        #endregion
    }

    /// <summary>
    /// Arithmetic results stay value expressions and are wrapped in parentheses, so chaining keeps
    /// its grouping. For example a.Add(b).Multiply(c) gives "((a + b) * c)". Comparisons instead
    /// return condition expressions, which can then be joined with And or Or but take no further
    /// arithmetic.
    /// </summary>
    public class N1qlValueExpr : IN1qlExpr
    {
        internal N1qlValueExpr(string value) : base(value) { }

        #region Number and String Expressions

        /// <summary>
        /// The operand must be a value expression. A condition expression passed here fails the
        /// cast.
        /// </summary>
        public override IN1qlExpr Add(IN1qlExpr expr) { return new N1qlValueExpr($"({Statement} + {((N1qlValueExpr)expr).Statement})"); }
        public override IN1qlExpr Subtract(IN1qlExpr expr) { return new N1qlValueExpr($"({Statement} - {((N1qlValueExpr)expr).Statement})"); }
        public override IN1qlExpr Multiply(IN1qlExpr expr) { return new N1qlValueExpr($"({Statement} * {((N1qlValueExpr)expr).Statement})"); }
        public override IN1qlExpr Divide(IN1qlExpr expr) { return new N1qlValueExpr($"({Statement} / {((N1qlValueExpr)expr).Statement})"); }
        public override IN1qlExpr Modulo(IN1qlExpr expr) { return new N1qlValueExpr($"({Statement} % {((N1qlValueExpr)expr).Statement})"); }

        #endregion

        #region Condition Expressions

        /// <summary>
        /// Comparison text is not parenthesized. Grouping comes from the Or, Not and In wrappers.
        /// </summary>
        public override IN1qlExpr EqualTo(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " = " + ((N1qlValueExpr)expr).Statement); }
        public override IN1qlExpr NotEqualTo(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " != " + ((N1qlValueExpr)expr).Statement); }

        public override IN1qlExpr LessThan(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " < " + ((N1qlValueExpr)expr).Statement); }
        public override IN1qlExpr LessThanOrEqualTo(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " <= " + ((N1qlValueExpr)expr).Statement); }
        public override IN1qlExpr GreaterThan(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " > " + ((N1qlValueExpr)expr).Statement); }
        public override IN1qlExpr GreaterThanOrEqualTo(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " >= " + ((N1qlValueExpr)expr).Statement); }

        /// <summary>
        /// _Not yields "NOT " with its trailing space, so not=true gives "x NOT LIKE y" and
        /// not=false gives "x LIKE y".
        /// </summary>
        public override IN1qlExpr Like(IN1qlExpr expr, bool not = false) { return new N1qlCondExpr($"{Statement} {N1qlExpr._Not(not)}LIKE {((N1qlValueExpr)expr).Statement}"); }
        public override IN1qlExpr Between(IN1qlExpr expr1, IN1qlExpr expr2, bool not = false) { return new N1qlCondExpr($"{Statement} {N1qlExpr._Not(not)}BETWEEN {((N1qlValueExpr)expr1).Statement} AND {((N1qlValueExpr)expr2).Statement}"); }

        /// <summary>
        /// The list is joined by _Aggregate. An empty exprs array makes it throw
        /// InvalidOperationException.
        /// </summary>
        public override IN1qlExpr In(params IN1qlExpr[] exprs) { return new N1qlCondExpr($"({Statement} IN ({N1qlExpr._Aggregate(exprs)}))"); }
        public override IN1qlExpr NotIn(params IN1qlExpr[] exprs) { return new N1qlCondExpr($"({Statement} NOT IN ({N1qlExpr._Aggregate(exprs)}))"); }

        #endregion
    }

    /// <summary>
    /// A META() reference that can be re-pointed at a FROM alias.
    /// </summary>
    public class IN1qlMetaExpr : N1qlValueExpr
    {
        public IN1qlMetaExpr(string property) : base(property) { }

        public IN1qlExpr From(string alias)
        {
            // A null or empty alias returns this object unchanged. Only the exact texts
            // "META().id" and "META().cas" can be aliased. With alias "d", "META().id" becomes
            // "META(d).id", and any other text throws.
            if (string.IsNullOrEmpty(alias)) return this;
            else if (Statement == "META().id") return new N1qlPropertyExpr("META(" + alias + ").id");
            else if (Statement == "META().cas") return new N1qlPropertyExpr("META(" + alias + ").cas");
            else throw new EHubException(EHubError.Internal);
        }
    }

    public class IN1qlPropertyExpr : N1qlValueExpr
    {
        protected IN1qlPropertyExpr(string property) : base(property) { }

        /// <summary>
        /// A null or empty alias returns this object unchanged. A META(x).id or META(x).cas
        /// reference gets the new alias inside the parentheses, and anything else is prefixed. For
        /// example "name" with "d" gives "d.name", and calling From again with "e" gives
        /// "e.d.name".
        /// </summary>
        public IN1qlExpr From(string alias)
        {
            if (string.IsNullOrEmpty(alias)) return this;
            else if (Statement.StartsWith("META(") && Statement.EndsWith(").id")) return new N1qlPropertyExpr("META(" + alias + ").id");
            else if (Statement.StartsWith("META(") && Statement.EndsWith(").cas")) return new N1qlPropertyExpr("META(" + alias + ").cas");
            else return new N1qlPropertyExpr(alias + "." + Statement);
        }
    }

    /// <summary>
    /// Only this kind produces IS VALUED, MISSING and NULL checks, and it also inherits every value
    /// operation. The constructor is internal, so outside code gets one through N1qlExpr.Property.
    /// </summary>
    public class N1qlPropertyExpr : IN1qlPropertyExpr
    {
        internal N1qlPropertyExpr(string property) : base(property) { }

        #region Condition Expressions

        public override IN1qlExpr IsValued() { return new N1qlCondExpr(Statement + " IS VALUED"); }
        public override IN1qlExpr IsNotValued() { return new N1qlCondExpr(Statement + " IS NOT VALUED"); }
        public override IN1qlExpr IsMissing() { return new N1qlCondExpr(Statement + " IS MISSING"); }
        public override IN1qlExpr IsNotMissing() { return new N1qlCondExpr(Statement + " IS NOT MISSING"); }
        public override IN1qlExpr IsNull() { return new N1qlCondExpr(Statement + " IS NULL"); }
        public override IN1qlExpr IsNotNull() { return new N1qlCondExpr(Statement + " IS NOT NULL"); }

        #endregion
    }

    /// <summary>
    /// Boolean fragments. Or wraps its result in parentheses and And does not. So (a OR b).And(c)
    /// gives "(a OR b) AND c", and the AND–OR mix stays correct because AND binds tighter than OR.
    /// </summary>
    public class N1qlCondExpr : IN1qlExpr
    {
        internal N1qlCondExpr(string exp) : base(exp) { }

        #region Condition Expressions

        /// <summary>
        /// The argument must itself be a condition expression, otherwise the cast throws.
        /// </summary>
        public override IN1qlExpr And(IN1qlExpr expr) { return new N1qlCondExpr(Statement + " AND " + ((N1qlCondExpr)expr).Statement); }
        public override IN1qlExpr Or(IN1qlExpr expr) { return new N1qlCondExpr($"({Statement} OR {((N1qlCondExpr)expr).Statement})"); }

        /// <summary>
        /// The receiver is the predicate and variable names the array element inside it. Raw("v =
        /// 1").AnyInSatisfies("v", arr), where arr's Statement is "tags", gives "ANY v IN tags
        /// SATISFIES v = 1 END".
        /// </summary>
        public override IN1qlExpr AnyInSatisfies(string variable, IN1qlExpr arrayExpr) { return new N1qlCondExpr($"ANY {variable} IN {((N1qlValueExpr)arrayExpr).Statement} SATISFIES {Statement} END"); }
        public override IN1qlExpr EveryInSatisfies(string variable, IN1qlExpr arrayExpr) { return new N1qlCondExpr($"EVERY {variable} IN {((N1qlValueExpr)arrayExpr).Statement} SATISFIES {Statement} END"); }

        #endregion
    }

    public static class N1qlExpr
    {
        /// <summary>
        /// Returns null despite the non-nullable type, so callers must check before calling members
        /// on it.
        /// </summary>
        public static IN1qlExpr Empty { get { return null!; } }

        /// <summary>
        /// The text is used verbatim as a condition, with no escaping.
        /// </summary>
        public static IN1qlExpr Raw(string exp) { return new N1qlCondExpr(exp); }

        public static IN1qlExpr All() { return new N1qlCondExpr("*"); }

        /// <summary>
        /// The value is lowercased with invariant culture and then escaped, while key is inserted
        /// as-is. A null value throws NullReferenceException at ToLowerInvariant.
        /// </summary>
        public static IN1qlExpr EqualToIgnoreCase(string key, string value) { return new N1qlCondExpr($"LOWER({key}) = '{N1ql.EscapeStringValue(value.ToLowerInvariant())}'"); }
        public static IN1qlExpr IsNotValuedThen(string key, string then, string @else) { return new N1qlCondExpr($"CASE WHEN {key} IS VALUED THEN {then} ELSE {@else} END"); }
        public static IN1qlExpr IsNotValuedElse(string key, string @else) { return new N1qlCondExpr($"CASE WHEN {key} IS VALUED THEN {key} ELSE {@else} END"); }

        // CASE WHEN condition1 THEN result1 [WHEN condition2 THEN result2] [ELSE else_result] END 
        public static IN1qlExpr Case(IN1qlExpr when, IN1qlExpr then, IN1qlExpr @else)
        {
            return new N1qlCondExpr($"CASE WHEN {when.Statement} THEN {then.Statement} ELSE {@else.Statement} END");
        }
        public static IN1qlExpr Case(IList<(IN1qlExpr when, IN1qlExpr then)> cases, IN1qlExpr @else)
        {
            // The Aggregate is seeded with "CASE", so two cases give "CASE WHEN w1 THEN t1 WHEN w2
            // THEN t2 ELSE e END". An empty list gives "CASE ELSE e END".
            return new N1qlCondExpr(cases.Aggregate("CASE", (a, x) => a + " WHEN " + x.when.Statement + " THEN " + x.then.Statement) 
                + " ELSE " + @else.Statement + " END");
        }

        /// <summary>
        /// The name is escaped by N1ql.EscapeProperty before it becomes a property expression.
        /// </summary>
        public static IN1qlPropertyExpr Property(string property) { return new N1qlPropertyExpr(N1ql.EscapeProperty(property)); }
        /// <summary>
        /// A null or empty alias gives the unprefixed property. Otherwise IN1qlPropertyExpr.From
        /// adds the prefix.
        /// </summary>
        public static IN1qlExpr PropertyFrom(string property, string? alias) { return !string.IsNullOrEmpty(alias) ? (Property(property).From(alias)) : (Property(property)); }
        public static IN1qlPropertyExpr Property(string property, SearchDataSchema schema)
        {
            var propExpr = Property(property);
            return propExpr;
        }
        public static IN1qlExpr PropertyFrom(string property, string? alias, SearchDataSchema schema)
        {
            var propExpr = PropertyFrom(property, alias);
            return propExpr;
        }

        public static IN1qlExpr Boolean(bool value) { return new N1qlValueExpr(value ? "true" : "false"); }
        /// <summary>
        /// The value is escaped and wrapped in single quotes to form a string literal.
        /// </summary>
        public static IN1qlExpr String(string value) { return new N1qlValueExpr("'" + N1ql.EscapeStringValue(value) + "'"); }
        public static IN1qlExpr Int(int value) { return new N1qlValueExpr(value.ToString()); }
        public static IN1qlExpr Long(long value) { return new N1qlValueExpr(value.ToString()); }
        /// <summary>
        /// Formats with invariant culture so the decimal separator is always a dot.
        /// </summary>
        public static IN1qlExpr Double(double value)
        {
            var s = value.ToString(CultureInfo.InvariantCulture);
            // Whole numbers gain a fractional part, so 3 becomes "3.0" while 2.5 stays "2.5".
            // Exponent forms such as "1E+20" contain 'E' and are kept unchanged.
            if (!s.Contains('.') && !s.Contains('E')) s = value.ToString("0.0", CultureInfo.InvariantCulture);
            return new N1qlValueExpr(s);
        }
        /// <summary>
        /// Writes the round-trip "o" pattern, which includes the offset, as a quoted string
        /// literal.
        /// </summary>
        public static IN1qlExpr Date(DateTimeOffset value) { return new N1qlValueExpr("'" + value.ToString($"o") + "'"); }

        /// <summary>
        /// Picks a literal builder by the runtime type of T. Any other T throws
        /// EHubException(Internal). An empty list reaches _Aggregate and throws
        /// InvalidOperationException. For example a list of 1 and 2 gives "[1, 2]".
        /// </summary>
        public static IN1qlExpr Array<T>(IList<T> value)
        {
            var s = string.Empty;
            if (typeof(T) == typeof(bool)) s = _Aggregate(value.Cast<bool>().Select(x => Boolean(x)).ToArray());
            else if (typeof(T) == typeof(string)) s = _Aggregate(value.Cast<string>().Select(x => String(x)).ToArray());
            else if (typeof(T) == typeof(int)) s = _Aggregate(value.Cast<int>().Select(x => Int(x)).ToArray());
            else if (typeof(T) == typeof(long)) s = _Aggregate(value.Cast<long>().Select(x => Long(x)).ToArray());
            else if (typeof(T) == typeof(double)) s = _Aggregate(value.Cast<double>().Select(x => Double(x)).ToArray());
            else if (typeof(T) == typeof(DateTimeOffset)) s = _Aggregate(value.Cast<DateTimeOffset>().Select(x => Date(x)).ToArray());
            else throw new EHubException(EHubError.Internal);
            return new N1qlValueExpr("[" + s + "]");
        }



        /// <summary>
        /// The argument must be a condition expression. The double parentheses keep NOT scoped to
        /// the whole inner text, so "a OR b" gives "(NOT ((a OR b)))".
        /// </summary>
        public static IN1qlExpr Not(IN1qlExpr expr) { return new N1qlCondExpr("(NOT (" + ((N1qlCondExpr)expr).Statement + "))"); }

        internal static string _Not(bool not) { return not ? ("NOT ") : ""; }
        /// <summary>
        /// Joins the Statements with ", ". Aggregate has no seed here, so an empty array throws
        /// InvalidOperationException.
        /// </summary>
        internal static string _Aggregate(params IN1qlExpr[] exprs) { return exprs.Select(x => x.Statement).Aggregate((a, x) => a + ", " + x); }

        /// <summary>
        /// Each element must be a condition expression, and an empty sequence throws. And leaves
        /// the joined text bare, while Or wraps it, so "a = 1" and "b = 2" give "(a = 1 OR b = 2)".
        /// </summary>
        public static IN1qlExpr And(IEnumerable<IN1qlExpr> exprs) { return new N1qlCondExpr(exprs.Select(x => ((N1qlCondExpr)x).Statement).Aggregate((a, x) => a + " AND " + x)); }
        public static IN1qlExpr Or(IEnumerable<IN1qlExpr> exprs) { return new N1qlCondExpr("(" + exprs.Select(x => ((N1qlCondExpr)x).Statement).Aggregate((a, x) => a + " OR " + x) + ")"); }

        /// <summary>
        /// Drops null entries first. A null or fully empty input returns null instead of throwing,
        /// so [null, c] gives just c.
        /// </summary>
        public static IN1qlExpr? SafeAnd(IEnumerable<IN1qlExpr>? exprs) 
        {
            var exp_container = exprs?.Where(x => x != null)?.ToArray();
            return (exp_container == null || exp_container.Length == 0) ? null : And(exp_container); 
        }
        public static IN1qlExpr? SafeOr(IEnumerable<IN1qlExpr>? exprs)
        {
            var exp_container = exprs?.Where(x => x != null)?.ToArray();
            return (exp_container == null || exp_container.Length == 0) ? null : Or(exp_container);
        }
    }
}
