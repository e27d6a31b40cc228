/*
 * Runs the CLI end to end by calling Program.Main with command-line words while capturing standard
 * output, then parses that output as JSON to check what each command returned. The services it
 * reaches come from the Hub collection fixture, which starts them in memory once for every test in
 * the collection. Because all these tests share one set of service data, each test uses its own
 * channels, ids and names.
 */
using EdiusHubCli;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cli.Tests;

/// <summary>
/// The CLI's commands as a user gives them (Program.Main with the words of the command line),
/// against the services in memory; the exit code and what the command printed.
/// </summary>
[Collection("Hub")]
public class CliTests
{
    /// <summary>
    /// Console.Out is swapped for a StringWriter for the length of one Main call, and the finally
    /// block restores it even if Main throws. The result pairs Main's exit code with everything the
    /// command printed. Console.Out is process-wide, so two overlapping runs would write into each
    /// other's capture.
    /// </summary>
    internal static (int code, string output) Run(params string[] args)
    {
        var saved = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { return (Program.Main(args), output.ToString()); }
        finally { Console.SetOut(saved); }
    }

    [Fact]
    public void Message_publish_then_subscribe()
    {
        Assert.Equal(0, Run("message", "publish", "--channel", "cli", "--subject", "app.hello", """{"text":"hi"}""").code);

        // The app.* subject filter must match the app.hello subject published above, and the
        // channel must be the same cli channel.
        var (code, output) = Run("message", "subscribe", "--channel", "cli", "--subject", "app.*", "--max-results", "10");
        Assert.Equal(0, code);
        var messages = JObject.Parse(output)["messages"]!;
        Assert.Equal("hi", (string?)messages.Single()["data"]!["text"]);
        Assert.Equal("app.hello", (string?)messages.Single()["subject"]);
    }

    [Fact]
    public void Config_create_then_get()
    {
        var (code, output) = Run("config", "create", "--configuration-type", "User", "--class-id", "cli-class", "--environment", "default",
            """{"keys":[{"key":"color","value":"blue"}]}""");
        Assert.Equal(0, code);
        var created = JObject.Parse(output);
        Assert.Equal("cli-class", (string?)created["classId"]);

        (code, output) = Run("config", "get", (string)created["id"]!);
        Assert.Equal(0, code);
        Assert.Equal("blue", (string?)JObject.Parse(output)["keys"]![0]!["value"]);
    }

    [Fact]
    public void Asset_create_then_get()
    {
        var (code, output) = Run("asset", "create",
            """{"assetType":"Media","metadata":{"properties":[{"key":"title","type":"String","value":"cli.mxf"}]}}""");
        Assert.Equal(0, code);
        var id = (string)JObject.Parse(output)["id"]!;

        (code, output) = Run("asset", "get", id);
        Assert.Equal(0, code);
        Assert.Equal("cli.mxf", (string?)JObject.Parse(output)["metadata"]!["properties"]![0]!["value"]);
    }

    [Fact]
    public void Delete_with_relations_ends_when_two_assets_relate_to_each_other()
    {
        // Each asset's relation URI names the other asset's id, which forms a two-asset cycle. The
        // test passes only if delete-with-relations returns with exit code 0.
        Assert.Equal(0, Run("asset", "create",
            """{"id":"cli-cycle-a","assetType":"Media","relations":[{"type":"Media","uri":"urn:edius:assetid:cli-cycle-b"}]}""").code);
        Assert.Equal(0, Run("asset", "create",
            """{"id":"cli-cycle-b","assetType":"Media","relations":[{"type":"Media","uri":"urn:edius:assetid:cli-cycle-a"}]}""").code);

        // The walk comes back; the store itself refuses to delete assets that are still referred to.
        Assert.Equal(0, Run("asset", "delete-with-relations", "cli-cycle-a").code);
    }

    [Fact]
    public void Queue_create_then_job_create()
    {
        var (code, output) = Run("queue", "create",
            """{"name":"cli-queue","daysKeepHistory":1,"schemas":[{"key":"file","type":"String","required":true,"indexing":true}]}""");
        Assert.Equal(0, code);
        Assert.Equal("cli-queue", (string?)JObject.Parse(output)["name"]);

        (code, output) = Run("queue-job", "create", "cli-queue", """{"name":"job-1","contents":{"file":"a.mxf"}}""");
        Assert.Equal(0, code);
        var job = JObject.Parse(output);
        // A newly created job is expected in the Waiting state.
        Assert.Equal("Waiting", (string?)job["state"]);

        (code, output) = Run("queue-job", "list", "cli-queue");
        Assert.Equal(0, code);
        Assert.Contains((string)job["id"]!, output);
    }

    [Fact]
    public void Render_job_list()
    {
        var (code, output) = Run("render-job", "list");
        Assert.Equal(0, code);
        Assert.IsType<JArray>(JToken.Parse(output));
    }

    [Fact]
    public void Bad_argument_is_exit_code_1_and_api_error_is_3()
    {
        // Exit code 1 covers both an unknown option and a publish that lacks its subject and its
        // data.
        Assert.Equal(1, Run("asset", "get", "--no-such-option").code);
        Assert.Equal(1, Run("message", "publish", "--channel", "cli").code);

        // A well-formed command whose request the service rejects gives exit code 3, and the
        // printed output carries the HTTP status 404.
        var (code, output) = Run("asset", "get", "no-such-asset");
        Assert.Equal(3, code);
        Assert.Contains("404", output);
    }
}
