/*
 * Entry point that builds and runs the generic host as a Windows service. The web host reads its
 * settings from the executable's directory, sets the Kestrel request size limit and uses Startup
 * for services and the request pipeline. Logging is reset to console output, used only outside a
 * service, plus the EventSource-based logger.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Logging;

namespace CYLAREX.EDIUS.Hub.MessageService;

public class Program
{
    public static void Main(string[] args)
    {
        // Exceptions from Run are rethrown, so the process exits with a failure code.
        IHost host = CreateHostBuilder(args).Build();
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
                // Settings are found next to the executable whatever the process working directory
                // is.
                config.SetBasePath(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
                config.SetSettingJson(EHServiceUtility.serviceEnum.Message);
            })
            .ConfigureKestrel((context, options) =>
            {
                // Kestrel's limits are applied here from the shared MaxRequestBodySize constant.
                options.SetKestrelOptions(context, Constants.MaxRequestBodySize);
            })
            .UseStartup<Startup>();
        })
        .ConfigureLogging((context, builder) =>
        {
            // The default providers are removed so only the providers added below receive log
            // entries.
            builder.ClearProviders();
            // Console output is added only when the process is not running as a Windows service.
            if (!WindowsServiceHelpers.IsWindowsService())
                builder.AddConsole();
            // The EventSource logger is added whether or not the process runs as a service.
            builder.AddEdiusLogger();
        });
}
