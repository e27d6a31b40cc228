using CYLAREX.EDIUS.Hub.RenderService;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace RenderService.Tests;

/// <summary>
/// The Render Service's own host program (CYLAREX.EDIUS.Hub.RenderServiceHost) and Startup, with its settings folder and
/// database in a temp dir. The licence comes from the native stand-in, which always refuses.
/// </summary>
public class RenderServiceFactory : WebApplicationFactory<CYLAREX.EDIUS.Hub.RenderServiceHost.Program>
{
    public readonly string Dir = Directory.CreateTempSubdirectory("rendersvc-").FullName;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        EHServiceUtility.EHServiceUtil.ProgramDataFolder = Path.Combine(Dir, "ProgramData");
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Dir, "data"),
            // no Message Service in these tests: published changes go nowhere
            ["MessageServiceBaseUrl"] = "http://127.0.0.1:9/edius-hub/message/v1",
        }));
        // the in-process test server has no remote address; the service's request log reads it
        builder.ConfigureTestServices(services => services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>());
    }

    class LoopbackRemoteAddress : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            app.Use((context, nextMiddleware) =>
            {
                context.Connection.RemoteIpAddress = System.Net.IPAddress.Loopback;
                return nextMiddleware(context);
            });
            next(app);
        };
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
