/*
 * Reserves a contiguous block of TCP ports on Windows, records it, and points a fixed set of
 * Windows services at ports inside it. Main dispatches the show, reserve and delete subcommands.
 * Reserve stops the services, adds a netsh excluded port range (optionally trying higher start
 * ports), saves the range to a JSON record through PortFile, rewrites each service's
 * appsettings.json Kestrel URLs, and then starts the services again. The PortFile record is the
 * only state kept between runs: show prints it, reserve compares against it and replaces it, and
 * delete needs it to know which range to remove.
 */
using System.Collections.Generic;
using Microsoft.Extensions.CommandLineUtils;
using System;
using System.ServiceProcess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Diagnostics;
using EHServiceUtility;
using System.Linq;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace ChorusHubPortConfig
{
    public class Program
    {
        /// <summary>
        /// Describes one service: its Windows service name, the folder name used to locate its
        /// appsettings.json, and one entry per Kestrel endpoint whose port becomes the start port
        /// plus the offset.
        /// </summary>
        public class ServiceDesc
        {
            public string serviceName { get; }
            public string folderName { get; }
            public (bool isHttps, int offset)[] endPoints { get; }
            public ServiceDesc(string serviceName, string folderName, (bool isHttps, int offset)[] endPoints)
            {
                this.serviceName = serviceName;
                this.folderName = folderName;
                this.endPoints = endPoints;
            }
        }
        /// <summary>
        /// The reserved range as saved to and read from the JSON record; the property names become
        /// the JSON keys "startPort" and "numPorts".
        /// </summary>
        public class PortInfo
        {
            public int startPort { get; set; }
            public int numPorts { get; set; }
            public PortInfo(int startPort, int numPorts)
            {
                this.startPort = startPort;
                this.numPorts = numPorts;
            }
        }
        public class PortFile
        {
            /// <summary>
            /// Recomputed on every access, so the folder and file paths always come from
            /// EHServiceUtil at the time of the call.
            /// </summary>
            public static string FolderPath => EHServiceUtil.GetProgramDataServiceFolder("PortConfig");
            public static string FilePath => Path.Combine(FolderPath, "ReservedPorts.json");
            public static void Save(PortInfo info)
            {
                // Missing folders are created before writing, and an existing record is
                // overwritten.
                var json = JsonSerializer.Serialize(info, new JsonSerializerOptions() { WriteIndented = true });
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                File.WriteAllText(FilePath, json);
            }
            public static PortInfo Read()
            {
                // Throws if the record is missing, which callers rely on to detect "nothing
                // reserved".
                return JsonSerializer.Deserialize<PortInfo>(File.ReadAllText(FilePath));
            }
            public static void Delete()
            {
                File.Delete(FilePath);
            }
            public static bool Exists()
            {
                return File.Exists(FilePath);
            }
        }

        static int Main(string[] args)
        {
            // The root command ignores unknown arguments, while each subcommand passes
            // throwOnUnexpectedArg true, so a bad subcommand argument raises
            // CommandParsingException and ends in the help text below.
            var app = new CommandLineApplication(throwOnUnexpectedArg: false);
            app.HelpOption("-h|--help");
            app.Command("show", a => ShowCommand(a), throwOnUnexpectedArg: true);
            app.Command("reserve", a => ReserveCommand(a), throwOnUnexpectedArg: true);
            app.Command("delete", a => DeleteCommand(a), throwOnUnexpectedArg: true);
            // Runs only when no subcommand is given; it prints help and reports a parse error
            // instead of doing anything.
            app.OnExecute(() =>
            {
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            });

            try
            {
                return app.Execute(args);
            }
            catch (CommandParsingException)
            {
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            }
            catch (Exception err)
            {
                Console.Error.WriteLine($"Exception: {err}");
                return (int)ExitCode.UnhandledException;
            }
        }

        public static void ShowCommand(CommandLineApplication command)
        {
            command.Description = "Show status";
            command.HelpOption("-h|--help");
            command.OnExecute(() =>
            {
                ShowReservedPorts();
                return (int)ExitCode.Success;
            });
        }
        public static void ReserveCommand(CommandLineApplication command)
        {
            var defaultStartPort = 1224;

            command.Description = "Reserve ports";
            command.HelpOption("-h|--help");
            var startPortOpt = command.Option(template: "--start-port", description: $"Specify the start port number of Chorus Hub services. (default: {defaultStartPort})", optionType: CommandOptionType.SingleValue);
            var force = command.Option(template: "--force", description: "Force port reservation if same ports are already reserved.", optionType: CommandOptionType.NoValue);
            var autoRetry = command.Option(template: "--auto-retry", description: "Automatically re-try to reserve other ports when the reservation failed.", optionType: CommandOptionType.NoValue);

            command.OnExecute(() =>
            {
                var startPort = defaultStartPort;
                if (startPortOpt.HasValue())
                {
                    // int.Parse throws on a non-numeric value; the exception reaches Main's
                    // general catch.
                    startPort = int.Parse(startPortOpt.Value());
                }

                var services = new List<ServiceDesc>()
                {
                    new ServiceDesc("EHRenderService", "Render Service", new[] { (true, 0 ), }),
                    new ServiceDesc("EHAssetStore", "Asset Store", new[] { (false, 1 ), }),
                    new ServiceDesc("EHMessageService", "Message Service", new[] { (false, 2 ), }),
                    new ServiceDesc("EHConfigStore", "Config Store", new[] { (false, 3 ), }),
                    new ServiceDesc("EHApplicationHost", "Application Host", new[] { (false, 4 ), }),
                    new ServiceDesc("EHApiGatewayService", "Api Gateway", new[] { (false, 5), (true, 6) }),
                    new ServiceDesc("EHIdentityService", "Identity Service", new[] { (true, 7) }),
                    new ServiceDesc("EHAssetAdminEngine", "Asset Admin Engine", new[] { (true, 8), }),
                    new ServiceDesc("EHQueueService", "Queue Service", new[] { (true, 9), }),
                };
                // The range size comes from the highest offset, which is the last endpoint of the
                // last entry, so the list must keep offsets ascending; with offset 9 last this
                // gives 10 ports, and the default start 1224 covers 1224 to 1233.
                var numPorts = services.Last().endPoints.Last().offset + 1;

                ReservePorts(startPort, numPorts, services, force.HasValue(), autoRetry.HasValue());

                return (int)ExitCode.Success;
            });
        }
        public static void DeleteCommand(CommandLineApplication command)
        {
            command.Description = "Delete the reserved ports.";
            command.HelpOption("-h|--help");
            var force = command.Option(template: "--force", description: "Force to delete.", optionType: CommandOptionType.NoValue);

            command.OnExecute(() =>
            {
                DeleteReservedPorts(force.HasValue());
                return (int)ExitCode.Success;
            });
        }

        public static void ShowReservedPorts()
        {
            {
                Console.WriteLine("***** Excluded Port Range *****");
                // Each section has its own catch so a failed netsh call still lets the saved
                // record be shown.
                try
                {
                    ShowExcludedPortRange();
                }
                catch
                {
                    Console.WriteLine($"Failed to get excluded port range.");
                }
            }
            Console.WriteLine();
            {
                Console.WriteLine("***** Ports that is reserved by this program *****");
                try
                {
                    // Any read or parse failure, including a missing record file, prints "None".
                    Console.WriteLine(JsonSerializer.Serialize(PortFile.Read(), new JsonSerializerOptions() { WriteIndented = true }));
                }
                catch
                {
                    Console.WriteLine("None");
                }
            }
            Console.WriteLine();
        }

        public static void ReservePorts(int startPort, int numPorts, IEnumerable<ServiceDesc> services, bool force, bool retry)
        {
            // An existing record is either kept, when it matches exactly and force is off, or
            // removed with force so a stale netsh range or record cannot stop the new reservation.
            if (PortFile.Exists())
            {
                var currentInfo = PortFile.Read();
                if (force == false && currentInfo.startPort == startPort && currentInfo.numPorts == numPorts)
                {
                    Console.WriteLine("Same ports have been already reserved.");
                    ShowReservedPorts();
                    return;
                }
                DeleteReservedPorts(true);
            }

            // Services are stopped before the netsh add and the settings rewrite, and started
            // again after every settings file has been written, or when no range was reserved.
            Console.WriteLine("Stopping all services...");
            foreach (var service in services)
            {
                StopService(service.serviceName);
            }

            Console.WriteLine("Reserving ports...");
            try
            {
                // A failed netsh add, from a start or exit failure, lands in the catch below.
                AddExcludedPortRange(startPort, numPorts);
            }
            catch
            {
                if(retry)
                {
                    for (;;)
                    {
                        // Retries step the start up by 100 each time; from 1224 with 10 ports the
                        // tries are 1324, 1424 and so on.
                        startPort += 100;
                        // If every retry fails, the services are started again and the reservation
                        // fails without recording or applying any ports.
                        if(startPort > 65536 - numPorts)
                        {
                            foreach (var service in services)
                            {
                                StartService(service.serviceName);
                            }
                            throw new Exception("Failed to reserve ports.");
                        }
                        Console.WriteLine($"Re-trying to reserve ports...");
                        try
                        {
                            AddExcludedPortRange(startPort, numPorts);
                            // Only a successful add leaves the loop, and startPort then holds the
                            // shifted value that is saved and written to the settings.
                            break;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    foreach (var service in services)
                    {
                        StartService(service.serviceName);
                    }
                    // Rethrows the netsh failure after the services are restarted, so nothing is
                    // saved or rewritten.
                    throw;
                }
            }

            Console.WriteLine("Saving the reserved port info...");
            // The record is written only after netsh succeeded, so it always names a range that
            // was actually added.
            PortFile.Save(new PortInfo(startPort, numPorts));
            Console.WriteLine("Ok.");

            Console.WriteLine("Updating the port setting of each service...");
            foreach (var service in services)
            {
                UpdateAppsettingsJson(service, startPort);
            }

            Console.WriteLine("Starting all services...");
            foreach(var service in services)
            {
                StartService(service.serviceName);
            }
        }
        public static void DeleteReservedPorts(bool force)
        {
            // The record is read outside both try blocks, so force does not cover a missing or
            // unreadable record; that exception reaches the caller.
            var info = PortFile.Read();
            try
            {
                Console.WriteLine($"Deleting the reserved ports... (startPort={info.startPort}, numPorts={info.numPorts})");
                DeleteExcludedPortRange(info.startPort, info.numPorts);
            }
            catch
            {
                // With force, a failed netsh delete is ignored so the record can still be removed.
                if (!force)
                {
                    throw;
                }
            }

            try
            {
                Console.WriteLine("Deleting the reserved port info...");
                PortFile.Delete();
                Console.WriteLine("Ok.");
            }
            catch
            {
                if (!force)
                {
                    throw;
                }
            }
        }

        public static void StopService(string service)
        {
            try
            {
                var controller = new ServiceController(service);
                // Only a running service is stopped; any other status is just reported.
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    Console.WriteLine($"Stopping " + service +"...");
                    controller.Stop();
                    // Blocks for up to ten minutes; a timeout there is not an
                    // InvalidOperationException and propagates to the caller.
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 10, 0));
                    Console.WriteLine($"Ok.");
                }
                else
                {
                    Console.WriteLine($"{service} is not running. (status={controller.Status})");
                }
            }
            catch(InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch
            {
                throw;
            }
        }
        public static void StartService(string service)
        {
            try
            {
                var controller = new ServiceController(service);
                // Only a stopped service is started, so a service left in a pending state is
                // reported and left alone.
                if (controller.Status == ServiceControllerStatus.Stopped)
                {
                    Console.WriteLine($"Starting " + service + "...");
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 10, 0));
                    Console.WriteLine($"Ok.");
                }
                else
                {
                    Console.WriteLine($"{service} is not stopped. (status={controller.Status})");
                }
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch
            {
                throw;
            }
        }
        public static void RunNetshCommand(string arguments)
        {
            // Output is not redirected, so netsh writes straight to this console; that is how
            // ShowExcludedPortRange prints the table.
            var process = new Process();
            process.StartInfo.FileName = "netsh.exe";
            process.StartInfo.Arguments = arguments;
            Console.WriteLine(process.StartInfo.FileName + " " + process.StartInfo.Arguments);
            var started = process.Start();
            if (started == false) { throw new Exception(); }
            process.WaitForExit();
            // A non-zero exit code, such as from adding a range that overlaps one already
            // excluded, is turned into an exception that ReservePorts and DeleteReservedPorts
            // catch.
            if (process.ExitCode != 0) { throw new Exception(); }
        }
        public static void ShowExcludedPortRange()
        {
            RunNetshCommand("int ipv4 show excludedportrange tcp");
        }
        public static void AddExcludedPortRange(int startPort, int numPorts)
        {
            RunNetshCommand($"int ipv4 add excludedportrange protocol=tcp startport={startPort} numberofports={numPorts}");
        }
        public static void DeleteExcludedPortRange(int startPort, int numPorts)
        {
            RunNetshCommand($"int ipv4 delete excludedportrange protocol=tcp startport={startPort} numberofports={numPorts}");
        }

        public static void UpdateAppsettingsJson(ServiceDesc service, int startPort)
        {
            // The settings file is looked up in the service's ProgramData folder named by
            // folderName, not by serviceName.
            var folder = EHServiceUtil.GetProgramDataServiceFolder(service.folderName);
            var path = Path.Combine(folder, "appsettings.json");
            _UpdateAppsettingsJson(service, path, startPort);
        }
        /// <summary>
        /// Only a missing file is tolerated; unreadable JSON or a bad URL throws to the caller, and
        /// ReservePorts then stops before starting the services again.
        /// </summary>
        public static void _UpdateAppsettingsJson(ServiceDesc service, string filePath, int startPort)
        {
            try
            {
                Console.WriteLine($"Updating {service.serviceName}'s port setting...");
                if (File.Exists(filePath) == false)
                {
                    Console.WriteLine($"Skipped bacause no setting file.");
                    return;
                }

                string settingText = null;
                using (var sr = new StreamReader(filePath))
                {
                    settingText = sr.ReadToEnd();
                }
                var settingJson = JObject.Parse(settingText);

                // Expects Kestrel.EndPoints.Http.Url and Kestrel.EndPoints.Https.Url; the
                // null-conditional chain lets a missing section skip that endpoint instead of
                // throwing.
                var endPoints = settingJson["Kestrel"]?["EndPoints"];
                foreach (var endPoint in service.endPoints)
                {
                    // The isHttps flag chooses the endpoint key, so a service can have at most one
                    // Http and one Https endpoint here.
                    var schema = endPoint.isHttps ? "Https" : "Http";
                    var newPort = startPort + endPoint.offset;
                    Console.WriteLine($"Changing {schema} port to {newPort}.");
                    var currentUrl = endPoints?[schema]?["Url"]?.ToString();
                    if (currentUrl != null)
                    {
                        var uriBuilder = new UriBuilder(currentUrl);
                        uriBuilder.Port = newPort;
                        endPoints[schema]["Url"] = uriBuilder.ToString().Trim('/');
                    }
                    else
                    {
                        Console.WriteLine($"{schema} port not found.");
                    }
                }

                // The file is rewritten even if no endpoint was found, which reformats it with
                // indentation.
                using (var fs = File.CreateText(filePath))
                using (var writer = new JsonTextWriter(fs)
                {
                    Formatting = Formatting.Indented
                })
                {
                    settingJson.WriteTo(writer);
                }
                Console.WriteLine("Ok.");
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
