/*
 * Registers user-related subcommands under one command group: info, get, list, count and bulk.
 * "info" talks to the OpenID Connect userinfo endpoint directly. It discovers the endpoint with
 * IdentityModel and sends the access token saved in the token file, then prints the JSON reply.
 * The other commands call Program._identityClient inside CommonUtils.ExecuteAsync and print the
 * results as indented JSON with Newtonsoft.Json. Each command handler returns 0 on success and 1
 * for missing input; "info" also returns 3 on discovery or request errors.
 */
using System;

using Microsoft.Extensions.CommandLineUtils;

using EdiusHubCli.IdentityService;
using Duende.IdentityModel.Client;
using System.Text.Json;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace EdiusHubCli
{
    class UserCommands
    {
        /// <summary>
        /// Running the group without a subcommand prints help and exits with 1. Each registered
        /// method configures its child command when the library creates it.
        /// </summary>
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Identity Service: /connect/userinfo, /users";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });

            service.Command("info", UserInfo);
            service.Command("get", GetUser);
            service.Command("list", ListUsers);
            service.Command("count", CountUsers);
            service.Command("bulk", Bulk);
        }

        public static void UserInfo(CommandLineApplication command)
        {
            command.Description = "Get current user info.";
            command.HelpOption("-h|--help");

            command.OnExecute(async () =>
            {
                // SetBaseUrls must run before Program._identityBaseUrl is used for discovery.
                CommonUtils.SetBaseUrls();

                // A missing or empty saved access token exits with 1 before any request is made.
                var accessToken = CommonUtils.ReadAccessTokenFromFile();
                if (string.IsNullOrEmpty(accessToken))
                {
                    return 1;
                }

                var handler = new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = (e, o, s, x) => true,
                };

                var client = new HttpClient(handler);
                var disco = await client.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest()
                {
                    Address = Program._identityBaseUrl,
                    Policy = new DiscoveryPolicy()
                    {
                        ValidateIssuerName = false,
                        ValidateEndpoints = false,
                    }
                });
                // A failed discovery exits with 3 without printing an error.
                if (disco.IsError) { return 3; }

                // The access token is sent as a bearer token to the discovered userinfo endpoint.
                // A rejected or expired token comes back as an error response, not as an
                // exception.
                var response = await client.GetUserInfoAsync(new UserInfoRequest()
                {
                    Address = disco.UserInfoEndpoint,
                    Token = accessToken,
                }).ConfigureAwait(false);
                if (response.IsError)
                {
                    Console.Error.WriteLine(response.Error);
                    return 3;
                }

                // The fully qualified name is needed because both System.Text.Json and
                // Newtonsoft.Json define a JsonSerializer type.
                Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(response.Json, new JsonSerializerOptions
                {
                    WriteIndented = true
                }));
                return 0;
            });
        }

        public static void GetUser(CommandLineApplication command)
        {
            command.Description = "Get user.";
            command.HelpOption("-h|--help");
            var userId = command.Argument(@"<user-id>", "User ID");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Value is null when the user ID argument is omitted, so the command shows
                    // help and returns 1 instead of calling the client.
                    if (userId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    Console.WriteLine(JsonConvert.SerializeObject(await Program._identityClient.GetUserAsync(id: userId.Value), Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void ListUsers(CommandLineApplication command)
        {
            command.Description = "List users.";
            command.HelpOption("-h|--help");
            var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The two options are passed through IntValue and forwarded as paging
                    // parameters for the user listing.
                    Console.WriteLine(JsonConvert.SerializeObject(await Program._identityClient.GetUsersAsync(
                        startAt: startAt.IntValue(), maxResults: maxResults.IntValue()), Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void CountUsers(CommandLineApplication command)
        {
            command.Description = "Count users.";
            command.HelpOption("-h|--help");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    Console.WriteLine(JsonConvert.SerializeObject(await Program._identityClient.CountUsersAsync(), Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Bulk(CommandLineApplication command)
        {
            command.Description = "Bulk operation for user";
            command.HelpOption("-h|--help");
            var data = command.Argument(@"[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Convert JSON to model object
                    var req = CommonUtils.ParseAndConvertToModel<UserBulkRequest>(data, inputMethod);
                    if (req == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    Console.WriteLine(JsonConvert.SerializeObject(await Program._identityClient.UserBulkOperationAsync(req), Formatting.Indented));
                    return 0;
                });
            });
        }
    }
}
