/*
 * Hosts the message service in memory for tests, pointing its program-data folder and channel
 * databases into a temp directory that Dispose deletes. Every request passes a startup filter that
 * sets a loopback remote address before the rest of the pipeline runs. When Hold is set before the
 * host is built, IMessageService resolves to a wrapper whose Initialize awaits Hold before the
 * real service initializes, so a test can see the service before its channels exist.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace MessageService.Tests;

/// <summary>
/// The Message Service's own Program/Startup, with its settings folder and channel databases in a
/// temp dir. When Hold is set, the message repository's initialization (the maintenance task)
/// waits until Hold completes.
/// </summary>
public class MessageServiceFactory : WebApplicationFactory<CYLAREX.EDIUS.Hub.MessageService.Program>
{
    public readonly string Dir = Directory.CreateTempSubdirectory("msgsvc-").FullName;
    /// <summary>
    /// Read only in ConfigureWebHost, so it must be set before the first CreateClient builds the
    /// host.
    /// </summary>
    public TaskCompletionSource? Hold;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // A static member, so it is shared by every host in the process and keeps the value of the
        // factory that built its host last.
        EHServiceUtility.EHServiceUtil.ProgramDataFolder = Path.Combine(Dir, "ProgramData");
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Couchbase.Lite:DBLocation"] = Path.Combine(Dir, "data"),
        }));
        // the in-process test server has no remote address; the service's request log reads it
        builder.ConfigureTestServices(services => services.AddSingleton<IStartupFilter, LoopbackRemoteAddress>());
        if (Hold != null)
        {
            // The concrete singleton gives the wrapper the real implementation, while this later
            // IMessageService registration is the one resolved.
            builder.ConfigureTestServices(services => services
                .AddSingleton<CBLMessageService>()
                .AddSingleton<IMessageService>(sp => new HeldMessageService(sp.GetRequiredService<CBLMessageService>(), Hold.Task)));
        }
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
        // The host is disposed first so its files can be released; only IOException is swallowed.
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    class HeldMessageService(IMessageService inner, Task hold) : IMessageService
    {
        public async Task Initialize(CancellationToken stoppingToken)
        {
            await hold;
            await inner.Initialize(stoppingToken);
        }
        public Task Publish(string channel, IList<PublishMessageRequest> messages, CancellationToken cancellationToken = default)
            => inner.Publish(channel, messages, cancellationToken);
        public Task<SubscribeResult> Subscribe(string channel, SubscribeRequest subscRequest, CancellationToken cancellationToken)
            => inner.Subscribe(channel, subscRequest, cancellationToken);
    }
}
