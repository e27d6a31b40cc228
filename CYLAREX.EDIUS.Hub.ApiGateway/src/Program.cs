/*
 * Entry point for the gateway host. A "-server" argument switches on server mode, which loads the
 * license and sync-gateway settings into static fields, creating default files when missing.
 * Service discovery then starts before the host is built. The host runs as a Windows service and
 * takes its configuration from appsettings.json, ocelot.json and a server settings file. Logging
 * goes to the console, except when running as a service, and always to the Edius event source.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.ApiGateway;
using System;
using System.IO;
using System.Linq;
using EHServiceUtility;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class Program
    {
        public static LicenseSettings licenseSettings;
        public static Models.ApiGateway.SyncSettings syncGatewaySettings;
        public static void Main(string[] args)
        {
            ModifyJson.isServer = false;
            // The flag is matched case-insensitively anywhere in args.
            if (args.Any(x => x.Equals("-server", StringComparison.OrdinalIgnoreCase)))
            {
                ModifyJson.isServer = true;
            }
            if (ModifyJson.isServer)
            {
                // In non-server mode both settings fields stay null.
                licenseSettings = LoadLicenseSettings();
                syncGatewaySettings = LoadSyncGatewaySettings();
            }            
            // This runs before the host configuration is read, so readSettingFile is still false
            // here.
            ServiceDiscovery.Discovery();
            CreateHostBuilder(args).Build().Run();
        }
        /// <summary>
        /// Becomes true once the configuration sources are registered; discovery callbacks check it
        /// before rewriting the gateway JSON.
        /// </summary>
        public static bool readSettingFile;
        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureKestrel((context, options) =>
                    {
                        options.SetKestrelOptions(context, Constants.MaxRequestBodySize);
                    })
                    .ConfigureAppConfiguration((context, config) =>
                    {
                        var outputExecPath = Path.GetDirectoryName(AppContext.BaseDirectory);
                        config.SetBasePath(outputExecPath);
                        config.SetSettingJson(serviceEnum.Gateway, "appsettings.json");
                        // The ocelot.json copy step runs under ModifyJson.lockObj, so any other
                        // code that takes the same lock cannot run while the file is being copied.
                        lock (ModifyJson.lockObj)
                        {
                            config.SetSettingOcelotJson();
                        }
                        readSettingFile = true;
                        SettingsHelper.AddServerSettingsFile(config);
                    }).UseStartup<Startup>();
                })
                .ConfigureLogging(logging =>
                {
                    // The default providers are removed so that only the console provider (outside
                    // a service) and the Edius provider stay.
                    logging.ClearProviders();
                    if (!WindowsServiceHelpers.IsWindowsService())
                    {
                        logging.AddConsole();
                    }
                    logging.AddEdiusLogger();
                });
        private static LicenseSettings LoadLicenseSettings()
        {
            var licenseFolderInProgramData = EHServiceUtil.GetProgramDataServiceFolder("License");
            var licenseSettingsJsonFile = Path.Combine(licenseFolderInProgramData, "licensesettings.json");
            // When missing, a default file is written with a null address and port 0 before it is
            // read back below.
            if (!File.Exists(licenseSettingsJsonFile))
            {
                var defaultLS = new LicenseSettings
                {
                    version = 20211213,
                    floatingLicenseServer = new ServerSettings
                    {
                        address = null,
                        port = 0
                    }
                };
                var strDefaultLS = JsonSerializer.Serialize(defaultLS, new JsonSerializerOptions
                {
                    WriteIndented = true
                });
                if (!Directory.Exists(licenseFolderInProgramData))
                {
                    Directory.CreateDirectory(licenseFolderInProgramData);
                }
                File.WriteAllText(licenseSettingsJsonFile, strDefaultLS);
            }
            try
            {
                string data = null;
                using (StreamReader sr = new StreamReader(licenseSettingsJsonFile))
                {
                    data = sr.ReadToEnd();
                }
                return JsonSerializer.Deserialize<LicenseSettings>(data);
            }
            catch
            {
                // A read or parse failure gives null instead of an exception.
                return null;
            }
        }
        private static Models.ApiGateway.SyncSettings LoadSyncGatewaySettings()
        {
            // Same create-if-missing-then-read pattern as the license settings, using the sync
            // gateway's ProgramData folder.
            var syncGatewayDataFolder = EHServiceUtil.GetProgramDataServiceFolder(serviceEnum.SyncGateway.GetStringValue());
            var syncGatewaySettingsFile = Path.Combine(syncGatewayDataFolder, "syncsettings.json");
            if (!File.Exists(syncGatewaySettingsFile))
            {
                var defaultSS = new Models.ApiGateway.SyncSettings
                {
                    version = 20211213,
                    syncGateway = new ServerSettings()
                    {
                        address = null,
                        port = 0
                    }
                };
                var strDefaultSS = JsonSerializer.Serialize(defaultSS, new JsonSerializerOptions
                {
                    WriteIndented = true
                });
                if (!Directory.Exists(syncGatewayDataFolder))
                {
                    Directory.CreateDirectory(syncGatewayDataFolder);
                }
                File.WriteAllText(syncGatewaySettingsFile, strDefaultSS);
            }
            try
            {
                string data = null;
                using (StreamReader sr = new StreamReader(syncGatewaySettingsFile))
                {
                    data = sr.ReadToEnd();
                }
                return JsonSerializer.Deserialize<Models.ApiGateway.SyncSettings>(data);
            }
            catch
            {
                // A read or parse failure gives null instead of an exception.
                return null;
            }
        }

    }
}
