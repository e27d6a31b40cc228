/*
 * Shared plumbing for the HTTP clients of the Hub services. The constructor fixes the base URL,
 * takes a given HttpClient or creates one it owns, and records the system proxy chosen for that
 * URL. Derived clients send requests through httpClient, pass each response to ThrowIfHttpFailed,
 * and then read a typed JSON body with GetResponse. ThrowIfHttpFailed turns a failed response into
 * an EHubException; an error name inside a problem-details title takes precedence over the HTTP
 * status code. Dispose releases the HttpClient only when this instance created it.
 */
using System.Net;
using System.Net.Http;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Base of the Hub web service clients. A client given no HttpClient makes and owns its own;
    /// a shared one handed in is left open on Dispose.
    /// </summary>
    public abstract class WebServiceClientBase : IWebServiceClientBase, IDisposable
    {
        protected readonly HttpClient httpClient;
        private readonly bool ownsHttpClient;

        protected WebServiceClientBase(string baseUrl, HttpClient? http)
        {
            BaseUrl = baseUrl;
            // Ownership depends only on the argument: a null http means this instance creates the
            // client and must dispose it.
            ownsHttpClient = http is null;
            httpClient = http ?? new HttpClient(new HttpClientHandler());
            var proxy = HttpClient.DefaultProxy.GetProxy(new Uri(baseUrl));
            // When GetProxy returns null, ProxyUrl is the empty string; new Uri above throws for a
            // relative or malformed baseUrl.
            ProxyUrl = proxy?.ToString() ?? string.Empty;
        }

        public string BaseUrl { get; }
        public string ProxyUrl { get; }

        /// <summary>
        /// A failed response becomes an EHubException. The error is read from the problem details
        /// title that EHubExceptionMiddleWare writes ("Chorus Hub Error: NotFound"), else from the
        /// status code.
        /// </summary>
        protected async Task ThrowIfHttpFailed(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) return;
            // The body is read before parsing so it can be the fallback message text when it is
            // not problem-details JSON.
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            EHubProblemDetails? problem = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(body)) problem = body.DeserializeJsonString<EHubProblemDetails>();
            }
            catch (JsonException) { }
            const string prefix = "Chorus Hub Error: ";
            // Example: the title "Chorus Hub Error: NotFound" yields EHubError.NotFound from the
            // suffix. A missing prefix, or a suffix that names no EHubError, falls back to
            // ErrorOf, so a 409 gives Conflict.
            EHubError error = problem?.Title is string title && title.StartsWith(prefix) && Enum.TryParse(title[prefix.Length..], out EHubError e)
                ? e
                : ErrorOf(response.StatusCode);
            // Message precedence is problem Detail, then the raw body, then the reason phrase,
            // then the status code's name.
            var message = problem?.Detail ?? (string.IsNullOrWhiteSpace(body) ? response.ReasonPhrase ?? response.StatusCode.ToString() : body);
            throw new EHubException(error, message);
        }

        /// <summary>
        /// Any status that is not listed, 500 for instance, maps to Internal.
        /// </summary>
        private static EHubError ErrorOf(HttpStatusCode status) => status switch
        {
            HttpStatusCode.BadRequest => EHubError.InvalidArg,
            HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden => EHubError.Unauthorized,
            HttpStatusCode.NotFound => EHubError.NotFound,
            HttpStatusCode.MethodNotAllowed => EHubError.NotAllowed,
            HttpStatusCode.NotAcceptable => EHubError.NotAcceptable,
            HttpStatusCode.RequestTimeout or HttpStatusCode.GatewayTimeout => EHubError.Timeout,
            HttpStatusCode.Conflict or HttpStatusCode.PreconditionFailed => EHubError.Conflict,
            HttpStatusCode.NotImplemented => EHubError.NotImplemented,
            HttpStatusCode.RequestEntityTooLarge => EHubError.RequestTooLarge,
            _ => EHubError.Internal,
        };

        protected async Task<T> GetResponse<T>(HttpResponseMessage response)
            => (await response.GetJsonResponseAs<T>().ConfigureAwait(false))!;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A shared HttpClient passed to the constructor stays open for its owner to dispose.
            if (disposing && ownsHttpClient) httpClient.Dispose();
        }
    }
}
