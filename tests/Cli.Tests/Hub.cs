/*
 * Hosts each service's Program in memory with WebApplicationFactory and waits until it answers a
 * probe path with anything but 503. It then puts an HttpClient for that service into the CLI
 * Program's static client fields, so Main reaches it. All services share one temp root, with a
 * subfolder per service and a ProgramData folder set process-wide before the first start. Under
 * test, the Bearer scheme's handler is replaced and every request gets a remote address. The
 * collection definition makes xUnit create one Hub for the whole Hub collection and dispose it
 * afterwards.
 */
using System.Net;
using System.Security.Claims;
using System.Text.Encodings.Web;
using EdiusHubCli;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Xunit;

namespace Cli.Tests;

/// <summary>
/// Each service's own Program in memory (settings and databases in one temp folder), and the CLI's
/// generated clients pointed at them. The services' "Bearer" scheme signs every request in as
/// user "tester": issuing tokens is the Identity Service's job, not the CLI's.
/// </summary>
public sealed class Hub : IAsyncLifetime
{
    /// <summary>
    /// This is static, so the folder is created once, when the type is first used, and every Hub
    /// instance shares it.
    /// </summary>
    public static readonly string Root = Directory.CreateTempSubdirectory("cli-tests-").FullName;
    readonly List<IDisposable> _factories = [];

    public async Task InitializeAsync()
    {
        // ProgramDataFolder is a static setting, so it is set before any service starts.
        EHServiceUtility.EHServiceUtil.ProgramDataFolder = Path.Combine(Root, "ProgramData");
        Program._messageClient = new EdiusHubCli.MessageService.Client(await Start<CYLAREX.EDIUS.Hub.MessageService.Program>("message", "edius-hub/message/v1/messages/probe?subject=x"));
        Program._configClient = new EdiusHubCli.ConfigStore.Client(await Start<CYLAREX.EDIUS.Hub.ConfigStore.Program>("config", "edius-hub/config/v1/configurations"));
        Program._assetClient = new EdiusHubCli.AssetStore.Client(await Start<CYLAREX.EDIUS.Hub.AssetStore.Program>("asset", "edius-hub/asset/v1/metadata/schemas"));
        Program._queueClient = new EdiusHubCli.QueueService.Client(await Start<CYLAREX.EDIUS.Hub.QueueService.Program>("queue", "edius-hub/queue/v1/queues",
            // the default queue documents beside this assembly (the service looks beside its main module)
            services => services.AddSingleton<CYLAREX.EDIUS.Hub.QueueService.IQueueDocumentLocationResolver, TestDocumentLocation>()));
        Program._renderClient = new EdiusHubCli.RenderService.Client(await Start<CYLAREX.EDIUS.Hub.RenderServiceHost.Program>("render", "edius-hub/render/v1/jobs"));
    }

    async Task<HttpClient> Start<T>(string name, string readyPath, Action<IServiceCollection>? services = null) where T : class
    {
        // Each service gets its own data directory under Root, named after the service, so their
        // databases stay apart.
        var factory = new ServiceFactory<T>(Path.Combine(Root, name), services);
        _factories.Add(factory);
        var client = factory.CreateClient();
        // requests before the maintenance task has finished get 503
        for (var i = 0; i < 300; i++)
        {
            // Polls up to 300 times with a 100 ms pause, about 30 seconds in all. Any status other
            // than 503 counts as ready, including 404 or 401.
            if ((await client.GetAsync(readyPath)).StatusCode != HttpStatusCode.ServiceUnavailable)
                return client;
            await Task.Delay(100);
        }
        throw new TimeoutException(name + " did not become available.");
    }

    public Task DisposeAsync()
    {
        // Each factory is disposed, which stops its server, before the shared folder is deleted.
        // Any failure of the delete is swallowed.
        foreach (var f in _factories) f.Dispose();
        try { Directory.Delete(Root, true); } catch { }
        return Task.CompletedTask;
    }
}

/// <summary>
/// Each instance hosts one service of type T with its CBL location at dataDir. The more callback
/// runs last inside ConfigureTestServices, so its registrations come after this class's own
/// overrides.
/// </summary>
public class ServiceFactory<T>(string dataDir, Action<IServiceCollection>? more) : WebApplicationFactory<T> where T : class
{
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = dataDir,
            ["MessageServiceBaseUrl"] = "http://127.0.0.1:9/edius-hub/message/v1",
        }));
        builder.ConfigureTestServices(services =>
        {
            services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>();
            services.Configure<AuthenticationOptions>(o =>
            {
                // Only the handler type of a scheme named Bearer is replaced, and the scheme name
                // stays, so the services' authorization still selects it. If no such scheme is
                // registered, nothing changes.
                foreach (var scheme in o.Schemes.Where(x => x.Name == "Bearer"))
                    scheme.HandlerType = typeof(TestAuthHandler);
            });
            more?.Invoke(services);
        });
    }
}

public sealed class TestDocumentLocation : CYLAREX.EDIUS.Hub.QueueService.IQueueDocumentLocationResolver
{
    /// <summary>
    /// Resolves to a DefaultQueueDocument folder inside the test assembly's output directory.
    /// </summary>
    public string GetDocumentLocation() => Path.Combine(AppContext.BaseDirectory, "DefaultQueueDocument");
}

/// <summary>The in-memory server has no remote address; the services' request log reads it.</summary>
public class LoopbackRemoteAddress : IStartupFilter
{
    /// <summary>
    /// As a startup filter, this adds its middleware ahead of the application's own pipeline, which
    /// next builds.
    /// </summary>
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        app.Use((context, nextMw) =>
        {
            // The ??= operator keeps an address that is already set and fills in loopback only
            // when it is null.
            context.Connection.RemoteIpAddress ??= IPAddress.Loopback;
            return nextMw(context);
        });
        next(app);
    };
}

public class TestAuthHandler(IOptionsMonitor<JwtBearerOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<JwtBearerOptions>(options, logger, encoder)
{
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // Every request authenticates, whatever it carries, as an identity with a single sub claim
        // of tester, and the ticket uses the scheme name Bearer.
        var identity = new ClaimsIdentity([new Claim("sub", "tester")], "Test");
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), "Bearer")));
    }
}

[CollectionDefinition("Hub")]
public class HubCollection : ICollectionFixture<Hub> { }
