/*
 * Describes a search as an operator tree plus result shaping. Each node carries an Operator:
 * Combination holds any number of child nodes, Unary wraps one, and Condition is a leaf pairing a
 * field name with a raw JSON value. ParameterSet joins the query tree with ordering, grouping, a
 * having tree and paging.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models.Search
{
    public class Operation {
        public Operator ope { get; set; }
    }

    public class Combination : Operation
    {
        public List<Operation> children { get; set; }
    }

    public class Unary : Operation
    {
        public Operation child { get; set; }
    }

    public class Condition : Operation
    {
        public string name { get; set; }

        public JsonElement value { get; set; }

        /// <summary>
        /// Exact match is required. If true, will cause errors on local service when the field is not an exact value.
        /// </summary>
        public bool? exactMatch { get; set; }
    }

    public class OrderBy
    {
        public string key { get; set; }

        public Direction direction { get; set; }
    }

    public class ParameterSet
    {
        public Operation query { get; set; }

        public List<OrderBy> orderBy { get; set; }

        public List<string> groupBy { get; set; }

        public Operation having { get; set; }

        /// <summary>
        /// These are not nullable, so a body that omits startAt or maxResults binds them as 0.
        /// </summary>
        public int startAt { get; set; }

        public int maxResults { get; set; }
    }
}
