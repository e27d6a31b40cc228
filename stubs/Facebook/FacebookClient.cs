// Stand-in for the Facebook C# SDK (not served here): a Graph API client over HttpClient with
// the calls the Facebook plug-in makes (login URL, GET, multipart POST with upload progress,
// cancel). Answers are parsed into JsonObject; Graph errors become FacebookApiException /
// FacebookOAuthException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Facebook
{
    public class FacebookClient
    {
        private static readonly HttpClient http = new HttpClient();
        private CancellationTokenSource cancel = new CancellationTokenSource();

        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }

        /// <summary>
        /// Graph API root; a setting may point it elsewhere.
        /// </summary>
        public static string GraphUrl { get; set; } = "https://graph.facebook.com/";

        public event EventHandler<FacebookUploadProgressChangedEventArgs> UploadProgressChanged;
        public event EventHandler<FacebookApiEventArgs> PostCompleted;

        /// <summary>
        /// The OAuth dialog URL with the given parameters (client_id, redirect_uri, scope...).
        /// </summary>
        public Uri GetLoginUrl(object parameters)
        {
            var query = string.Join("&", ToPairs(parameters).Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));
            return new Uri("https://www.facebook.com/dialog/oauth?" + query);
        }

        public object Get(string path)
        {
            return Get(path, null);
        }

        public object Get(string path, object parameters)
        {
            var pairs = ToPairs(parameters);
            if (!string.IsNullOrEmpty(AccessToken) && !pairs.ContainsKey("access_token"))
                pairs["access_token"] = AccessToken;
            var url = GraphUrl + path.TrimStart('/');
            if (pairs.Count > 0)
                url += "?" + string.Join("&", pairs.Select(p => p.Key + "=" + Uri.EscapeDataString(ValueText(p.Value))));
            using var response = http.GetAsync(url).GetAwaiter().GetResult();
            return Answer(response.StatusCode, response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        /// <summary>
        /// Multipart POST; a FacebookMediaStream parameter is sent as a file and its progress is
        /// reported through UploadProgressChanged. PostCompleted is raised when the post ends.
        /// </summary>
        public async Task<object> PostTaskAsync(string path, object parameters, object userState, CancellationToken cancellationToken)
        {
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancel.Token);
            object result = null;
            Exception error = null;
            try
            {
                using var form = new MultipartFormDataContent();
                var pairs = ToPairs(parameters);
                if (!string.IsNullOrEmpty(AccessToken) && !pairs.ContainsKey("access_token"))
                    pairs["access_token"] = AccessToken;
                foreach (var p in pairs)
                {
                    if (p.Value is FacebookMediaStream media)
                    {
                        var content = new ProgressContent(media.Value, (sent, total) =>
                            UploadProgressChanged?.Invoke(this, new FacebookUploadProgressChangedEventArgs(sent, total, userState)));
                        if (!string.IsNullOrEmpty(media.ContentType))
                            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(media.ContentType);
                        form.Add(content, p.Key, media.FileName ?? p.Key);
                    }
                    else
                    {
                        form.Add(new StringContent(ValueText(p.Value)), p.Key);
                    }
                }
                using var response = await http.PostAsync(GraphUrl + path.TrimStart('/'), form, linked.Token);
                result = Answer(response.StatusCode, await response.Content.ReadAsStringAsync());
                return result;
            }
            catch (Exception e)
            {
                error = e;
                throw;
            }
            finally
            {
                PostCompleted?.Invoke(this, new FacebookApiEventArgs(error, linked.IsCancellationRequested, userState, result));
            }
        }

        public void CancelAsync()
        {
            cancel.Cancel();
        }

        private static object Answer(HttpStatusCode status, string body)
        {
            object result = string.IsNullOrEmpty(body) ? null : JsonObject.Parse(body);
            if (result is JsonObject o && o.TryGetValue("error", out var err) && err is JsonObject e)
            {
                var message = e.TryGetValue("message", out var m) ? m as string : status.ToString();
                // Only the message and type are taken from the Graph error. The SDK's
                // FacebookApiException also carries the error's code and subcode as ErrorCode and
                // ErrorSubcode; here they are dropped.
                var type = e.TryGetValue("type", out var t) ? t as string : null;
                if (type == "OAuthException")
                    throw new FacebookOAuthException(message, type);
                throw new FacebookApiException(message, type);
            }
            if ((int)status >= 400)
                throw new FacebookApiException(status.ToString(), null);
            return result;
        }

        private static Dictionary<string, object> ToPairs(object parameters)
        {
            var pairs = new Dictionary<string, object>();
            if (parameters is IDictionary<string, object> dic)
            {
                foreach (var p in dic)
                    pairs[p.Key] = p.Value;
            }
            else if (parameters != null)
            {
                foreach (var prop in parameters.GetType().GetProperties())
                    pairs[prop.Name] = prop.GetValue(parameters);
            }
            return pairs;
        }

        /// <summary>
        /// Plain values go as text; nested objects (privacy = new { value = ... }) as JSON.
        /// </summary>
        private static string ValueText(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive)
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return JsonSerializer.Serialize(value);
        }

        private class ProgressContent : HttpContent
        {
            private readonly Stream source;
            private readonly Action<long, long> progress;

            public ProgressContent(Stream source, Action<long, long> progress)
            {
                this.source = source;
                this.progress = progress;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                var buffer = new byte[81920];
                long total = source.Length, sent = 0;
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, read);
                    sent += read;
                    progress(sent, total);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = source.Length;
                return true;
            }
        }
    }
}
