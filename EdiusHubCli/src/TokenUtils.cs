/*
 * Runs the authorization code flow without a browser. It starts an HttpListener on a free
 * localhost port as the redirect target, and lets OidcClient prepare the login URL and state. It
 * then issues the authorization request itself, using the caller's credential-bearing handler and
 * following the redirect onto that listener. The listener captures the callback query string,
 * which OidcClient then validates and exchanges for tokens through a separate backchannel handler.
 * The listener must be started before its RedirectUrl is read and before the redirect is sent, and
 * GetRedirectedQuery blocks until the callback has been handled.
 */
using Duende.IdentityModel.Client;
using Duende.IdentityModel.OidcClient;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace EdiusHubCli
{
    public class TokenUtils
    {
        /// <summary>
        /// Binding to port 0 makes the OS choose a free port. The port is read and then released,
        /// so the HttpListener can bind it afterwards; Start retries if that bind fails.
        /// </summary>
        private static int GetUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Since IdentityModel.OidcClient doesn't support windows authentication, execute the request to authorization endpoint before starting authorization code flow.
        /// IdentityModel.OidcClient keeps provided cookies of the "StartUrl" during authorization code flow.
        /// </summary>
        private static void RequestToAuthEndpoint(HttpClient client, string url)
        {
            // Both requests block on Result. The first GET must return 302 Found. Following its
            // Location lands on the local AuthCodeListener, whose 200 reply confirms that the
            // code-bearing redirect was captured. Any other status throws.
            var response = client.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.Found)
            {
                // Skip to authorization endpoint and redirect uri with code parameter.
                var redirectResponse = client.GetAsync(response.Headers.Location).Result;
                if (redirectResponse.StatusCode == HttpStatusCode.OK)
                {
                    return;
                }
                else
                {
                    throw new Exception($"The redirect URI returned {redirectResponse.StatusCode}.");
                }
            }
            else
            {
                throw new Exception($"The authorization end-point returned {response.StatusCode}.");
            }
        }

        /// <summary>
        /// Order matters here. The listener must run so RedirectUri can include its port, and
        /// PrepareLoginAsync produces the StartUrl and state. The authorization request then drives
        /// the redirect, GetRedirectedQuery waits for it, and ProcessResponseAsync exchanges the
        /// code using the separate BackchannelHandler, not the user's handler.
        /// </summary>
        public static async Task<LoginResult> RequestTokenAsAuthCodeFlowAsync(
            HttpClientHandler handler,
            string authority,
            string clientId,
            string redirectPath,
            string scope)
        {
            // Start a listener to receive the callback from authorization server at end of authorization code flow.
            var listener = new AuthCodeListener(redirectPath);
            listener.Start();

            var options = new OidcClientOptions()
            {
                Authority = authority,
                ClientId = clientId,
                LoadProfile = false,
                RedirectUri = listener.RedirectUrl,
                Scope = scope,
                BackchannelHandler = new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = (e, o, s, x) => true,
                },
                Policy = new Policy()
                {
                    ValidateTokenIssuerName = false,
                    Discovery = new DiscoveryPolicy()
                    {
                        ValidateIssuerName = false,
                        ValidateEndpoints = false,
                    }
                }
            };
            var oidcClient = new OidcClient(options);
            var state = await oidcClient.PrepareLoginAsync();

            // Access to authorization endpoint prior to starting an authorization code flow.
            // Because IdentityModel.OidcClient doesn't support windows authentication.
            RequestToAuthEndpoint(new HttpClient(handler), state.StartUrl);

            // Wait to complete authorization codeflow
            var redirectedQuery = listener.GetRedirectedQuery();

            var result = await oidcClient.ProcessResponseAsync(redirectedQuery, state);
            return result;
        }

        private class AuthCodeListener
        {
            private readonly string _redirectPath;
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// ContinueWith with an async lambda produces a nested task. The outer task completes
            /// when the continuation starts, and the inner one yields the query string, or null.
            /// </summary>
            private Task<Task<string>> _task;

            public string RedirectUrl
            {
                get
                {
                    return _listener.Prefixes.First() + _redirectPath.Substring(1);
                }
            }

            public AuthCodeListener(string redirectPath)
            {
                _redirectPath = redirectPath;
            }

            public void Start()
            {
                // This allows three attempts in total: a failure with retryCount at 3 or 2 loops
                // again on a freshly chosen port, and a failure at 1 rethrows.
                for (var retryCount = 3; ; retryCount--)
                {
                    try
                    {
                        // Assign an unused number to prevent contaminate other processes
                        _listener.Prefixes.Clear();
                        _listener.Prefixes.Add($"http://localhost:{GetUnusedPort()}/");
                        _listener.Start();
                    }
                    catch
                    {
                        if (retryCount > 1) { continue; }
                        else { throw; }
                    }
                    break;
                }

                // Respond '200 OK' to only successful request to callback (GET).
                // Otherwise, ignore.
                _task = _listener.GetContextAsync().ContinueWith(async (task) =>
                  {
                      // Only the first incoming request is handled. If its path differs from the
                      // redirect path, nothing is written back and the query result is null.
                      if (task.Result.Request.Url.AbsolutePath != _redirectPath)
                      {
                          return null;
                      }

                      task.Result.Response.ContentType = "text/plain";
                      task.Result.Response.StatusCode = (int)HttpStatusCode.OK;
                      var bytes = Encoding.UTF8.GetBytes("Login completed. Please return to the console application.");
                      await task.Result.Response.OutputStream.WriteAsync(bytes);
                      await task.Result.Response.OutputStream.FlushAsync();
                      task.Result.Response.Close();

                      return task.Result.Request.Url.Query;
                  });
            }

            public string GetRedirectedQuery()
            {
                // Blocks on both the outer and the inner task until the first callback request has
                // been processed.
                return _task.Result.Result;
            }
        }
    }
}
