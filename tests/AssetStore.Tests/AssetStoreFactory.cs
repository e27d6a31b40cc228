using System.Net;
using System.Security.Claims;
using System.Text.Encodings.Web;
using EHServiceUtility;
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

namespace AssetStore.Tests;

/// <summary>
/// The Asset Store's own Program in memory, its ProgramData and database in a temp folder. The
/// "Bearer" scheme gets a handler that signs every request in as user "tester": the identity
/// service that issues real tokens is not part of these tests.
/// </summary>
public sealed class AssetStoreFactory : WebApplicationFactory<CYLAREX.EDIUS.Hub.AssetStore.Program>
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "assetstore-" + Guid.NewGuid().ToString("N"));

    public AssetStoreFactory()
    {
        Directory.CreateDirectory(Path.Combine(Root, "webclient"));
        File.WriteAllText(Path.Combine(Root, "webclient", "index.html"), "<p>asset web client</p>");
        EHServiceUtil.ProgramDataFolder = Path.Combine(Root, "ProgramData");
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Root, "data"),
            ["messageServiceBaseUrl"] = "http://127.0.0.1:9/edius-hub/message/v1",
            ["FileServerRoot"] = Path.Combine(Root, "webclient"),
        }));
        builder.ConfigureTestServices(services =>
        {
            services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>();
            services.Configure<AuthenticationOptions>(o =>
            {
                foreach (var scheme in o.Schemes.Where(x => x.Name == "Bearer"))
                    scheme.HandlerType = typeof(TestAuthHandler);
            });
        });
    }

    /// <summary>
    /// A client for a store that has finished its maintenance task (requests before that get 503).
    /// </summary>
    public async Task<HttpClient> ReadyClient()
    {
        var client = CreateClient();
        for (var i = 0; i < 300; i++)
        {
            var res = await client.GetAsync("edius-hub/asset/v1/metadata/schemas");
            if (res.StatusCode != HttpStatusCode.ServiceUnavailable)
                return client;
            await Task.Delay(100);
        }
        throw new TimeoutException("The asset store did not become available.");
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        try { Directory.Delete(Root, true); } catch { }
    }
}

/// <summary>
/// The in-memory server leaves the remote address empty; Kestrel always has one, and the request
/// log of the exception middleware prints it.
/// </summary>
public class LoopbackRemoteAddress : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        app.Use((context, nextMw) =>
        {
            context.Connection.RemoteIpAddress ??= IPAddress.Loopback;
            return nextMw(context);
        });
        next(app);
    };
}

public class TestAuthHandler : AuthenticationHandler<JwtBearerOptions>
{
    public TestAuthHandler(IOptionsMonitor<JwtBearerOptions> options, ILoggerFactory logger, UrlEncoder encoder)
        : base(options, logger, encoder)
    {
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var identity = new ClaimsIdentity([new Claim("sub", "tester")], "Test");
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), "Bearer")));
    }
}

[CollectionDefinition("AssetStore")]
public class AssetStoreCollection : ICollectionFixture<AssetStoreFactory> { }
