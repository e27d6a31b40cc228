/*
 * Checks the search front end by filling a temporary database with a fixed set of job documents
 * and running search JSON, ordering JSON, paging, counting and the N1ql query and group helpers
 * against it. Search turns the JSON into a QueryBuilderParams that selects only document ids, so
 * each result can be compared as an id list.
 */
using System.Text.Json;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.N1ql;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.N1ql;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CBL.Tests;

// CYLAREX.EDIUS.Hub.CBL's QueryBuilder front-end: a search request (query JSON + orderBy) turned into a CBL query.
public class QueryTests
{
    /// <summary>
    /// job-7 is deleted by Fill; with priority 9 and state Queued it would otherwise head priority
    /// orderings and the Queued lists.
    /// </summary>
    static readonly (string id, string name, string state, int priority)[] Jobs =
    [
        ("job-1", "alpha", "Queued", 3),
        ("job-2", "bravo", "Done", 5),
        ("job-3", "charlie", "Running", 2),
        ("job-4", "delta", "Queued", 3),
        ("job-5", "echo", "Queued", 1),
        ("job-6", "foxtrot news", "Running", 4),
        ("job-7", "golf", "Queued", 9),
    ];

    static CBLDatabase Fill(TempCBL tmp)
    {
        var db = tmp.OpenDB("jobs");
        foreach (var (id, name, state, priority) in Jobs)
        {
            using var doc = new MutableDocument(id);
            doc.SetString("name", name).SetString("state", state).SetInt("priority", priority);
            db.SaveDocument(doc);
        }
        // A deleted job must not be found by any search.
        using (var gone = db.GetDocument("job-7"))
            db.DeleteDocument(gone);
        return db;
    }

    /// <summary>
    /// Where and Orders are built from the JSON through the DefaultSearchInfoProvider; a null
    /// orderBy leaves the order unset, and start and count become Offset and Limit.
    /// </summary>
    static QueryBuilderParams Search(CBLDatabase db, string query, string? orderBy = null, int? start = null, int? count = null)
    {
        var provider = new DefaultSearchInfoProvider();
        return new QueryBuilderParams
        {
            DB = db,
            Source = db.Source,
            Selects = [SelectResult.Expression(Meta.ID)],
            Where = JsonDocument.Parse(query).RootElement.ToSearchOperation().ToExpression(provider),
            Orders = orderBy == null ? null : JsonDocument.Parse(orderBy).RootElement.ToSearchOrderBy().ToOrdering(provider),
            Offset = start,
            Limit = count,
        };
    }

    /// <summary>
    /// Column 0 is the Meta.ID selected in Search.
    /// </summary>
    static string[] Ids(QueryBuilderParams qp) => qp.ExecuteQuery(null).Select(r => (string)r[0]).ToArray();

    [Fact]
    public void Search_returns_the_matching_documents_in_order_and_pages_them()
    {
        using var tmp = new TempCBL();
        using var db = Fill(tmp);

        var qp = Search(db, """{"and":[{"ne":{"state":"Done"}},{"gte":{"priority":2}}]}""",
            """[{"priority":"desc"},{"name":"asc"}]""", count: 10);
        // State not Done and priority at least 2 leaves job-1 (3), job-3 (2), job-4 (3) and job-6
        // (4); job-5 has priority 1. Sorted by priority descending and then by name, alpha comes
        // before delta at 3.
        Assert.Equal(["job-6", "job-1", "job-4", "job-3"], Ids(qp));
        Assert.Equal(4, qp.CountRows());

        // Offset 1 and limit 2 skip job-6 and stop before job-3.
        qp.Offset = 1;
        qp.Limit = 2;
        Assert.Equal(["job-1", "job-4"], Ids(qp));
    }

    [Fact]
    public void Or_in_not_and_contains_combine_as_written()
    {
        using var tmp = new TempCBL();
        using var db = Fill(tmp);

        var qp = Search(db, """{"or":[{"in":{"state":["Running","Done"]}},{"eq":{"priority":1}}]}""",
            """[{"name":"asc"}]""", count: 10);
        // in gives job-2, job-3 and job-6, eq adds job-5; ordered by name this is bravo, charlie,
        // echo, foxtrot news.
        Assert.Equal(["job-2", "job-3", "job-5", "job-6"], Ids(qp));

        qp = Search(db, """{"and":[{"not":{"contains":{"name":"news"}}},{"eq":{"state":"Running"}}]}""", count: 10);
        // job-6 is also Running, but its name contains "news".
        Assert.Equal(["job-3"], Ids(qp));
        Assert.Equal(1, qp.CountRows());
    }

    [Fact]
    public void N1ql_query_without_a_count_returns_every_match()
    {
        using var tmp = new TempCBL();
        using var db = Fill(tmp);

        // With null offset and limit no row cap applies, so all three remaining Queued jobs come
        // back by id ascending.
        var rows = db.DoQuery("j", [N1qlMeta.ID.ToN1qlSelectResult("j")], null!, N1qlExpr.Property("state").EqualTo(N1qlExpr.String("Queued")),
            [N1qlOrdering.Expression(N1qlMeta.ID.ToN1qlPropExpr("j")).Ascending()], null, null);
        Assert.Equal(["job-1", "job-4", "job-5"], rows.Select(r => (string)r[0]));
    }

    [Fact]
    public void N1ql_group_returns_every_selected_column()
    {
        using var tmp = new TempCBL();
        using var db = Fill(tmp);

        var state = N1qlExpr.Property("state");
        var groups = db.DoGroup("j", null, [N1qlSelectResult.Expression(state), N1qlSelectResult.Expression(N1qlFunction.Count(N1qlExpr.Property("name")))],
            null!, null!, [state], null!, null, null, out var total);
        // Three groups: one Done, three Queued (job-1, job-4, job-5) and two Running; total counts
        // the groups, not the six documents. Sorting the strings makes the check independent of
        // group order.
        Assert.Equal(3, total);
        Assert.Equal(["Done:1", "Queued:3", "Running:2"], groups!.Select(g => $"{g.Item1[0]}:{g.Item1[1]}").Order());
    }
}
