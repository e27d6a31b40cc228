/*
 * Sends HTTP requests for a database and its documents to the address given by a CBLRemoteConfig.
 * Each instance has one HttpClient, which carries Basic credentials when a user name is set. The
 * instance methods return raw responses that the caller must dispose. The extension methods await
 * a response, pass it to WebServiceClientExtensions.GetJsonResponseAs and then dispose it.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLRemoteDatabase : ICBLRemoteDatabase, IDisposable
    {
        private CBLRemoteConfig config;
        public CBLRemoteConfig Config => config;

        /// <summary>
        /// Created with the object and released by Dispose, so the default Authorization header set
        /// below applies to every request this instance sends.
        /// </summary>
        private HttpClient httpClient = new HttpClient();

        public CBLRemoteDatabase(CBLRemoteConfig config) 
        {
            this.config = config;

            if(!string.IsNullOrEmpty(config.Username))
            {
                // A null password becomes empty, so user "a" with no password is sent as "a:",
                // which is "YTo=" in Base64.
                byte[] authBytes = Encoding.ASCII.GetBytes($"{config.Username}:{(config.Password ?? string.Empty)}");
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authBytes));
            }
        }

        public void Dispose()
        {
            httpClient?.Dispose();
        }

        public Task<HttpResponseMessage> GetDatabaseAsync()
        {
            // Always plain http; the database URL ends in a slash, and the document URLs put docId
            // in that place.
            Uri requestUrl = new Uri($"http://{config.Host}/{config.DbName}/");
            return httpClient.GetAsync(requestUrl);
        }

        public Task<HttpResponseMessage> GetDocumentAsync(string docId)
        {
            Uri requestUrl = new Uri($"http://{config.Host}/{config.DbName}/{docId}");
            return httpClient.GetAsync(requestUrl);
        }

        public Task<HttpResponseMessage> PutDocumentAsync(string docId, HttpContent content)
        {
            Uri requestUrl = new Uri($"http://{config.Host}/{config.DbName}/{docId}");
            return httpClient.PutAsync(requestUrl, content);
        }
    }

    public static class CBLRemoteDatabaseExtensions
    {
        public static async Task<T> GetDatabaseAsync<T>(this ICBLRemoteDatabase db)
        {
            using (HttpResponseMessage response = await db.GetDatabaseAsync().ConfigureAwait(false))
            {
                return await WebServiceClientExtensions.GetJsonResponseAs<T>(response, true).ConfigureAwait(false);
            }
        } 

        public static async Task<T> GetDocumentAsync<T>(this ICBLRemoteDatabase db, string docId)
        {
            using (HttpResponseMessage response = await db.GetDocumentAsync(docId).ConfigureAwait(false))
            {
                return await WebServiceClientExtensions.GetJsonResponseAs<T>(response, true).ConfigureAwait(false);
            }
        }
    }
}
