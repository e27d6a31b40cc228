/*
 * Implements "services get". It finds a hub endpoint through DiscoveryUtils SRV lookups, points
 * the shared API gateway client at it, fetches the service list, prints it, and saves it to the
 * services file unless --no-save is given. --local looks up this machine's local instance.
 * --server with a name looks up that server's instance, and --server with an empty string searches
 * for any server. With neither option, the local instance is tried first and the server search is
 * the fallback. The command exits with 1 when both options are given and with 3 when discovery or
 * the API call fails.
 */
namespace EdiusHubCli
{
    using Makaretu.Dns;
    using Microsoft.Extensions.CommandLineUtils;
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    internal class ServiceCommands
    {
        public static void Service(CommandLineApplication service)
        {
            service.Description = "API Gateway: /services";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("get", Get, throwOnUnexpectedArg: true);
        }

        public static void Get(CommandLineApplication command)
        {
            command.Description = "Get information of services.";
            command.HelpOption("-h|--help");
            var noSaveTokens = command.Option("--no-save", "The obtained service information will be saved to 'services.json' file as the default behavior. If you set this option, service information never be saved.", CommandOptionType.NoValue);

            var local = command.Option("--local", "Service information of localhost's Chorus Hub is obtained.", CommandOptionType.NoValue);
            var server = command.Option("--server", "Service information of the specified Chorus Hub Server is obtained. If empty string is specified, service information of discovered Chorus Hub Server is obtained.", CommandOptionType.SingleValue);

            command.OnExecute((async () =>
            {
                try
                {
                    // --local and --server exclude each other; passing both shows help and exits
                    // with 1.
                    if (local.HasValue() && server.HasValue())
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    SRVRecord service;
                    if (local.HasValue())
                    {
                        service = DiscoveryUtils.DiscoverService(Dns.GetHostName() + "._ehub_local._tcp.local", true);
                    }
                    else if (server.HasValue())
                    {
                        // An empty --server value means "find any server", so only the service
                        // type is queried, without an instance name.
                        if (server.Value().Length == 0)
                        {
                            service = DiscoveryUtils.DiscoverService("_ehub_server._tcp.local", false);
                        }
                        else
                        {
                            service = DiscoveryUtils.DiscoverService(server.Value() + "._ehub_server._tcp.local", true);
                        }
                    }
                    else
                    {
                        // The default path prefers the local instance and searches for a server
                        // only when no local record is found.
                        service = DiscoveryUtils.DiscoverService(Dns.GetHostName() + "._ehub_local._tcp.local", true);
                        if (service is null)
                        {
                            service = DiscoveryUtils.DiscoverService("_ehub_server._tcp.local", false);
                        }
                    }

                    if (service is null)
                    {
                        Console.Error.WriteLine("Failed to discover Chorus Hub.");
                        return 3;
                    }

                    // The second label of the SRV name picks the host. For
                    // "myhost._ehub_local._tcp.local", splitting on dots gives "_ehub_local", so
                    // localhost is used; any other service type uses the record's target. The next
                    // line changes the shared client's BaseUrl, so later gateway calls also go to
                    // this host and port.
                    var host = service.Name.ToString().Split(".")[1] == "_ehub_local" ? "localhost" : service.Target.ToString();
                    (Program._APIGatewayClient as APIGatewayService.Client).BaseUrl = $"https://{host}:{service.Port}/edius-hub/apigw/v1";

                    var response = await Program._APIGatewayClient.ServicesAsync(null);
                    var response_json = JsonConvert.SerializeObject(response, Formatting.Indented);

                    if (!noSaveTokens.HasValue())
                    {
                        // File.WriteAllText replaces any earlier saved copy with the indented JSON
                        // that is also printed below.
                        File.WriteAllText(CommonUtils.GetServiceFilePath(), response_json);
                    }

                    Console.WriteLine(response_json);

                    return 0;
                }
                catch (APIGatewayService.ApiException e)
                {
                    // Gateway errors print the raw response as JSON and return 3, the same code as
                    // a discovery failure; nothing is saved in this case.
                    Console.WriteLine(JsonConvert.SerializeObject(e.Response, Formatting.Indented));
                    return 3;
                }
            }));
        }
    }
}
