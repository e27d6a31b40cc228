using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.IO;
using Microsoft.Extensions.Hosting.WindowsServices;
using System.Diagnostics;
using CYLAREX.EDIUS.Hub;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public class Program
    {
        //NOTE: This method must be kept synchronous (no async Task<int> Main).
        //See https://github.com/dotnet/aspnetcore/issues/34091 for more information.
        public static void Main(string[] args)
        {
            var host = CreateHostBuilder(args).Build();
            try
            {
                host.Run();
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred while running : " + e.ToString());
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureAppConfiguration(
                        (context, config) =>
                        {
                            // If we don't setup the base path we can't find the relative path in the json.
                            config.SetBasePath(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

                            // Settings JSON file (and optional overide file)
                            config.SetSettingJson(EHServiceUtility.serviceEnum.Config, "appsettings.json");

                            // Add server settings (https://stackoverflow.com/a/50599547)
                            EHServiceUtility.SettingsHelper.AddServerSettingsFile(config);

                            // console line overrides
                            config.AddHubServerConfig(args);
                        })
                        .UseStartup<Startup>(); // Startup configures Kestrel + .ConfigureServices
                })
                .ConfigureLogging((context, builder) =>
                {
                    builder.ClearProviders();
                    if (!WindowsServiceHelpers.IsWindowsService())
                    {  // Bypass console logging if we run as service so we don't hang on shutdown
                        builder.AddConsole();
                    }
                    builder.AddEdiusLogger(); // Configure EDIUS logging
                });
    }

}
