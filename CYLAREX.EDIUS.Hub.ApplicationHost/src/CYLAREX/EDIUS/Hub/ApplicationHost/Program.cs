/*
 * Starts the service host, an ASP.NET Core web app that can run as a Windows service, with
 * configuration read from the executable's folder and request handling set up in Startup. Serilog
 * is configured from that configuration plus an observer sink that forwards each log event to the
 * local message service through SendMessageService. The same setup records the log folder in
 * ApiParam.serilogPath for the logging controller.
 */
using AssemblyDefinition;
using EHServiceUtility;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Dynamic;
using System.Reactive.Linq;
using System.Diagnostics;
using System.IO;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                // Any exception during build or run is rethrown, so the process exits with a failure code;
                // the finally block still flushes the log.
                CreateHostBuilder(args)
                    .Build()
                    .Run();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Log.CloseAndFlush();
            }
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .UseWindowsService()
            .ConfigureWebHostDefaults(     
                     webBuilder =>
                     {
                         webBuilder.ConfigureAppConfiguration((context, config) =>
                         {
                             // The base path is the executable's directory rather than the current
                             // directory, which for a Windows service is usually not the install
                             // folder.
                             string exePath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                             config.SetBasePath(exePath);
                             config.SetSettingJson(serviceEnum.Host, "appsettings.json");
                         });
                         webBuilder.UseStartup<Startup>();
                     })
            .UseSerilog((hostingContext, loggerConfiguration) =>
            {
                try
                {
                    string folderCommonAppData = EHServiceUtil.ProgramDataFolder;

                    // The log folder is the program data folder joined with the two EHServiceUtil
                    // names and the Host service's string value; its Log subfolder becomes
                    // ApiParam.serilogPath.
                    string eh_folder = System.IO.Path.Combine(folderCommonAppData, EHServiceUtil.gvString, EHServiceUtil.hubString, CommonAttribute.GetStringValue(serviceEnum.Host));
                    string eh_file = System.IO.Path.Combine(eh_folder, "webapp.txt");
                    // One sender is created per logger configuration and captured by the observer
                    // below.
                    SendMessageService send = new SendMessageService();
                    ApiParam.serilogPath = System.IO.Path.Combine(eh_folder, "Log");

                    loggerConfiguration.ReadFrom.Configuration(hostingContext.Configuration).
                          WriteTo.Observers(p => p.Subscribe(evt =>
                          {
                              try
                              {
                                  string sendMsg = JsonConvert.SerializeObject(evt);
                                  // Each event is posted synchronously on the thread that logged
                                  // it, waiting up to three seconds. Serialization or send errors
                                  // are dropped, so a failed send does not reach the code that
                                  // logged.
                                  send.sendMessageService("event", sendMsg);
                              }
                              catch (Exception) { } 
                          }));
                }
                catch (Exception) { }
            })
             .ConfigureLogging((context, builder) =>
             {
                 builder.ClearProviders(); // clear to avoid logging by the default logging providers
                 builder.AddConsole(); // log to console
             });
    }
}
