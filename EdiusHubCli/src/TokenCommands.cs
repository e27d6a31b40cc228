/*
 * Defines the "request" and "refresh" token subcommands that obtain OAuth/OpenID Connect tokens
 * from the identity service, print the raw token response as indented JSON and, unless --no-save
 * is given, write it to the token file. "request" supports three grant variants: the two
 * client-credentials variants go straight to the discovered token endpoint, while the
 * authorization code flow is handed to TokenUtils.RequestTokenAsAuthCodeFlowAsync together with a
 * handler that carries the user's network credentials. "refresh" reads the saved refresh token
 * back through CommonUtils and exchanges it for a new response. Both commands return 0 on success,
 * 1 for usage or missing input, and 3 for discovery, token or runtime failures.
 */
using Duende.IdentityModel.Client;
using Duende.IdentityModel.OidcClient;
using Microsoft.Extensions.CommandLineUtils;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.IO;

namespace EdiusHubCli
{
    class TokenCommands
    {
        /// <summary>
        /// Configures the parent command group. Running it without a subcommand prints help and
        /// exits with 1. The two subcommands are configured by RequestToken and RefreshToken, which
        /// the command-line library invokes with each child command.
        /// </summary>
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Identity Service: /connect/authorize, /connect/token";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });

            service.Command("request", RequestToken);
            service.Command("refresh", RefreshToken);
        }

        public static void RequestToken(CommandLineApplication command)
        {
            command.Description = "Request token.";
            command.HelpOption("-h|--help");
            // Options are only declared while the command is configured; their values are read
            // later, inside the OnExecute callback, when the command actually runs.
            var noSaveTokens = command.Option("--no-save",
                "The obtained tokens will be saved to 'tokens.json' file as the default behavior. If you set this option, tokens never be saved.",
                CommandOptionType.NoValue);
            var userInfo = command.Option("--user",
                "Specify the user name and password for authentication.(e.g. user:password). If you specify the user name only, CLI will prompt to enter a password. If you don't specify this option, CLI will authenticate as the current user.",
                CommandOptionType.SingleValue);
            var clientIdOption = command.Option("--client-id",
                "Specify the client ID. (default: value for Chorus Hub CLI)",
                CommandOptionType.SingleValue);
            var clientSecretOption = command.Option("--client-secret",
                "Specify the client secret. (default: value for Chorus Hub CLI)",
                CommandOptionType.SingleValue);
            var authFlowOption = command.Option("--auth-flow",
                $"Specify authorization flow ({AuthFlow.ClientCredentialsWithUserAuth}|{AuthFlow.ClientCredentials}|{AuthFlow.AuthorizationCode}). (default: {AuthFlow.ClientCredentialsWithUserAuth})",
                CommandOptionType.SingleValue);
            var redirectPathOption = command.Option("--redirect-path",
                "Specify the path part of redirect URI. For example, if the redirect URI is \"http://localhost/ehub_cli/callback\", specify \"/ehub_cli/callback\". (default: /ehub_cli/callback)",
                CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                // SetBaseUrls has to run first, because Program._identityBaseUrl is read below for
                // discovery and for the authorization code flow.
                CommonUtils.SetBaseUrls();

                // These defaults stay in effect unless the matching option is supplied. The scope
                // includes offline_access, which asks the server to include a refresh token that
                // the refresh subcommand can later use.
                string clientId = "YOUR_CLIENT_ID";
                string clientSecret = "YOUR_CLIENT_SECRET";
                string authFlow = AuthFlow.ClientCredentialsWithUserAuth;
                string redirectPath = "/ehub_cli/callback";
                string scope = "openid profile offline_access ehub_api";

                if (clientIdOption.HasValue())
                {
                    clientId = clientIdOption.Value();
                }
                if (clientSecretOption.HasValue())
                {
                    clientSecret = clientSecretOption.Value();
                }
                if (authFlowOption.HasValue())
                {
                    authFlow = authFlowOption.Value();
                }

                // The comparison is case-sensitive, so any value other than the three AuthFlow
                // constants shows help and exits with 1 before any network call is made.
                if (authFlow != AuthFlow.AuthorizationCode &&
                    authFlow != AuthFlow.ClientCredentials &&
                    authFlow != AuthFlow.ClientCredentialsWithUserAuth)
                {
                    command.ShowHelp();
                    return 1;
                }

                if (redirectPathOption.HasValue())
                {
                    redirectPath = redirectPathOption.Value();
                }

                // Since it will be communicate with a server providing self-signed certificate, disable to check provided certificate.
                var handler = new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = (e, o, s, x) => true,
                };
                // Configure credential information for Windows authentication
                if (authFlow == AuthFlow.AuthorizationCode || // Authorization code flow
                    authFlow == AuthFlow.ClientCredentialsWithUserAuth)
                {
                    // In the pure ClientCredentials flow this whole block is skipped, so the
                    // handler carries no user credentials at all.
                    if (userInfo.HasValue())
                    {
                        string user = null;
                        string password = null;
                        // The value is split at the first colon only, so "user1:pa:ss" gives user
                        // "user1" and password "pa:ss". A value such as "user1:" gives an empty
                        // password.
                        var separator = userInfo.Value().IndexOf(":");
                        if (separator < 0)
                        {
                            // Set user name. If user name doesn't specify the domain, it is difficult that server authenticates as other domains.
                            user = userInfo.Value();

                            // Prompt to enter password
                            var passwordBuilder = new StringBuilder();
                            // ReadKey with intercept keeps the typed keys from being echoed.
                            // Backspace removes the last character, and keys that produce no
                            // character, such as arrows, are skipped. For example, typing "ab",
                            // Backspace, "c" yields "ac". Pressing Enter straight away gives an
                            // empty password.
                            Console.WriteLine("Enter password:");
                            while (true)
                            {
                                var key = Console.ReadKey(intercept: true);

                                if (key.Key == ConsoleKey.Enter)
                                {
                                    break;
                                }
                                else if (key.Key == ConsoleKey.Backspace)
                                {
                                    if (passwordBuilder.Length > 0)
                                    {
                                        passwordBuilder.Length--;
                                    }
                                }
                                else if (key.KeyChar != '\u0000')
                                {
                                    passwordBuilder.Append(key.KeyChar);
                                }
                            }
                            password = passwordBuilder.ToString();
                        }
                        else
                        {
                            user = userInfo.Value().Substring(0, separator);
                            password = userInfo.Value().Substring(separator + 1);
                        }
                        // The credentials live on the handler, so they are sent only by the
                        // HttpClient instances built from this handler: the token request below,
                        // or the authorization endpoint call inside TokenUtils.
                        handler.Credentials = new NetworkCredential(user, password);
                    }
                    else
                    {
                        // Use current user as authentication information.
                        handler.UseDefaultCredentials = true;
                    }
                }

                try
                {
                    string token = null;
                    // Discovery uses its own client without credentials; only the token request
                    // goes through the credential-bearing handler.
                    if (authFlow == AuthFlow.ClientCredentialsWithUserAuth ||
                        authFlow == AuthFlow.ClientCredentials)
                    {
                        var client = new HttpClient(new HttpClientHandler()
                        {
                            ServerCertificateCustomValidationCallback = (e, o, s, x) => true,
                        });
                        var disco = await client.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest()
                        {
                            Address = Program._identityBaseUrl,
                            Policy = new DiscoveryPolicy()
                            {
                                ValidateIssuerName = false,
                                ValidateEndpoints = false,
                            }
                        });
                        // A failed discovery exits with 3 without printing any error.
                        if (disco.IsError) { return 3; }

                        var httpClient = new HttpClient(handler);
                        // The client ID and secret are sent as form fields in the POST body rather
                        // than in an Authorization header.
                        var response = await httpClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest()
                        {
                            Address = disco.TokenEndpoint,
                            ClientId = clientId,
                            ClientSecret = clientSecret,
                            Scope = scope,
                            ClientCredentialStyle = ClientCredentialStyle.PostBody,
                        }).ConfigureAwait(false);
                        if (response.IsError)
                        {
                            Console.Error.WriteLine(response.ErrorDescription);
                            return 3;
                        }
                        // The raw token response JSON is kept exactly as returned, with all of its
                        // fields, which is what the token file and console output contain.
                        token = JsonSerializer.Serialize(response.Json, new JsonSerializerOptions
                        {
                            WriteIndented = true
                        });
                    }
                    else if (authFlow == AuthFlow.AuthorizationCode) // Authorization code flow
                    {
                        // This call runs a local callback listener and blocks until the redirect
                        // arrives, so any failure there surfaces as an exception caught below.
                        LoginResult result = await TokenUtils.RequestTokenAsAuthCodeFlowAsync(handler: handler,
                            authority: Program._identityBaseUrl,
                            clientId: clientId,
                            redirectPath: redirectPath,
                            scope: scope)
                            .ConfigureAwait(false);
                        if (result.IsError)
                        {
                            Console.Error.WriteLine(result.ErrorDescription);
                            return 3;
                        }
                        token = JsonSerializer.Serialize(result.TokenResponse.Json, new JsonSerializerOptions
                        {
                            WriteIndented = true
                        });
                    }

                    // The file is overwritten on every successful request, so it holds only the
                    // latest response.
                    if (!noSaveTokens.HasValue())
                    {
                        // Backup the obtained token as refresh token and access token
                        File.WriteAllText(CommonUtils.GetTokenFilePath(), token);
                    }

                    Console.WriteLine(token);
                    return 0;
                }
                catch (Exception ex)
                {
                    // Any exception thrown in the try block, including network, listener or
                    // file-write errors, is reduced to its message and exit code 3.
                    Console.Error.WriteLine(ex.Message);
                    return 3;
                }
            });
        }

        /// <summary>
        /// Configures the "refresh" subcommand. At run time it exchanges the saved refresh token
        /// for a new token response, then saves and prints that response the same way the "request"
        /// subcommand does.
        /// </summary>
        public static void RefreshToken(CommandLineApplication command)
        {
            command.Description = "Refresh token.";
            command.HelpOption("-h|--help");
            var noSaveTokens = command.Option("--no-save",
                "The obtained tokens will be saved to 'tokens.json' file as the default behavior. If you set this option, tokens never be saved.",
                CommandOptionType.NoValue);
            var clientIdOption = command.Option("--client-id",
                "Specify the client ID. (default: value for Chorus Hub CLI)",
                CommandOptionType.SingleValue);
            var clientSecretOption = command.Option("--client-secret",
                "Specify the client secret. (default: value for Chorus Hub CLI)",
                CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                CommonUtils.SetBaseUrls();

                // If no refresh token has been saved, or it is empty, the command exits with 1
                // before making any network call.
                var refreshToken = CommonUtils.ReadRefreshTokenFromFile();
                if (string.IsNullOrEmpty(refreshToken))
                {
                    return 1;
                }

                // Unlike the request command, this handler carries no user credentials. The same
                // client serves both the discovery call and the refresh request.
                var handler = new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = (e, o, s, x) => true,
                };

                string clientId = "YOUR_CLIENT_ID";
                string clientSecret = "YOUR_CLIENT_SECRET";
                string scope = "openid profile offline_access ehub_api";
                if (clientIdOption.HasValue())
                {
                    clientId = clientIdOption.Value();
                }
                if (clientSecretOption.HasValue())
                {
                    clientSecret = clientSecretOption.Value();
                }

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
                if (disco.IsError) { return 3; }

                // The new response replaces the whole saved file. The next refresh therefore uses
                // whatever refresh token this response returns.
                var response = await client.RequestRefreshTokenAsync(new RefreshTokenRequest()
                {
                    Address = disco.TokenEndpoint,
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Scope = scope,
                    RefreshToken = refreshToken,
                }).ConfigureAwait(false);
                if (response.IsError)
                {
                    Console.Error.WriteLine(response.ErrorDescription);
                    return 3;
                }
                var newToken = JsonSerializer.Serialize(response.Json, new JsonSerializerOptions
                {
                    WriteIndented = true
                });

                if (!noSaveTokens.HasValue())
                {
                    // Backup the obtained token as refresh token and access token
                    File.WriteAllText(CommonUtils.GetTokenFilePath(), newToken);
                }

                Console.WriteLine(newToken);
                return 0;
            });
        }
    }
}
