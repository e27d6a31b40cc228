/*
 * Checks the search query extensions in both directions. JSON becomes an Operation tree of
 * Combination, Condition and Unary nodes, and a built tree is written back to JSON that parses to
 * the same shape. A malformed query or an unknown order direction throws EHubException with
 * InvalidArg.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace Common.Tests;

// EH.Common SearchExtensions: the JSON query every search endpoint takes is turned into an Operation tree.
public class SearchModelTests
{
    static JsonElement Json(string s) => JsonDocument.Parse(s).RootElement;

    [Fact]
    public void Query_is_parsed_into_combinations_conditions_and_negations()
    {
        // The AND key holds an array of children. exactMatch sits beside the operator key in the
        // same object, and not wraps a single child.
        var op = Json("""{"AND":[{"eq":{"asset:type":"Media"},"exactMatch":true},{"not":{"exists":{"asset:owner":true}}}]}""")
            .ToSearchOperation();

        var and = Assert.IsType<Combination>(op);
        Assert.Equal(Operator.And, and.ope);
        var eq = Assert.IsType<Condition>(and.children[0]);
        Assert.Equal(Operator.Eq, eq.ope);
        Assert.Equal("asset:type", eq.name);
        Assert.Equal("Media", eq.value.GetString());
        Assert.True(eq.exactMatch);
        var not = Assert.IsType<Unary>(and.children[1]);
        Assert.Equal(Operator.Exists, Assert.IsType<Condition>(not.child).ope);
    }

    [Fact]
    public void Written_query_parses_back_to_the_same_tree()
    {
        var built = Operator.Or.ToSearchCombination(
            Operator.StartsWith.ToSearchCondition("association:Original:uri", "file://"),
            Operator.Gt.ToSearchCondition("asset:created", 5));

        var parsed = Assert.IsType<Combination>(built.ToJsonElement().ToSearchOperation());

        Assert.Equal(Operator.Or, parsed.ope);
        // FlattenCondition lists the leaf conditions in order: here the starts-with, then the
        // greater-than.
        var flat = parsed.FlattenCondition();
        Assert.Equal(new[] { Operator.StartsWith, Operator.Gt }, flat.Select(x => x.ope));
        Assert.Equal(new[] { "association:Original:uri", "asset:created" }, flat.Select(x => x.name));
        // The number survives the round trip as a JSON number and reads back with GetInt32 as 5.
        Assert.Equal(5, flat[1].value.GetInt32());
    }

    [Theory]
    [InlineData("""{"title":"x"}""")]      // no operator key
    [InlineData("""{"eq":{}}""")]          // operator without a condition
    [InlineData("""[{"eq":{"a":1}}]""")]   // not an object
    public void Malformed_query_is_refused_as_invalid_argument(string query)
    {
        var ex = Assert.Throws<EHubException>(() => Json(query).ToSearchOperation());
        Assert.Equal(EHubError.InvalidArg, ex.Error);
    }

    [Fact]
    public void Order_by_reads_direction_case_insensitively_and_refuses_unknown_ones()
    {
        // DESC and asc show that direction is matched ignoring case. Keys keep their array order.
        var order = Json("""[{"asset:created":"DESC"},{"asset:id":"asc"}]""").ToSearchOrderBy();
        Assert.Equal(new[] { ("asset:created", Direction.Desc), ("asset:id", Direction.Asc) },
            order.Select(x => (x.key, x.direction)));

        var ex = Assert.Throws<EHubException>(() => Json("""[{"asset:id":"up"}]""").ToSearchOrderBy());
        Assert.Equal(EHubError.InvalidArg, ex.Error);
    }
}
