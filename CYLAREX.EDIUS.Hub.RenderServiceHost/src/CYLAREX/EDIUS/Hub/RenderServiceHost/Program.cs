/*
 * Starts the render service as a generic host with ASP.NET Core wired through Startup, running
 * either as a Windows service or from a console. The content root and configuration base path use
 * the executable's folder instead of the current directory, because a Windows service starts in
 * the system directory.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.RenderService;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;
using XREService.Logging;

namespace CYLAREX.EDIUS.Hub.RenderServiceHost
{
    public class Program
    {
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Main(string[] args)
        {
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            string workingDir = Path.GetDirectoryName(exePath);

            var host = Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .UseContentRoot(workingDir)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureAppConfiguration((builderContext, config) =>
                    {
                        config.SetBasePath(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

                        // Settings sources are added in this order, and the configuration builder
                        // lets later sources win for matching keys.
                        config.SetSettingJson(serviceEnum.Render, "appsettings.json");
                        SettingsHelper.AddServerSettingsFile(config);
                        config.AddHubServerConfig(args);
                    })
                    .UseStartup<Startup>();
                })
                .ConfigureLogging((hostingContext, logging) =>
                {
                    logging.ClearProviders();
                    // Console logging is added only when running interactively, while the event
                    // source logger is always added after ClearProviders drops the defaults.
                    if (!Microsoft.Extensions.Hosting.WindowsServices.WindowsServiceHelpers.IsWindowsService())
                    {
                        logging.AddConsole();
                    }
                    logging.AddXREEventSourceLogger();
                })
                .Build();

            host.Run();
        }
    }
}
