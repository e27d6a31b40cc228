/*
 * Prepares the shared service clients and HTTP client before each command, runs the command, and
 * turns API errors into console output and exit codes. ExecuteAsync reads services.json to set
 * each known service client's base URL, and reads tokens.json to attach a bearer token unless
 * Program._NoAccessToken is set. It then optionally adds an Impersonate-User header and awaits the
 * command delegate. Both files are resolved against the current working directory, and a missing
 * or unreadable file is treated as absent rather than as an error. Command input can be parsed
 * into models from inline JSON or from a file path.
 */
using System.Text.Json;
using Duende.IdentityModel.Client;
using EdiusHubCli.AssetStore;
using EdiusHubCli.ConfigStore;
using EdiusHubCli.IdentityService;
using EdiusHubCli.MessageService;
using EdiusHubCli.QueueService;
using EdiusHubCli.RenderService;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using APIGatewayService = EdiusHubCli.APIGatewayService;

namespace EdiusHubCli
{
    public class CommonUtils
    {
        public static string GetTokenFilePath()
        {
            // Path.GetFullPath resolves the relative name against the process's current directory,
            // so the file used depends on where the CLI is launched.
            return Path.GetFullPath("tokens.json");
        }

        public static string GetServiceFilePath()
        {
            return Path.GetFullPath("services.json");
        }

        private static Dictionary<string, object> ReadTokenResponseFromFile()
        {
            var tokenFilePath = GetTokenFilePath();
            // Any failure, whether a missing file, a read error or invalid JSON, returns null, so
            // callers cannot tell an absent file from a corrupt one.
            try
            {
                string json = null;
                using (StreamReader r = new StreamReader(tokenFilePath))
                {
                    json = r.ReadToEnd();
                }
                // System.Text.Json stores each value as a JsonElement, so the later ToString
                // yields the raw text for string tokens.
                var tokenResponse = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(json);
                return tokenResponse;
            }
            catch
            {
                return null;
            }
        }

        public static string ReadAccessTokenFromFile()
        {
            var tokenResponse = ReadTokenResponseFromFile();
            if (tokenResponse == null)
            {
                return null;
            }
            object accessToken = "";
            // If the key is missing, TryGetValue sets the out value to null and overwrites the
            // empty initial value, so the method returns null rather than an empty string.
            tokenResponse.TryGetValue("access_token", out accessToken);
            return accessToken?.ToString();
        }

        public static string ReadRefreshTokenFromFile()
        {
            var tokenResponse = ReadTokenResponseFromFile();
            if (tokenResponse == null)
            {
                return null;
            }
            object refreshToken = "";
            // Same rule as the access token: a missing key gives null.
            tokenResponse.TryGetValue("refresh_token", out refreshToken);
            return refreshToken?.ToString();
        }

        public static void SetAccessToken()
        {
            var accessToken = ReadAccessTokenFromFile();
            // A null or empty token skips SetBearerToken, so this method leaves the client's
            // headers untouched.
            if (!string.IsNullOrEmpty(accessToken))
            {
                Program._httpClient.SetBearerToken(accessToken);
            }
        }

        public static void SetImpersonateUser(string user)
        {
            if (!string.IsNullOrEmpty(user))
            {
                // The header goes on the shared client's default headers, so it applies to every
                // later request sent through Program._httpClient.
                Program._httpClient.DefaultRequestHeaders.Add("Impersonate-User", user);
            }
        }

        public static T ConvertJsonFileToModel<T>(string filePath)
        {
            using (StreamReader r = new StreamReader(filePath))
            {
                var json = r.ReadToEnd();
                var resource = JsonConvert.DeserializeObject<T>(json);
                return resource;
            }
        }

        public static T ParseAndConvertToModel<T>(CommandArgument data, CommandOption inputMethod)
        {
            // Input defaults to inline JSON when the option is absent, and an unrecognised method
            // value returns default(T) instead of raising an error.
            InputMethod method = InputMethod.Data;
            if (inputMethod.HasValue())
            {
                switch (inputMethod.Value())
                {
                    case "data":
                        method = InputMethod.Data;
                        break;
                    case "file":
                        method = InputMethod.File;
                        break;
                    case "stdin":
                        method = InputMethod.Stdin;
                        break;
                    default:
                        return default;
                }
            }
            // Inline and file modes need the argument, and without it the method returns
            // default(T), which is null for reference types.
            if (method != InputMethod.Stdin && data.Value == null)
            {
                return default;
            }

            T result = default;
            switch (method)
            {
                case InputMethod.Data:
                    // For example, method "data" with argument {"name":"a"} is deserialized
                    // directly, while "file" treats the argument as a path; read errors from
                    // ConvertJsonFileToModel propagate to the caller.
                    result = JsonConvert.DeserializeObject<T>(data.Value);
                    break;
                case InputMethod.File:
                    result = ConvertJsonFileToModel<T>(data.Value);
                    break;
                case InputMethod.Stdin:
                    break;
            }

            return result;
        }

        public static List<APIGatewayService.ServiceInfo> ReadServiceInfoFromFile()
        {
            var datastorePath = GetServiceFilePath();
            // As with the token file, any read or parse failure returns null, which SetBaseUrls
            // treats as having no service list, so client URLs stay unchanged.
            try
            {
                string json = null;
                using (StreamReader r = new StreamReader(datastorePath))
                {
                    json = r.ReadToEnd();
                }
                var service = JsonConvert.DeserializeObject<List<APIGatewayService.ServiceInfo>>(json);
                return service;
            }
            catch
            {
                return null;
            }
        }

        public static void SetBaseUrls()
        {
            var serviceList = ReadServiceInfoFromFile();
            if (serviceList != null)
            {
                _SetBaseUrls(serviceList);
            }
        }

        /// <summary>
        /// Matches each ServiceInfo by exact, case-sensitive ServiceId against six known ids and
        /// overwrites that client's BaseUrl. Unknown ids are ignored, and if an id appears twice
        /// the later entry wins. Each Program field is cast to its service's Client type to reach
        /// BaseUrl, and the cast throws if the field holds another type.
        /// </summary>
        public static void _SetBaseUrls(List<APIGatewayService.ServiceInfo> serviceList)
        {
            foreach (EdiusHubCli.APIGatewayService.ServiceInfo handler in serviceList)
            {
                switch (handler.ServiceId)
                {
                    case "asset-v1":
                        ((EdiusHubCli.AssetStore.Client)Program._assetClient).BaseUrl = handler.BaseUrl;
                        break;
                    case "render-v1":
                        ((EdiusHubCli.RenderService.Client)Program._renderClient).BaseUrl = handler.BaseUrl;
                        break;
                    case "config-v1":
                        ((EdiusHubCli.ConfigStore.Client)Program._configClient).BaseUrl = handler.BaseUrl;
                        break;
                    case "message-v1":
                        ((EdiusHubCli.MessageService.Client)Program._messageClient).BaseUrl = handler.BaseUrl;
                        break;
                    case "identity-v1":
                        ((EdiusHubCli.IdentityService.Client)Program._identityClient).BaseUrl = handler.BaseUrl;
                        Program._identityBaseUrl = handler.BaseUrl;
                        break;
                    case "queue-v1":
                        ((EdiusHubCli.QueueService.Client)Program._queueClient).BaseUrl = handler.BaseUrl;
                        break;
                }
            }
        }

        public static async Task<int> ExecuteAsync(CommandOption impersonateUser, Func<Task<int>> invoke)
        {
            try
            {
                // Setup runs inside the try, so its exceptions are reported by the same catch
                // blocks as those from invoke. It also finishes before invoke, so the command sees
                // configured clients and headers.
                SetBaseUrls();

                if (!Program._NoAccessToken)
                {
                    SetAccessToken();
                }
                // The null check covers commands that do not define an impersonation option.
                if (impersonateUser != null && impersonateUser.HasValue())
                {
                    SetImpersonateUser(impersonateUser.Value());
                }
                return await invoke();
            }
            catch (EdiusHubCli.AssetStore.ApiException<EdiusHubCli.AssetStore.ProblemDetails> ex)
            {
                // Each service namespace has its own ApiException type, so each needs its own
                // catch. The problem details body goes to stdout as indented JSON, and the command
                // exits with ExitCode.ApiError.
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (EdiusHubCli.RenderService.ApiException<EdiusHubCli.RenderService.ProblemDetails> ex)
            {
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (EdiusHubCli.ConfigStore.ApiException<EdiusHubCli.ConfigStore.ProblemDetails> ex)
            {
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (EdiusHubCli.IdentityService.ApiException<EdiusHubCli.IdentityService.ProblemDetails> ex)
            {
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (EdiusHubCli.QueueService.ApiException<EdiusHubCli.QueueService.ProblemDetails> ex)
            {
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (EdiusHubCli.APIGatewayService.ApiException<EdiusHubCli.APIGatewayService.EHubProblemDetails> ex)
            {
                Console.WriteLine(JsonConvert.SerializeObject(ex.Result, Newtonsoft.Json.Formatting.Indented));
                return (int)ExitCode.ApiError;
            }
            catch (Exception ex)
            {
                // Any other exception prints only its message to stderr and returns exit code 1.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        public static string GetEnumNamesAsString<T>() where T : Enum
        {
            // Joins the enum's member names with "|" in the order Enum.GetNames returns them. For
            // example, members A, B and C give "A|B|C", and an enum with no members gives an empty
            // string.
            string data = "";
            var members = Enum.GetNames(typeof(T));
            foreach (var member in members)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    data += "|";
                }
                data += member;
            }
            return data;
        }
    }
}
