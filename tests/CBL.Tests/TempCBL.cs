/*
 * Builds a service container wired the way a service sets up its CBL layer, with the database
 * location set to a fresh temp directory. Tests open databases through the registered factory, and
 * Dispose throws all of it away.
 */
using CYLAREX.EDIUS.Hub.CBL;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace CBL.Tests;

// The CBL layer as a service sets it up (AddCBLConfig + CBLFactory), rooted in a temp directory.
public sealed class TempCBL : IDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "cbl-tests-" + Guid.NewGuid().ToString("N"));
    public ServiceProvider Services { get; }

    public TempCBL(Action<IServiceCollection>? more = null)
    {
        var services = new ServiceCollection()
            .AddLogging()
            .Configure<CouchbaseLiteSettings>(s => s.DBLocation = Root)
            .AddCBLConfig("CBL Tests")
            .AddSingleton<ICBLFactory, CBLFactory>()
            .AddSingleton<IHostApplicationLifetime>(new ApplicationLifetime(NullLogger<ApplicationLifetime>.Instance));
        // This runs after the standard registrations and before the provider is built, so a test's
        // own registrations can add to them or replace them.
        more?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public CBLDatabase OpenDB(string name)
        => Services.GetRequiredService<ICBLFactory>().GetDB(name, Services.GetRequiredService<ICBLLocationConfig>().GetDatabaseConfiguration());

    public void Dispose()
    {
        Services.Dispose();
        // The provider is disposed before the directory is deleted. An IOException from the delete
        // is swallowed, which leaves the directory behind.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
