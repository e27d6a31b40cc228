/*
 * Starts the built Identity Service as a separate process on a loopback HTTPS port, with its
 * settings copied into a temp ProgramData folder. The test then checks that the CLI's token
 * command gets a token from it and saves it, and that user list succeeds afterwards. The process
 * fixture is shared by the class's tests. On Dispose it is killed, and its folder and the token
 * file are removed.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using EdiusHubCli;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cli.Tests;

/// <summary>
/// The built Identity Service started on 127.0.0.1 (a free port, set in its stored settings under a
/// temp ProgramData): `token` reaches it with its own HttpClient through OIDC discovery.
/// </summary>
public sealed class IdentityProcess : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("cli-identity-").FullName;
    readonly Process _process;
    public string BaseUrl { get; }

    public IdentityProcess()
    {
        // Binding to port 0 lets the OS pick a free port. The listener is stopped again so the
        // service can bind to that same number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = $"https://127.0.0.1:{port}/edius-hub/identity/v1";

        // The service's build output is found by a path relative to this test assembly's output
        // folder. Its appsettings.json serves as the template for the stored settings.
        var bin = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../CYLAREX.EDIUS.Hub.IdentityService/bin/Debug/net10.0"));
        var settings = JsonNode.Parse(File.ReadAllText(Path.Combine(bin, "appsettings.json")))!;
        // Only the Kestrel HTTPS endpoint URL changes, to the chosen port; every other setting is
        // copied as it is.
        settings["Kestrel"]!["EndPoints"]!["Https"]!["Url"] = $"https://127.0.0.1:{port}";
        var stored = Path.Combine(_dir, "IxmeZo", "Chorus Hub", "Identity Service");
        Directory.CreateDirectory(stored);
        File.WriteAllText(Path.Combine(stored, "appsettings.json"), settings.ToJsonString());

        var start = new ProcessStartInfo(Path.Combine(bin, "CYLAREX.EDIUS.Hub.IdentityService")) { WorkingDirectory = bin };
        start.ArgumentList.Add("--Couchbase.Lite:DBLocation=" + Path.Combine(_dir, "data"));
        // The child process sees ProgramData as the temp folder, where the settings above were
        // written.
        start.Environment["ProgramData"] = _dir;
        _process = Process.Start(start)!;

        // This probing client accepts any server certificate.
        using var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        // Polls the discovery document up to 600 times, 200 ms apart, about two minutes.
        // Connection failures surface from .Result as an AggregateException and are retried.
        for (var i = 0; i < 600; i++)
        {
            try
            {
                if (http.GetAsync(BaseUrl + "/.well-known/openid-configuration").Result.IsSuccessStatusCode) return;
            }
            catch (AggregateException) { }
            Thread.Sleep(200);
        }
        // On timeout the process and folder are cleaned up here before the throw. A constructor
        // that throws leaves no instance for xUnit to dispose.
        Dispose();
        throw new TimeoutException("The Identity Service did not start.");
    }

    public void Dispose()
    {
        try { _process.Kill(true); _process.WaitForExit(); } catch (InvalidOperationException) { }
        try { Directory.Delete(_dir, true); } catch { }
        // The token file is deleted as well, so a token saved by a test does not outlive the
        // fixture.
        File.Delete(CommonUtils.GetTokenFilePath());
    }
}

[Collection("Hub")]
public class IdentityTests(IdentityProcess identity) : IClassFixture<IdentityProcess>
{
    [Fact]
    public void Token_request_then_user_list()
    {
        // The CLI's static identity URL and client are pointed at the started process before any
        // command runs.
        Program._identityBaseUrl = identity.BaseUrl;
        Program._identityClient = new EdiusHubCli.IdentityService.Client(Program._httpClient) { BaseUrl = identity.BaseUrl };

        // Without a client id and secret the service refuses the request, which the CLI reports as
        // exit code 3.
        Assert.Equal(3, CliTests.Run("token", "request", "--auth-flow", "client_credentials", "--no-save").code);

        var (code, output) = CliTests.Run("token", "request", "--auth-flow", "client_credentials",
            "--client-id", "<SERVICE_PROGRAM_CLIENT_ID>", "--client-secret", "<SERVICE_PROGRAM_CLIENT_SECRET>");
        Assert.Equal(0, code);
        // The access token printed by the command must equal the one read back from the token
        // file, which shows it was saved.
        Assert.Equal((string?)JObject.Parse(output)["access_token"], CommonUtils.ReadAccessTokenFromFile());

        (code, output) = CliTests.Run("user", "list");
        Assert.Equal(0, code);
        Assert.IsType<JArray>(JToken.Parse(output));
    }
}
