using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.QueueService;
using EHServiceUtility;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace QueueService.Tests;

/// <summary>A clock the tests can move forward (the service reads time through IDateTimeService).</summary>
public sealed class MovableClock : IDateTimeService
{
    public TimeSpan Offset { get; set; }
    public DateTime UtcNow => DateTime.UtcNow + Offset;
}

/// <summary>The shipped DefaultQueueDocument folder as copied beside the test assembly.</summary>
public sealed class TestDocumentLocation : IQueueDocumentLocationResolver
{
    public string GetDocumentLocation() => Path.Combine(AppContext.BaseDirectory, "DefaultQueueDocument");
}

/// <summary>TestServer leaves the remote address empty; Kestrel always sets it (the request log reads it).</summary>
public sealed class LoopbackRemoteAddress : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        app.Use((ctx, nxt) => { ctx.Connection.RemoteIpAddress = IPAddress.Loopback; return nxt(); });
        next(app);
    };
}

/// <summary>
/// The Queue Service's own Program/Startup with its data and settings in a temp folder. Bearer tokens
/// are checked against a key of the test instead of the Identity Service's discovery document.
/// </summary>
public sealed class QueueServiceFactory : WebApplicationFactory<Program>
{
    static readonly SymmetricSecurityKey Key = new(RandomNumberGenerator.GetBytes(32));

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "queue-tests-" + Guid.NewGuid().ToString("N"));
    public MovableClock Clock { get; } = new();

    public QueueServiceFactory()
    {
        EHServiceUtil.ProgramDataFolder = Path.Combine(Root, "ProgramData");
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, cfg) => cfg.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Root, "data"),
        }));
        builder.ConfigureTestServices(services =>
        {
            services.AddSingleton<IDateTimeService>(Clock);
            services.AddSingleton<IQueueDocumentLocationResolver, TestDocumentLocation>();
            services.AddTransient<IStartupFilter, LoopbackRemoteAddress>();
            services.PostConfigure<JwtBearerOptions>("Bearer", o =>
            {
                var cfg = new OpenIdConnectConfiguration();
                cfg.SigningKeys.Add(Key);
                o.ConfigurationManager = new StaticConfigurationManager<OpenIdConnectConfiguration>(cfg);
            });
        });
    }

    public static string Token() => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
        issuer: "test", audience: "queue", claims: null, notBefore: DateTime.UtcNow.AddMinutes(-1),
        expires: DateTime.UtcNow.AddHours(1), signingCredentials: new SigningCredentials(Key, SecurityAlgorithms.HmacSha256)));

    /// <summary>A client with a bearer token, returned once the maintenance task has made the service available.</summary>
    public async Task<HttpClient> ReadyClient()
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token());
        var status = Services.GetRequiredService<IMaintenanceStatus>();
        for (var i = 0; i < 300; i++)
        {
            if (status.IsAvailable)
                return client;
            await Task.Delay(100);
        }
        throw new TimeoutException("the Queue Service did not become available");
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        try { Directory.Delete(Root, true); } catch { }
    }
}
