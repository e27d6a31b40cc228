// Stand-in for VimeoDotNet (not served here): the OAuth2 authorization-code flow of the Vimeo API
// (authorize URL, code for token exchange) over HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using VimeoDotNet.Models;

namespace VimeoDotNet.Authorization
{
    public interface IAuthorizationClient
    {
        string GetAuthorizationEndpoint(string redirectUri, IEnumerable<string> scope, string state);
        AccessTokenResponse GetAccessToken(string authorizationCode, string redirectUri);
    }

    public class AuthorizationClient : IAuthorizationClient
    {
        /// <summary>
        /// Vimeo API root; a setting may point it elsewhere.
        /// </summary>
        public static string ApiUrl { get; set; } = "https://api.vimeo.com/";

        internal static readonly HttpClient Http = new HttpClient();

        private readonly string clientId;
        private readonly string clientSecret;

        public AuthorizationClient(string clientId, string clientSecret)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
        }

        public string GetAuthorizationEndpoint(string redirectUri, IEnumerable<string> scope, string state)
        {
            var query = new Dictionary<string, string>
            {
                ["response_type"] = "code",
                ["client_id"] = clientId,
                ["redirect_uri"] = redirectUri,
                ["scope"] = string.Join(" ", scope ?? Enumerable.Empty<string>()),
                ["state"] = state,
            };
            return ApiUrl + "oauth/authorize?" + string.Join("&", query.Where(p => p.Value != null).Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Exchanges the code the sign-in page handed back for an access token and its user.
        /// </summary>
        public AccessTokenResponse GetAccessToken(string authorizationCode, string redirectUri)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, ApiUrl + "oauth/access_token")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "authorization_code",
                    ["code"] = authorizationCode,
                    ["redirect_uri"] = redirectUri,
                }),
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(clientId + ":" + clientSecret)));
            using var response = Http.SendAsync(request).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException("Vimeo: " + (int)response.StatusCode + " " + body);
            return JsonSerializer.Deserialize<AccessTokenResponse>(body);
        }
    }
}
