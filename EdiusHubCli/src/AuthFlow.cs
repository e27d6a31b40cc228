/*
 * Keeps three grant-type strings as shared read-only fields. The first two match OAuth 2.0 grant
 * type names.
 */
using System.Net.Sockets;
using System.Text.Json;

namespace EdiusHubCli
{
    static class AuthFlow
    {
        public static readonly string AuthorizationCode = "authorization_code";
        public static readonly string ClientCredentials = "client_credentials";
        public static readonly string ClientCredentialsWithUserAuth = "client_credentials_with_userauth";
    }
}
