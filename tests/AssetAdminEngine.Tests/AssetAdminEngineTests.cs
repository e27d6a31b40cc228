/*
 * Integration tests for the Asset Admin Engine's URI conflict resolver: each test starts hosts on
 * loopback and waits for the engine to merge assets whose Original association has the same URI.
 * Each test calls Gateway first, so the gateway settings file is in the temp ProgramData before
 * any host starts. MessageService then provides the base URL given to both the Asset Store and the
 * engine, and the engine starts last with short resolver delays. Every host and client is added to
 * hosts, and Dispose releases them in reverse order before deleting the temp root. Until polls for
 * up to about 30 seconds wherever a background step has to finish.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using EHServiceUtility;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Xunit;

namespace AssetAdminEngine.Tests;

/// <summary>
/// The Asset Admin Engine's own Program in memory, beside the Message Service's and the Asset Store's
/// own Programs on Kestrel (127.0.0.1, free ports), or beside a listener standing for the Asset Store.
/// ProgramData is a temp dir; there the API Gateway's settings file points the gateway (serverstatus
/// report) at a listener of the test and its https port, through which the Identity Service is
/// reached, at a closed port: no token is had, and the Asset Store's Bearer scheme signs every request in.
/// </summary>
public sealed class AssetAdminEngineTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own temp root, databases
    /// and ProgramData.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory("assetadmin-").FullName;
    readonly List<IDisposable> hosts = [];
    readonly ConcurrentQueue<string> gatewayPatches = new();
    /// <summary>
    /// Marked volatile because FeedWatch sets it on a request thread of the Message Service while
    /// the test polls it.
    /// </summary>
    volatile bool feedSubscribed;

    public AssetAdminEngineTests()
    {
        // This is a static process-wide setting. Setting it here makes every host of this test
        // resolve its service folders under this instance's root.
        EHServiceUtil.ProgramDataFolder = Path.Combine(root, "ProgramData");
    }

    public void Dispose()
    {
        // Reverse order disposes the engine before the store client, the store and the message
        // service, and the gateway listener last.
        for (var i = hosts.Count - 1; i >= 0; i--) hosts[i].Dispose();
        try { Directory.Delete(root, true); } catch { }
    }

    /// <summary>
    /// Reads the first address bound by the server, which holds the real port after a start on port
    /// 0. The trailing slash is trimmed so that paths can be appended.
    /// </summary>
    static string Address(IServiceProvider services)
        => services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/');

    /// <summary>
    /// Starts a minimal app on a free loopback port with logging off, registers it for disposal and
    /// returns its base URL. map adds the routes before the app starts.
    /// </summary>
    async Task<string> Listener(Action<WebApplication> map)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = root });
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        var app = builder.Build();
        map(app);
        await app.StartAsync();
        hosts.Add(app);
        return app.Urls.First();
    }

    async Task Gateway()
    {
        // Answers every serverstatus PATCH with an empty JSON object and queues the body for the
        // test to inspect.
        var url = await Listener(app => app.MapMethods("/edius-hub/apigw/v1/serverstatus", ["PATCH"], async (HttpContext ctx) =>
        {
            using var reader = new StreamReader(ctx.Request.Body);
            gatewayPatches.Enqueue(await reader.ReadToEndAsync());
            return Results.Json(new { });
        }));
        var dir = EHServiceUtil.GetProgramDataServiceFolder(serviceEnum.Gateway);
        Directory.CreateDirectory(dir);
        // The $$ raw string keeps single braces as literal JSON and treats {{url}} as the
        // interpolation.
        File.WriteAllText(Path.Combine(dir, "appsettings.json"),
            $$"""{ "Kestrel": { "EndPoints": { "Http": { "Url": "{{url}}" }, "Https": { "Url": "https://127.0.0.1:9" } } } }""");
    }

    string MessageService()
    {
        // The message database lives under this test's root, so it starts empty for each test.
        var factory = new WebApplicationFactory<CYLAREX.EDIUS.Hub.MessageService.Program>().WithWebHostBuilder(b =>
        {
            b.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Couchbase.Lite:DBLocation"] = Path.Combine(root, "message"),
            }));
            // notes when the engine's long-poll of the asset change feed comes in
            b.ConfigureTestServices(services => services.AddSingleton<IStartupFilter>(new FeedWatch(() => feedSubscribed = true)));
        });
        // UseKestrel with StartServer serves the factory on a real socket instead of the in-memory
        // server, so the other hosts can reach it over HTTP at the returned address.
        factory.UseKestrel(o => o.Listen(IPAddress.Loopback, 0));
        factory.StartServer();
        hosts.Add(factory);
        return Address(factory.Services) + "/edius-hub/message/v1";
    }

    async Task<(HttpClient client, string baseUrl)> AssetStore(string messageServiceBaseUrl)
    {
        // The store gets its own database folder and the Message Service URL, so its change events
        // reach that instance.
        var factory = new WebApplicationFactory<CYLAREX.EDIUS.Hub.AssetStore.Program>().WithWebHostBuilder(b =>
        {
            b.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Couchbase.Lite:DBLocation"] = Path.Combine(root, "asset"),
                ["messageServiceBaseUrl"] = messageServiceBaseUrl,
            }));
            // Replaces the handler of every scheme named Bearer, so each request to the store is
            // signed in without a token.
            b.ConfigureTestServices(services => services.Configure<AuthenticationOptions>(o =>
            {
                foreach (var scheme in o.Schemes.Where(x => x.Name == "Bearer"))
                    scheme.HandlerType = typeof(SignedInHandler);
            }));
        });
        factory.UseKestrel(o => o.Listen(IPAddress.Loopback, 0));
        factory.StartServer();
        hosts.Add(factory);
        var baseUrl = Address(factory.Services) + "/edius-hub/asset/v1";
        var client = new HttpClient { BaseAddress = new Uri(baseUrl + "/") };
        hosts.Add(client);
        // Polls every 100 ms, up to 300 times, while the store answers 503. Any other status ends
        // the loop, and the method returns even if the store never left 503.
        for (var i = 0; i < 300 && (await client.GetAsync("metadata/schemas")).StatusCode == HttpStatusCode.ServiceUnavailable; i++)
            await Task.Delay(100);
        return (client, baseUrl);
    }

    HttpClient Engine(string messageServiceBaseUrl, string assetStoreBaseUrl)
    {
        // The engine runs in memory. InitialDelay is 0 and the merge and retry delays are 300, so
        // background work begins at once and repeats quickly.
        var factory = new WebApplicationFactory<CYLAREX.EDIUS.Hub.AssetAdminEngine.Program>().WithWebHostBuilder(b =>
            b.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["MessageServiceBaseUrl"] = messageServiceBaseUrl,
                ["AssetStoreBaseUrl"] = assetStoreBaseUrl,
                ["CYLAREX.EDIUS.Hub.AssetUriConflictResolver:InitialDelay"] = "0",
                ["CYLAREX.EDIUS.Hub.AssetUriConflictResolver:MergeDelay"] = "300",
                ["CYLAREX.EDIUS.Hub.AssetUriConflictResolver:ErrorRetryInterval"] = "300",
            })));
        hosts.Add(factory);
        // CreateClient starts the engine host and with it its background work, even where the
        // caller ignores the client.
        return factory.CreateClient();
    }

    /// <summary>
    /// Builds a Media asset with a title and one Ready Original association at uri. Two of these
    /// with the same uri are what the resolver should merge.
    /// </summary>
    static JsonObject NewAsset(string uri, string title) => new()
    {
        ["assetType"] = "Media",
        ["metadata"] = new JsonObject { ["properties"] = new JsonArray(new JsonObject { ["key"] = "title", ["type"] = "String", ["value"] = title }) },
        ["associations"] = new JsonArray(new JsonObject { ["type"] = "Original", ["state"] = "Ready", ["uri"] = uri }),
    };

    static async Task<JsonObject> Json(HttpResponseMessage res)
    {
        var text = await res.Content.ReadAsStringAsync();
        // On failure the message carries the status code and body text, so a bad answer is
        // readable in the test output.
        Assert.True(res.IsSuccessStatusCode, $"{(int)res.StatusCode}: {text}");
        return JsonNode.Parse(text)!.AsObject();
    }

    /// <summary>
    /// Checks condition every 100 ms, up to 300 times (about 30 s). If it never turns true, the
    /// test fails with what.
    /// </summary>
    static async Task Until(Func<Task<bool>> condition, string what)
    {
        for (var i = 0; i < 300; i++)
        {
            if (await condition()) return;
            await Task.Delay(100);
        }
        Assert.Fail("timed out waiting: " + what);
    }

    [Fact]
    public async Task Assets_saved_with_the_same_original_uri_are_merged_from_the_change_feed()
    {
        await Gateway();
        var msgUrl = MessageService();
        var (store, storeUrl) = await AssetStore(msgUrl);
        var engine = Engine(msgUrl, storeUrl);

        Assert.Equal(HttpStatusCode.OK, (await engine.GetAsync("edius-hub/asset-admin/v1/service/healthcheck")).StatusCode);
        // enabled (no redundant hub servers), reported to the gateway once the full scan is under way
        await Until(() => Task.FromResult(!gatewayPatches.IsEmpty), "serverstatus report");
        Assert.True((bool)JsonNode.Parse(gatewayPatches.First())!["uriConflictResolverEnabled"]!);
        // the full scan (an empty store) is done and the feed is subscribed from "now"
        await Until(() => Task.FromResult(feedSubscribed), "feed subscription");
        // Allows time after the long-poll request is first seen so it is in place before the
        // assets are posted.
        await Task.Delay(500);

        const string uri = "file://testhost/C:/media/twice.mxf";
        var a = await Json(await store.PostAsJsonAsync("assets", NewAsset(uri, "first")));
        var b = await Json(await store.PostAsJsonAsync("assets", NewAsset(uri, "second")));

        // Searches by the Original association's uri. Once the two assets are merged, only one
        // result matches.
        var query = new JsonObject { ["query"] = new JsonObject { ["eq"] = new JsonObject { ["association:Original:uri"] = uri } }, ["maxResults"] = 10 };
        await Until(async () => (await Json(await store.PostAsJsonAsync("assets/_search", query)))["assets"]!.AsArray().Count == 1, "merge");
        var merged = (await Json(await store.PostAsJsonAsync("assets/_search", query)))["assets"]![0]!;
        // The merged asset keeps one id and lists the other in aliasIds. Together they must be
        // exactly a's and b's ids, in any order.
        var ids = new[] { (string)merged["id"]! }.Concat(merged["aliasIds"]!.AsArray().Select(x => (string)x!));
        Assert.Equal(new[] { (string)a["id"]!, (string)b["id"]! }.Order(), ids.Order());
    }

    [Fact]
    public async Task An_original_association_without_uri_does_not_stop_later_merges()
    {
        await Gateway();
        var msgUrl = MessageService();
        var (store, storeUrl) = await AssetStore(msgUrl);
        Engine(msgUrl, storeUrl);
        await Until(() => Task.FromResult(feedSubscribed), "feed subscription");
        await Task.Delay(500);

        // an Original association still under construction, with no uri yet
        await Json(await store.PostAsJsonAsync("assets", new JsonObject
        {
            ["assetType"] = "Media",
            ["associations"] = new JsonArray(new JsonObject { ["type"] = "Original", ["state"] = "UnderConstruction", ["fileId"] = "file-1" }),
        }));
        // Gives the engine time to take in the uri-less asset before the pair is posted. The pair
        // must still merge afterwards.
        await Task.Delay(1000);

        const string uri = "file://testhost/C:/media/after.mxf";
        await Json(await store.PostAsJsonAsync("assets", NewAsset(uri, "first")));
        await Json(await store.PostAsJsonAsync("assets", NewAsset(uri, "second")));

        var query = new JsonObject { ["query"] = new JsonObject { ["eq"] = new JsonObject { ["association:Original:uri"] = uri } }, ["maxResults"] = 10 };
        await Until(async () => (await Json(await store.PostAsJsonAsync("assets/_search", query)))["assets"]!.AsArray().Count == 1, "merge");
    }

    [Fact]
    public async Task Full_scan_is_retried_after_the_asset_store_fails()
    {
        await Gateway();
        var calls = new ConcurrentQueue<string>();
        var storeUrl = await Listener(app =>
        {
            app.MapGet("/edius-hub/asset/v1/heartbeat", () => Results.Ok());
            app.MapPost("/edius-hub/asset/v1/assets/_search/uri-conflicts", (HttpContext ctx) =>
            {
                calls.Enqueue(ctx.Request.Path);
                // Count already includes this call. The first call drops the connection, the
                // second answers 500, and the third and later calls get an empty result page.
                switch (calls.Count)
                {
                    case 1: ctx.Abort(); return Results.Empty;                   // connection lost
                    case 2: return Results.StatusCode(500);                       // an error answer
                    default: return Results.Json(new { startAt = 0, total = 0, results = Array.Empty<object>() });
                }
            });
        });

        Engine("http://127.0.0.1:9/edius-hub/message/v1", storeUrl + "/edius-hub/asset/v1");

        // Reaching a third call shows the scan was retried after both a lost connection and an
        // error status.
        await Until(() => Task.FromResult(calls.Count >= 3), "three full scans");
    }
}

/// <summary>
/// A startup filter that puts a middleware ahead of the app's own pipeline. It calls subscribed on
/// each GET whose path ends in the eh-asset-change messages route, and always passes the request
/// on.
/// </summary>
class FeedWatch(Action subscribed) : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        app.Use((ctx, nextMw) =>
        {
            if (HttpMethods.IsGet(ctx.Request.Method) && ctx.Request.Path.Value!.EndsWith("/messages/eh-asset-change"))
                subscribed();
            return nextMw(ctx);
        });
        // Calling next after Use keeps this middleware in front of everything the app registers.
        next(app);
    };
}

/// <summary>Stands for a valid Bearer token: the Identity Service that issues them is not part of these tests.</summary>
public class SignedInHandler(IOptionsMonitor<JwtBearerOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<JwtBearerOptions>(options, logger, encoder)
{
    /// <summary>
    /// Always succeeds with a principal that carries only sub=tester, issued under the scheme name
    /// Bearer.
    /// </summary>
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        => Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(
            new ClaimsPrincipal(new ClaimsIdentity([new Claim("sub", "tester")], "Test")), "Bearer")));
}
