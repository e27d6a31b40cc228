/*
 * Hosts the Identity Service in-process as an xUnit collection fixture, with its databases and
 * ProgramData under one temp root that is deleted on disposal. Under test, the Negotiate handler
 * is swapped for one that reads the Windows user from the Authorization header, and every
 * request's remote address is set to loopback. Client() returns an https client at the service's
 * base path once the health check answers OK, or once the wait runs out.
 */
using System.Net;
using System.Security.Claims;
using System.Text.Encodings.Web;
using EHServiceUtility;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Xunit;
using IdentityProgram = CYLAREX.EDIUS.Hub.IdentityService.Program;

namespace Identity.Tests;

[CollectionDefinition("Identity")]
public class IdentityCollection : ICollectionFixture<IdentityServiceFixture> { }

/// <summary>
/// The Identity Service's own Program in-process, with its data (CBL, ProgramData) in a temp folder.
/// Windows sign-in needs a domain, so the Negotiate scheme's handler is swapped for one that takes
/// "Authorization: Negotiate &lt;sid&gt;;&lt;name&gt;" as the signed-in Windows user.
/// </summary>
public sealed class IdentityServiceFixture : WebApplicationFactory<IdentityProgram>
{
    public const string ServiceClientId = "<SERVICE_PROGRAM_CLIENT_ID>";
    public const string ServiceClientSecret = "<SERVICE_PROGRAM_CLIENT_SECRET>";

    /// <summary>
    /// Each fixture instance gets a new folder named with a Guid, and the constructor creates it.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "identity-tests-" + Guid.NewGuid().ToString("N"));

    public IdentityServiceFixture()
    {
        Directory.CreateDirectory(Root);
        // ProgramDataFolder is static and process-wide. It is set here, before the host is built
        // on first use of the factory.
        EHServiceUtil.ProgramDataFolder = Path.Combine(Root, "ProgramData");
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Root, "cbl"),
            ["MessageServiceBaseUrl"] = "http://127.0.0.1:9/",
        }));
        builder.ConfigureTestServices(services =>
        {
            // SchemeMap is indexed by the Negotiate scheme name, so the service must have
            // registered that scheme or this lookup throws. Only the handler type changes.
            services.Configure<AuthenticationOptions>(o => o.SchemeMap[NegotiateDefaults.AuthenticationScheme].HandlerType = typeof(FakeWindowsUserHandler));
            // Kestrel always gives a remote address, which the hub's request logging reads.
            services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>();
        });
    }

    /// <summary>An https client at the service's path base; it waits until maintenance is done.</summary>
    public HttpClient Client()
    {
        var client = CreateClient(new WebApplicationFactoryClientOptions
        {
            BaseAddress = new Uri("https://localhost/edius-hub/identity/v1/"),
            AllowAutoRedirect = false,
        });
        // Polls up to 100 times, 100 ms apart, about ten seconds. If the health check never
        // answers OK, the client is returned anyway.
        for (var i = 0; i < 100; i++)
        {
            if (client.GetAsync("service/healthcheck").Result.StatusCode == HttpStatusCode.OK) break;
            Thread.Sleep(100);
        }
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        // Base disposal stops the host first; then the temp root is removed, with any failure
        // ignored.
        base.Dispose(disposing);
        try { Directory.Delete(Root, true); } catch { }
    }
}

public class LoopbackRemoteAddress : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        // Sets the remote address to loopback on every request, even one that already has an
        // address.
        app.Use((context, nextMiddleware) => { context.Connection.RemoteIpAddress = IPAddress.Loopback; return nextMiddleware(); });
        next(app);
    };
}

public class FakeWindowsUserHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var header = Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Negotiate ")) return Task.FromResult(AuthenticateResult.NoResult());
        // The text after "Negotiate " is split on ';' into a SID and a name. For example,
        // "Negotiate sid1;alice" gives PrimarySid sid1 and Name alice. A header without that
        // prefix gets NoResult above.
        var parts = header["Negotiate ".Length..].Split(';');
        var identity = new ClaimsIdentity([new Claim(ClaimTypes.PrimarySid, parts[0]), new Claim(ClaimTypes.Name, parts[1])], Scheme.Name);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name)));
    }

    /// <summary>
    /// The challenge answers 401 with "WWW-Authenticate: Negotiate" and no handshake, so an
    /// unauthenticated request sees only that status.
    /// </summary>
    protected override Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = 401;
        Response.Headers.WWWAuthenticate = "Negotiate";
        return Task.CompletedTask;
    }
}
