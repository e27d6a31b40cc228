/*
 * Starts the process as a generic host that can run as a Windows service and serves an ASP.NET
 * Core web app set up by Startup. Configuration files are resolved relative to the executable's
 * folder. Logging is reset so that only the console provider (outside service mode) and the Edius
 * logger are active.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
            .UseWindowsService()
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder
                .ConfigureAppConfiguration((context, config) =>
                {
                    // A Windows service does not start in its install folder, so the base path
                    // comes from the executable's location, which lets relative settings file
                    // names resolve next to the binary.
                    config.SetBasePath(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

                    config.SetSettingJson(EHServiceUtility.serviceEnum.AssetAdminEngine, "appsettings.json");
                    // Added after the JSON settings file; configuration sources added later take
                    // precedence for keys they share.
                    EHServiceUtility.SettingsHelper.AddServerSettingsFile(config);
                })
                .UseStartup<Startup>();
            })
            .ConfigureLogging((context, builder) =>
            {
                // Removes the providers that CreateDefaultBuilder registered, so only the ones
                // added below remain.
                builder.ClearProviders();
                if (!WindowsServiceHelpers.IsWindowsService())
                {
                    builder.AddConsole();
                }
                builder.AddEdiusLogger();
            });
    }
}
