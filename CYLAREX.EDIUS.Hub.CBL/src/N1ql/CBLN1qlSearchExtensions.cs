/*
 * Translates search requests into N1ql expression trees, ordering clauses and group-by column
 * lists. For each field it asks an IN1qlSearchInfoProvider for the schema, the derived keys and
 * any provider-specific expression. ToExpression recurses through Condition, Combination and Unary
 * operations. A Combination first has its full-text children merged by _ReplaceFTS, and each
 * Condition goes to the provider's special expression or to ConditionToExpression.
 * ConditionToExpression tries composite types before a generic scalar path, and
 * GetCompareExpression supplies the matching comparison and sort operand. Translation can change
 * the request: filtered values, merged children and inherited units are written back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.N1ql;
using CYLAREX.EDIUS.Hub.Search;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL.N1ql
{
    public static class CBLN1qlSearchExtensions
    {
        /// <summary>
        /// Converts one JSON scalar into a typed constant, taking the numeric width from the
        /// field's schema type so the constant matches how the property is stored. With no schema
        /// or another type, a number whose raw text holds a '.' becomes a Double and any other is
        /// read as a Long: "3.5" gives Double 3.5 and "42" gives Long 42. Strings become dates only
        /// for DateTime fields. Null, arrays and objects raise InvalidArg, naming the schema key
        /// and type.
        /// </summary>
        private static IN1qlExpr _SimpleConstValueExpression(JsonElement value, N1qlSearchInfo sInfo) => value.ValueKind switch
        {
            JsonValueKind.Number => (sInfo.schema?.type) switch
            {
                SearchDataType.Int32 or SearchDataType.Int32Array => N1qlExpr.Int(value.GetInt32()),
                SearchDataType.UInt32 or SearchDataType.UInt32Array => N1qlExpr.Long(value.GetUInt32()),
                SearchDataType.Int64 or SearchDataType.Int64Array => N1qlExpr.Long(value.GetInt64()),
                SearchDataType.UInt64 or SearchDataType.UInt64Array => N1qlExpr.Long(value.GetUInt64().UInt64_to_ConstValue()),
                SearchDataType.Double or SearchDataType.DoubleArray => N1qlExpr.Double(value.GetDouble()),
                _ => value.GetRawText().Contains('.') ? N1qlExpr.Double(value.GetDouble()) : N1qlExpr.Long(value.GetInt64()), 
            },
            JsonValueKind.String => (sInfo.schema?.type) switch
            {
                SearchDataType.DateTime or SearchDataType.DateTimeArray => N1qlExpr.Date(value.ToDateTimeOffsetAsUTC()),
                _ => N1qlExpr.String(value.GetString()), 
            },
            JsonValueKind.True => N1qlExpr.Boolean(true),
            JsonValueKind.False => N1qlExpr.Boolean(false),
            _ => throw new EHubException(EHubError.InvalidArg, $"Not a valid value format of '{sInfo.schema?.key}' (type='{sInfo.schema?.type}')."),
        };

        /// <summary>
        /// Builds a typed array constant for whole-array Eq and Ne against array fields. Each
        /// element is read with the getter for the schema's element type, so an element of another
        /// JSON kind makes JsonElement throw InvalidOperationException. A non-array value, a
        /// missing schema or an array type not listed below falls through to the InvalidArg
        /// exception at the end.
        /// </summary>
        private static IN1qlExpr _ArrayConstValueExpression(JsonElement value, N1qlSearchInfo sInfo)
        {
            if (value.ValueKind == JsonValueKind.Array)
            {
                switch (sInfo.schema?.type)
                {
                    case SearchDataType.Int32Array:
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetInt32()).ToArray());
                    case SearchDataType.UInt32Array:
                        // UInt32 elements are widened to long, as the scalar path does with
                        // N1qlExpr.Long, so both paths produce the same constant type.
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => (long)elem.GetUInt32()).ToArray());
                    case SearchDataType.Int64Array:
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetInt64()).ToArray());
                    case SearchDataType.UInt64Array:
                        // Elements pass through UInt64_to_ConstValue, the same mapping the scalar
                        // UInt64 case uses, so array and scalar comparisons agree.
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetUInt64().UInt64_to_ConstValue()).ToArray());
                    case SearchDataType.StringArray:
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetString()).ToArray());
                    case SearchDataType.BooleanArray:
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetBoolean()).ToArray());
                    case SearchDataType.DoubleArray:
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.GetDouble()).ToArray());
                    case SearchDataType.DateTimeArray:
                        // Dates are converted to UTC, like scalar DateTime constants.
                        return N1qlExpr.Array(value.EnumerateArray().Select(elem => elem.ToDateTimeOffsetAsUTC()).ToArray());
                    default:
                        // TimeCode, Position, Range, Fraction and Size arrays are not listed, so
                        // they reach the exception below.
                        break;
                }
            }
            throw new EHubException(EHubError.InvalidArg, $"Not a valid value format of '{sInfo.schema?.key}' (type='{sInfo.schema?.type}').");
        }

        /// <summary>
        /// Turns a full-text condition into a match call on the field's index, scoped by the
        /// database alias. ConditionToExpression sends Eq and StartsWith here when the schema is
        /// full text, and the merged Eq condition from _ReplaceFTS also arrives here. Example:
        /// value "cat" with StartsWith gives query "cat*", and with Eq just "cat".
        /// </summary>
        private static IN1qlExpr _FullTextSearch(this Condition cond, N1qlSearchInfo sInfo)
        {
            // FullTextPrefix appends '*' so the match query searches by prefix.
            var postfix = cond.ope == Operator.StartsWith ? "*" : "";

            if (cond.value.ValueKind == JsonValueKind.String)
            {
                var query = cond.value.GetString() + postfix;
                return N1qlFullTextFunction.Match(sInfo.indexName, sInfo.dbAlias, query);
            }

           // Any non-string value, including null or a number, is rejected with InvalidArg.
           throw new EHubException(EHubError.InvalidArg, "Not a valid value format of '" + sInfo.schema?.key + "'.");
        }

        /// <summary>
        /// Maps the six comparison operators onto the expression builder. Any other operator, such
        /// as In or Contains, throws an ArgumentException with no message. The generic fallback at
        /// the end of ConditionToExpression passes unhandled operators straight here.
        /// </summary>
        public static IN1qlExpr Operate(this IN1qlExpr exp1, Operator ope, IN1qlExpr exp2) => ope switch
        {
            Operator.Eq => exp1.EqualTo(exp2),
            Operator.Ne => exp1.NotEqualTo(exp2),
            Operator.Lt => exp1.LessThan(exp2),
            Operator.Lte => exp1.LessThanOrEqualTo(exp2),
            Operator.Gt => exp1.GreaterThan(exp2),
            Operator.Gte => exp1.GreaterThanOrEqualTo(exp2),
            _ => throw new ArgumentException(),
        };

        /// <summary>
        /// Entry point for one Condition. It resolves the field's search info by name, then lets
        /// the provider supply a field-specific expression before the generic translation runs.
        /// </summary>
        private static IN1qlExpr _ConditionToExpression(this Condition cond, IN1qlSearchInfoProvider provider)
        {
            var sInfo = provider.GetSearchInfo(cond.name);

            var special = provider.GetSpecialConditionExpression(sInfo, cond);

            // A provider-specific expression, when present, replaces the generic translation.
            return special ?? cond.ConditionToExpression(sInfo, provider);
        }

        /// <summary>
        /// Translates one condition in stages, and the first stage that returns wins. Composite
        /// types are handled only when the value is a JSON object, or for TimeCode with In and an
        /// array value. If a composite branch finds no match for the operator or value, control
        /// falls through to the generic path. That path resolves exactness, filters the value,
        /// tries the URI form, handles array values and finally switches on the operator.
        /// </summary>
        public static IN1qlExpr ConditionToExpression(this Condition cond, N1qlSearchInfo sInfo, IN1qlSearchInfoProvider provider)
        {
            // array comparison optimization
            if (cond.value.ValueKind == JsonValueKind.Array && cond.ope == Operator.In && sInfo.schema?.type == SearchDataType.TimeCode)
            {
                // Each element is decoded separately, so one malformed timecode fails the whole In
                // list.
                var exprs = cond.value.EnumerateArray().Select(elem =>
                {
                    // Text values are decoded as timecodes. Item1 of the search-string pair is
                    // used for equality and Item2 for ordered comparison.
                    var tc = elem.JsonElementTo<TimeCode>()!;
                    return N1qlExpr.String(tc.ToSearchString().Item1);
                });
                // The field matches when its equality text equals any listed timecode. Example:
                // two timecodes in the array give an IN list of two strings.
                return sInfo.GetPropertyExpression().In(exprs.ToArray());
            }
            else if (cond.value.ValueKind == JsonValueKind.Object)
            {
                // An object value that none of the branches below handles continues to the generic
                // path, which has no object handling of its own.
                if (sInfo.schema?.type == SearchDataType.TimeCode)
                {
                    var tc = cond.value.JsonElementTo<TimeCode>()!;
                    var pair = tc.ToSearchString();
                    // Operators that are neither equivalence nor comparison leave this branch
                    // without returning and reach the generic path.
                    if (cond.ope.IsEquivalence())
                    {
                        return sInfo.GetPropertyExpression().Operate(cond.ope, N1qlExpr.String(pair.Item1));
                    }
                    else if (cond.ope.IsComparison())
                    {
                        // Ordered comparisons use the ":comp" property instead of the plain text
                        // key.
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, N1qlExpr.String(pair.Item2));
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.TimeCodeArray)
                {
                    // Only Contains is handled for timecode arrays; other operators fall to the
                    // generic path.
                    if (cond.ope == Operator.Contains)
                    {
                        var tc = cond.value.JsonElementTo<TimeCode>()!;
                        var pair = tc.ToSearchString();
                        // Only the equality text (Item1) is compared through the prefixed
                        // variable, so ordered comparisons over timecode arrays are not built
                        // here.
                        var eq = N1qlArrayExpr.Variable(CBL.Search.CBLSearchExtensions.AddArrayElementPrefix("x")).EqualTo(N1qlExpr.String(pair.Item1));
                        // The variable "x" must match the prefixed name used inside the satisfies
                        // expression.
                        return sInfo._GetArrayExpression("x", eq);
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.Position)
                {
                    var pos = cond.value.JsonElementTo<Position>()!;
                    if (cond.ope.IsEquivalence())
                    {
                        // The stored keys are derived from docKey. A null result, when the
                        // position has neither an incalc nor a microsecond value, drops through to
                        // the generic path.
                        var equivalence = sInfo._GetPositionEquivalenceExpression(pos, cond.ope, sInfo.docKey);
                        if (equivalence != null)
                        {
                            return equivalence;
                        }
                    }
                    else if (cond.ope.IsComparison())
                    {
                        // Ordered comparisons use the microsecond value. GetCompareExpression
                        // reads it from the third position key, the same isample key that equality
                        // uses.
                        var pms = pos.GetPositionMicroSec();
                        if (pms != null)
                        {
                            return provider.GetCompareExpression(sInfo).Operate(cond.ope, N1qlExpr.Long(pms.Value));
                        }
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.PositionArray)
                {
                    if (cond.ope == Operator.Contains)
                    {
                        var pos = cond.value.JsonElementTo<Position>()!;
                        // The array form matches incalc against sample, or microseconds against
                        // isample, inside the satisfies expression. A null result means the
                        // position has neither value, and the condition falls through.
                        var eq = _GetPositionEquivalenceArrayExpression(pos, CBL.Search.CBLSearchExtensions.AddArrayElementPrefix("x"));
                        if (eq != null)
                        {
                            return sInfo._GetArrayExpression("x", eq);
                        }
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.Range)
                {
                    var rng = cond.value.JsonElementTo<Range>()!;
                    if (cond.ope.IsEquivalence())
                    {
                        // In-point and duration are matched together. A range without an in-point
                        // gives null and falls through.
                        var equivalence = sInfo._GetRangeEquivalenceExpression(rng, cond.ope);
                        if (equivalence != null)
                        {
                            return equivalence;
                        }
                    }
                    else if (cond.ope == Operator.Overlapped)
                    {
                        // The null-forgiving operator assumes an in-point is present. The overlap
                        // test is built only when the in-point converts to microseconds.
                        var pms = rng.inPoint!.GetPositionMicroSec();
                        if (pms != null)
                        {
                            // Query end = in-point plus duration, or plus 1 when there is no
                            // duration, in the in-point's unit. Example: inPoint.pos 100 with
                            // duration 50 gives end 150; with no duration it gives 101.
                            var endPos = new Position() { pos = rng.inPoint.pos + (rng.duration?.pos ?? 1), unit = rng.inPoint?.unit };
                            // The end position reuses the in-point's unit, so endPms is assumed to
                            // convert whenever pms did.
                            var endPms = endPos.GetPositionMicroSec();
                            // Start and end come from the microsecond component (Item3) of the
                            // stored in-point and of the third range key.
                            var keys = sInfo.docKey.GetRangePropertyKeys();
                            var start = sInfo.GetPropertyExpression(keys.Item1.GetPositionPropertyKeys().Item3);
                            var end = sInfo.GetPropertyExpression(keys.Item3.GetPositionPropertyKeys().Item3);
                            var first = N1qlExpr.Long(pms.Value);
                            var second = N1qlExpr.Long(endPms!.Value);
                            // Strict comparisons on both sides make this a half-open overlap test:
                            // stored end > query start and query end > stored start. A stored
                            // range ending exactly at 100 does not overlap a query starting at
                            // 100.
                            return end.GreaterThan(first).And(second.GreaterThan(start));
                        }
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.RangeArray)
                {
                    if (cond.ope == Operator.Contains)
                    {
                        var rng = cond.value.JsonElementTo<Range>()!;
                        // Range arrays support only Contains, which matches the in-point and
                        // duration of some element.
                        var eq = _GetRangeEquivalenceArrayExpression(rng, CBL.Search.CBLSearchExtensions.AddArrayElementPrefix("x"));
                        if (eq != null)
                        {
                            return sInfo._GetArrayExpression("x", eq);
                        }
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.Fraction)
                {
                    // A query denominator of 0 makes the comparison constant infinite or NaN under
                    // double division: 1/0 gives positive infinity. Equivalence uses
                    // cross-multiplication and needs no division.
                    var fr = cond.value.JsonElementTo<LongFraction>()!;
                    if (cond.ope.IsEquivalence())
                    {
                        // Fraction equivalence never returns null, so a Fraction Eq or Ne always
                        // ends in this branch.
                        return sInfo._GetFractionEquivalenceExpression(fr, cond.ope);
                    }
                    else if (cond.ope.IsComparison())
                    {
                        // Fraction comparisons use the double quotient, so they match the
                        // expression built in GetCompareExpression for Fraction.
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, N1qlExpr.Double(fr.numerator / (double)fr.denominator));
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.FractionArray)
                {
                    if (cond.ope == Operator.Contains)
                    {
                        var fr = cond.value.JsonElementTo<LongFraction>()!;
                        var eq = _GetFractionEquivalenceArrayExpression(fr, CBL.Search.CBLSearchExtensions.AddArrayElementPrefix("x"));
                        // Unlike the Position and Range array cases, this result is never null, so
                        // Contains on a fraction array always returns here.
                        return sInfo._GetArrayExpression("x", eq);
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.Size)
                {
                    // Width and height are stored as two properties named by
                    // GetFrameSizePropertyKeys, with Item1 as width and Item2 as height.
                    var fs = cond.value.JsonElementTo<FrameSize>()!;
                    var keys = sInfo.docKey.GetFrameSizePropertyKeys();
                    if (cond.ope == Operator.Eq)
                    {
                        // Equality needs both dimensions: 1920x1080 matches only when width 1920
                        // and height 1080 are both stored.
                        var eqw = sInfo.GetPropertyExpression(keys.Item1).EqualTo(N1qlExpr.Long(fs.width));
                        var eqh = sInfo.GetPropertyExpression(keys.Item2).EqualTo(N1qlExpr.Long(fs.height));
                        return eqw.And(eqh);
                    }
                    else if (cond.ope == Operator.Ne)
                    {
                        var nqw = sInfo.GetPropertyExpression(keys.Item1).NotEqualTo(N1qlExpr.Long(fs.width));
                        var nqh = sInfo.GetPropertyExpression(keys.Item2).NotEqualTo(N1qlExpr.Long(fs.height));
                        // Frame sizes differ when either dimension differs, the negation of width
                        // AND height both equal.
                        return nqw.Or(nqh);
                    }
                    else if (cond.ope.IsComparison())
                    {
                        // Ordering of frame sizes is by area. Example: 1920x1080 compares as
                        // 2073600.
                        return provider.GetCompareExpression(sInfo).Operate(cond.ope, N1qlExpr.Long(fs.width * fs.height));
                    }
                }
                else if (sInfo.schema?.type == SearchDataType.SizeArray)
                {
                    if (cond.ope == Operator.Contains)
                    {
                        // Keys derive from the prefixed variable name, so the satisfies test reads
                        // each element's width and height.
                        var keys = "x".AddArrayElementPrefix().GetFrameSizePropertyKeys();
                        var fs = cond.value.JsonElementTo<FrameSize>()!;
                        var eqw = N1qlArrayExpr.Variable(keys.Item1).EqualTo(N1qlExpr.Long(fs.width));
                        var eqh = N1qlArrayExpr.Variable(keys.Item2).EqualTo(N1qlExpr.Long(fs.height));
                        // An element matches only when its width and height both match.
                        return sInfo._GetArrayExpression("x", eqw.And(eqh));
                    }
                }
            }

            // other conditions
            var (e, exact) = provider.GetPropertyExpression(sInfo, cond.exactMatch);

            // Writing the filtered value back changes the caller's Condition object, so later
            // steps, and any reuse of the same Condition, see the filtered text. Number or boolean
            // array elements make GetString throw InvalidOperationException.
            if (!exact)
            {
                // apply filter
                if (cond.value.ValueKind == JsonValueKind.Array)
                {
                    // In non-exact mode the property is the not-exact key, so the values get the
                    // same filter before comparison.
                    cond.value = cond.value.EnumerateArray().Select(elem => elem.GetString().ApplyFilter()).ObjectToJsonElement();
                }
                else if (cond.value.ValueKind == JsonValueKind.String)
                {
                    var str = cond.value.GetString()!;
                    // The filtered string is wrapped back into a JsonElement, so the steps below
                    // still read it from cond.value.
                    cond.value = str.ApplyFilter().ObjectToJsonElement();
                }
            }

            // URI match optimization
            if (exact && sInfo.schema?.isUri == true && (cond.ope == Operator.Eq || cond.ope == Operator.Ne))
            {
                // The value is read as a string; a number or object value makes GetString throw
                // InvalidOperationException.
                var value = cond.value.GetString()!;
                // The URI is matched as a scheme key plus a path key rather than as the whole
                // text.
                var uriQuery = sInfo.GetUriEqualExpression(value, sInfo.docKey);
                if (uriQuery != null)
                {
                    if (cond.ope == Operator.Ne)
                    {
                        // Ne negates the whole scheme-and-path conjunction, so a differing scheme
                        // or a differing path satisfies it.
                        return N1qlExpr.Not(uriQuery);
                    }
                    return uriQuery;
                }
            }

            // for array
            if (cond.value.ValueKind == JsonValueKind.Array)
            {
                // An array value against an array field supports only whole-array Eq and Ne; other
                // operators skip to the switch below.
                if (sInfo.schema?.isArray == true)
                {
                    if (cond.ope == Operator.Eq || cond.ope == Operator.Ne)
                    {
                        return e.Operate(cond.ope, _ArrayConstValueExpression(cond.value, sInfo));
                    }
                }
                else if (cond.ope == Operator.In)
                {
                    // For a scalar field, In converts each element with the field's scalar type.
                    // Example: an Int32 field with [1, 2] gives the property IN [Int(1), Int(2)].
                    var exprs = cond.value.EnumerateArray().Select(elem => _SimpleConstValueExpression(elem, sInfo));
                    return e.In(exprs.ToArray());
                }
            }

            // Arm order matters: the full-text arms must precede the plain string arms, or Eq and
            // StartsWith on full-text fields would become ordinary comparisons. Exists needs a
            // JSON boolean, with true testing presence and false testing absence. StartsWith on
            // plain strings is a range from the value to the value plus U+FFF0. Any other Exists
            // value, and any operator with no arm, reaches the last arm, which converts the value
            // and then calls Operate.
            return cond.ope switch
            {
                Operator.Eq when sInfo.schema?.isFullText == true => cond._FullTextSearch(sInfo),
                Operator.Exists when cond.value.ValueKind == JsonValueKind.True || cond.value.ValueKind == JsonValueKind.False =>
                    provider.GetExistsExpression(sInfo, cond.value.ValueKind == JsonValueKind.True)!,
                Operator.Contains when sInfo.schema?.isArray == true => N1qlArrayFunction.Contains(e, _SimpleConstValueExpression(cond.value, sInfo)),
                Operator.Contains when cond.value.ValueKind == JsonValueKind.String => N1qlFunction.Contains(e, N1qlExpr.String(cond.value.GetString()!)),
                Operator.StartsWith when sInfo.schema?.isFullText == true => cond._FullTextSearch(sInfo),
                Operator.StartsWith when cond.value.ValueKind == JsonValueKind.String =>
                    e.Between(N1qlExpr.String(cond.value.GetString()!), N1qlExpr.String(cond.value.GetString() + "\uFFF0"), false),
                Operator.EndsWith when cond.value.ValueKind == JsonValueKind.String => e.Like(N1qlExpr.String('%' + cond.value.GetString()!), false),
                _ => e.Operate(cond.ope, _SimpleConstValueExpression(cond.value, sInfo)),
            };
        }

        /// <summary>
        /// Merges the full-text conditions directly under a combination into one match condition.
        /// It returns an expression only for an Or combination. Under And it rewrites comb.children
        /// and returns null, which also happens when there are no full-text children, so the caller
        /// continues with normal translation. ftsConditions is a lazy query, so each Any, First,
        /// All, Select and Except call re-runs the provider lookups.
        /// </summary>
        private static IN1qlExpr _ReplaceFTS(this Combination comb, IN1qlSearchInfoProvider provider)
        {
            var ftsConditions = comb.children.Select(x => 
            {
                if (x is Condition condition)
                {
                    var sInfo = provider.GetSearchInfo(condition.name);
                    if (sInfo.schema?.isFullText == true)
                    {
                        return condition;
                    }
                }
                return null;
            }).Where(x => x != null);

            if (ftsConditions.Any())
            {
                // The first full-text child's field name becomes the merged condition's field.
                var name = ftsConditions.First()!.name;

                // Only one full-text field is allowed per combination, because the merged
                // conditions become a single index match.
                if (!ftsConditions.All(x => x!.name == name))
                {
                    throw new EHubException(EHubError.InvalidArg, "Different full text search operations cannot be specified in a query.");
                }

                // Any combination operator other than And is spelled OR in the query. For
                // operators other than And and Or, the query is built but neither branch below
                // uses it, and null is returned. Each merged value must be a JSON string, because
                // GetString throws InvalidOperationException for numbers or objects.
                var op = comb.ope == Operator.And ? "AND" : "OR";
                // All full-text conditions merge into one match query joined by the combination's
                // operator. Example: "cat" EqualTo and "dog" FullTextPrefix under And give "cat
                // AND dog*".
                var query = ftsConditions.Select(x => x!.value.GetString()! + (x.ope == Operator.StartsWith ? "*" : "")).Aggregate((q, x) => q + ' ' + op + ' ' + x);
 
                // The merged query is wrapped as an Eq condition, so _ConditionToExpression sends
                // it to _FullTextSearch unless the provider supplies a special expression.
                var newCond = new Condition { name = name, ope = Operator.Eq, value = query.ObjectToJsonElement() };
                // Except keeps the non-full-text children in order and, being a set operation,
                // also drops repeats of the same child.
                var others = comb.children.Except(ftsConditions);

                if (comb.ope == Operator.And)
                {
                    // Under And, the merged condition goes first and the other children are kept.
                    // Returning null then lets the caller build the combination from the replaced
                    // children.
                    comb.children = (new Condition[] { newCond }).Concat(others).ToList();
                }
                else if (comb.ope == Operator.Or)
                {
                    // Under Or, a full-text match cannot be mixed with ordinary conditions, so
                    // only a pure full-text Or is accepted.
                    if (others.Any())
                    {
                        throw new EHubException(EHubError.InvalidArg, "Full text search operations cannot be combined with others by 'or'.");
                    }
                    // The Or case is translated at once, and the provider still gets the first
                    // chance at a special expression for the merged condition.
                    return _ConditionToExpression(newCond, provider);
                }
            }
            return null;
        }

        /// <summary>
        /// Recursively translates the operation tree. Conditions go through the provider-aware
        /// path, combinations join their translated children, and Unary supports only Not. These
        /// cases fall to the InvalidArg exception at the end: combinations with an operator other
        /// than And or Or, unary operators other than Not, and other operation kinds whose operator
        /// is not All.
        /// </summary>
        private static IN1qlExpr _ToExpression(this Operation operation, IN1qlSearchInfoProvider provider)
        {
            if (operation is Condition condition)
            {
                return _ConditionToExpression(condition, provider);
            }
            else if (operation is Combination combination)
            {
                // This may rewrite combination.children in place, so the child count and list
                // below are read after the merge. Example: an And holding one full-text condition
                // becomes a one-child list and is unwrapped below.
                var fts = combination._ReplaceFTS(provider);
                if (fts != null)
                {
                    return fts;
                }

                // A single-child combination is unwrapped, so no And or Or wrapper is added.
                if (combination.children.Count == 1)
                {
                    return _ToExpression(combination.children[0], provider);
                }

                // The Select is lazy; the children are translated only when SafeAnd or SafeOr
                // enumerates it.
                var exprs = combination.children.Select(x => _ToExpression(x, provider));

                IN1qlExpr? e = null;
                if (combination.ope == Operator.And)
                {
                    e = N1qlExpr.SafeAnd(exprs);
                }
                else if (combination.ope == Operator.Or)
                {
                    e = N1qlExpr.SafeOr(exprs);
                }
                
                if (e != null)
                {
                    return e;
                }
            }
            else if (operation is Unary unary)
            {
                if (unary.ope == Operator.Not)
                {
                    // A child whose operator is All yields null, which is passed to Not as is.
                    var expr = _ToExpression(unary.child, provider);
                    return N1qlExpr.Not(expr);
                }
            }
            else if (operation.ope == Operator.All)
            {
                // An Empty operation yields null, meaning no filter.
                return null!;
            }

            throw new EHubException(EHubError.InvalidArg, $"Not a valid operation format of '{operation.ope}'.");
        }

        // interface
        public static IN1qlExpr ToExpression(this Operation? operation, IN1qlSearchInfoProvider provider)
        {
            // no condition
            if (operation == null)
            {
                // A null operation means no filter and returns null.
                return null!;
            }

            return operation._ToExpression(provider);
        }

        /// <summary>
        /// Builds one ordering per sort key, using the same expression that comparisons use, so
        /// sorting agrees with filtering: timecodes sort by their :comp property, fractions by
        /// quotient and sizes by area. A null list gives a null array rather than an empty one.
        /// </summary>
        public static IN1qlOrdering[] ToOrdering(this IList<OrderBy>? orderBy, IN1qlSearchInfoProvider provider)
        {
            var ord = orderBy?.Select(x =>
            {
                var sInfo = provider.GetSearchInfo(x.key);
                // Only an explicit false rejects a key; a missing schema is allowed.
                if (sInfo.schema?.isSortable == false)
                {
                    throw new EHubException(EHubError.InvalidArg, $"'{sInfo.schema?.key}' is not sortable (type='{sInfo.schema?.type}').");
                }

                // GetCompareExpression is called without an exactness override, so scalar fields
                // sort on the key chosen by the schema default.
                var expr = provider.GetSpecialCompareExpression(sInfo, null) ?? GetCompareExpression(provider, sInfo);
                var order = N1qlOrdering.Expression(expr);
                if (x.direction == Direction.Asc) return order.Ascending();
                if (x.direction == Direction.Desc) return order.Descending();

                // A direction other than Ascending or Descending yields a null entry.
                return null;
            });

            // ToArray runs the lazy Select, so an unsortable key throws only here.
            return ord?.ToArray()!;
        }

        /// <summary>
        /// Expands each group-by field into the stored columns to group on, in field order. The
        /// column count per field must match what ReturnGroupBy reads back: one for tags and plain
        /// fields, and two for fractions (numerator, denominator) and for sizes (width, height).
        /// Array, timecode, position and range fields are rejected.
        /// </summary>
        public static GroupByInfo[] FlattenGroupBy(this IList<string> groupBy, IN1qlSearchInfoProvider provider)
        {
            var gbys = groupBy.Select(x => 
            {
                var sInfo = provider.GetSearchInfo(x);
                // The provider's group info takes precedence, and the default uses the alias-based
                // expressions.
                var gInfo = provider.GetSpecialGroupInfo(sInfo) ?? new GroupInfo { GetExistExpression = GroupInfo.GetDefaultExistExpression(sInfo.dbAlias), GetGroupByExpression = GroupInfo.GetDefaultGroupByExpression(sInfo.dbAlias) };

                if (sInfo.schema?.isTag == true)
                {
                    // Tags group by their position key alone.
                    var (tPos, _) = sInfo.docKey.GetTagPropertyKeys();
                    return new GroupByInfo[] { new GroupByInfo(gInfo, tPos) };
                }
                if (sInfo.schema?.type == SearchDataType.Fraction)
                {
                    var (fNum, fDen, _) = sInfo.docKey.GetFractionPropertyKeys();
                    return new GroupByInfo[] { new GroupByInfo(gInfo, fNum), new GroupByInfo(gInfo, fDen) };
                }
                if (sInfo.schema?.type == SearchDataType.Size)
                {
                    var (fW, fH) = sInfo.docKey.GetFrameSizePropertyKeys();
                    return new GroupByInfo[] { new GroupByInfo(gInfo, fW), new GroupByInfo(gInfo, fH) };
                }
                if (sInfo.schema?.isArray == true || sInfo.schema?.type == SearchDataType.TimeCode || sInfo.schema?.type == SearchDataType.Position || sInfo.schema?.type == SearchDataType.Range)
                {
                    throw new EHubException(EHubError.InvalidArg, $"Not supported to group by '{sInfo.schema?.key}' (type='{sInfo.schema?.type}').");
                }
                
                // Only the out key is used here; the returned expression is discarded.
                provider.GetSpecialPropertyExpression(sInfo, out var specKey);

                // A provider key, when one is returned, replaces docKey, so grouping reads the
                // same property that conditions use.
                return new GroupByInfo[] { new GroupByInfo(gInfo, specKey ?? sInfo.docKey) };
            });

            // SelectMany keeps the field order and the order of columns within each field.
            return gbys.SelectMany(x => x).ToArray();
        }

        /// <summary>
        /// Converts one grouped row back into JSON values, one per requested field. Example: fields
        /// ["rate", "name"], with rate a Fraction, and row [30000, 1001, "clip"] read indexes 0 and
        /// 1 into LongFraction 30000/1001 and index 2 as "clip".
        /// </summary>
        public static JsonElement[] ReturnGroupBy(this IList<string> groupBy, object[] values, IN1qlSearchInfoProvider provider)
        {
            // The counter is shared by the lazy Select and advances once per output column.
            // Fraction and FrameSize take two values each, the same layout FlattenGroupBy emits.
            // The branches here must stay aligned with it, and the sequence must be enumerated
            // only once.
            var i = 0;
            var vals = groupBy.Select(x => 
            {
                var sInfo = provider.GetSearchInfo(x);
                if (sInfo.schema?.type == SearchDataType.UInt64)
                {
                    // UInt64 values are expected as boxed longs; another boxed type makes the cast
                    // throw InvalidCastException.
                    var val = values[i++];
                    if (val == null) return null;
                    // Undoes the UInt64_to_ConstValue mapping applied when the BigInteger value
                    // was stored or filtered.
                    return (object)CBL.Search.CBLSearchExtensions.UInt64_from_ConstValue((long)val);
                }
                else if (sInfo.schema?.type == SearchDataType.DateTime)
                {
                    var val = values[i++];
                    if (val == null) return null;
                    // Grouped dates come back as strings and are returned in UTC.
                    return (object)DateTimeOffset.Parse((string)val).UtcDateTime;
                }
                else if (sInfo.schema?.type == SearchDataType.Fraction)
                {
                    var val1 = values[i++];
                    var val2 = values[i++];
                    // Both values are consumed before the null check, so a null numerator still
                    // advances the counter by two and later fields stay aligned.
                    if (val1 == null || val2 == null) return null;
                    // The casts unbox longs; any other boxed numeric type throws
                    // InvalidCastException.
                    return (object)new LongFraction { numerator = (long)val1, denominator = (long)val2 };
                }
                else if (sInfo.schema?.type == SearchDataType.Size)
                {
                    var val1 = values[i++];
                    var val2 = values[i++];
                    if (val1 == null || val2 == null) return null;
                    // Grouped integers arrive as long, so they are unboxed to long before
                    // narrowing to int.
                    return (object)new FrameSize { width = (int)(long)val1, height = (int)(long)val2 };
                }
                else
                {
                    // Other types are returned as stored and take one column.
                    return (object)values[i++];
                }
            });
            var elems = vals.Select(x => x.ObjectToJsonElement());
            // ToArray enumerates the sequence once, and that is when the counter runs.
            return elems.ToArray()!;
        }

        /// <summary>
        /// Property expression for the field's own docKey under its alias.
        /// </summary>
        public static IN1qlExpr GetPropertyExpression(this N1qlSearchInfo sInfo) 
            => N1qlExtensions.ToN1qlPropExpr(sInfo.docKey, sInfo.dbAlias);

        /// <summary>
        /// Reads any derived key under the same alias; a null sInfo gives a null alias instead of
        /// throwing.
        /// </summary>
        public static IN1qlExpr GetPropertyExpression(this N1qlSearchInfo sInfo, string property)
            => N1qlExtensions.ToN1qlPropExpr(property, sInfo?.dbAlias);

        /// <summary>
        /// Decides whether the condition uses the exact key or the not-exact key, and returns that
        /// choice with the expression. Example: a selectable field with default true and override
        /// false uses GetNotExactKey(docKey) and returns false. A non-selectable field returns true
        /// whatever the override.
        /// </summary>
        public static (IN1qlExpr, bool) GetPropertyExpression(this IN1qlSearchInfoProvider provider, N1qlSearchInfo sInfo, bool? overrideExactMatch)
        {
            var exactMatch = true;
            if (sInfo.schema?.isExactMatchSelectable == true)
            {
                // The request can override exactness only when the schema allows a choice;
                // otherwise matching is always exact.
                exactMatch = overrideExactMatch ?? (sInfo.schema?.defaultExactMatch ?? false);
            }

            // A provider expression replaces the key choice, but the exactness flag is still
            // returned, so ConditionToExpression still filters values when it is false.
            var expr = provider.GetSpecialPropertyExpression(sInfo, out _) 
                    ?? sInfo.GetPropertyExpression(exactMatch ? sInfo.docKey : sInfo.docKey.GetNotExactKey());

            return (expr, exactMatch);
        }

        /// <summary>
        /// Supplies the operand for ordered comparisons and sorting. Composite types map to one
        /// derived number: the third position key for positions, the in-point's third position key
        /// for ranges, the quotient for fractions and width times height for sizes. Scalar types
        /// honour exactness, and other types, such as arrays, use the plain docKey.
        /// </summary>
        public static IN1qlExpr GetCompareExpression(this IN1qlSearchInfoProvider provider, N1qlSearchInfo sInfo, bool? overrideExactMatch = null)
        {
            switch (sInfo.schema?.type)
            {
                // Text ordering uses the companion ":comp" property.
                case SearchDataType.TimeCode: return sInfo.GetPropertyExpression(sInfo.docKey + ":comp");
                case SearchDataType.Position:
                    {
                        var (_, _, expr) = sInfo.docKey.GetPositionPropertyKeys();
                        return sInfo.GetPropertyExpression(expr);
                    }
                case SearchDataType.Range:
                    {
                        // Item1 of the range keys is the in-point, so ranges order by their start.
                        var (keya, _, _) = sInfo.docKey.GetRangePropertyKeys();
                        var (_, _, epos) = keya.GetPositionPropertyKeys();
                        return sInfo.GetPropertyExpression(epos);
                    }
                case SearchDataType.Fraction:
                    {
                        var (fNum, fDen, _) = sInfo.docKey.GetFractionPropertyKeys();
                        // Multiplying by 1.0 first forces floating-point division. Example:
                        // 30000/1001 gives about 29.97, not the integer 29.
                        return N1qlExpr.Double(1.0).Multiply(sInfo.GetPropertyExpression(fNum)).Divide(sInfo.GetPropertyExpression(fDen));
                    }
                case SearchDataType.Size:
                    {
                        var (fW, fH) = sInfo.docKey.GetFrameSizePropertyKeys();
                        return sInfo.GetPropertyExpression(fW).Multiply(sInfo.GetPropertyExpression(fH));
                    }
                case SearchDataType.Int32:
                case SearchDataType.Int64:
                case SearchDataType.UInt32:
                case SearchDataType.UInt64:
                case SearchDataType.String:
                case SearchDataType.Boolean:
                case SearchDataType.Double:
                case SearchDataType.DateTime:
                   // Scalar types can sort and compare on the not-exact key when the schema
                   // selects it.
                   return provider.GetPropertyExpression(sInfo, overrideExactMatch).Item1;
                default:
                   return sInfo.GetPropertyExpression();
            }
        }

        /// <summary>
        /// Returns a presence test for composite types, or one built on the provider's special
        /// property, and otherwise null so that GetExistsExpression falls back to the plain key.
        /// Position and Range return their own tests at once. Fraction and Size only choose the
        /// component, and the test is applied below.
        /// </summary>
        public static IN1qlExpr? GetSpecialExistsPropertyExpression(this IN1qlSearchInfoProvider provider, N1qlSearchInfo sInfo, bool exists)
        {
            IN1qlExpr? expr = null;
            switch (sInfo.schema?.type)
                {
                    case SearchDataType.Position: 
                        return sInfo._GetPositionExistsExpression(sInfo.docKey, exists);
                    case SearchDataType.Range: 
                        {
                            var (keya, _, _) = sInfo.docKey.GetRangePropertyKeys();
                            return sInfo._GetPositionExistsExpression(keya, exists); 
                        }
                    case SearchDataType.Fraction: 
                        {
                            var (fNum, _, _) = sInfo.docKey.GetFractionPropertyKeys();
                            expr = sInfo.GetPropertyExpression(fNum);
                            break;
                        }
                    case SearchDataType.Size:
                        {
                            var (fW, _) = sInfo.docKey.GetFrameSizePropertyKeys();
                            expr = sInfo.GetPropertyExpression(fW);
                            break;
                        }
                }

            // The provider is consulted only when no composite component was chosen.
            expr ??= provider.GetSpecialPropertyExpression(sInfo, out _);
            if (expr != null)
            {
                // Fraction and FrameSize presence is judged by a single component: the numerator
                // or the width.
                return exists ? expr.IsValued() : expr.IsNotValued();
            }

            return null;
        }

        /// <summary>
        /// Prefers the special or composite test, and otherwise tests the field's docKey directly.
        /// </summary>
        public static IN1qlExpr? GetExistsExpression(this IN1qlSearchInfoProvider provider, N1qlSearchInfo sInfo, bool exists)
        {
            var expr = provider.GetSpecialExistsPropertyExpression(sInfo, exists);
            if (expr != null)
            {
                return expr;
            }

            var natExpr = sInfo.GetPropertyExpression();
            if (natExpr != null)
            {
                return exists ? natExpr.IsValued() : natExpr.IsNotValued();
            }

            return null;
        }

        /// <summary>
        /// Presence looks at the incalc and sample keys; the third, microsecond key is not part of
        /// the test.
        /// </summary>
        private static IN1qlExpr _GetPositionExistsExpression(this N1qlSearchInfo sInfo, string key, bool exists)
        {
            var (incalc, sample, _) = key.GetPositionPropertyKeys();
            var ic = sInfo.GetPropertyExpression(incalc);
            var sp = sInfo.GetPropertyExpression(sample);
            // A position counts as present if either part is set, and as absent only when both are
            // missing.
            return exists ? ic.IsValued().Or(sp.IsValued()) : ic.IsNotValued().And(sp.IsNotValued());
        }

        /// <summary>
        /// Same test as _GetPositionExistsExpression, but on prefixed array variables for use
        /// inside a satisfies clause.
        /// </summary>
        private static IN1qlExpr _GetPositionExistsArrayExpression(string key, bool exists)
        {
            var (incalc, sample, _) = key.GetPositionPropertyKeys();
            var ic = N1qlArrayExpr.Variable(incalc);
            var sp = N1qlArrayExpr.Variable(sample);
            return exists ? ic.IsValued().Or(sp.IsValued()) : ic.IsNotValued().And(sp.IsNotValued());      
        }

        /// <summary>
        /// Matches a position by whichever form the query gives, trying incalc first and then
        /// microseconds. Ne is built as the exact negation of Eq by De Morgan: not (A and B)
        /// becomes not A or not B. With any other operator, or with neither form present, the
        /// result is null.
        /// </summary>
        private static IN1qlExpr? _GetPositionEquivalenceExpression(this N1qlSearchInfo sInfo, Position m, Operator ope, string key)
        {
            var (incalc, sample, isample) = key.GetPositionPropertyKeys();

            if (m.incalc != null)
            {
                if (ope == Operator.Eq)
                {
                    // An incalc value matches the sample property's text, and only where incalc
                    // itself is unset.
                    return sInfo.GetPropertyExpression(sample).EqualTo(N1qlExpr.String(m.incalc.ToString()!)).And(sInfo.GetPropertyExpression(incalc).IsNotValued());
                }
                else if (ope == Operator.Ne)
                {
                    return sInfo.GetPropertyExpression(sample).NotEqualTo(N1qlExpr.String(m.incalc.ToString()!)).Or(sInfo.GetPropertyExpression(incalc).IsValued());
                }
            }

            var pms = m.GetPositionMicroSec();
            if (pms != null)
            {
                if (ope == Operator.Eq)
                {
                    // A microsecond position matches the isample property, and only where sample
                    // is unset.
                    return sInfo.GetPropertyExpression(isample).EqualTo(N1qlExpr.Long(pms.Value)).And(sInfo.GetPropertyExpression(sample).IsNotValued());
                }
                else if (ope == Operator.Ne)
                {
                    return sInfo.GetPropertyExpression(isample).NotEqualTo(N1qlExpr.Long(pms.Value)).Or(sInfo.GetPropertyExpression(sample).IsValued());
                }
            }

            return null;
        }

        /// <summary>
        /// Equality-only array form in which incalc again takes precedence over microseconds.
        /// Unlike the scalar version, it adds no check that the other keys are unset.
        /// </summary>
        private static IN1qlExpr? _GetPositionEquivalenceArrayExpression(Position m, string key)
        {
            var (_, sample, isample) = key.GetPositionPropertyKeys();

            if (m.incalc != null)
            {
                return N1qlArrayExpr.Variable(sample).EqualTo(N1qlExpr.String(m.incalc.ToString()!));
            }

            var pms = m.GetPositionMicroSec();
            if (pms != null)
            {
                return N1qlArrayExpr.Variable(isample).EqualTo(N1qlExpr.Long(pms.Value));
            } 

            return null;
        }

        /// <summary>
        /// Builds range equality from the in-point and the duration, always comparing both with Eq
        /// and negating the whole for Ne. A query without an in-point yields null.
        /// </summary>
        private static IN1qlExpr? _GetRangeEquivalenceExpression(this N1qlSearchInfo sInfo, Range m, Operator ope)
        {
            if (m.inPoint != null)
            {
                var (sInpoint, sDuration, _) = sInfo.docKey.GetRangePropertyKeys();
                var expr = sInfo._GetPositionEquivalenceExpression(m.inPoint, Operator.Eq, sInpoint);
                if (m.duration != null)
                {
                    // A duration without a unit inherits the in-point's unit. This writes into the
                    // request's Range object.
                    m.duration.unit ??= m.inPoint.unit;
                    expr = expr.ConcatAnd(sInfo._GetPositionEquivalenceExpression(m.duration, Operator.Eq, sDuration));
                }
                else
                {
                    // With no duration in the query, an equal range must also have no stored
                    // duration.
                    expr = expr.ConcatAnd(sInfo._GetPositionExistsExpression(sDuration, false));
                }

                // NotEqualTo negates the whole in-point and duration conjunction.
                if (expr != null && ope == Operator.Ne)
                {
                    expr = N1qlExpr.Not(expr);
                }

                return expr;
            }

            return null;
        }

        /// <summary>
        /// Array form used by Contains. It has no Ne case and matches an element's in-point and
        /// duration.
        /// </summary>
        private static IN1qlExpr? _GetRangeEquivalenceArrayExpression(Range m, string key)
        {
            if (m.inPoint != null)
            {
                var (sInpoint, sDuration, _) = key.GetRangePropertyKeys();
                var expr = _GetPositionEquivalenceArrayExpression(m.inPoint, sInpoint);
                if (m.duration != null)
                {
                    // The unit inheritance here also writes into the request's Range.
                    m.duration.unit ??= m.inPoint.unit;
                    expr = expr.ConcatAnd(_GetPositionEquivalenceArrayExpression(m.duration, sDuration));
                }
                else
                {
                    // With no duration in the query, the element's duration must be absent.
                    expr = expr.ConcatAnd(_GetPositionExistsArrayExpression(sDuration, false));
                }

                return expr;
            }

            return null;
        }

        /// <summary>
        /// Compares fractions by cross-multiplying stored and query values with the given operator,
        /// then adds a guard for stored denominators of zero.
        /// </summary>
        private static IN1qlExpr? _GetFractionEquivalenceExpression(this N1qlSearchInfo sInfo, LongFraction m, Operator ope)
        {
            var (nume, deno, _) = sInfo.docKey.GetFractionPropertyKeys();
            // Cross-multiplication compares fractions without dividing: stored num * query den
            // against stored den * query num. Example: 60000/2002 matches 30000/1001 because
            // 60000*1001 == 2002*30000.
            var exND = sInfo.GetPropertyExpression(nume).Multiply(N1qlExpr.Long(m.denominator));
            var exDN = sInfo.GetPropertyExpression(deno).Multiply(N1qlExpr.Long(m.numerator));

            var expr = exND.Operate(ope, exDN);

            if (ope == Operator.Eq)
            {
                // A stored denominator of 0 is excluded from equality, so any numerator over 0
                // never counts as equal.
                expr = expr.And(sInfo.GetPropertyExpression(deno).NotEqualTo(N1qlExpr.Long(0)));
            }
            else if (ope == Operator.Ne)
            {
                // NotEqualTo adds back stored denominator 0, so its result stays the exact
                // complement of EqualTo.
                expr = expr.Or(sInfo.GetPropertyExpression(deno).EqualTo(N1qlExpr.Long(0)));
            }

            return expr;
        }

        /// <summary>
        /// Element form for Contains: equality by cross-multiplication plus a non-zero stored
        /// denominator.
        /// </summary>
        private static IN1qlExpr _GetFractionEquivalenceArrayExpression(LongFraction m, string key)
        {
            var (nume, deno, _) = key.GetFractionPropertyKeys();
            var exND = N1qlArrayExpr.Variable(nume).Multiply(N1qlExpr.Long(m.denominator));
            var exDN = N1qlArrayExpr.Variable(deno).Multiply(N1qlExpr.Long(m.numerator));

            var expr = exND.EqualTo(exDN);
            // Array elements get the same zero-denominator exclusion as the scalar EqualTo case.
            expr = expr.And(N1qlArrayExpr.Variable(deno).NotEqualTo(N1qlExpr.Long(0)));

            return expr;
        }

        /// <summary>
        /// Wraps a per-element test as ANY variable IN property SATISFIES test. Callers pass "x"
        /// here and build the test from AddArrayElementPrefix("x"), so the two names must stay
        /// paired.
        /// </summary>
        private static IN1qlExpr _GetArrayExpression(this N1qlSearchInfo sInfo, string variable, IN1qlExpr satisfies)
        {
            return N1qlArrayExpr.Any(N1qlArrayExpr.Variable(variable))
                                .In(sInfo.GetPropertyExpression())
                                .Satisfies(satisfies);
        }

        /// <summary>
        /// Matches a URI by separate scheme and path keys. The scheme is lower-cased, so "HTTP" and
        /// "http" match the same stored scheme, while the path is compared as given.
        /// </summary>
        public static IN1qlExpr GetUriEqualExpression(this N1qlSearchInfo sInfo, string value, string key)
        {
            var uri = value.SplitUri();
            if (uri.Item1 != null)
            {
                var (scheme, path) = key.GetUriPropertyKeys();
                var s = sInfo.GetPropertyExpression(scheme).EqualTo(N1qlExpr.String(uri.Item1.ToLower()));
                var p = sInfo.GetPropertyExpression(path).EqualTo(N1qlExpr.String(uri.Item2));
                return s.And(p);
            }
            // Returns null when the value has no scheme, and the caller then falls back to the
            // ordinary comparison.
            return null!;
        }
    }
}
