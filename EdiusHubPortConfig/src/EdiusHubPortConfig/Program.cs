/*
 * Command-line tool that reserves a block of TCP ports for a fixed set of Windows services through
 * netsh's excluded port range. It records the block in a JSON file and rewrites each service's
 * appsettings.json so its Kestrel endpoints use ports in that block. Main dispatches to the show,
 * reserve and delete subcommands. Reserve stops every service, adds the range (optionally moving
 * it up on failure), saves the record, rewrites the settings and starts the services again. The
 * saved record is the shared state: reserve and delete read it to find the range to remove, and
 * show prints it. Failures that a command does not handle reach Main and become exit codes.
 */
using EHServiceUtility;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace EdiusHubPortConfig
{
    public class Program
    {
        private static int Main(string[] args)
        {
            // Passing false lets the root command accept unexpected arguments. Each subcommand is
            // registered with true, so unknown arguments there raise CommandParsingException,
            // which Main turns into help plus ParseError.
            var app = new CommandLineApplication(false);

            // [-h | --help] option
            app.HelpOption("-h|--help");

            app.Command("show", ShowCommand, true);
            app.Command("reserve", ReserveCommand, true);
            app.Command("delete", DeleteCommand, true);

            // Runs only when no subcommand is named, so a bare invocation prints help and fails
            // with ParseError.
            app.OnExecute(() =>
            {
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            });

            try
            {
                // Exceptions thrown inside a subcommand's handler, such as a failed netsh run or a
                // non-numeric --start-port, propagate out of Execute to the catch blocks below.
                return app.Execute(args);
            }
            catch (CommandParsingException)
            {
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Exception: {ex}");
                return (int)ExitCode.UnhandledException;
            }
        }

        /// <summary>
        /// Describes one service: the Windows service name used to stop and start it, the folder
        /// whose appsettings.json is rewritten, and its endpoints as (isHttps, offset) pairs, where
        /// the port is the start port plus the offset.
        /// </summary>
        public class ServiceDesc
        {
            public string serviceName { get; }
            public string folderName { get; }
            public (bool, int)[] endPoints { get; }

            public ServiceDesc(
                string serviceName,
                string folderName,
                (bool, int)[] endPoints)
            {
                this.serviceName = serviceName;
                this.folderName = folderName;
                this.endPoints = endPoints;
            }
        }

        /// <summary>
        /// Start port and length of one reserved range; the same pair is passed to netsh both when
        /// the range is added and when it is deleted.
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
            /// Recomputed on every access, so Save, Read, Delete and Exists all resolve the path
            /// through the same helper call.
            /// </summary>
            public static string FolderPath => EHServiceUtility.EHServiceUtil.GetProgramDataServiceFolder("PortConfig");
            public static string FilePath => Path.Combine(FolderPath, "ReservedPorts.json");

            public static void Save(PortInfo info)
            {
                // Properties are written under their C# names, startPort and numPorts, which is
                // the form Read expects back.
                var json = JsonSerializer.Serialize(info, new JsonSerializerOptions { WriteIndented = true });

                // The folder may not exist on first use, and File.WriteAllText fails without it.
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                File.WriteAllText(FilePath, json);
            }

            public static PortInfo Read()
            {
                // Throws if the file is missing or unreadable, so callers either check Exists
                // first or catch the failure.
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

        public static void ShowCommand(CommandLineApplication command)
        {
            command.Description = "Show status";
            command.HelpOption("-h|--help");

            command.OnExecute(() =>
            {
                ShowReservedPorts();
                return 0;
            });
        }

        public static void ReserveCommand(CommandLineApplication command)
        {
            int defaultStartPort = 1224;

            command.Description = "Reserve ports";
            command.HelpOption("-h|--help");
            CommandOption startPortOpt = command.Option(
                $"--start-port",
                $"Specify the start port number of EDIUS Hub services. (default: {defaultStartPort})",
                CommandOptionType.SingleValue);
            CommandOption force = command.Option(
                "--force",
                "Force port reservation if same ports are already reserved.",
                CommandOptionType.NoValue);
            CommandOption autoRetry = command.Option(
                "--auto-retry",
                "Automatically re-try to reserve other ports when the reservation failed.",
                CommandOptionType.NoValue);

            command.OnExecute(() =>
            {
                int startPort = defaultStartPort;
                if (startPortOpt.HasValue())
                {
                    // int.Parse throws on non-numeric input. The exception reaches Main and yields
                    // UnhandledException rather than ParseError.
                    startPort = int.Parse(startPortOpt.Value());
                }
                // Offsets run from 0 to 8, one per endpoint, with the highest offset on the last
                // entry.
                var serviceDescList = new List<ServiceDesc>
                {
                    new ServiceDesc("EHRenderService", "Render Service",
                        new (bool, int)[] { (true, 0) }),
                    new ServiceDesc("EHAssetStore", "Asset Store",
                        new (bool, int)[] { (false, 1) }),
                    new ServiceDesc("EHMessageService", "Message Service",
                        new (bool, int)[] { (false, 2) }),
                    new ServiceDesc("EHConfigStore", "Config Store",
                        new (bool, int)[] { (false, 3) }),
                    new ServiceDesc("EHApplicationHost", "Application Host",
                        new (bool, int)[] { (false, 4) }),
                    new ServiceDesc("EHApiGatewayService", "Api Gateway",
                        new (bool, int)[] { (false, 5), (true, 6) }),
                    new ServiceDesc("EHIdentityService", "Identity Service",
                        new (bool, int)[] { (true, 7) }),
                    new ServiceDesc("EHAssetAdminEngine", "Asset Admin Engine",
                        new (bool, int)[] { (true, 8) }),
                };

                // The block length comes from the last endpoint of the last service: 8 + 1 gives 9
                // ports, so the default block is 1224 through 1232. A larger offset placed
                // anywhere other than last would not be counted.
                int numPorts = serviceDescList.Last().endPoints.Last().Item2 + 1;

                ReservePorts(
                    startPort,
                    numPorts,
                    serviceDescList,
                    force.HasValue(),
                    autoRetry.HasValue());
                return (int)ExitCode.Success;
            });
        }

        public static void DeleteCommand(CommandLineApplication command)
        {
            command.Description = "Delete the reserved ports.";
            command.HelpOption("-h|--help");
            CommandOption force = command.Option(
                "--force",
                "Force to delete.",
                CommandOptionType.NoValue);

            command.OnExecute(() =>
            {
                // Only the netsh range and the record file are removed; services keep running and
                // their appsettings.json keep the old ports.
                DeleteReservedPorts(force.HasValue());
                return (int)ExitCode.Success;
            });
        }

        public static void ShowReservedPorts()
        {
            Console.WriteLine("***** Excluded Port Range *****");
            try
            {
                // Any netsh failure, including a non-zero exit, is reported as text instead of
                // ending the show command.
                ShowExcludedPortRange();
            }
            catch
            {
                Console.WriteLine("Failed to get excluded port range.");
            }
            Console.WriteLine();

            Console.WriteLine("***** Ports that is reserved by this program *****");
            try
            {
                // A missing or unparsable record file lands in the catch and is shown as None.
                Console.WriteLine(JsonSerializer.Serialize(PortFile.Read(), new JsonSerializerOptions { WriteIndented = true }));
            }
            catch
            {
                Console.WriteLine("None");
            }
            Console.WriteLine();
        }

        public static void ReservePorts(
            int startPort,
            int numPorts,
            IEnumerable<ServiceDesc> services,
            bool force,
            bool retry)
        {
            // The record file describes only one range. Unless it already holds exactly this range
            // and --force is off, the old range is removed first.
            if (PortFile.Exists())
            {
                var info = PortFile.Read();
                if (!force && info.startPort == startPort && info.numPorts == numPorts)
                {
                    Console.WriteLine("Same ports have been already reserved.");
                    ShowReservedPorts();
                    return;
                }
                // Passing true makes DeleteReservedPorts ignore netsh and file-delete failures, so
                // a stale record does not block the new reservation.
                DeleteReservedPorts(true);
            }


            // Services are stopped before the range changes and started only after their settings
            // are rewritten, so each comes back up on the new ports.
            Console.WriteLine("Stopping all services...");
            foreach (var service in services)
            {
                StopService(service.serviceName);
            }

            Console.WriteLine("Reserving ports...");
            try
            {
                // RunNetshCommand throws on a non-zero netsh exit, which sends control into the
                // retry or restore path.
                AddExcludedPortRange(startPort, numPorts);
            }
            catch
            {
                if (retry)
                {
                    while (true)
                    {
                        // Each retry shifts the whole block up by 100: 1224, then 1324, 1424 and
                        // so on.
                        startPort += 100;
                        // This bound keeps the block inside the port space. With 9 ports the last
                        // allowed start is 65527, whose block ends at 65535; the last start
                        // reached from 1224 is 65524.
                        if (startPort > 65536 - numPorts)
                        {
                            // No attempt succeeded, so the services are started again on their
                            // current settings and the failure is reported.
                            foreach (var service in services)
                            {
                                StartService(service.serviceName);
                            }
                            // This rethrow sits in the outer catch, not in the inner one, so it
                            // rethrows the first attempt's exception.
                            throw;
                        }
                        Console.WriteLine("Re-trying to reserve ports...");
                        try
                        {
                            AddExcludedPortRange(startPort, numPorts);
                            // On success, startPort holds the shifted value, and that value is
                            // what gets saved and written into each service's settings.
                            break;
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    // Without --auto-retry, the services are restarted on their unchanged settings
                    // and the netsh failure propagates to Main.
                    foreach (var service in services)
                    {
                        StartService(service.serviceName);
                    }
                    throw;
                }
            }

            Console.WriteLine($"Saving the reserved port info...");
            // The record is saved before the settings are rewritten, so later reserve or delete
            // runs can still find this range if a settings update then fails.
            PortFile.Save(new PortInfo(startPort, numPorts));
            Console.WriteLine($"Ok.");

            Console.WriteLine("Updating the port setting of each service...");
            foreach (var service in services)
            {
                UpdateAppsettingsJson(service, startPort);
            }

            Console.WriteLine("Starting all services...");
            foreach (var service in services)
            {
                StartService(service.serviceName);
            }

            return;
        }

        public static void DeleteReservedPorts(bool force)
        {
            // Read sits outside both try blocks, so a missing record file throws even when force
            // is set.
            var info = PortFile.Read();
            try
            {
                Console.WriteLine($"Deleting the reserved ports... (startPort={info.startPort}, numPorts={info.numPorts})");
                // Without force, a netsh failure propagates from here before the record is
                // deleted, and the file stays in place.
                DeleteExcludedPortRange(info.startPort, info.numPorts);
            }
            catch when (force == true)
            {

            }

            try
            {
                Console.WriteLine($"Deleting the reserved port info...");
                // With force, a failure to delete the file is ignored as well.
                PortFile.Delete();
                Console.WriteLine($"Ok.");
            }
            catch when (force == true)
            {

            }
        }

        public static void StopService(string service)
        {
            try
            {
                var sc = new ServiceController(service);
                // Reading Status throws InvalidOperationException when the service is not
                // installed. It is printed and swallowed below, so a missing service does not stop
                // the loop over services.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    Console.WriteLine("Stopping " + service + "...");
                    sc.Stop();
                    // Waits up to ten minutes. A timeout throws
                    // System.ServiceProcess.TimeoutException, which is not caught here and ends
                    // the command.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 10, 0));
                    Console.WriteLine("Ok.");
                }
                else
                {
                    Console.WriteLine($"{service} is not running. (status={sc.Status})");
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

        public static void StartService(string service)
        {
            try
            {
                var sc = new ServiceController(service);
                // Only a fully stopped service is started; a pending or any other state is just
                // reported.
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    Console.WriteLine("Starting " + service + "...");
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 10, 0));
                    Console.WriteLine("Ok.");
                }
                else
                {
                    Console.WriteLine($"{service} is not stopped. (status={sc.Status})");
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
            var proc = new Process();
            proc.StartInfo.FileName = "netsh.exe";
            proc.StartInfo.Arguments = arguments;
            // The command line is echoed before it runs; this code does not redirect netsh's own
            // output.
            Console.WriteLine(proc.StartInfo.FileName + " " + proc.StartInfo.Arguments);

            if (!proc.Start())
            {
                // 起動できなかった時
                throw new Exception();
            }
            proc.WaitForExit();
            // A non-zero exit code is the only failure signal checked, and the exception thrown
            // carries no message.
            if (proc.ExitCode != 0)
            {
                // エラー終了時
                throw new Exception();
            }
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
            // Each service's settings file sits in the folder resolved from its folderName.
            var filePath = Path.Combine(EHServiceUtil.GetProgramDataServiceFolder(service.folderName), "appsettings.json");

            _UpdateAppsettingsJson(service, filePath, startPort);
        }

        public static void _UpdateAppsettingsJson(ServiceDesc service, string filePath, int startPort)
        {
            try
            {
                Console.WriteLine($"Updating {service.serviceName}'s port setting...");

                string text = null;
                using (StreamReader reader = new StreamReader(filePath))
                {
                    text = reader.ReadToEnd();
                }

                var root = JObject.Parse(text);
                // Endpoints are looked up under Kestrel, then EndPoints, by the keys Http and
                // Https.
                var ep = root["Kestrel"]?["EndPoints"];
                foreach (var endPoint in service.endPoints)
                {
                    string protocolName = endPoint.Item1 ? "Https" : "Http";
                    // Example: start 1224 and the pair (true, 6) give Https on port 1230.
                    int port = startPort + endPoint.Item2;
                    Console.WriteLine($"Changing {protocolName} port to {port}.");
                    // An endpoint whose Url is missing is reported and skipped; the service's
                    // other endpoints are still updated.
                    var url = ep[protocolName]?["Url"]?.ToString();
                    if (url != null)
                    {
                        var urlBuilder = new UriBuilder(url);
                        urlBuilder.Port = port;
                        ep[protocolName]["Url"] = urlBuilder.ToString().Trim('/');
                    }
                    else
                    {
                        Console.WriteLine($"{protocolName} port not found.");
                    }
                }

                // File.CreateText truncates the file, and the whole tree is written back indented,
                // so the file's original layout is not kept.
                using (StreamWriter writer = File.CreateText(filePath))
                using (JsonTextWriter jsonTextWriter = new JsonTextWriter(writer)
                {
                    Formatting = Newtonsoft.Json.Formatting.Indented
                })
                {
                    root.WriteTo(jsonTextWriter);
                }
                Console.WriteLine($"Ok.");
            }
            catch (FileNotFoundException ex)
            {
                // A missing settings file only prints a message, so the remaining services are
                // still updated.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
