/*
 * Builds the asset store host and runs it either as a Windows service or as a console process. The
 * host uses ASP.NET Core with Kestrel, layered configuration sources and the Startup class. If Run
 * throws, the exception is written to the console and Main returns normally instead of propagating
 * it.
 */
using CYLAREX.EDIUS.Hub;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using EHServiceUtility;

namespace CYLAREX.EDIUS.Hub.AssetStore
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
      catch (Exception ex)
      {
        Console.WriteLine("An error occurred while running : " + ex.ToString());
      }
    }

    public static IHostBuilder CreateHostBuilder(string[] args) =>
      Host.CreateDefaultBuilder(args)
        .UseWindowsService()
        .ConfigureWebHostDefaults(webBuilder => {
          webBuilder
            .ConfigureAppConfiguration((context, config) => {
              
              // The base path is the executable's directory, so settings files are found next to
              // the program whatever the working directory is.
              config.SetBasePath(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName));
              config.SetSettingJson(serviceEnum.Asset);
              config.AddServerSettingsFile();
              config.AddHubServerConfig(args);
            })
            .ConfigureKestrel((context, options) => {
              options.SetKestrelOptions(context, 100000000L);
            })
          .UseStartup<Startup>();
        })
        .ConfigureLogging((context, builder) => {
          // The default providers are removed, so only the console logger (in interactive runs)
          // and the Edius event source logger receive output.
          builder.ClearProviders();
          if (!WindowsServiceHelpers.IsWindowsService()) { // Disable console logging when running as a service
            builder.AddConsole();
          }
          // The Edius logger is added in both service and console modes.
          builder.AddEdiusLogger();
        });
  }
}
