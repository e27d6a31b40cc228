/*
 * Starts the render service as a web host that can also run as a Windows service.
 * CreateHostBuilder sets up configuration files relative to the executable, the Startup class and
 * logging. Main builds and runs the host, printing any exception from the run to the console.
 */
using CYLAREX.EDIUS.Hub.Extensions;
using CYLAREX.EDIUS.Hub.RenderService;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

using XREService.Logging;
using EH.Common;
using CYLAREX.EDIUS.Hub.RenderService.Services;
using EHServiceUtility;


namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Build runs outside the try block, so a failure while building the host is not caught
            // here.
            var host = CreateHostBuilder(args).Build();
            try
            {

                // Run blocks until the host shuts down.
                host.Run();
            }
            catch (Exception ex)
            {

                Console.WriteLine("An error occurred while running : " + ex);
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            return Host.CreateDefaultBuilder(args)
                .UseWindowsService()

                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureAppConfiguration((builderContext, config) =>
                    {
                        // The base path is the executable's folder rather than the working
                        // directory, so the JSON files below are found however the process is
                        // started.
                        config.SetBasePath(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName));
                        config.SetSettingJson(serviceEnum.RenderService, "appsettings.json");
                        SettingsHelper.AddServerSettingsFile(config);
                        config.AddHubServerConfig(args);
                    });
                    webBuilder.UseStartup<Startup>();
                })
            .ConfigureLogging((hostingContext, logging) =>
             {
                 // Clear log providers
                 logging.ClearProviders();
                 // Add new log providers
                 if (!WindowsServiceHelpers.IsWindowsService())
                 {
                     // Console output is added only for interactive runs; as a service, only the
                     // event-source logger is active.
                     logging.AddConsole();
                 }
                 logging.AddXREEventSourceLogger();

             });
        }
    }
}
