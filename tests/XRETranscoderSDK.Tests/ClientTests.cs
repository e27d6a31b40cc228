/*
 * Drives the XRETranscoderSDK Client against an in-process HttpListener that plays the transcoder.
 * A background task answers two requests and records each one's method, path with query, and body.
 * A POST gets its job echoed back with a server-chosen JobId and status 201; any other request
 * gets a one-element change list. The test then checks both the client's parsed results and the
 * raw requests it sent.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using XRETranscoderSDK;
using Xunit;

namespace XRETranscoderSDK.Tests;

public class ClientTests
{
    /// <summary>
    /// The client against a small transcoder on 127.0.0.1 (HttpListener): a job is posted and the
    /// subscription's changes are read, each request answered the way the server routes it.
    /// </summary>
    [Fact]
    public async Task PostsJobAndReadsChanges()
    {
        // Binding to port 0 lets the OS pick a free port, which is read and released so the
        // HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var seen = new List<string>();
        var jobId = Guid.NewGuid();
        var server = Task.Run(async () =>
        {
            // Two iterations serve the two client calls below, one each.
            for (int i = 0; i < 2; i++)
            {
                var ctx = await listener.GetContextAsync();
                var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
                seen.Add($"{ctx.Request.HttpMethod} {ctx.Request.Url!.PathAndQuery} {body}");
                // This is the default reply for the changes request: one change with changeId 7,
                // whose value is itself a JSON-encoded string.
                string answer = $"[{{\"changeId\":7,\"id\":\"{jobId}\",\"keyPath\":\"/state\",\"value\":\"\\\"Finished\\\"\"}}]";
                if (ctx.Request.HttpMethod == "POST")
                {
                    // The posted job is parsed, stamped with the server's jobId and serialized
                    // back, so posted.JobId can match only if the client reads the response body.
                    var job = Job.FromJson(body);
                    job.JobId = jobId;
                    answer = job.ToJson();
                    ctx.Response.StatusCode = 201;
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                await ctx.Response.OutputStream.WriteAsync(bytes);
                // Closing the response ends the request so the client's await returns.
                ctx.Response.Close();
            }
        });

        var client = new Client($"http://127.0.0.1:{port}/", new HttpClient());
        var posted = await client.PostJobAsync(new Job { JobName = "a", Source = new Source { OriginalPath = "c:/a.xml", DisplayPath = "c:/a.xml" } }, CancellationToken.None);
        // The arguments map in order to the subscription id and the sinceChangeId, startAt and
        // maxResults query values.
        var changes = await client.GetChangesAsync(Guid.Empty, 5, 0, 50);
        // Awaiting the server first makes sure both entries are in seen before it is read.
        await server;

        Assert.Equal(jobId, posted.JobId);
        Assert.Equal("a", posted.JobName);
        // The client serializes with camelCase names and puts jobName first.
        Assert.StartsWith("POST /api/v1/jobs {\"jobName\":\"a\"", seen[0]);
        // The trailing space is the empty body of the GET.
        Assert.Equal($"GET /api/v1/subscriptions/{Guid.Empty}/changes?sinceChangeId=5&startAt=0&maxResults=50 ", seen[1]);
        Assert.Equal(7L, Assert.Single(changes).ChangeId);
    }
}
