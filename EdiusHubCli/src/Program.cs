/*
 * Entry point of a command-line client: it switches console output to UTF-8, registers one
 * subcommand per service area, runs the command chosen by the arguments and turns the outcome into
 * an exit code. Each subcommand's options and handler are set up by a method on a command class.
 * All the service clients are public static fields built once over a single shared HttpClient.
 * Parse errors print help, any other exception is printed in full, and the console encoding is put
 * back on every path out of Main.
 */
using System.Text;
using System.Text.Json;
using EdiusHubCli.APIGatewayService;
using EdiusHubCli.AssetStore;
using EdiusHubCli.ConfigStore;
using EdiusHubCli.IdentityService;
using EdiusHubCli.MessageService;
using EdiusHubCli.QueueService;
using EdiusHubCli.RenderService;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;

namespace EdiusHubCli
{
    public class Program
    {
        public static readonly HttpClient _httpClient = new HttpClient(
            new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { 
                    // for self-signed certificates
                    return true; 
                }
            }
        );
        public static bool _NoAccessToken = false;
        /// <summary>
        /// Each client receives the same HttpClient instance, so every client uses the same handler
        /// settings, including its certificate callback.
        /// </summary>
        public static EdiusHubCli.AssetStore.IClient _assetClient = new EdiusHubCli.AssetStore.Client(_httpClient);
        public static EdiusHubCli.RenderService.IClient _renderClient = new EdiusHubCli.RenderService.Client(_httpClient);
        public static EdiusHubCli.ConfigStore.IClient _configClient = new EdiusHubCli.ConfigStore.Client(_httpClient);
        public static EdiusHubCli.MessageService.IClient _messageClient = new EdiusHubCli.MessageService.Client(_httpClient);
        public static EdiusHubCli.APIGatewayService.IClient _APIGatewayClient = new EdiusHubCli.APIGatewayService.Client(_httpClient);
        public static EdiusHubCli.IdentityService.IClient _identityClient = new EdiusHubCli.IdentityService.Client(_httpClient);
        public static EdiusHubCli.QueueService.IClient _queueClient = new EdiusHubCli.QueueService.Client(_httpClient);
        public static string _identityBaseUrl = "https://localhost:1231/edius-hub/identity/v1";

        public static int Main(string[] args)
        {
            // The current encoding is kept so the finally block can restore it after the command
            // runs.
            var stdOut = Console.OutputEncoding;
            Console.OutputEncoding = Encoding.UTF8;

            var app = new CommandLineApplication(false);
            // Runs only when no subcommand matches, for example with empty args; it prints the
            // help and returns ParseError.
            app.OnExecute(() =>
            {
                Console.WriteLine("Specify a command");
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            });
            // With throwOnUnexpectedArg true, an unknown option or argument raises
            // CommandParsingException, which the catch below turns into help output and
            // ParseError.
            app.Command("render-job", RenderJobCommands.Service, throwOnUnexpectedArg: true);
            app.Command("asset", AssetCommands.Service, throwOnUnexpectedArg: true);
            app.Command("asset-metadata-property", AssetCommands.MetadataPropertyService, throwOnUnexpectedArg: true);
            app.Command("asset-relation", AssetCommands.RelationService, throwOnUnexpectedArg: true);
            app.Command("asset-search", AssetCommands.SearchService, throwOnUnexpectedArg: true);
            app.Command("asset-search-schema", AssetCommands.SearchSchemaService, throwOnUnexpectedArg: true);
            app.Command("association", AssociationCommands.Service, throwOnUnexpectedArg: true);
            app.Command("association-metadata-property", AssociationCommands.MetadataPropertyService, throwOnUnexpectedArg: true);
            app.Command("project", ProjectCommands.Service, throwOnUnexpectedArg: true);
            app.Command("clip", ClipCommands.Service, throwOnUnexpectedArg: true);
            app.Command("clip-metadata-property", ClipCommands.MetadataPropertyService, throwOnUnexpectedArg: true);
            app.Command("clip-search", ClipCommands.SearchService, throwOnUnexpectedArg: true);
            app.Command("clip-search-schema", ClipCommands.SearchSchemaService, throwOnUnexpectedArg: true);
            app.Command("marker", MarkerCommands.Service, throwOnUnexpectedArg: true);
            app.Command("metadata-schema", MetadataCommands.SchemaService, throwOnUnexpectedArg: true);
            app.Command("token", TokenCommands.Service, throwOnUnexpectedArg: true);
            app.Command("user", UserCommands.Service, throwOnUnexpectedArg: true);
            app.Command("config", ConfigCommands.Service, throwOnUnexpectedArg: true);
            app.Command("service", ServiceCommands.Service, throwOnUnexpectedArg: true);
            app.Command("message", MessageCommands.Service, throwOnUnexpectedArg: true);
            app.Command("queue", QueueCommands.Service, throwOnUnexpectedArg: true);
            app.Command("queue-job", QueueJobCommands.Service, throwOnUnexpectedArg: true);
            app.Command("hub-server", HubServerCommands.Service, throwOnUnexpectedArg: true);

            try
            {
                // The result is the exit code returned by the matched subcommand's handler.
                return app.Execute(args);
            }
            catch (CommandParsingException)
            {
                app.ShowHelp();
                return (int)ExitCode.ParseError;
            }
            catch (Exception e)
            {
                // The whole exception text is printed, stack trace included, and then
                // UnhandledException is returned.
                Console.WriteLine($"Exception: {e}");
                return (int)ExitCode.UnhandledException;
            }
            finally
            {
                // The finally block runs after every return and every caught exception, so the
                // caller's console encoding is always restored.
                Console.OutputEncoding = stdOut;
            }
        }
    }
}
