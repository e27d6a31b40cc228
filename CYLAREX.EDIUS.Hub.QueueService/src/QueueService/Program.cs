/*
 * Starts the queue service as a generic host that can run as a Windows service and hosts the web
 * app set up by Startup. Configuration is rooted at the executable's directory, and logging uses
 * only the providers added here.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;

using System;
using System.Collections.Generic;


namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var host = CreateHostBuilder(args).Build();
            try
            {
                host.Run();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureAppConfiguration((context, config) =>
                    {
                        var entrypoint = Process.GetCurrentProcess().MainModule!.FileName;
                        var root = Path.GetDirectoryName(entrypoint);
                        // Using the executable's folder rather than the working directory lets the
                        // settings JSON be found however the process is launched.
                        config.SetBasePath(root!);
                        config.SetSettingJson(EHServiceUtility.serviceEnum.Queue);
                    }).UseStartup<Startup>();
                })
                .ConfigureLogging((context, builder) =>
                {
                    // Removes the default providers so only the console (when interactive) and the
                    // Edius logger receive entries.
                    builder.ClearProviders();

                    // The console provider is added only when not running as a Windows service;
                    // AddEdiusLogger is added in both cases.
                    if (WindowsServiceHelpers.IsWindowsService() == false)
                    {
                        builder.AddConsole();
                    }

                    builder.AddEdiusLogger();
                });
    }
}
