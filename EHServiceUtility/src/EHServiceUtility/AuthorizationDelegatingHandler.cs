using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Duende.IdentityModel.Client;
using Newtonsoft.Json.Linq;

namespace EHServiceUtility
{
    /// <summary>
    /// Identity Service の token endpoint から client credentials で access token を取得し、
    /// 期限が切れるまで使い回して、各要求に Bearer ヘッダーを付ける
    /// </summary>
    public class AuthorizationDelegatingHandler : DelegatingHandler
    {
        /// <summary>Identity Service の client 設定ファイル名 (Identity Service のフォルダー)</summary>
        public const string oidcClientsFileName = "OidcClients.json";

        private readonly string tokenEndpoint;
        private readonly string scope;
        private readonly SemaphoreSlim tokenLock = new SemaphoreSlim(1, 1);
        private string accessToken;
        private DateTime expiresAt;

        /// <summary>client id</summary>
        public string ClientId { get; }

        /// <summary>client secret</summary>
        public string ClientSecret { get; }

        /// <param name="innerHandler">実際に送信する handler (token の要求もこれで送る)</param>
        /// <param name="identityBaseUrl">Identity Service の Base Url</param>
        /// <param name="scope">要求する scope (null なら client の既定)</param>
        /// <param name="isServiceProgram">
        /// true: Service 側プログラムの client (grant client_credentials)、
        /// false: Native Application の client (grant client_credentials_with_userauth)
        /// </param>
        public AuthorizationDelegatingHandler(HttpMessageHandler innerHandler, string identityBaseUrl, string scope = null, bool isServiceProgram = false)
            : base(innerHandler)
        {
            tokenEndpoint = identityBaseUrl.TrimEnd('/') + "/connect/token";
            this.scope = scope;
            (ClientId, ClientSecret) = ReadClientSettings(isServiceProgram);
            // grant client_credentials_with_userauth は Negotiate で利用者を認証するので、token の要求は現在の利用者の資格情報を送る
            if (!isServiceProgram && innerHandler is HttpClientHandler userAuthHandler)
            {
                userAuthHandler.UseDefaultCredentials = true;
            }
        }

        /// <summary>
        /// client id と secret を Identity Service の OidcClients.json から読む。
        /// 該当する client がなければ Identity Service が組み込みで登録する client を使う。
        /// </summary>
        private static (string clientId, string clientSecret) ReadClientSettings(bool isServiceProgram)
        {
            var grantType = isServiceProgram ? "client_credentials" : "client_credentials_with_userauth";
            try
            {
                var path = Path.Combine(EHServiceUtil.GetProgramDataServiceFolder(serviceEnum.Identity), oidcClientsFileName);
                if (EHServiceUtil.FileExists(path))
                {
                    var json = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));
                    var client = (json["clients"] as JArray)?.OfType<JObject>()
                        .FirstOrDefault(c => (c["grantTypes"] as JArray)?.Any(g => (string)g == grantType) == true);
                    if (client != null)
                    {
                        return ((string)client["clientId"], (string)client["clientSecretPlain"]);
                    }
                }
            }
            catch
            {
            }

            return isServiceProgram
                ? ("<SERVICE_PROGRAM_CLIENT_ID>", "<SERVICE_PROGRAM_CLIENT_SECRET>")
                : ("<NATIVE_APP_CLIENT_ID>", "<NATIVE_APP_CLIENT_SECRET>");
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = await GetAccessTokenAsync(cancellationToken).ConfigureAwait(false);
            // Without a token the request goes out as it is, and the service answers it.
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        private async Task<string> GetAccessTokenAsync(CancellationToken cancellationToken)
        {
            await tokenLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (accessToken != null && DateTime.UtcNow < expiresAt)
                {
                    return accessToken;
                }

                using (var client = new HttpClient(InnerHandler, disposeHandler: false))
                {
                    var response = await client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                    {
                        Address = tokenEndpoint,
                        ClientId = ClientId,
                        ClientSecret = ClientSecret,
                        Scope = scope,
                        ClientCredentialStyle = ClientCredentialStyle.PostBody,
                    }, cancellationToken).ConfigureAwait(false);

                    if (response.IsError)
                    {
                        accessToken = null;
                        return null;
                    }

                    accessToken = response.AccessToken;
                    expiresAt = DateTime.UtcNow.AddSeconds(response.ExpiresIn);
                    return accessToken;
                }
            }
            finally
            {
                tokenLock.Release();
            }
        }
    }
}
