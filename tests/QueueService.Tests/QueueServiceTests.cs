/*
 * Drives the queue service over HTTP with one QueueServiceFactory shared by all tests of the
 * class, so queues and jobs made by one test stay in the store for the rest. Helpers create a
 * queue whose schema has a required, indexed source string and an indexed count, add jobs to it,
 * send engine requests, and read replies only after checking their status. Long-polling tests time
 * requests with a stopwatch. The stuck-job tests move the factory's clock forward three minutes
 * and call the observer's RevertStuckJob directly, and the start-up test runs
 * ArrangeRemainingJobTask by hand, so neither waits for the service's own background schedule.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.QueueService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace QueueService.Tests;

// The Queue Service's jobs over HTTP, through its own Program/Startup (CYLAREX.EDIUS.Hub.QueueService with CYLAREX.EDIUS.Hub, CYLAREX.EDIUS.Hub.CBL and the
// Couchbase Lite replacement). Each test works in a queue of its own.
public class QueueServiceTests(QueueServiceFactory factory) : IClassFixture<QueueServiceFactory>
{
    const string Base = "edius-hub/queue/v1/queues";
    /// <summary>
    /// One option set, built with SetupForEdius, is used for every reply read here.
    /// </summary>
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions().SetupForEdius();

    static StringContent Body(string json) => new(json, Encoding.UTF8, "application/json");

    /// <summary>
    /// Creates the queue and returns a ready client; name and days go into the JSON unescaped, so
    /// the name must need no escaping, and 201 is the only accepted answer.
    /// </summary>
    async Task<HttpClient> NewQueue(string name, int days = 7)
    {
        var client = await factory.ReadyClient();
        var res = await client.PostAsync(Base, Body($$"""
            {"name":"{{name}}","daysKeepHistory":{{days}},"schemaVersion":1,
             "schemas":[{"key":"source","type":"String","required":true,"indexing":true},
                        {"key":"count","type":"Int32","indexing":true}]}
            """));
        Assert.Equal(HttpStatusCode.Created, res.StatusCode);
        return client;
    }

    static async Task<QueueJob> NewJob(HttpClient client, string queue, string source, int count = 1)
    {
        // The spaces between the closing braces keep them apart from the }} that ends the
        // interpolation in this $$ raw string.
        var res = await client.PostAsync($"{Base}/{queue}/jobs", Body($$"""{"name":"job-{{source}}","contents":{"source":"{{source}}","count":{{count}} } }"""));
        Assert.Equal(HttpStatusCode.Created, res.StatusCode);
        return (await res.Content.ReadFromJsonAsync<QueueJob>(Json))!;
    }

    /// <summary>
    /// Fails the test on any other status before reading the body; the expected status defaults to
    /// 200.
    /// </summary>
    static async Task<T> Read<T>(HttpResponseMessage res, HttpStatusCode status = HttpStatusCode.OK)
    {
        Assert.Equal(status, res.StatusCode);
        return (await res.Content.ReadFromJsonAsync<T>(Json))!;
    }

    /// <summary>
    /// The engine name goes as a JSON string body; timeout 0 asks for an immediate answer, and a
    /// positive timeout is in milliseconds, as the 800 ms test shows.
    /// </summary>
    static Task<HttpResponseMessage> Request(HttpClient client, string queue, string engine, int timeout = 0, int maxCount = 1) =>
        client.PostAsync($"{Base}/{queue}/jobs/_request?maxCount={maxCount}&timeout={timeout}", Body($"\"{engine}\""));

    [Fact]
    public async Task Health_check_answers_without_a_token_while_the_api_needs_one()
    {
        // Called first so the host exists and is available; the second client carries no bearer
        // token.
        await factory.ReadyClient();
        var anonymous = factory.CreateClient();
        Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("edius-hub/queue/v1/service/healthcheck")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync(Base)).StatusCode);
    }

    [Fact]
    public async Task Queues_list_holds_the_queue_imported_from_DefaultQueueDocument()
    {
        var client = await factory.ReadyClient();
        var queues = await Read<List<Queue>>(await client.GetAsync(Base));
        // The example queue comes from the DefaultQueueDocument folder the factory points the
        // service at.
        var example = Assert.Single(queues, q => q.name == "example");
        Assert.Equal(2, example.schemas!.Count);
    }

    [Fact]
    public async Task Created_queue_is_got_by_name_with_its_schemas()
    {
        var client = await NewQueue("created");
        var queue = await Read<Queue>(await client.GetAsync($"{Base}/created"));
        Assert.Equal("created", queue.name);
        // Schemas come back in the order they were created in.
        Assert.Equal(new[] { "source", "count" }, queue.schemas!.Select(s => s.key));
        Assert.True(queue.schemas![0].required);
    }

    [Fact]
    public async Task Queue_names_already_used_or_with_forbidden_characters_are_refused()
    {
        var client = await NewQueue("twice");
        Assert.Equal(HttpStatusCode.Conflict, (await client.PostAsync(Base, Body("""{"name":"twice","schemas":[]}"""))).StatusCode);
        // The same name again is a conflict; bad_name is refused as a bad request for its
        // characters.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync(Base, Body("""{"name":"bad_name","schemas":[]}"""))).StatusCode);
    }

    [Fact]
    public async Task Update_queue_changes_days_to_keep_history()
    {
        var client = await NewQueue("keep", days: 7);
        // A body with only daysKeepHistory updates that field; the GET after it shows the change
        // was stored.
        var updated = await Read<Queue>(await client.PostAsync($"{Base}/keep", Body("""{"daysKeepHistory":3}""")));
        Assert.Equal(3, updated.daysKeepHistory);
        Assert.Equal(3, (await Read<Queue>(await client.GetAsync($"{Base}/keep"))).daysKeepHistory);
    }

    [Fact]
    public async Task Deleted_queue_is_gone_with_its_jobs()
    {
        var client = await NewQueue("gone");
        await NewJob(client, "gone", "a.mxf");
        // Deleting a queue answers 204, and its job list is gone with it.
        Assert.Equal(HttpStatusCode.NoContent, (await client.DeleteAsync($"{Base}/gone")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{Base}/gone")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{Base}/gone/jobs")).StatusCode);
    }

    [Fact]
    public async Task Missing_queue_answers_404_for_queue_and_job_calls()
    {
        var client = await factory.ReadyClient();
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{Base}/nosuch")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync($"{Base}/nosuch", Body("""{"daysKeepHistory":1}"""))).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"{Base}/nosuch")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync($"{Base}/nosuch/jobs", Body("""{"contents":{"source":"x"}}"""))).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await Request(client, "nosuch", "engine-1")).StatusCode);
    }

    [Fact]
    public async Task Created_job_waits_with_a_first_log_entry_and_needs_the_required_contents()
    {
        var client = await NewQueue("create");
        var job = await NewJob(client, "create", "a.mxf");
        Assert.False(string.IsNullOrEmpty(job.id));
        Assert.Equal(QueueJobState.Waiting, job.state);
        // A new job's log holds exactly one entry, in the Waiting state.
        Assert.Equal(QueueJobState.Waiting, Assert.Single(job.logs!).state);

        // count alone is accepted by the schema, but the required source is missing.
        var missing = await client.PostAsync($"{Base}/create/jobs", Body("""{"name":"no-source","contents":{"count":2}}"""));
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
    }

    [Fact]
    public async Task Jobs_list_in_creation_order_and_pages_with_startAt_and_maxResults()
    {
        var client = await NewQueue("list");
        var ids = new List<string>();
        foreach (var s in new[] { "1.mxf", "2.mxf", "3.mxf" })
            ids.Add((await NewJob(client, "list", s)).id!);

        var all = await Read<List<QueueJob>>(await client.GetAsync($"{Base}/list/jobs"));
        Assert.Equal(ids, all.Select(j => j.id));
        // startAt is zero-based here: skipping one job returns the second one created.
        var page = await Read<List<QueueJob>>(await client.GetAsync($"{Base}/list/jobs?startAt=1&maxResults=1"));
        Assert.Equal(ids[1], Assert.Single(page).id);
    }

    [Fact]
    public async Task Job_is_got_by_id_and_a_missing_id_is_404()
    {
        var client = await NewQueue("getjob");
        var job = await NewJob(client, "getjob", "a.mxf");
        var got = await Read<QueueJob>(await client.GetAsync($"{Base}/getjob/jobs/{job.id}"));
        // contents is read back as JSON, with source unchanged.
        Assert.Equal("a.mxf", got.contents!.Value.GetProperty("source").GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{Base}/getjob/jobs/nosuchid")).StatusCode);
    }

    [Fact]
    public async Task Update_job_follows_the_state_rules_and_logs_the_message()
    {
        var client = await NewQueue("update");
        var job = await NewJob(client, "update", "a.mxf");

        // a waiting job may not jump to Finished
        var refused = await client.PostAsync($"{Base}/update/jobs/{job.id}", Body("""{"state":"Finished"}"""));
        Assert.Equal(HttpStatusCode.Conflict, refused.StatusCode);

        // cancelling a job no engine holds ends it as Cancelled
        var updated = await Read<QueueJob>(await client.PostAsync($"{Base}/update/jobs/{job.id}", Body("""{"state":"Cancelling","message":"stop it"}""")));
        Assert.Equal(QueueJobState.Cancelled, updated.state);
        // The update's message is stored on the newest log entry, and the GET after it shows the
        // state was saved.
        Assert.Equal("stop it", updated.logs!.Last().message);
        Assert.Equal(QueueJobState.Cancelled, (await Read<QueueJob>(await client.GetAsync($"{Base}/update/jobs/{job.id}"))).state);
    }

    [Fact]
    public async Task Deleted_job_is_gone()
    {
        var client = await NewQueue("deljob");
        var job = await NewJob(client, "deljob", "a.mxf");
        // Deleting a job answers 200, unlike a queue's 204; deleting it again is 404.
        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"{Base}/deljob/jobs/{job.id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{Base}/deljob/jobs/{job.id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"{Base}/deljob/jobs/{job.id}")).StatusCode);
    }

    [Fact]
    public async Task Request_hands_the_oldest_waiting_job_to_one_engine_only()
    {
        var client = await NewQueue("request");
        var first = await NewJob(client, "request", "1.mxf");
        await NewJob(client, "request", "2.mxf");

        // The first request takes the oldest job, moves it to InProgress and records the engine in
        // processBy.
        var got = Assert.Single(await Read<List<QueueJob>>(await Request(client, "request", "engine-1")));
        Assert.Equal(first.id, got.id);
        Assert.Equal(QueueJobState.InProgress, got.state);
        Assert.Equal("engine-1", got.processBy);

        // engine-2 gets the other job, not the one engine-1 holds.
        var second = Assert.Single(await Read<List<QueueJob>>(await Request(client, "request", "engine-2")));
        Assert.NotEqual(first.id, second.id);
        // nothing left: the immediate form answers with an empty list
        Assert.Empty(await Read<List<QueueJob>>(await Request(client, "request", "engine-3")));
    }

    [Fact]
    public async Task Waiting_request_is_woken_by_a_new_job()
    {
        var client = await NewQueue("wake");
        var clock = Stopwatch.StartNew();
        // Started before any job exists, with a 20 s timeout; the job created 500 ms later must
        // wake it well inside 15 s.
        var pending = Request(client, "wake", "engine-1", timeout: 20000);
        await Task.Delay(500);
        var job = await NewJob(client, "wake", "late.mxf");

        var got = Assert.Single(await Read<List<QueueJob>>(await pending));
        Assert.Equal(job.id, got.id);
        Assert.Equal(QueueJobState.InProgress, got.state);
        Assert.True(clock.Elapsed < TimeSpan.FromSeconds(15));
    }

    [Fact]
    public async Task Request_on_an_empty_queue_returns_nothing_after_its_timeout()
    {
        var client = await NewQueue("empty");
        var clock = Stopwatch.StartNew();
        var res = await Request(client, "empty", "engine-1", timeout: 800);
        // Unlike the immediate form, a timed-out wait answers 204 with no body; 700 ms leaves
        // slack below the 800 ms timeout.
        Assert.Equal(HttpStatusCode.NoContent, res.StatusCode);
        Assert.True(clock.Elapsed >= TimeSpan.FromMilliseconds(700));
    }

    [Fact]
    public async Task Notify_answers_with_the_job_and_404_for_a_missing_one()
    {
        var client = await NewQueue("notify");
        await NewJob(client, "notify", "a.mxf");
        var job = Assert.Single(await Read<List<QueueJob>>(await Request(client, "notify", "engine-1")));
        // Notify takes an empty body and answers with the job, still InProgress.
        var notified = await Read<QueueJob>(await client.PostAsync($"{Base}/notify/jobs/{job.id}/notify", Body("")));
        Assert.Equal(job.id, notified.id);
        Assert.Equal(QueueJobState.InProgress, notified.state);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync($"{Base}/notify/jobs/nosuchid/notify", Body(""))).StatusCode);
    }

    [Fact]
    public async Task Search_finds_jobs_by_contents_and_counts_all_matches()
    {
        var client = await NewQueue("search");
        await NewJob(client, "search", "a.mxf", count: 1);
        var b1 = await NewJob(client, "search", "b.mxf", count: 2);
        var b2 = await NewJob(client, "search", "b.mxf", count: 3);

        // Two jobs have source b.mxf; ordering by count descending with maxResults 1 returns b2
        // (count 3), while total still counts both.
        var res = await Read<QueueJobSearchResult>(await client.PostAsync($"{Base}/search/jobs/_search",
            Body("""{"query":{"eq":{"contents.source":"b.mxf"}},"orderBy":[{"contents.count":"desc"}],"maxResults":1}""")));
        Assert.Equal(2, res.total);
        Assert.Equal(b2.id, Assert.Single(res.jobs!).id);

        // count < 3 matches a.mxf (1) and b1 (2), so total is 2 and b1 is among them.
        var byCount = await Read<QueueJobSearchResult>(await client.PostAsync($"{Base}/search/jobs/_search",
            Body("""{"query":{"lt":{"contents.count":3}}}""")));
        Assert.Equal(2, byCount.total);
        Assert.Contains(byCount.jobs!, j => j.id == b1.id);
    }

    [Fact]
    public async Task Job_whose_engine_stops_notifying_goes_back_to_waiting()
    {
        var client = await NewQueue("revert");
        await NewJob(client, "revert", "a.mxf");
        var job = Assert.Single(await Read<List<QueueJob>>(await Request(client, "revert", "engine-1")));

        // The observer is taken from the hosted services and run by hand rather than on its own
        // schedule.
        var observer = factory.Services.GetServices<IHostedService>().OfType<BackgroundEngineObserverService>().Single();
        await observer.RevertStuckJob(); // the engine's context is fresh: nothing changes
        Assert.Equal(QueueJobState.InProgress, (await Read<QueueJob>(await client.GetAsync($"{Base}/revert/jobs/{job.id}"))).state);

        // Three minutes ahead makes engine-1's last contact look stale; finally resets the shared
        // clock for the other tests.
        factory.Clock.Offset = TimeSpan.FromMinutes(3);
        try { await observer.RevertStuckJob(); }
        finally { factory.Clock.Offset = TimeSpan.Zero; }

        var reverted = await Read<QueueJob>(await client.GetAsync($"{Base}/revert/jobs/{job.id}"));
        Assert.Equal(QueueJobState.Waiting, reverted.state);
        // A reverted job starts over with a progress numerator of 0.
        Assert.Equal(0, reverted.progress.numerator);
        // handed out again to the next engine that asks
        Assert.Equal(job.id, Assert.Single(await Read<List<QueueJob>>(await Request(client, "revert", "engine-2"))).id);
    }

    [Fact]
    public async Task Job_finished_by_its_engine_is_no_longer_watched()
    {
        var client = await NewQueue("finish");
        await NewJob(client, "finish", "a.mxf");
        var job = Assert.Single(await Read<List<QueueJob>>(await Request(client, "finish", "engine-1")));
        // The engine holding the job may set Finished, unlike the waiting job refused with 409 in
        // the update test.
        var done = await Read<QueueJob>(await client.PostAsync($"{Base}/finish/jobs/{job.id}", Body("""{"state":"Finished"}""")));
        Assert.Equal(QueueJobState.Finished, done.state);

        var observer = factory.Services.GetServices<IHostedService>().OfType<BackgroundEngineObserverService>().Single();
        factory.Clock.Offset = TimeSpan.FromMinutes(3);
        try { await observer.RevertStuckJob(); }
        finally { factory.Clock.Offset = TimeSpan.Zero; }

        // Even with the clock moved ahead, a Finished job is not reverted.
        Assert.Equal(QueueJobState.Finished, (await Read<QueueJob>(await client.GetAsync($"{Base}/finish/jobs/{job.id}"))).state);
    }
    [Fact]
    public async Task Start_leaves_waiting_jobs_requeues_running_ones_and_ends_stuck_cancels()
    {
        var client = await NewQueue("restart");
        var waiting = await NewJob(client, "restart", "a.mxf");
        await NewJob(client, "restart", "b.mxf");
        await NewJob(client, "restart", "c.mxf");
        // engine-1 and engine-2 each take one job; the one engine-2 holds is then set to
        // Cancelling.
        var running = Assert.Single(await Read<List<QueueJob>>(await Request(client, "restart", "engine-1")));
        var cancelling = Assert.Single(await Read<List<QueueJob>>(await Request(client, "restart", "engine-2")));
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsync($"{Base}/restart/jobs/{cancelling.id}", Body("""{"state":"Cancelling"}"""))).StatusCode);

        // the step the start runs after the queues are imported (QueueServiceMaintenanceTask)
        using (var scope = factory.Services.CreateScope())
        {
            var sp = scope.ServiceProvider;
            // Built by hand from a scope's services and run once to completion; the scope is
            // disposed once it finishes.
            await new ArrangeRemainingJobTask(sp.GetRequiredService<ILogger<QueueServiceMaintenanceTask>>(), sp.GetRequiredService<IQueueService>(),
                sp.GetRequiredService<IQueueJobService>(), sp.GetRequiredService<IJobArrangeService>()).Execute(CancellationToken.None);
        }

        // Local helper reading a job's stored state back over HTTP.
        async Task<QueueJobState> State(string id) => (await Read<QueueJob>(await client.GetAsync($"{Base}/restart/jobs/{id}"))).state;
        Assert.Equal(QueueJobState.Waiting, await State(waiting.id));
        // The job engine-1 was running goes back to Waiting.
        Assert.Equal(QueueJobState.Waiting, await State(running.id));
        // The job engine-2 held in Cancelling ends as Cancelled once the arrange step has run.
        Assert.Equal(QueueJobState.Cancelled, await State(cancelling.id));
    }

    [Fact]
    public async Task Fractional_contents_of_a_Double_field_are_indexed_and_found()
    {
        var client = await factory.ReadyClient();
        Assert.Equal(HttpStatusCode.Created, (await client.PostAsync(Base, Body("""
            {"name":"double","daysKeepHistory":7,"schemaVersion":1,
             "schemas":[{"key":"rate","type":"Double","indexing":true}]}
            """))).StatusCode);
        var job = await Read<QueueJob>(await client.PostAsync($"{Base}/double/jobs", Body("""{"name":"job-rate","contents":{"rate":1.5}}""")), HttpStatusCode.Created);

        var res = await Read<QueueJobSearchResult>(await client.PostAsync($"{Base}/double/jobs/_search",
            Body("""{"query":{"gt":{"contents.rate":1.2}}}""")));
        // The search matches only if 1.5 is kept and compared as a fraction: a value cut to 1
        // would not be greater than 1.2.
        Assert.Equal(1, res.total);
        Assert.Equal(job.id, Assert.Single(res.jobs!).id);
    }

    [Fact]
    public async Task Job_without_contents_or_with_a_text_for_an_object_field_is_a_bad_request()
    {
        var client = await factory.ReadyClient();
        // media is an Object whose only property, path, is required; media itself is not.
        Assert.Equal(HttpStatusCode.Created, (await client.PostAsync(Base, Body("""
            {"name":"nested","daysKeepHistory":7,"schemaVersion":1,
             "schemas":[{"key":"media","type":"Object","properties":[{"key":"path","type":"String","required":true}]}]}
            """))).StatusCode);

        // no required top-level key: a job without contents is valid
        Assert.Equal(HttpStatusCode.Created, (await client.PostAsync($"{Base}/nested/jobs", Body("""{"name":"no-contents"}"""))).StatusCode);
        // A string where the media object is expected is a bad request.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync($"{Base}/nested/jobs", Body("""{"name":"text","contents":{"media":"a.mxf"}}"""))).StatusCode);
    }

    [Fact]
    public async Task Waiting_requests_woken_by_new_jobs_hand_each_to_one_engine_only()
    {
        var client = await NewQueue("race");
        // Six engines wait with 3 s timeouts before any job exists; two jobs then arrive, so most
        // requests end without one.
        var pending = Enumerable.Range(1, 6).Select(i => Request(client, "race", $"engine-{i}", timeout: 3000)).ToList();
        await Task.Delay(500);
        var jobs = new[] { await NewJob(client, "race", "a.mxf"), await NewJob(client, "race", "b.mxf") };

        var handed = new List<QueueJob>();
        foreach (var res in await Task.WhenAll(pending))
        {
            // Only 200 answers carry jobs; the rest, timed out, are skipped.
            if (res.StatusCode == HttpStatusCode.OK)
                handed.AddRange(await Read<List<QueueJob>>(res));
        }
        // each job to one engine, and an engine that lost a job to another still gets the next one
        Assert.Equal(jobs.Select(j => j.id).Order(), handed.Select(j => j.id).Order());
        // The processBy each reply reported matches the stored one, so no second engine took the
        // job over.
        foreach (var job in handed)
            Assert.Equal(job.processBy, (await Read<QueueJob>(await client.GetAsync($"{Base}/race/jobs/{job.id}"))).processBy);
    }
}
