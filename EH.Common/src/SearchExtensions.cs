/*
 * Converts search requests between JSON and an in-memory operation tree, and adds helpers for
 * URIs, timecodes and positions. ToSearchOperation enters _ParseOperation, which picks the
 * operator key and hands it to _Parse. _Parse recurses back into _ParseOperation for the operands
 * of And, Or and Not, so nested JSON becomes nested Combination, Unary and Condition nodes.
 * ToJsonElement walks such a tree back into JSON, and FlattenCondition collects its leaf
 * conditions. The remaining methods are stateless: they split file URIs into scheme, authority and
 * path, build timecode search strings, and convert positions to microseconds.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models.Search;


namespace CYLAREX.EDIUS.Hub
{
    public static class SearchExtensions
    {
        /// <summary>
        /// Builds the node for one operator; query is the value under the operator key, and props
        /// holds the object's other properties.
        /// </summary>
        private static Operation _Parse(Operator ope, JsonElement query, Dictionary<string, JsonElement> props)
        {
            switch (ope)
            {   // Combination
                // And and Or expect an array operand; each element is parsed recursively, so a
                // JSON null element becomes a null child.
                case Operator.And:
                case Operator.Or:
                    {
                        Combination operation = new Combination()
                        {
                            ope = ope,
                            children = new List<Operation>(),
                        };
                        foreach (var children in query.EnumerateArray())
                        {
                            var op = _ParseOperation(children);
                            operation.children.Add(op);
                        }
                        return operation;
                    }
                // Unary
                case Operator.Not:
                    {
                        Unary operation = new Unary()
                        {
                            ope = ope,
                        };
                        operation.child = _ParseOperation(query);
                        return operation;
                    }
                // All takes no operand; its value is not inspected and a plain Operation is
                // returned.
                case Operator.All:
                    {
                        Operation operation = new Operation()
                        {
                            ope = ope,
                        };
                        return operation;
                    }
                // Condition
                default:
                    {
                        Condition operation = new Condition()
                        {
                            ope = ope,
                        };
                        // exactMatch is the only extra property consulted; GetBoolean throws if it
                        // is not a JSON boolean.
                        if (props.TryGetValue(nameof(Condition.exactMatch), out var value))
                        {
                            operation.exactMatch = value.GetBoolean();
                        }

                        if (query.ValueKind == JsonValueKind.Object)
                        {
                            // Only the first property of the operand object is used; e.g. {"eq":
                            // {"title": "x"}} yields name "title" and value "x". An empty object
                            // or a non-object operand falls through to the throw.
                            foreach (var cond in query.EnumerateObject())
                            {
                                operation.name = cond.Name;
                                operation.value = cond.Value;
                                return operation;
                            }
                        }

                        throw new EHubException(EHubError.InvalidArg, "Condition not found.");
                    }
            }
        }

        /// <summary>
        /// Returns null for an absent or JSON null query; any other non-object, or an object with
        /// no operator-named key, throws InvalidArg.
        /// </summary>
        private static Operation _ParseOperation(JsonElement query)
        {
            if (query.ValueKind == JsonValueKind.Undefined ||
                query.ValueKind == JsonValueKind.Null)
            {
                return null;
            }

            if (query.ValueKind == JsonValueKind.Object)
            {
                var props = query.EnumerateObject().Select(x => new { x.Name, x.Value });
                // Keys are matched to Operator case-insensitively. If several keys match, only the
                // first is used, but all of them are left out of the extra properties.
                var op = props.Where(x => Enum.TryParse<Operator>(x.Name, true, out var ope));
                if (op.Any())
                {
                    // Except works here because anonymous types compare by value, so the
                    // non-operator properties such as exactMatch remain.
                    Dictionary<string, JsonElement> _props = props.Except(op).ToDictionary(x => x.Name, x => x.Value);
                    return _Parse(Enum.Parse<Operator>(op.First().Name, true), op.First().Value, _props);
                }
            }
            throw new EHubException(EHubError.InvalidArg, "Operator not found.");
        }

        /// <summary>
        /// Reads one orderBy entry of the form {"key": "direction"}; only the first property is
        /// used.
        /// </summary>
        private static OrderBy _ParseOrderBy(JsonElement je)
        {
            if (je.ValueKind == JsonValueKind.Object)
            {
                foreach (var p in je.EnumerateObject())
                {
                    // GetString throws for non-string values, and a JSON null gives a null string
                    // that fails TryParse, so both end in an error.
                    if (Enum.TryParse<Direction>(p.Value.GetString(), true, out var dir))
                    {
                        return new OrderBy()
                        {
                            key = p.Name,
                            direction = dir,
                        };
                    }
                    else
                    {
                        throw new EHubException(EHubError.InvalidArg, "Invalid order direction.");
                    }
                }
            }

            throw new EHubException(EHubError.InvalidArg, "Invalid 'orderBy' array type.");
        }

        /// <summary>
        /// Null or absent orderBy yields null rather than an empty list; an empty array yields an
        /// empty list.
        /// </summary>
        private static List<OrderBy> _ParseOrderByList(JsonElement orderBy)
        {
            if (orderBy.ValueKind == JsonValueKind.Undefined || orderBy.ValueKind == JsonValueKind.Null)
            {
                return null;
            }

            if (orderBy.ValueKind == JsonValueKind.Array)
            {
                List<OrderBy> ret = new List<OrderBy>();
                foreach (var ob in orderBy.EnumerateArray())
                {
                    ret.Add(_ParseOrderBy(ob));
                }
                return ret;
            }

            throw new EHubException(EHubError.InvalidArg, "Invalid 'orderBy' type.");
        }

        public static Operation ToSearchOperation(this JsonElement query)
        {
            return _ParseOperation(query);
        }

        public static List<OrderBy> ToSearchOrderBy(this JsonElement orderBy)
        {
            return _ParseOrderByList(orderBy);
        }

        public static Condition ToSearchCondition(this Operator ope, string name, object value)
        {
            return new Condition()
            {
                name = name,
                ope = ope,
                value = value.ObjectToJsonElement(),
            };
        }

        public static Combination ToSearchCombination(this Operator ope, params Operation[] children)
        {
            return new Combination()
            {
                ope = ope,
                children = children.ToList(),
            };
        }

        /// <summary>
        /// Depth-first, left-to-right walk that appends leaf conditions to the shared list. A plain
        /// Operation such as All contributes nothing.
        /// </summary>
        private static List<Condition> _Flatten(this Operation operation, List<Condition> flat)
        {
            if (operation is Condition c)
            {
                flat.Add(c);
            }
            else if (operation is Combination cmb)
            {
                foreach (var child in cmb.children)
                {
                    child._Flatten(flat);
                }
            }
            else if (operation is Unary un)
            {
                un.child._Flatten(flat);
            }

            return flat;
        }

        public static List<Condition> FlattenCondition(this Operation operation)
        {
            return operation._Flatten(new List<Condition>());
        }

        public static bool IsEquivalence(this Operator ope)
        {
            return ope == Operator.Eq || ope == Operator.Ne;
        }

        public static bool IsComparison(this Operator ope)
        {
            return ope == Operator.Lt
                || ope == Operator.Lte
                || ope == Operator.Gt
                || ope == Operator.Gte;
        }

        public static ParameterSet ToParameterSet(this Models.SearchQuery searchQuery, int defaultMaxResult)
        {
            // A missing query stays null; startAt defaults to 0, and maxResults falls back to the
            // caller's default.
            return new ParameterSet()
            {
                query = searchQuery.query?.ToSearchOperation(),
                startAt = searchQuery.startAt ?? 0,
                maxResults = searchQuery.maxResults ?? defaultMaxResult,
            };
        }

        /// <summary>
        /// Produces the same shape _ParseOperation reads, with operator names written via ToString,
        /// which the case-insensitive parse accepts. Any other runtime type, including a plain
        /// Operation, throws Internal.
        /// </summary>
        public static JsonElement ToJsonElement(this Operation operation)
        {
            if (operation is Condition c)
            {
                Dictionary<string, object> value = new Dictionary<string, object>();
                // A condition without a name is written with an empty object as its operand.
                if (!string.IsNullOrEmpty(c.name))
                {
                    value[c.name] = c.value;
                }

                Dictionary<string, object> condition = new Dictionary<string, object>();
                condition[c.ope.ToString()] = value;

                return condition.ObjectToJsonElement();
            }
            else if (operation is Combination cmb)
            {
                Dictionary<string, object> condition = new Dictionary<string, object>();
                condition[cmb.ope.ToString()] = cmb.children.Select(x => x.ToJsonElement()).ToArray();
                return condition.ObjectToJsonElement();
            }
            else if (operation is Unary un)
            {
                Dictionary<string, object> condition = new Dictionary<string, object>();
                condition[un.ope.ToString()] = un.child.ToJsonElement();

                return condition.ObjectToJsonElement();
            }

            throw new EHubException(EHubError.Internal);
        }

        public static (string scheme, string location) SplitUriToScheme(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return (null, null);
            }

            var pos = s.IndexOf(':');

            if (pos <= 0)
            {
                return (null, null);
            }

            return (s.Substring(0, pos), s.Substring(pos + 1));
        }

        /// <summary>
        /// Requires a leading "//". The authority runs up to the fourth slash, e.g.
        /// "//host/share/dir/f" has slashes at 0,1,6,12,16, giving ("//host/share", "/dir/f"). With
        /// fewer than four slashes the whole string is the authority and the path is empty.
        /// </summary>
        public static (string authority, string location) SplitFileLocation(this string location)
        {
            var positions = new List<int>();
            var pos = location.IndexOf('/', 0);
            while (pos >= 0)
            {
                positions.Add(pos);
                pos = location.IndexOf('/', pos + 1);
            }
            if (positions.Count >= 2 && positions[0] == 0 && positions[1] == 1)
            {
                if (positions.Count >= 4)
                {
                    return (location.Substring(0, positions[3]), location.Substring(positions[3]));
                }
                return (location, string.Empty);
            }
            return (null, null);
        }

        public static (string scheme, string location) SplitUri(this string s)
        {
            var mid = s.SplitUriToScheme();
            if (mid.scheme == "file")
            {
                var (authority, _location) = mid.location.SplitFileLocation();
                if (authority != null)
                {
                    return (mid.scheme + ":" + authority, _location);
                }
            }

            return (null, null);
        }

        /// <summary>
        /// str1 encodes hhmmss, then ',' for drop frame or '.' otherwise, then the frame as three
        /// digits, tcSystem as two, and fps numerator and denominator as eight hex digits. A
        /// missing fps prints as FFFFFFFF for both.
        /// </summary>
        public static (string str1, string str2) ToSearchString(this Models.TimeCode m)
        {
            var num = m.fps?.numerator ?? -1;
            var den = m.fps?.denominator ?? -1;
            var df = (m.dropFrame ? ',' : '.');
            var str1 = $"{m.hour:D2}{m.minute:D2}{m.second:D2}{df}{m.frame:D3}{m.tcSystem:D2}{num:X8}{den:X8}";

            // str2 replaces the frame number with milliseconds. With fps 30000/1001, frame 12
            // gives 12*1000*1001/30000 = 400 by integer division. Without a usable fps, tcSystem
            // 30 gives frame 15 → 500; if both are unavailable it is 0.
            int f = 0;
            if (m.fps != null && m.fps.numerator != 0 && m.fps.denominator != 0)
            {
                f = m.frame * 1000 * m.fps.denominator / m.fps.numerator;
            }
            else if (m.tcSystem != 0)
            {
                f = m.frame * 1000 / m.tcSystem;
            }

            var str2 = $"{m.hour:D2}{m.minute:D2}{m.second:D2}{f:D3}";

            return (str1, str2);
        }

        /// <summary>
        /// Returns pos × denominator / numerator seconds scaled to microseconds, using the fraction
        /// returned by unit.Reduce(). A pos without a unit gives null, and infinite markers map to
        /// long.MaxValue and long.MinValue.
        /// </summary>
        public static long? GetPositionMicroSec(this Models.Position m)
        {
            if (m != null && m.pos != null)
            {
                if (m.unit != null)
                {
                    var f = m.unit.Reduce();
                    // The arithmetic is done in double before the final cast to long.
                    return (long)((double)m.pos.Value * f.denominator / f.numerator * 1000000);
                }
            }
            else if (m != null && m.incalc != null && m.incalc == Models.Incalculable.Infinite)
            {
                return long.MaxValue;
            }
            else if (m != null && m.incalc != null && m.incalc == Models.Incalculable.MinusInfinite)
            {
                return long.MinValue;
            }

            return null;
        }
    }
}
