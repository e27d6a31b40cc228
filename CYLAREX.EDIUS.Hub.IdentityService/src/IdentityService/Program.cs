/*
 * Builds and runs the identity service host, which can run as a Windows service and serves the web
 * app configured by Startup, with layered configuration sources and its own logging providers.
 */
using EHServiceUtility;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args)
                .Build()
                .Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
            .UseWindowsService()
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder
                .ConfigureAppConfiguration((context, config) =>
                {
                    // ref.
                    // https://learn.microsoft.com/ja-jp/dotnet/core/extensions/configuration-providers
                    config.SetBasePath(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
                    // The base path set above makes this file resolve beside the executable, not
                    // the working directory; sources added later override keys from earlier ones.
                    config.SetSettingJson(serviceEnum.Identity, "appsettings.json");
                    SettingsHelper.AddServerSettingsFile(config);
                    // Added last, so any keys it supplies override the settings files.
                    config.AddHubServerConfig(args);
                })
                .UseStartup<Startup>();
            })
            .ConfigureLogging((context, builder) => {
                // The default providers are removed, so console output appears only outside a
                // Windows service, while the EDIUS logger is attached in both cases.
                builder.ClearProviders();
                if (!WindowsServiceHelpers.IsWindowsService())
                {
                    builder.AddConsole();
                }
                builder.AddEdiusLogger();
            });
    }
}
