/*
 * Turns search requests into Couchbase Lite query expressions, orderings and result values: trees
 * of Condition, Combination and Unary operations, plus order-by and group-by key lists.
 * ToExpression walks the operation tree recursively. Combinations first merge their full-text
 * conditions into one match, then fold each child with AND or OR. Each condition is resolved to a
 * SearchInfo through the ISearchInfoProvider, whose special expressions take precedence.
 * ConditionToExpression picks an expression shape from the field's schema type (time codes,
 * positions, ranges, fractions, frame sizes, URIs, arrays, scalars) and turns the JSON value into
 * typed constants. FlattenGroupBy and ReturnGroupBy work as a pair: the first lists the stored
 * keys to group by, some fields taking two columns, and the second reads result values back in
 * that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Search;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL.Query
{
    /// <summary>
    /// Provides extension methods for <see cref="Operation"/>.
    /// </summary>
    public static class CBLQuerySearchExtensions
    {
        /// <summary>
        /// Builds a constant for one scalar JSON value, choosing the constant type from the field's
        /// schema type rather than from the JSON alone. A scalar type and its array type map to the
        /// same constant, so a single element searched in an array field converts like the array's
        /// elements. A null schema reaches only the plain string or Int32 cases.
        /// </summary>
        static IExpression _SimpleConstValueExpression(JsonElement value, SearchInfo sInfo)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.String:
                    // A string becomes a date only when the field is a DateTime type; against any
                    // other field a date-like string is compared as text.
                    if(sInfo.schema?.type == SearchDataType.DateTime || sInfo.schema?.type == SearchDataType.DateTimeArray)
                        return Expression.Date(value.ToDateTimeOffsetAsUTC());
                    return Expression.String(value.GetString());

                // Numbers are tried in the order Double, UInt32, Int64, UInt64, else Int32.
                // JsonElement.GetInt32 throws for fractional or out-of-range numbers, so 3.5 or
                // 5000000000 against an Int32 or unschematized field fails here.
                case JsonValueKind.Number:
                    if(sInfo.schema?.type == SearchDataType.Double || sInfo.schema?.type == SearchDataType.DoubleArray)
                        return Expression.Double(value.GetDouble());

                    // UInt32 values are widened into a long constant.
                    if(sInfo.schema?.type == SearchDataType.UInt32 || sInfo.schema?.type == SearchDataType.UInt32Array)
                        return Expression.Long(value.GetUInt32());

                    if(sInfo.schema?.type == SearchDataType.Int64 || sInfo.schema?.type == SearchDataType.Int64Array)
                        return Expression.Long(value.GetInt64());

                    // UInt64 values pass through UInt64_to_ConstValue before becoming a long;
                    // ReturnGroupBy applies UInt64_from_ConstValue to read them back, so both
                    // directions must keep the same mapping.
                    if(sInfo.schema?.type == SearchDataType.UInt64 || sInfo.schema?.type == SearchDataType.UInt64Array)
                        return Expression.Long(value.GetUInt64().UInt64_to_ConstValue());

                    return Expression.Int(value.GetInt32());

                case JsonValueKind.True:
                    return Expression.Boolean(true);

                case JsonValueKind.False:
                    return Expression.Boolean(false);

                // Null, object, array and undefined values are rejected with InvalidArg.
                default:
                    throw new EHubException(EHubError.InvalidArg, $"Not a valid value format of '{sInfo.schema?.key}' (type='{sInfo.schema?.type}').");
            }
        }

        /// <summary>
        /// Builds an array constant for comparing a whole array field, converting each element with
        /// the getter for the element type. A mismatched element, such as a string inside an
        /// Int32Array value, makes that JsonElement getter throw. UInt32 elements are widened to
        /// long, and UInt64 elements go through UInt64_to_ConstValue as in the scalar case.
        /// </summary>
        static IExpression _ArrayConstValueExpression(JsonElement value, SearchInfo sInfo)
        {
            // A non-array value, a null schema or any schema type not listed below falls out of
            // the switch to the exception.
            if(value.ValueKind == JsonValueKind.Array)
                switch(sInfo.schema?.type)
                {
                    case SearchDataType.Int32Array:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetInt32()).ToArray());

                    case SearchDataType.UInt32Array:
                        return Expression.Array(value.EnumerateArray().Select(static elem => (long)elem.GetUInt32()).ToArray());

                    case SearchDataType.Int64Array:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetInt64()).ToArray());

                    case SearchDataType.UInt64Array:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetUInt64().UInt64_to_ConstValue()).ToArray());

                    case SearchDataType.StringArray:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetString()).ToArray());

                    case SearchDataType.BooleanArray:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetBoolean()).ToArray());

                    case SearchDataType.DoubleArray:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.GetDouble()).ToArray());

                    case SearchDataType.DateTimeArray:
                        return Expression.Array(value.EnumerateArray().Select(static elem => elem.ToDateTimeOffsetAsUTC()).ToArray());
                }

            throw new EHubException(EHubError.InvalidArg, $"Not a valid value format of '{sInfo.schema?.key}' (type='{sInfo.schema?.type}').");
        }

        /// <summary>
        /// Matches against the full-text index named by sInfo.indexName rather than a property.
        /// StartsWith appends "*", so "edit" becomes "edit*". Non-string values throw InvalidArg.
        /// </summary>
        static IExpression _FullTextSearch(this Condition cond, SearchInfo sInfo)
        {
            var tail = cond.ope == Operator.StartsWith ? "*" : "";
            if(cond.value.ValueKind == JsonValueKind.String)
            {
                var value = cond.value.GetString() + tail;
                return FullTextFunction.Match(sInfo.indexName, value);
            }
            throw new EHubException(EHubError.InvalidArg, $"Not a valid value format of '{sInfo.schema?.key}'.");
        }

        /// <summary>
        /// Converts the <see cref="Operator"/> and <see cref="IExpression"/> to <see cref="IExpression"/>.
        /// </summary>
        /// <param name="exp1"></param>
        /// <param name="ope"></param>
        /// <param name="exp2"></param>
        /// <returns></returns>
        public static IExpression Operate(this IExpression exp1, Operator ope, IExpression exp2)
        {
            // Only these six comparison operators are mapped. Any other operator ends in
            // ArgumentException, for example Contains or Exists reaching the last fallbacks of
            // ConditionToExpression.
            return ope switch
            {
                Operator.Eq => exp1.EqualTo(exp2),
                Operator.Ne => exp1.NotEqualTo(exp2),
                Operator.Lt => exp1.LessThan(exp2),
                Operator.Lte => exp1.LessThanOrEqualTo(exp2),
                Operator.Gt => exp1.GreaterThan(exp2),
                Operator.Gte => exp1.GreaterThanOrEqualTo(exp2),
                _ => throw new ArgumentException()
            };
        }

        /// <summary>
        /// Resolves the condition's field name to its SearchInfo and lets the provider supply a
        /// special expression first; the generic conversion runs only when that returns null.
        /// </summary>
        static IExpression _ConditionToExpression(this Condition cond, ISearchInfoProvider provider)
        {
            var sInfo = provider.GetSearchInfo(cond.name);
            var exp = provider.GetSpecialConditionExpression(sInfo, cond);
            return exp ?? cond.ConditionToExpression(sInfo, provider);
        }

        /// <summary>
        /// Converts the <see cref="Condition"/> to <see cref="IExpression"/>.
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="sInfo"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static IExpression ConditionToExpression(this Condition cond, SearchInfo sInfo, ISearchInfoProvider provider)
        {
            // For an In list on a time-code field, each element is deserialized into a TimeCode
            // and compared by the first string of ToSearchString, the same string equality uses
            // against the document key.
            if(cond.value.ValueKind == JsonValueKind.Array && cond.ope == Operator.In)
            {
                if(sInfo.schema?.type == SearchDataType.TimeCode)
                {
                    var exps = cond.value.EnumerateArray().Select(static elem => {
                        var tc = elem.JsonElementTo<TimeCode>();
                        return Expression.String(tc.ToSearchString().Item1);
                    });
                    return sInfo.GetPropertyExpression().In(exps.ToArray());
                }
            }

            // Object values carry structured types. A branch below that does not return, because
            // its helper gave null or its operator is not handled, falls through to the generic
            // path after this block.
            if(cond.value.ValueKind == JsonValueKind.Object)
            {
                if(sInfo.schema?.type == SearchDataType.TimeCode)
                {
                    var tc = cond.value.JsonElementTo<TimeCode>();
                    var strs = tc.ToSearchString();
                    // Equality compares str1 against the document key, while ordering compares
                    // str2 against the comparison key from GetCompareExpression (docKey +
                    // ":comp"). The two strings must keep matching those two stored forms.
                    if(cond.ope.IsEquivalence())
                        return sInfo.GetPropertyExpression().Operate(cond.ope, Expression.String(strs.str1));

                    if(cond.ope.IsComparison())
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, Expression.String(strs.str2));
                }
                else if(sInfo.schema?.type == SearchDataType.TimeCodeArray)
                {
                    if(cond.ope == Operator.Contains)
                    {
                        var tc = cond.value.JsonElementTo<TimeCode>();
                        var strs = tc.ToSearchString();
                        // Element tests read the element through keys built from "x" by
                        // AddArrayElementPrefix, while _GetArrayExpression declares the ANY
                        // variable as plain "x". Every array branch relies on these two names
                        // staying in step.
                        var test = ArrayExpression.Variable("x".AddArrayElementPrefix()).EqualTo(Expression.String(strs.str1));
                        return sInfo._GetArrayExpression("x", test);
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.Position)
                {
                    // Equivalence uses either the incalc form or the microseconds form of the
                    // position. Comparisons use microseconds, and a position whose
                    // GetPositionMicroSec is null falls through.
                    var pos = cond.value.JsonElementTo<Position>();
                    if(cond.ope.IsEquivalence())
                    {
                        var found = sInfo._GetPositionEquivalenceExpression(pos, cond.ope, sInfo.docKey);
                        if(found != null)
                            return found;
                    }
                    else if(cond.ope.IsComparison())
                    {
                        var frames = pos.GetPositionMicroSec();
                        if(frames != null)
                            return provider.GetCompareExpression(sInfo).Operate(cond.ope, Expression.Long(frames.Value));
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.PositionArray)
                {
                    if(cond.ope == Operator.Contains)
                    {
                        var pos = cond.value.JsonElementTo<Position>();
                        var found = _GetPositionEquivalenceArrayExpression(pos, "x".AddArrayElementPrefix());
                        if(found != null)
                            return sInfo._GetArrayExpression("x", found);
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.Range)
                {
                    // Equality matches the in point and duration field by field, and Overlapped
                    // tests whether the query interval intersects the stored one.
                    var range = cond.value.JsonElementTo<Range>();
                    if(cond.ope.IsEquivalence())
                    {
                        var found = sInfo._GetRangeEquivalenceExpression(range, cond.ope);
                        if(found != null)
                            return found;
                    }
                    else if(cond.ope == Operator.Overlapped)
                    {
                        var frames = range.inPoint.GetPositionMicroSec();
                        if(frames != null)
                        {
                            // Builds the query's out point as the in point plus the duration, in
                            // the in point's unit, counting a missing duration as one unit. For
                            // example, in 100 with duration 50 gives 150, and in 100 with no
                            // duration gives 101.
                            var posDur = new Position { pos = range.inPoint.pos + (range.duration?.pos ?? 1), unit = range.inPoint.unit };
                            var duration = posDur.GetPositionMicroSec();
                            var (inKey, durationKey, outKey) = sInfo.docKey.GetRangePropertyKeys();
                            var inExp = sInfo.GetPropertyExpression((inKey.GetPositionPropertyKeys().microseconds));
                            var outExp = sInfo.GetPropertyExpression((outKey.GetPositionPropertyKeys().microseconds));
                            var inVal = Expression.Long(frames.Value);
                            var outVal = Expression.Long(duration.Value);
                            // Tests overlap with exclusive ends: stored out > query in AND query
                            // out > stored in, all in microseconds. Query [100,150) overlaps
                            // stored [140,200) because 200 > 100 and 150 > 140, but not stored
                            // [150,200) because 150 > 150 is false.
                            return outExp.GreaterThan(inVal).And(outVal.GreaterThan(inExp));
                        }
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.RangeArray)
                {
                    if(cond.ope == Operator.Contains)
                    {
                        var range = cond.value.JsonElementTo<Range>();
                        var found = _GetRangeEquivalenceArrayExpression(range, "x".AddArrayElementPrefix());
                        if(found != null)
                            return sInfo._GetArrayExpression("x", found);
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.Fraction)
                {
                    // Equivalence is checked by cross-multiplication. Comparisons use the quotient
                    // as a double, so 30000/1001 compares as about 29.97.
                    var frac = cond.value.JsonElementTo<LongFraction>();
                    if(cond.ope.IsEquivalence())
                        return sInfo._GetFractionEquivalenceExpression(frac, cond.ope);

                    if(cond.ope.IsComparison())
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, Expression.Double((double)frac.numerator / (double)frac.denominator));
                }
                else if(sInfo.schema?.type == SearchDataType.FractionArray)
                {
                    if(cond.ope == Operator.Contains)
                    {
                        var frac = cond.value.JsonElementTo<LongFraction>();
                        var found = _GetFractionEquivalenceArrayExpression(frac, "x".AddArrayElementPrefix());
                        // Needs no null check because _GetFractionEquivalenceArrayExpression
                        // always returns an expression.
                        return sInfo._GetArrayExpression("x", found);
                    }
                }
                else if(sInfo.schema?.type == SearchDataType.Size)
                {
                    // Eq needs both dimensions equal, and Ne holds when either differs.
                    // Comparisons use the area: 1920x1080 gives 2073600, so 1080x1920 has the same
                    // area yet is not Eq.
                    var size = cond.value.JsonElementTo<FrameSize>();
                    var (width, height) = sInfo.docKey.GetFrameSizePropertyKeys();
                    if(cond.ope == Operator.Eq)
                    {
                        var exp1 = sInfo.GetPropertyExpression(width).EqualTo(Expression.Long(size.width));
                        var exp2 = sInfo.GetPropertyExpression(height).EqualTo(Expression.Long(size.height));
                        return exp1.And(exp2);
                    }
                    else if(cond.ope == Operator.Ne)
                    {
                        var exp1 = sInfo.GetPropertyExpression(width).NotEqualTo(Expression.Long(size.width));
                        var exp2 = sInfo.GetPropertyExpression(height).NotEqualTo(Expression.Long(size.height));
                        return exp1.Or(exp2);
                    }
                    else if(cond.ope.IsComparison())
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, Expression.Long(size.width * size.height));
                }
                else if(sInfo.schema?.type == SearchDataType.SizeArray)
                {
                    if(cond.ope == Operator.Contains)
                    {
                        // Width and height keys come from the same element variable, so both
                        // dimensions must match within one array element.
                        var (width, height) = "x".AddArrayElementPrefix().GetFrameSizePropertyKeys();
                        var size = cond.value.JsonElementTo<FrameSize>();
                        var exp1 = ArrayExpression.Variable(width).EqualTo(Expression.Long(size.width));
                        var exp2 = ArrayExpression.Variable(height).EqualTo(Expression.Long(size.height));
                        return sInfo._GetArrayExpression("x", exp1.And(exp2));
                    }
                }
            }

            // Generic path. When the provider reports a non-exact property, the condition's value
            // is replaced in place by its ApplyFilter form before any constant is built, and the
            // caller's Condition keeps that change.
            var (exp, exactMatch) = provider.GetPropertyExpression(sInfo, cond.exactMatch);
            if(!exactMatch)
            {
                if(cond.value.ValueKind == JsonValueKind.Array)
                {
                    // Every element must be a string, since JsonElement.GetString throws for other
                    // kinds.
                    cond.value = cond.value.EnumerateArray().Select(elem => elem.GetString().ApplyFilter())
                                                            .ObjectToJsonElement();
                }
                else if(cond.value.ValueKind == JsonValueKind.String)
                {
                    var val = cond.value.GetString();
                    cond.value = val.ApplyFilter().ObjectToJsonElement();
                }
            }

            // An exact-match URI field compares its split scheme and location. When the value has
            // no scheme, GetUriEqualExpression returns null and the ordinary comparison below
            // runs. The value must be a string here.
            if(exactMatch && sInfo.schema?.isUri == true)
            {
                if(cond.ope == Operator.Eq || cond.ope == Operator.Ne)
                {
                    var val = cond.value.GetString();
                    var uriEq = sInfo.GetUriEqualExpression(val, sInfo.docKey);
                    if(uriEq != null)
                        return cond.ope == Operator.Ne ? Expression.Not(uriEq) : uriEq;
                }
            }

            // An array value against an array field compares whole arrays for Eq and Ne, and
            // against a scalar field becomes an IN list for In. Any other array case reaches the
            // switch, where _SimpleConstValueExpression rejects arrays.
            if(cond.value.ValueKind == JsonValueKind.Array)
            {
                if(sInfo.schema?.isArray == true)
                {
                    if(cond.ope == Operator.Eq || cond.ope == Operator.Ne)
                        return exp.Operate(cond.ope, _ArrayConstValueExpression(cond.value, sInfo));
                }
                else if(cond.ope == Operator.In) //IN演算子
                {
                    var exps = cond.value.EnumerateArray().Select(elem => _SimpleConstValueExpression(elem, sInfo));
                    return exp.In(exps.ToArray());
                }
            }

            switch(cond.ope)
            {
                case Operator.Eq:
                    // On full-text fields, Eq and StartsWith become an index match instead of a
                    // property comparison.
                    if(sInfo.schema?.isFullText == true)
                        return cond._FullTextSearch(sInfo);

                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));

                case Operator.Exists:
                    // Exists takes a boolean: true tests that the field is valued and false that
                    // it is not. Any other value ends in an exception.
                    if(cond.value.ValueKind == JsonValueKind.True || cond.value.ValueKind == JsonValueKind.False)
                        return provider.GetExistsExpression(sInfo, cond.value.ValueKind == JsonValueKind.True);

                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));
                        
                case Operator.Contains:
                    // Contains on an array field tests element membership, and a string value on a
                    // scalar field becomes a substring test.
                    if(sInfo.schema?.isArray == true)
                    {
                        return ArrayFunction.Contains(exp, _SimpleConstValueExpression(cond.value, sInfo));
                    }
                    else if(cond.value.ValueKind == JsonValueKind.String)
                    {
                        return Function.Contains(exp, Expression.String(cond.value.GetString()));
                    }

                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));

                case Operator.StartsWith:
                    if(sInfo.schema?.isFullText == true)
                        return cond._FullTextSearch(sInfo);

                    if(cond.value.ValueKind == JsonValueKind.String)
                    {
                        var val = cond.value.GetString();
                        return exp.Between(Expression.String(val), Expression.String(val + '\uFFF0'));
                    }

                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));

                case Operator.EndsWith:
                    if(cond.value.ValueKind == JsonValueKind.String)
                        return exp.Like(Expression.String("%" + cond.value.GetString()));
                    
                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));

                default:
                    return exp.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo));
            }
        }

        /// <summary>
        /// Merges the full-text conditions directly under this combination into a single match
        /// query. It returns an expression only for an Or made solely of full-text conditions. For
        /// And it rewrites comb.children in place and returns null, so the caller folds the merged
        /// condition with the rest. It also returns null when no child is full-text.
        /// </summary>
        static IExpression _ReplaceFTS(this Combination comb, ISearchInfoProvider provider)
        {
            // fts is a lazy query, so each use below enumerates the children again and calls
            // GetSearchInfo again.
            var fts = comb.children.Select(x => {
                if(x is Condition cond)
                {
                    var sInfo = provider.GetSearchInfo(cond.name);
                    if(sInfo.schema?.isFullText == true)
                        return cond;
                }
                return null;
            }).Where(static x => x != null);

            if(fts.Any())
            {
                var name = fts.First().name;
                // All full-text conditions must name the same field, since they become one match
                // on that field's index.
                if(!fts.All(x => x.name == name))
                    throw new EHubException(EHubError.InvalidArg, "Different full text search operations cannot be specified in a query.");

                var op = comb.ope == Operator.And ? "AND" : "OR";
                // Joins the values with the combination's operator. For an And holding "cat" (Eq)
                // and "dog" (StartsWith) the result is "cat AND dog*". Non-string values make
                // GetString throw.
                var value = fts.Select(x => x.value.GetString() + (x.ope == Operator.StartsWith ? "*" : "")).Aggregate((q, x) => q + " " + op + " " + x);
                var cond = new Condition { name = name, ope = Operator.Eq, value = value.ObjectToJsonElement() };
                var rest = comb.children.Except(fts);

                if(comb.ope == Operator.And)
                {
                    // The merged condition goes first, followed by the remaining children in their
                    // original order; this changes the caller's Combination.
                    comb.children = new Condition[] { cond }.Concat(rest).ToList();
                }
                else if(comb.ope == Operator.Or)
                {
                    // Full-text conditions cannot share an Or with other children. When every
                    // child is full-text, the merged condition is converted directly.
                    if(rest.Any())
                        throw new EHubException(EHubError.InvalidArg, "Full text search operations cannot be combined with others by 'or'.");
                    else
                        return cond._ConditionToExpression(provider);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts recursively: conditions through the provider, combinations by folding their
        /// children, and Not by wrapping its child. An operation whose ope is All yields null.
        /// Everything else throws InvalidArg, including an empty combination, a combination whose
        /// operator is neither And nor Or, and a Unary other than Not.
        /// </summary>
        static IExpression _ToExpression(this Operation operation, ISearchInfoProvider provider)
        {
            if(operation is Condition cond)
                return cond._ConditionToExpression(provider);

            if(operation is Combination comb)
            {
                var exp = comb._ReplaceFTS(provider);
                if(exp != null) return exp;

                foreach(var child in comb.children)
                {
                    var right = child._ToExpression(provider);
                    // exp starts as the null left by _ReplaceFTS, and ConcatAnd or ConcatOr fold
                    // each child's expression into it.
                    if(comb.ope == Operator.And)
                        exp = exp.ConcatAnd(right);
                    else if(comb.ope == Operator.Or)
                        exp = exp.ConcatOr(right);
                }
                if(exp != null) return exp;
            }
            else if(operation is Unary uop)
            {
                if(uop.ope == Operator.Not)
                {
                    var exp = uop.child._ToExpression(provider);
                    return Expression.Not(exp);
                }
            }
            else if(operation.ope == Operator.All)
            {
                return null;
            }

            throw new EHubException(EHubError.InvalidArg, $"Not a valid operation format of '{operation.ope}'.");
        }

        /// <summary>
        /// Converts the instance to <see cref="IExpression"/>.
        /// </summary>
        public static IExpression ToExpression(this Operation operation, ISearchInfoProvider provider)
        {
            // A null operation yields a null expression.
            if(operation == null) return null;
            return operation._ToExpression(provider);
        }

        /// <summary>
        /// Converts the instance to <see cref="IOrdering"/>.
        /// </summary>
        public static IOrdering[] ToOrdering(this IList<OrderBy> orderBy, ISearchInfoProvider provider)
        {
            // Each key must be sortable: a schema marked not sortable throws, while a null schema
            // passes. Orderings reuse the comparison expression, so sizes sort by area and
            // fractions by their double value. A direction other than Asc or Desc leaves a null
            // entry, and a null list returns null.
            var ordered = orderBy?.Select(x => {
                var sInfo = provider.GetSearchInfo(x.key);
                if(sInfo.schema?.isSortable == false)
                    throw new EHubException(EHubError.InvalidArg, $"'{sInfo.schema?.key}' is not sortable (type='{sInfo.schema?.type}').");

                var exp = provider.GetCompareExpression(sInfo);
                var ordering = Ordering.Expression(exp);
                if(x.direction == Direction.Asc)
                    return (IOrdering)ordering.Ascending();
                else if(x.direction == Direction.Desc)
                    return ordering.Descending();
                else
                    return null;
            });
            return ordered?.ToArray();
        }

        /// <summary>
        /// Converts the instance to array of property key and value that are got from a query reuslt.
        /// </summary>
        public static (string key, string value)[] FlattenGroupBy(this IList<string> groupBy, ISearchInfoProvider provider)
        {
            // Expands each group-by name into (stored key, alias) pairs: fractions give numerator
            // then denominator, sizes give width then height, tags give the tag key, and other
            // scalars give the provider's special key when non-empty, else docKey. Arrays,
            // TimeCode, Position and Range are rejected. ReturnGroupBy reads values in exactly
            // this order, so any change must be mirrored there.
            var keys = groupBy.Select(x => {
                var sInfo = provider.GetSearchInfo(x);
                var alias = provider.GetSpecialAliasForGroupBy(sInfo) ?? sInfo.dbAlias;
                if(sInfo.schema?.isTag == true)
                {
                    var tagKey = sInfo.docKey.GetTagPropertyKeys();
                    return new[] { (tagKey.Tag, alias) };
                }
                else if(sInfo.schema?.type == SearchDataType.Fraction)
                {
                    var (n, d, u) = sInfo.docKey.GetFractionPropertyKeys();
                    return new[] { (n, alias), (d, alias) };
                }
                else if(sInfo.schema?.type == SearchDataType.Size)
                {
                    var (w, h) = sInfo.docKey.GetFrameSizePropertyKeys();
                    return new[] { (w, alias), (h, alias) };
                }
                else if(sInfo.schema?.isArray == true
                        || sInfo.schema?.type == SearchDataType.TimeCode
                        || sInfo.schema?.type == SearchDataType.Position
                        || sInfo.schema?.type == SearchDataType.Range)
                {
                    throw new EHubException(EHubError.InvalidArg, $"Not supported to group by '{sInfo.schema?.key}' (type='{sInfo.schema?.type}').");
                }
                else
                {
                    var exp = provider.GetSpecialPropertyExpression(sInfo, out var key);
                    if(!string.IsNullOrEmpty(key))
                        return new[] { (key, alias) };

                    return new[] { (sInfo.docKey, alias) };
                }
            }).SelectMany(x => x);
            return keys.ToArray();
        }

        /// <summary>
        /// Converts a query reuslt to array of elements which each other are equal to values of <see cref="GroupBy"/> in <see cref="Query"/>.
        /// </summary>
        public static JsonElement[] ReturnGroupBy(this IList<string> groupBy, object[] values, ISearchInfoProvider provider)
        {
            // i is shared by the lazy projection and advances once per value, twice for Fraction
            // and Size, matching FlattenGroupBy. With groupBy [rate (Fraction), name] and values
            // [30000, 1001, "a"], the result is the fraction 30000/1001 and "a". The projection is
            // enumerated only once, at the ToArray below, which keeps i aligned.
            var i = 0;
            var temp = groupBy.Select(provider.GetSearchInfo).Select(x => {
                if(x.schema?.type == SearchDataType.UInt64)
                {
                    var value = values[i++];
                    if(value == null) return null;
                    // The value arrives as a boxed long and UInt64_from_ConstValue reverses the
                    // mapping used when building constants.
                    return ((long)value).UInt64_from_ConstValue();
                }
                else if(x.schema?.type == SearchDataType.DateTime)
                {
                    var value = values[i++];
                    if(value == null) return null;
                    // Dates arrive as strings and are returned as UTC DateTime values.
                    return DateTimeOffset.Parse(value as string).UtcDateTime;
                }
                else if(x.schema?.type == SearchDataType.Fraction)
                {
                    var numerator = values[i++];
                    var denominator = values[i++];
                    if(numerator == null || denominator == null) return null;
                    return new LongFraction { numerator = (long)numerator, denominator = (long)denominator };
                }
                else if(x.schema?.type == SearchDataType.Size)
                {
                    var width = values[i++];
                    var height = values[i++];
                    if(width == null || height == null) return null;
                    // Dimensions arrive as boxed longs and are narrowed to int.
                    return new FrameSize { width = (int)(long)width, height = (int)(long)height };
                }
                return values[i++];
            });
            return temp.Select(x => x.ObjectToJsonElement()).ToArray();
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> that mapped to <see cref="SearchInfo.docKey"/>.
        /// </summary>
        public static IExpression GetPropertyExpression(this SearchInfo sInfo)
        {
            return CBLQueryExtensions.ToPropExpr(sInfo.docKey, sInfo.dbAlias);
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> that mapped to specified property from <see cref="SearchInfo"/>.
        /// </summary>
        public static IExpression GetPropertyExpression(this SearchInfo sInfo, string property)
        {
            // Accepts a null sInfo, in which case the alias passed on is null.
            return CBLQueryExtensions.ToPropExpr(property, sInfo?.dbAlias);
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> that mapped to specified property from <see cref="SearchInfo"/>
        /// and a flag whether the expression is to select a exact-match property or not.
        /// </summary>
        public static (IExpression exp, bool exactMatch) GetPropertyExpression(this ISearchInfoProvider provider, SearchInfo sInfo, bool? overrideExactMatch)
        {
            // exactMatch stays true unless the schema allows choosing; then the override decides,
            // then the schema default, then false. For example, a selectable field with no
            // override and no default gets false and reads the key from GetNotExactKey. A special
            // expression from the provider replaces either key, but the exactMatch flag is still
            // returned.
            var exactMatch = true;
            if(sInfo.schema?.isExactMatchSelectable == true)
            {
                exactMatch = overrideExactMatch ?? sInfo.schema?.defaultExactMatch ?? false;
            }
            IExpression exp = provider.GetSpecialPropertyExpression(sInfo, out var propKey);
            if(exp == null)
            {
                var key = exactMatch ? sInfo.docKey : sInfo.docKey.GetNotExactKey();
                exp = sInfo.GetPropertyExpression(key);
            }
            return (exp, exactMatch);
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> for comparison corresponded to specified <see cref="SearchInfo"/>.
        /// </summary>
        public static IExpression GetCompareExpression(this ISearchInfoProvider provider, SearchInfo sInfo, bool? overrideExactMatch = null)
        {
            // Chooses what to compare or sort on for each type. Scalar types honor the exact-match
            // choice, while all other types, and a null schema, fall back to the docKey property.
            switch(sInfo.schema?.type)
            {
                case SearchDataType.TimeCode:
                    return sInfo.GetPropertyExpression(sInfo.docKey + ":comp");

                case SearchDataType.Position:
                    var positionKey = sInfo.docKey.GetPositionPropertyKeys();
                    return sInfo.GetPropertyExpression(positionKey.microseconds);

                case SearchDataType.Range:
                    var rangeKey = sInfo.docKey.GetRangePropertyKeys();
                    var rangeInKey = rangeKey.inPoint.GetPositionPropertyKeys();
                    return sInfo.GetPropertyExpression(rangeInKey.microseconds);

                case SearchDataType.Fraction:
                    var fracKey = sInfo.docKey.GetFractionPropertyKeys();
                    // Starting from the double 1.0 makes the quotient come from a double rather
                    // than two stored integers.
                    return Expression.Double(1d).Multiply(sInfo.GetPropertyExpression(fracKey.numerator)).Divide(sInfo.GetPropertyExpression(fracKey.denominator));

                case SearchDataType.Size:
                    var frameKey = sInfo.docKey.GetFrameSizePropertyKeys();
                    return sInfo.GetPropertyExpression(frameKey.width).Multiply(sInfo.GetPropertyExpression(frameKey.height));

                case SearchDataType.Int32:
                case SearchDataType.Int64:
                case SearchDataType.UInt64:
                case SearchDataType.UInt32:
                case SearchDataType.Boolean:
                case SearchDataType.String:
                case SearchDataType.DateTime:
                case SearchDataType.Double:
                    var (exp, exactMatch) = provider.GetPropertyExpression(sInfo, overrideExactMatch);
                    return exp;
            }
            return sInfo.GetPropertyExpression();
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> for NULL checking according to specified <paramref name="exists"/> corresponded to <see cref="SearchInfo"/>.
        /// </summary>
        public static IExpression GetExistsExpression(this ISearchInfoProvider provider, SearchInfo sInfo, bool exists)
        {
            // Structured types are tested through one representative part: a position through its
            // two keys, a range through its in point, a fraction through its numerator and a size
            // through its width. Other types use the provider's special expression, else docKey.
            IExpression exp = null;
            switch(sInfo.schema?.type)
            {
                case SearchDataType.Position:
                    return sInfo._GetPositionExistsExpression(sInfo.docKey, exists);

                case SearchDataType.Range:
                    var rangeKey = sInfo.docKey.GetRangePropertyKeys();
                    return sInfo._GetPositionExistsExpression(rangeKey.inPoint, exists);

                case SearchDataType.Fraction:
                    var fracKey = sInfo.docKey.GetFractionPropertyKeys();
                    exp = sInfo.GetPropertyExpression(fracKey.numerator);
                    break;

                case SearchDataType.Size:
                    var frameKey = sInfo.docKey.GetFrameSizePropertyKeys();
                    exp = sInfo.GetPropertyExpression(frameKey.width);
                    break;
            }

            exp = exp ?? provider.GetSpecialPropertyExpression(sInfo, out var key) ?? sInfo.GetPropertyExpression();
            if(exp != null)
            {
                if(!exists)
                    return exp.IsNotValued();

                return exp.IsValued();
            }
            return null;
        }

        /// <summary>
        /// "Exists" is true when either of the first two keys from GetPositionPropertyKeys is
        /// valued; "not exists" needs both unvalued, the exact negation.
        /// </summary>
        static IExpression _GetPositionExistsExpression(this SearchInfo sInfo, string key, bool exists)
        {
            var (micro, incalc, _) = key.GetPositionPropertyKeys();
            var microNullCheck = sInfo.GetPropertyExpression(micro);
            var incalcNullCheck = sInfo.GetPropertyExpression(incalc);
            if(exists)
                return microNullCheck.IsValued().Or(incalcNullCheck.IsValued());
            else
                return microNullCheck.IsNotValued().And(incalcNullCheck.IsNotValued());
        }

        /// <summary>
        /// Same test as _GetPositionExistsExpression, applied to array element variables, as used
        /// for range durations inside arrays.
        /// </summary>
        static IExpression _GetPositionExistsArrayExpression(string key, bool exists)
        {
            var (micro, incalc, _) = key.GetPositionPropertyKeys();
            var microNullCheck = ArrayExpression.Variable(micro);
            var incalcNullCheck = ArrayExpression.Variable(incalc);
            if(exists)
                return microNullCheck.IsValued().Or(incalcNullCheck.IsValued());
            else
                return microNullCheck.IsNotValued().And(incalcNullCheck.IsNotValued());
        }

        /// <summary>
        /// A query position with incalc matches the incalc key and requires pos unvalued. Otherwise
        /// its microseconds are compared and incalc must be unvalued, so a stored position never
        /// equals a query of the other form. Ne is the De Morgan negation of Eq. The result is null
        /// when neither form is available, and the caller then falls through.
        /// </summary>
        static IExpression _GetPositionEquivalenceExpression(this SearchInfo sInfo, Position m, Operator ope, string key)
        {
            var (pos, incalc, micro) = key.GetPositionPropertyKeys();
            if(m.incalc != null)
            {
                if(ope == Operator.Eq)
                {
                    var posNullCheck = sInfo.GetPropertyExpression(pos);
                    return sInfo.GetPropertyExpression(incalc).EqualTo(Expression.String(m.incalc.ToString())).And(posNullCheck.IsNotValued());
                }
                else if(ope == Operator.Ne)
                {
                    var posNullCheck = sInfo.GetPropertyExpression(pos);
                    return sInfo.GetPropertyExpression(incalc).NotEqualTo(Expression.String(m.incalc.ToString())).Or(posNullCheck.IsValued());
                }
            }
            var frames = m.GetPositionMicroSec();
            if(frames != null)
            {
                if(ope == Operator.Eq)
                {
                    var incalcNullCheck = sInfo.GetPropertyExpression(incalc);
                    return sInfo.GetPropertyExpression(micro).EqualTo(Expression.Long(frames.Value)).And(incalcNullCheck.IsNotValued());
                }
                else if(ope == Operator.Ne)
                {
                    var incalcNullCheck = sInfo.GetPropertyExpression(incalc);
                    return sInfo.GetPropertyExpression(micro).NotEqualTo(Expression.Long(frames.Value)).Or(incalcNullCheck.IsValued());
                }
            }
            return null;
        }

        /// <summary>
        /// Array element variant: tests only the incalc or microseconds key, without the other-key
        /// checks and only for equality.
        /// </summary>
        static IExpression _GetPositionEquivalenceArrayExpression(Position m, string key)
        {
            var (_, incalc, micro) = key.GetPositionPropertyKeys();
            if(m.incalc != null)
            {
                return ArrayExpression.Variable(incalc).EqualTo(Expression.String(m.incalc.ToString()));
            }
            var frames = m.GetPositionMicroSec();
            if(frames != null)
            {
                return ArrayExpression.Variable(micro).EqualTo(Expression.Long(frames.Value));
            }
            return null;
        }

        /// <summary>
        /// Equality needs the in point to match and the duration to match, with the duration's unit
        /// defaulting to the in point's unit, which writes into m.duration. A missing duration
        /// requires the stored duration to be absent. Ne wraps the whole conjunction in Not, and a
        /// null in point returns null.
        /// </summary>
        static IExpression _GetRangeEquivalenceExpression(this SearchInfo sInfo, Range m, Operator ope)
        {
            if(m.inPoint != null)
            {
                var (inKey, durationKey, outKey) = sInfo.docKey.GetRangePropertyKeys();
                var exp = sInfo._GetPositionEquivalenceExpression(m.inPoint, Operator.Eq, inKey);
                if(m.duration != null)
                {
                    m.duration.unit = m.duration.unit ?? m.inPoint.unit;
                    exp = exp.ConcatAnd(sInfo._GetPositionEquivalenceExpression(m.duration, Operator.Eq, durationKey));
                }
                else
                {
                    exp = exp.ConcatAnd(sInfo._GetPositionExistsExpression(durationKey, false));
                }
                if(exp != null && ope == Operator.Ne)
                    return Expression.Not(exp);

                return exp;
            }
            return null;
        }

        /// <summary>
        /// Array element variant of range equality, with the same duration rules and no Ne form.
        /// </summary>
        static IExpression _GetRangeEquivalenceArrayExpression(Range m, string key)
        {
            if(m.inPoint != null)
            {
                var (inKey, durationKey, outKey) = key.GetRangePropertyKeys();
                var exp = _GetPositionEquivalenceArrayExpression(m.inPoint, inKey);
                if(m.duration != null)
                {
                    m.duration.unit = m.duration.unit ?? m.inPoint.unit;
                    exp = exp.ConcatAnd(_GetPositionEquivalenceArrayExpression(m.duration, durationKey));
                }
                else
                {
                    exp = exp.ConcatAnd(_GetPositionExistsArrayExpression(durationKey, false));
                }
                return exp;
            }
            return null;
        }

        /// <summary>
        /// Cross-multiplies: stored numerator × query denominator against stored denominator ×
        /// query numerator, so stored 2/4 equals query 1/2 (2×2 = 4×1). Eq also requires a non-zero
        /// stored denominator, because stored 0/0 would satisfy the products for any query; Ne
        /// counts a zero denominator as unequal.
        /// </summary>
        static IExpression _GetFractionEquivalenceExpression(this SearchInfo sInfo, LongFraction m, Operator ope)
        {
            var (numer, denom, _) = sInfo.docKey.GetFractionPropertyKeys();
            var n = sInfo.GetPropertyExpression(numer).Multiply(Expression.Long(m.denominator));
            var d = sInfo.GetPropertyExpression(denom).Multiply(Expression.Long(m.numerator));
            var exp = n.Operate(ope, d);
            if(ope == Operator.Eq)
                exp = exp.And(sInfo.GetPropertyExpression(denom).NotEqualTo(Expression.Long(0)));
            else if(ope == Operator.Ne)
                exp = exp.Or(sInfo.GetPropertyExpression(denom).EqualTo(Expression.Long(0)));
            return exp;
        }

        /// <summary>
        /// Array element variant of fraction equality; it supports Eq only, including the non-zero
        /// denominator check.
        /// </summary>
        static IExpression _GetFractionEquivalenceArrayExpression(LongFraction m, string key)
        {
            var (numer, denom, _) = key.GetFractionPropertyKeys();
            var n = ArrayExpression.Variable(numer).Multiply(Expression.Long(m.denominator));
            var d = ArrayExpression.Variable(denom).Multiply(Expression.Long(m.numerator));
            return n.EqualTo(d).And(ArrayExpression.Variable(denom).NotEqualTo(Expression.Long(0)));
        }

        /// <summary>
        /// Builds ANY variable IN the docKey property SATISFIES the given element test.
        /// </summary>
        static IExpression _GetArrayExpression(this SearchInfo sInfo, string variable, IExpression satisfies)
        {
            return ArrayExpression.Any(ArrayExpression.Variable(variable)).In(sInfo.GetPropertyExpression()).Satisfies(satisfies);
        }

        /// <summary>
        /// Returns the <see cref="IExpression"/> that the stored URI property value is equal to the specified <paramref name="value"/>.
        /// </summary>
        public static IExpression GetUriEqualExpression(this SearchInfo sInfo, string value, string key)
        {
            // Only the scheme is lower-cased; the location is compared as SplitUri returns it. A
            // value without a scheme yields null, leaving the caller to use the ordinary
            // comparison.
            var parts = value.SplitUri();
            if(parts.scheme != null)
            {
                var (scKey, resKey) = key.GetUriPropertyKeys();
                var scEq = sInfo.GetPropertyExpression(scKey).EqualTo(Expression.String(parts.scheme.ToLower()));
                var resEq = sInfo.GetPropertyExpression(resKey).EqualTo(Expression.String(parts.location));
                return scEq.And(resEq);
            }
            return null;
        }
    }
}
