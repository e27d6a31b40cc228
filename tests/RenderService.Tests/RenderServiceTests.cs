/*
 * Drives the Render Service over HTTP through the factory's in-process test server, with one test
 * per endpoint behaviour. The static Http helper builds URLs under a shared base path, waits until
 * the service stops answering 503, checks status codes and parses JSON bodies. Every test calls
 * WaitReady before anything else. All tests in the class share one factory and so one database, so
 * each test uses job names unique to it and filters or counts by those names rather than expecting
 * an empty store. A few tests also reach into the host's service container to read or change state
 * directly.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.RenderService;
using Microsoft.Extensions.DependencyInjection;

namespace RenderService.Tests;

static class Http
{
    /// <summary>
    /// Has no leading slash, so each path resolves under the test client's base address rather than
    /// replacing its path.
    /// </summary>
    public const string Base = "edius-hub/render/v1/";

    /// <summary>
    /// The type parameter lets PATCH tests send application/json-patch+json, while the default
    /// sends plain JSON.
    /// </summary>
    public static StringContent Json(string json, string type = "application/json") => new(json, Encoding.UTF8, type);

    public static async Task WaitReady(HttpClient client)
    {
        // the service answers 503 until its maintenance task has opened the database
        for (int i = 0; i < 200; i++)
        {
            // Polls jobs/count up to 200 times with a 100 ms pause between tries, about 20 seconds
            // in all. Any status other than 503, including an error status, ends the wait.
            using var r = await client.GetAsync(Base + "jobs/count");
            if (r.StatusCode != HttpStatusCode.ServiceUnavailable) return;
            await Task.Delay(100);
        }
        throw new TimeoutException("Render Service did not become available");
    }

    public static async Task<JsonElement> Read(HttpResponseMessage r, HttpStatusCode expected = HttpStatusCode.OK)
    {
        var body = await r.Content.ReadAsStringAsync();
        // The body goes into the failure message, so a wrong status also shows what the server
        // replied.
        Assert.True(expected == r.StatusCode, $"{r.StatusCode}: {body}");
        // An empty body, as with 204, gives a default JsonElement whose ValueKind is Undefined.
        // Clone detaches the element from the parsed JsonDocument so it can be returned.
        return body.Length == 0 ? default : JsonDocument.Parse(body).RootElement.Clone();
    }

    public static async Task<JsonElement> Get(HttpClient client, string url)
    {
        using var r = await client.GetAsync(Base + url);
        return await Read(r);
    }

    public static async Task<string> Submit(HttpClient client, string name, bool remote = false)
    {
        using var r = await client.PostAsync(Base + "jobs", Json($$$"""{"jobName":"{{{name}}}","remote":{{{(remote ? "true" : "false")}}},"source":{"uri":"file:///{{{name}}}.ezp"}}"""));
        // Requires 201 Created and returns the id the service assigned.
        return (await Read(r, HttpStatusCode.Created)).GetProperty("id").GetString()!;
    }

    public static string State(JsonElement job) => job.GetProperty("state").GetString()!;
}

/// <summary>
/// xUnit builds a new instance of this class for each test but passes in the same factory every
/// time, so each test gets a fresh client on the same server and data.
/// </summary>
public class RenderServiceTests : IClassFixture<RenderServiceFactory>
{
    readonly RenderServiceFactory factory;
    readonly HttpClient client;

    public RenderServiceTests(RenderServiceFactory factory)
    {
        this.factory = factory;
        client = factory.CreateClient();
    }

    [Fact]
    public async Task Health_answers_ok()
    {
        await Http.WaitReady(client);
        using var r = await client.GetAsync(Http.Base + "service/healthcheck");
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
    }

    [Fact]
    public async Task Submit_stores_a_waiting_job_with_its_registration_log()
    {
        await Http.WaitReady(client);
        using var r = await client.PostAsync(Http.Base + "jobs", Http.Json("""{"jobName":"submit-1","source":{"uri":"file:///a.ezp"}}"""));
        var job = await Http.Read(r, HttpStatusCode.Created);
        var id = job.GetProperty("id").GetString();
        // The Location header must point at the new job's own resource.
        Assert.EndsWith("jobs/" + id, r.Headers.Location!.ToString());

        var stored = await Http.Get(client, "jobs/" + id);
        Assert.Equal("Waiting", Http.State(stored));
        Assert.Equal("User", stored.GetProperty("channel").GetString());
        // The first log entry of a new job records its registration.
        Assert.Equal("Registration", stored.GetProperty("logs")[0].GetProperty("content").GetString());
    }

    [Fact]
    public async Task Get_of_a_missing_job_is_404()
    {
        await Http.WaitReady(client);
        using var r = await client.GetAsync(Http.Base + "jobs/no-such-job");
        Assert.Equal(HttpStatusCode.NotFound, r.StatusCode);
    }

    [Fact]
    public async Task List_filters_and_orders_the_jobs()
    {
        await Http.WaitReady(client);
        await Http.Submit(client, "list-a");
        await Http.Submit(client, "list-b");
        await Http.Submit(client, "other-c");

        // Filters on a jobName prefix, which leaves out other-c, and sorts by name descending, so
        // list-b comes before list-a.
        var jobs = await Http.Get(client, "jobs?filter=jobName[startswith]list-&orderBy=jobName desc");
        Assert.Equal(new[] { "list-b", "list-a" }, jobs.EnumerateArray().Select(j => j.GetProperty("jobName").GetString()));
    }

    [Fact]
    public async Task Count_counts_the_jobs_the_filter_matches()
    {
        await Http.WaitReady(client);
        await Http.Submit(client, "count-x");
        // Duplicate job names are accepted, so submitting count-x twice makes the filtered count
        // 2.
        await Http.Submit(client, "count-x");

        // The count endpoint answers with a bare JSON number.
        Assert.Equal(2, (await Http.Get(client, "jobs/count?filter=jobName=count-x")).GetInt32());
    }

    [Fact]
    public async Task Search_returns_the_matching_jobs_and_their_total()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "search-1");
        await Http.Submit(client, "search-2");

        // The search body takes a query with an eq clause. The reply carries both the total and
        // the matching jobs.
        using var r = await client.PostAsync(Http.Base + "jobs/search", Http.Json("""{"query":{"eq":{"jobName":"search-1"}}}"""));
        var result = await Http.Read(r);
        Assert.Equal(1, result.GetProperty("total").GetInt32());
        Assert.Equal(id, result.GetProperty("jobs")[0].GetProperty("id").GetString());
    }

    [Fact]
    public async Task Bulk_submit_stores_every_job_and_refuses_an_empty_list()
    {
        await Http.WaitReady(client);
        using var r = await client.PostAsync(Http.Base + "jobs/bulk", Http.Json("""[{"jobName":"bulk-1","source":{"uri":"file:///1"}},{"jobName":"bulk-2","source":{"uri":"file:///2"}}]"""));
        // Bulk submit answers 204 with no body, so the stored jobs are checked by counting the
        // bulk- prefix.
        Assert.Equal(HttpStatusCode.NoContent, r.StatusCode);
        Assert.Equal(2, (await Http.Get(client, "jobs/count?filter=jobName[startswith]bulk-")).GetInt32());

        using var empty = await client.PostAsync(Http.Base + "jobs/bulk", Http.Json("[]"));
        // An empty array is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
    }

    [Fact]
    public async Task Patch_changes_the_job_and_a_missing_job_is_404()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "patch-1");

        // Two replace operations are sent in one JSON Patch request.
        using var r = await client.PatchAsync(Http.Base + "jobs/" + id,
            Http.Json("""[{"op":"replace","path":"/priority","value":"High"},{"op":"replace","path":"/comments","value":"by test"}]""", "application/json-patch+json"));
        Assert.Equal(HttpStatusCode.NoContent, r.StatusCode);
        var job = await Http.Get(client, "jobs/" + id);
        Assert.Equal("High", job.GetProperty("priority").GetString());
        Assert.Equal("by test", job.GetProperty("comments").GetString());
        // After this one patch request, the revision's leading number is expected to be 2.
        Assert.StartsWith("2-", job.GetProperty("rev").GetString());

        using var missing = await client.PatchAsync(Http.Base + "jobs/no-such-job",
            Http.Json("""[{"op":"replace","path":"/priority","value":"High"}]""", "application/json-patch+json"));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task Patch_sent_as_application_json_changes_the_job()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "patch-json");

        // The same patch body is accepted when it is sent as plain application/json.
        using var r = await client.PatchAsync(Http.Base + "jobs/" + id, Http.Json("""[{"op":"replace","path":"/jobName","value":"renamed"}]"""));
        await Http.Read(r, HttpStatusCode.NoContent);
        Assert.Equal("renamed", (await Http.Get(client, "jobs/" + id)).GetProperty("jobName").GetString());
    }

    [Fact]
    public async Task Delete_removes_the_job()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "delete-1");

        using var r = await client.DeleteAsync(Http.Base + "jobs/" + id);
        // Delete answers 200, not 204.
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        using var after = await client.GetAsync(Http.Base + "jobs/" + id);
        Assert.Equal(HttpStatusCode.NotFound, after.StatusCode);
    }

    [Fact]
    public async Task Cancel_cancels_a_waiting_job_and_refuses_a_finished_one()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "cancel-1");

        using var r = await client.PostAsync(Http.Base + $"jobs/{id}/cancel", null);
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        var job = await Http.Get(client, "jobs/" + id);
        Assert.Equal("Cancelled", Http.State(job));
        // Cancelling appends a Cancel entry at the end of the job's log.
        Assert.Equal("Cancel", job.GetProperty("logs").EnumerateArray().Last().GetProperty("content").GetString());

        // a job that has ended can no longer be cancelled
        using var again = await client.PostAsync(Http.Base + $"jobs/{id}/cancel", null);
        // The second cancel finds the job already Cancelled and gets 405.
        Assert.Equal(HttpStatusCode.MethodNotAllowed, again.StatusCode);
    }

    [Fact]
    public async Task Bulk_cancel_cancels_every_listed_job()
    {
        await Http.WaitReady(client);
        var a = await Http.Submit(client, "bcancel-1");
        var b = await Http.Submit(client, "bcancel-2");

        // The body is a JSON array of job id strings.
        using var r = await client.PostAsync(Http.Base + "jobs/bulk/cancel", Http.Json(JsonSerializer.Serialize(new[] { a, b })));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Equal("Cancelled", Http.State(await Http.Get(client, "jobs/" + a)));
        Assert.Equal("Cancelled", Http.State(await Http.Get(client, "jobs/" + b)));
    }

    [Fact]
    public async Task Request_hands_out_no_job_while_no_licence_is_found()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "nolicence-1");

        // The body is a JSON string literal holding the engine name, which is why the quotes are
        // escaped.
        using var r = await client.PostAsync(Http.Base + "jobs/request", Http.Json("\"engine-nolicence\""));
        // 204 means no job was handed out; the submitted job is then checked to still be Waiting.
        Assert.Equal(HttpStatusCode.NoContent, r.StatusCode);
        // Reads the licence holder straight from the host's service container to confirm it
        // reports no licences.
        Assert.Equal(0, factory.Services.GetRequiredService<ILicenseHolder>().GetLicenseCount());
        Assert.Equal("Waiting", Http.State(await Http.Get(client, "jobs/" + id)));
    }

    [Fact]
    public async Task Notify_answers_the_update_time_and_404_for_a_missing_job()
    {
        await Http.WaitReady(client);
        var id = await Http.Submit(client, "notify-1");

        var before = DateTime.UtcNow;
        using var r = await client.PostAsync(Http.Base + $"jobs/{id}/notify", null);
        var res = await Http.Read(r);
        // The one-second slack allows for a lastUpdateTime stamped or rounded slightly before the
        // local clock reading.
        Assert.True(res.GetProperty("lastUpdateTime").GetDateTime() >= before.AddSeconds(-1));

        using var missing = await client.PostAsync(Http.Base + "jobs/no-such-job/notify", null);
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task Config_is_seeded_then_replaced_and_patched()
    {
        await Http.WaitReady(client);
        var config = await Http.Get(client, "config");
        // The config exists before any write and carries the fixed CONFIG_ID.
        Assert.Equal(ConfigModelDefinition.CONFIG_ID.ToString(), config.GetProperty("id").GetString());

        // PUT sets daysKeepHistory to 3. The later PATCH raises it to 10, and projectFolderPath
        // from the PUT must survive the patch.
        using var put = await client.PutAsync(Http.Base + "config", Http.Json("""{"projectFolderPath":"/tmp/projects","daysKeepHistory":3}"""));
        Assert.Equal(HttpStatusCode.NoContent, put.StatusCode);
        using var patch = await client.PatchAsync(Http.Base + "config",
            Http.Json("""[{"op":"replace","path":"/daysKeepHistory","value":10}]""", "application/json-patch+json"));
        Assert.Equal(HttpStatusCode.NoContent, patch.StatusCode);

        config = await Http.Get(client, "config");
        Assert.Equal("/tmp/projects", config.GetProperty("projectFolderPath").GetString());
        Assert.Equal(10, config.GetProperty("daysKeepHistory").GetInt32());
    }

    [Fact]
    public async Task Sleep_is_created_extended_and_deleted()
    {
        await Http.WaitReady(client);
        // An empty object is enough to create a sleep; the reply carries its sleepId.
        using var r = await client.PostAsync(Http.Base + "sleeps", Http.Json("{}"));
        var sleep = await Http.Read(r, HttpStatusCode.Created);
        var id = sleep.GetProperty("sleepId").GetString();

        // The exists endpoint answers with a bare JSON boolean.
        Assert.True((await Http.Get(client, "sleeps/exists?timeout=0")).GetBoolean());
        Assert.Equal(id, (await Http.Get(client, "sleeps/" + id)).GetProperty("sleepId").GetString());
        using var extend = await client.PostAsync(Http.Base + $"sleeps/{id}/extend", null);
        Assert.Equal(HttpStatusCode.NoContent, extend.StatusCode);

        using var del = await client.DeleteAsync(Http.Base + "sleeps/" + id);
        Assert.Equal(HttpStatusCode.OK, del.StatusCode);
        using var gone = await client.GetAsync(Http.Base + "sleeps/" + id);
        Assert.Equal(HttpStatusCode.NotFound, gone.StatusCode);
    }

    [Fact]
    public async Task Sync_contexts_and_targets_are_listed_and_a_missing_one_is_404()
    {
        await Http.WaitReady(client);
        // Only the JSON kind is checked, not what the lists contain.
        Assert.Equal(JsonValueKind.Array, (await Http.Get(client, "syncContexts")).ValueKind);
        Assert.Equal(JsonValueKind.Array, (await Http.Get(client, "syncTargets")).ValueKind);

        using var ctx = await client.GetAsync(Http.Base + "syncContexts/no-such-host");
        Assert.Equal(HttpStatusCode.NotFound, ctx.StatusCode);
        using var target = await client.GetAsync(Http.Base + "syncTargets/no-such-host");
        Assert.Equal(HttpStatusCode.NotFound, target.StatusCode);
    }
    [Fact]
    public async Task A_sleep_that_expires_is_removed()
    {
        await Http.WaitReady(client);
        using var post = await client.PostAsync(Http.Base + "sleeps", Http.Json("{}"));
        var sleepId = Guid.Parse((await Http.Read(post, HttpStatusCode.Created)).GetProperty("sleepId").GetString()!);

        // Back-dates the sleep's expiry on the item held in the in-memory repository, so the test
        // does not have to wait for a real expiry.
        factory.Services.GetRequiredService<IOnMemoryRepository<Sleep>>().GetItem(sleepId).expiry = DateTime.UtcNow.AddSeconds(-1);
        // Polls up to 150 times at 100 ms, about 15 seconds, until the count reaches 0. The count
        // covers every sleep, so this works only because the other sleep test deletes its own
        // sleep.
        for (int i = 0; i < 150 && (await Http.Get(client, "sleeps/count")).GetInt32() > 0; i++)
            await Task.Delay(100);
        Assert.Equal(0, (await Http.Get(client, "sleeps/count")).GetInt32());
        using var gone = await client.GetAsync(Http.Base + "sleeps/" + sleepId);
        Assert.Equal(HttpStatusCode.NotFound, gone.StatusCode);
    }
}
