// Stand-in for VimeoDotNet (not served here): the Vimeo API client with the token exchange and a
// whole-file upload (create the video with the tus approach, then PATCH the bytes in chunks).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using VimeoDotNet.Authorization;
using VimeoDotNet.Models;

namespace VimeoDotNet
{
    public class VimeoClient
    {
        private const int ChunkSize = 8 * 1024 * 1024;

        public VimeoClient(string clientId, string clientSecret)
        {
            OAuth2Client = new AuthorizationClient(clientId, clientSecret);
        }

        public VimeoClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        protected IAuthorizationClient OAuth2Client { get; set; }

        protected string AccessToken { get; set; }

        public AccessTokenResponse GetAccessToken(string authorizationCode, string redirectUri)
        {
            var response = OAuth2Client.GetAccessToken(authorizationCode, redirectUri);
            AccessToken = response?.access_token;
            return response;
        }

        /// <summary>
        /// Uploads the whole stream as a new video of the signed-in user and returns its page link.
        /// progress gets (bytes sent, total bytes) after each chunk.
        /// </summary>
        public async Task<string> UploadEntireFileAsync(Stream content, string name, string description, string privacyView, string password,
            Action<long, long> progress, CancellationToken cancellationToken)
        {
            var create = new JsonObject
            {
                ["upload"] = new JsonObject { ["approach"] = "tus", ["size"] = content.Length },
                ["name"] = name,
                ["description"] = description,
                ["privacy"] = new JsonObject { ["view"] = privacyView },
            };
            if (!string.IsNullOrEmpty(password))
                create["password"] = password;
            var request = new HttpRequestMessage(HttpMethod.Post, AuthorizationClient.ApiUrl + "me/videos")
            {
                Content = new StringContent(create.ToJsonString(), Encoding.UTF8, "application/json"),
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", AccessToken);
            request.Headers.Accept.ParseAdd("application/vnd.vimeo.*+json;version=3.4");
            string uploadLink, link;
            using (var response = await AuthorizationClient.Http.SendAsync(request, cancellationToken))
            {
                var body = await response.Content.ReadAsStringAsync(cancellationToken);
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException("Vimeo: " + (int)response.StatusCode + " " + body);
                var video = JsonNode.Parse(body);
                uploadLink = (string)video["upload"]["upload_link"];
                link = (string)video["link"];
            }

            long total = content.Length, offset = 0;
            var buffer = new byte[ChunkSize];
            while (offset < total)
            {
                content.Position = offset;
                int read = await content.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, total - offset), cancellationToken);
                var patch = new HttpRequestMessage(HttpMethod.Patch, uploadLink) { Content = new ByteArrayContent(buffer, 0, read) };
                patch.Headers.Add("Tus-Resumable", "1.0.0");
                patch.Headers.Add("Upload-Offset", offset.ToString());
                patch.Content.Headers.ContentType = new MediaTypeHeaderValue("application/offset+octet-stream");
                using var response = await AuthorizationClient.Http.SendAsync(patch, cancellationToken);
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException("Vimeo: " + (int)response.StatusCode);
                offset = response.Headers.TryGetValues("Upload-Offset", out var values) ? long.Parse(values.First()) : offset + read;
                progress?.Invoke(offset, total);
            }
            return link;
        }
    }
}
