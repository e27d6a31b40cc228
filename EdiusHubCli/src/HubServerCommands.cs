/*
 * Builds the hub-server command group, whose three subcommands send requests to a server address
 * given on the command line. Each handler checks the address argument, sets the process-wide
 * Program._NoAccessToken flag, then runs inside CommonUtils.ExecuteAsync with no impersonation.
 * GetClient turns the address into an API gateway Client that shares Program._httpClient, and each
 * handler prints the response with OutputJsonString. get-settings can also run as a watch loop
 * that long-polls until Ctrl+C.
 */
using Microsoft.Extensions.CommandLineUtils;

using EdiusHubCli.APIGatewayService;


namespace EdiusHubCli
{
    internal class HubServerCommands
    {
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Hub Server Utilities: ";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("patch-settings", PatchSettings);
            service.Command("get-settings", GetSettings);
            service.Command("get-health", GetHealth);
        }

        /// <summary>
        /// Rewrites the hard-coded local prefix of the client's base URL to HTTPS on the given
        /// host. A bare host srv01 gets port 1230, while srv01:8443 keeps port 8443. Text with more
        /// than one colon throws. String.Replace leaves BaseUrl unchanged if that prefix isn't in
        /// it.
        /// </summary>
        private static Client GetClient(string serverAddr)
        {
            Client apigw = new Client(Program._httpClient);
            string[] serverAddrs = serverAddr.Split(':');
            if (serverAddrs.Length == 2)
            {
                apigw.BaseUrl = apigw.BaseUrl.Replace("http://localhost:1229", "https://" + serverAddr);
            }
            else if (serverAddrs.Length == 1)
            {
                apigw.BaseUrl = apigw.BaseUrl.Replace("http://localhost:1229", "https://" + serverAddr + ":1230");
            }
            else
            {
                throw new Exception("Invalid server address");
            }
            return apigw;
        }

        public static void PatchSettings(CommandLineApplication command)
        {
            command.Description = "Patch Settings";
            command.HelpOption("-h|--help");
            var serverAddr = command.Argument("<server-address>", "Server address (ex. hostname:1230)");
            var primaryServerId = command.Option("--primary-server-id", "", CommandOptionType.SingleValue);
            var clearPrimaryServerId = command.Option("--clear-primary-server-id", "", CommandOptionType.NoValue);

            command.OnExecute(async () =>
            {
                if (serverAddr.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // Set before ExecuteAsync is entered. The flag is a static on Program, so it stays
                // set for the rest of the process.
                Program._NoAccessToken = true;
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    Client apigw = GetClient(serverAddr.Value);
                    HubServerSettingsPatch hubServerSettings = new HubServerSettingsPatch();
                    // Clearing takes precedence: with both options given, PrimaryServerId is sent
                    // as an empty string and --primary-server-id is ignored. With neither option,
                    // the patch object is sent as constructed.
                    if (clearPrimaryServerId.HasValue())
                    {
                        hubServerSettings.PrimaryServerId = String.Empty;
                    }
                    else  if (primaryServerId.HasValue())
                    {
                        hubServerSettings.PrimaryServerId = primaryServerId.Value();
                    }
                    var result = await apigw.PatchServerSettingsAsync(hubServerSettings);
                    result.OutputJsonString();
                    return 0;
                });
            });
        }

        public static void GetSettings(CommandLineApplication command)
        {
            command.Description = "Get Settings";
            command.HelpOption("-h|--help");
            var serverAddr = command.Argument("<server-address>", "Server address (ex. hostname:1230)");

            var since = command.Option("--since", "", CommandOptionType.SingleValue);
            var timeout = command.Option("--timeout", "", CommandOptionType.SingleValue);
            var watch = command.Option("--watch", "Watch mode", CommandOptionType.NoValue);

            command.OnExecute(async () =>
            {
                if (serverAddr.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Program._NoAccessToken = true;
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    Client apigw = GetClient(serverAddr.Value);
                    // Without --watch, a single request is sent with --since and --timeout as
                    // given; an absent --since is passed as null.
                    if (!watch.HasValue())
                    {
                        var cm = await apigw.GetServerSettingsAsync(since.Value(), timeout.IntValue());
                        cm.OutputJsonString();
                        return 0;
                    }

                    try
                    {
                        using (CancellationTokenSource cancelSource = new CancellationTokenSource())
                        {
                            // Setting e.Cancel stops Ctrl+C from ending the process; instead it
                            // cancels the token passed to GetServerSettingsAsync. An
                            // OperationCanceledException from that call is caught below, and the
                            // command returns 0.
                            Console.CancelKeyPress += (s, e) =>
                            {
                                e.Cancel = true;
                                cancelSource.Cancel();
                            };
                
                            // With an empty starting digest, the first poll's result is printed
                            // unless the server also reports an empty digest.
                            string? digest = String.Empty;
                            while (true)
                            {
                                // Long poll: each round sends the last seen digest and a timeout
                                // of 10000. Output happens only when the returned digest differs,
                                // so unchanged settings are printed once. The loop ends only
                                // through an exception.
                                var cm = await apigw.GetServerSettingsAsync(digest, 10000, cancelSource.Token);
                                if (cm.Digest != digest)
                                {
                                    cm.OutputJsonString();
                                    digest = cm.Digest;
                                }
                            }
                        }

                    }
                    catch (OperationCanceledException)
                    {
                    }

                    return 0;
                });
            });
        }

        public static void GetHealth(CommandLineApplication command)
        {
            command.Description = "Get Health";
            command.HelpOption("-h|--help");
            var serverAddr = command.Argument("<server-address>", "Server address (ex. hostname:1230)");

            command.OnExecute(async () =>
            {
                if (serverAddr.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Program._NoAccessToken = true;
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    Client apigw = GetClient(serverAddr.Value);
                    // Uses the same address rules as the settings commands and prints the health
                    // response as returned.
                    var cm = await apigw.GetServerHealthAsync();
                    cm.OutputJsonString();
                    return 0;
                });
            });
        }
    }
}
