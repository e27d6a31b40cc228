/*
 * Runs the Application Host in process and checks its HTTP endpoints: process probes, logging, the
 * relay of log events to the Message Service, the web root and the health check. HostFixture is
 * shared by every test of the class. Before the host is built, it points ProgramData at a fresh
 * temp folder, starts a loopback listener that records each POST to a Message Service channel, and
 * writes that listener's URL into the Message Service's settings file there. Tests tag each log
 * line with a new Guid and find their own entry by it, because the log file and the Posted queue
 * are shared by all tests.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using CYLAREX.EDIUS.Hub.ApplicationHost;
using EHServiceUtility;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ApplicationHost.Tests;

/// <summary>
/// The Application Host in-process, its settings (Serilog file sink under ProgramData) from the shipped
/// appsettings.json, and a small listener standing for the Message Service at the port that the Message
/// Service's settings file in ProgramData names.
/// </summary>
public sealed class HostFixture : IAsyncLifetime
{
    /// <summary>
    /// A Guid without dashes makes the folder unique per fixture, so repeated runs do not share log
    /// files or settings.
    /// </summary>
    public string ProgramData { get; } = Path.Combine(Path.GetTempPath(), "apphost-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The listener's request threads fill this queue while tests read it, hence a concurrent
    /// queue. Each item holds the channel taken from the route, the subject query value and the raw
    /// body.
    /// </summary>
    public ConcurrentQueue<(string path, string subject, string body)> Posted { get; } = new();
    public WebApplicationFactory<Program> Factory { get; private set; } = null!;
    WebApplication _listener = null!;

    public async Task InitializeAsync()
    {
        // Both the environment variable and the utility's folder are set before any host starts,
        // so the log sink and the settings lookup resolve inside the temp folder and not the
        // machine's real ProgramData.
        Environment.SetEnvironmentVariable("ProgramData", ProgramData);
        EHServiceUtil.ProgramDataFolder = ProgramData;

        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the OS pick a free port. The real address is known only after StartAsync and
        // is read from Urls below.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _listener = builder.Build();
        _listener.MapPost("/edius-hub/message/v1/messages/{channel}", async (HttpContext ctx, string channel) =>
        {
            using var reader = new StreamReader(ctx.Request.Body);
            // If the subject query is missing, StringValues.ToString gives an empty string, not
            // null.
            Posted.Enqueue((channel, ctx.Request.Query["subject"].ToString(), await reader.ReadToEndAsync()));
            return Results.Ok();
        });
        await _listener.StartAsync();
        var url = _listener.Urls.First();
        var msgDir = EHServiceUtil.GetProgramDataServiceFolder(serviceEnum.Message);
        Directory.CreateDirectory(msgDir);
        // Only the Http endpoint URL is written. It must exist on disk before the host below is
        // built.
        File.WriteAllText(Path.Combine(msgDir, "appsettings.json"),
            new JObject { ["Kestrel"] = new JObject { ["EndPoints"] = new JObject { ["Http"] = new JObject { ["Url"] = url } } } }.ToString());

        // Adds the shipped appsettings.json that sits next to the test assembly, so the host runs
        // with its real logging setup.
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
            b.ConfigureAppConfiguration((_, config) => config.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))));
        // Creating a client forces the factory to build and start the host now, during fixture
        // setup, instead of inside the first test.
        Factory.CreateClient().Dispose();
    }

    public async Task DisposeAsync()
    {
        // The host is disposed first, then the listener, then the temp folder. A failed delete is
        // swallowed so that cleanup cannot fail the run.
        Factory.Dispose();
        await _listener.DisposeAsync();
        try { Directory.Delete(ProgramData, true); } catch { }
    }
}

public class ApplicationHostTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    /// <summary>
    /// Each call returns a new client, but all of them reach the one in-process host.
    /// </summary>
    HttpClient Client() => fixture.Factory.CreateClient();

    /// <summary>
    /// Sends level, category and msg as JSON and returns the response body. A null level goes out
    /// as JSON null. EnsureSuccessStatusCode fails the test on any non-2xx answer.
    /// </summary>
    async Task<string> PostLog(string? level, string msg)
    {
        var body = new JObject { ["level"] = level, ["category"] = "test", ["msg"] = msg }.ToString();
        var res = await Client().PostAsync("edius/v1/logging/log", new StringContent(body, Encoding.UTF8, "application/json"));
        res.EnsureSuccessStatusCode();
        return await res.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// Reads the whole log and picks the entry whose MessageTemplate contains msg. Single throws if
    /// zero or several entries match, so the Guid-tagged text must occur exactly once.
    /// </summary>
    async Task<JObject> LoggedEntry(string msg)
    {
        var log = JArray.Parse(await Client().GetStringAsync("edius/v1/logging/getlog"));
        return (JObject)log.Single(e => ((string?)e["MessageTemplate"])?.Contains(msg) == true);
    }

    [Fact]
    public async Task ProcessProbes_AnswerForThisMachine()
    {
        var client = Client();
        Assert.Equal("true", await client.GetStringAsync("edius/v1/process/ExistHub"));
        Assert.Equal("false", await client.GetStringAsync("edius/v1/process/exist"));
        Assert.Equal("false", await client.GetStringAsync("edius/v1/process/existJobMonitor"));
        var env = JObject.Parse(await client.GetStringAsync("edius/v1/process/getEnvironment"));
        Assert.Equal(Environment.MachineName, (string?)env["MachineName"]);
        Assert.Equal(Environment.UserName, (string?)env["UserName"]);
    }

    [Fact]
    public async Task Log_WritesAtTheLevelGiven_AndGetLogReturnsIt()
    {
        var echoed = JObject.Parse(await PostLog("error", "error line " + Guid.NewGuid()));
        // The answer echoes the request under key appLog, including msg, which is then used to
        // find the entry.
        Assert.Equal("appLog", (string?)echoed["key"]);

        var entry = await LoggedEntry((string)echoed["msg"]!);
        Assert.Equal("Error", (string?)entry["Level"]);
    }

    [Fact]
    public async Task Log_UnknownLevel_IsWrittenAsInformation()
    {
        var msg = "unknown level line " + Guid.NewGuid();
        await PostLog("fatal-ish", msg);

        var entry = await LoggedEntry(msg);
        Assert.Equal("Information", (string?)entry["Level"]);
        // The raw request, with its original level, still appears in the entry. The escaped quotes
        // match because the request sits as a JSON string inside the serialized entry.
        Assert.Contains("\\\"level\\\":\\\"fatal-ish\\\"", entry.ToString(Newtonsoft.Json.Formatting.None));
    }

    [Fact]
    public async Task LogEvent_IsPostedToTheMessageServiceChannelEhLogging()
    {
        var msg = "relayed line " + Guid.NewGuid();
        await PostLog("warning", msg);

        // Matches on the body text because Posted collects events from every test of the class.
        var post = fixture.Posted.Single(p => p.body.Contains(msg));
        Assert.Equal("eh-logging", post.path);
        Assert.Equal("event.webapp", post.subject);
        var body = JObject.Parse(post.body);
        Assert.Equal("event", (string?)body["key"]);
        // The log event travels as a JSON string inside value, so it is parsed a second time.
        var evt = JObject.Parse((string)body["value"]!);
        Assert.Equal(3, (int)evt["Level"]!); // LogEventLevel.Warning
    }

    [Fact]
    public async Task Webroot_IsServedUnderEdiusV1()
    {
        var res = await Client().GetAsync("edius/v1/");
        Assert.Equal(HttpStatusCode.OK, res.StatusCode);
        Assert.Equal("text/html", res.Content.Headers.ContentType?.MediaType);
        Assert.True(res.Headers.CacheControl?.NoCache);
    }

    [Fact]
    public async Task HealthCheck_IsOk()
    {
        var res = await Client().GetAsync("edius/v1/service/healthcheck");
        Assert.Equal(HttpStatusCode.OK, res.StatusCode);
    }
}
