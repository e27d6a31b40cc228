/*
 * Hosts the configuration service in memory for the tests. Its files go under a unique temp
 * folder, a local HttpListener stands in for the message service and records every post, and JWT
 * validation uses a key shared with ClientFor. The constructor sets the data folder and starts the
 * recorder before the host exists. ClientFor waits for maintenance to finish before handing out a
 * signed client. Dispose stops the host, then the recorder, then removes the folder.
 */
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using CYLAREX.EDIUS.Hub;
using EHServiceUtility;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace ConfigStore.Tests;

/// <summary>
/// The Config Store through its own Program/Startup, with its ProgramData and database in a temp
/// folder and its Message Service URL at a recorder on 127.0.0.1. The service's "Bearer" scheme
/// stays; only its signing key comes from the test instead of the Identity Service's discovery.
/// </summary>
public sealed class ConfigStoreFactory : WebApplicationFactory<CYLAREX.EDIUS.Hub.ConfigStore.Program>
{
    private static readonly SymmetricSecurityKey Key = new(Encoding.UTF8.GetBytes("config-store-tests-signing-key-0123456789"));
    private readonly HttpListener messageService = new();
    /// <summary>
    /// A fresh folder name for each factory, so parallel fixtures and reruns never share files.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "cfgstore-" + Guid.NewGuid().ToString("N"));
    /// <summary>Bodies the Config Store posted to the Message Service, by path.</summary>
    public ConcurrentQueue<(string Path, string Body)> Published { get; } = new();
    private readonly string messageServiceUrl;

    public ConfigStoreFactory()
    {
        Directory.CreateDirectory(Root);
        // This is a static setting, so it is assigned here, before the host is built on the first
        // use of Services or CreateClient.
        EHServiceUtil.ProgramDataFolder = Path.Combine(Root, "ProgramData");

        // Binding to port 0 lets the OS pick a free port; the probe is released at once so the
        // HttpListener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        messageServiceUrl = $"http://127.0.0.1:{port}/edius-hub/message/v1";
        messageService.Prefixes.Add($"http://127.0.0.1:{port}/");
        messageService.Start();
        _ = Task.Run(RecordMessages);
    }

    private async Task RecordMessages()
    {
        while (messageService.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once Dispose closes the listener, and that ends this loop.
            try { ctx = await messageService.GetContextAsync(); } catch { return; }
            using (var reader = new StreamReader(ctx.Request.InputStream))
                Published.Enqueue((ctx.Request.Url!.AbsolutePath, await reader.ReadToEndAsync()));
            // Every post is answered with an empty JSON array.
            ctx.Response.ContentType = "application/json";
            var body = Encoding.UTF8.GetBytes("[]");
            await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
        }
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Root, "db"),
            ["MessageServiceBaseUrl"] = messageServiceUrl,
        }));
        builder.ConfigureTestServices(services =>
        {
            services.Configure<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme, o =>
            {
                // A fixed configuration keeps the bearer handler from fetching discovery metadata,
                // and this key validates the tokens that ClientFor signs.
                o.Configuration = new OpenIdConnectConfiguration();
                o.TokenValidationParameters.IssuerSigningKey = Key;
            });
            // The in-memory test server has no remote address; the request log reads it.
            services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>();
        });
    }

    private sealed class LoopbackRemoteAddress : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            // Runs ahead of the app's own middleware because next(app) is called after it; ??=
            // keeps an address that is already set.
            app.Use((ctx, nextMiddleware) => { ctx.Connection.RemoteIpAddress ??= IPAddress.Loopback; return nextMiddleware(ctx); });
            next(app);
        };
    }

    public async Task<HttpClient> ClientFor(string user, string? clientId = null)
    {
        // Waits for startup maintenance so no request reaches the store before it is ready;
        // reading Services also builds the host on first use.
        await Services.GetRequiredService<IMaintenanceStatus>().WaitForComplete(CancellationToken.None);
        var client = CreateClient();
        // The token has sub set to the user and a client_id claim only when one is given; it is
        // valid for one hour from now and signed with HMAC-SHA256 using the shared key.
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
            "test", "ehub_api", [new Claim("sub", user), .. clientId == null ? Array.Empty<Claim>() : [new Claim("client_id", clientId)]], DateTime.UtcNow, DateTime.UtcNow.AddHours(1),
            new SigningCredentials(Key, SecurityAlgorithms.HmacSha256)));
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing)
        {
            messageService.Close();
            // Errors while deleting are swallowed so that leftover files cannot fail disposal.
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
