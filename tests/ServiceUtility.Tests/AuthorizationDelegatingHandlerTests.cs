/*
 * Tests AuthorizationDelegatingHandler by giving it an in-memory inner handler that acts both as
 * the identity token endpoint and as a resource that echoes back the Authorization header it
 * receives. Each test sets up a temporary ProgramData folder with TempProgramData. The
 * "ProgramData" collection keeps these tests from running in parallel with other tests in that
 * collection. Assertions check the header the resource saw, how many token requests were made and
 * the form that was posted.
 */
using System.Net;
using System.Text;
using EHServiceUtility;
using Xunit;

namespace ServiceUtility.Tests;

[Collection("ProgramData")]
public class AuthorizationDelegatingHandlerTests
{
    /// <summary>An in-process Identity Service token endpoint plus a resource that echoes the Authorization header.</summary>
    private sealed class FakeIdentity : HttpMessageHandler
    {
        /// <summary>
        /// Sent back as expires_in. Setting it to 0 makes every issued token already expired.
        /// </summary>
        public int expiresIn = 3600;
        /// <summary>
        /// Incremented with Interlocked. Its new value numbers the issued token, so the first call
        /// gives t1 and the second t2.
        /// </summary>
        public int tokenCalls;
        public string? lastTokenForm;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // An exact path match, so a token URL with a doubled slash would not count as a token
            // call.
            if (request.RequestUri!.AbsolutePath == "/edius-hub/identity/v1/connect/token")
            {
                lastTokenForm = await request.Content!.ReadAsStringAsync(cancellationToken);
                var n = Interlocked.Increment(ref tokenCalls);
                return new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent($"{{\"access_token\":\"t{n}\",\"token_type\":\"Bearer\",\"expires_in\":{expiresIn}}}", Encoding.UTF8, "application/json"),
                };
            }
            // Any other request gets its own Authorization header back as the body, or an empty
            // string when there is none.
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(request.Headers.Authorization?.ToString() ?? "") };
        }
    }

    private const string identityBaseUrl = "https://127.0.0.1:1230/edius-hub/identity/v1";

    [Fact]
    public async Task Token_is_fetched_with_the_configured_client_and_reused_until_it_expires()
    {
        using var pd = new TempProgramData();
        // Writes a client entry into the Identity settings folder for the handler to pick up.
        pd.Write(serviceEnum.Identity, "OidcClients.json",
            "{\"clients\": [{\"clientId\": \"svc\", \"clientSecretPlain\": \"s3\", \"grantTypes\": [\"client_credentials\"]}]}");
        var fake = new FakeIdentity();
        using var client = new HttpClient(new AuthorizationDelegatingHandler(fake, identityBaseUrl, null, true));

        Assert.Equal("Bearer t1", await client.GetStringAsync("http://127.0.0.1:1232/edius-hub/asset/v1/assets"));
        Assert.Equal("Bearer t1", await client.GetStringAsync("http://127.0.0.1:1232/edius-hub/asset/v1/assets"));
        // Two requests but one token call: the unexpired t1 was reused.
        Assert.Equal(1, fake.tokenCalls);
        // The token form is URL-encoded and carries the client id and secret from the settings
        // file.
        Assert.Contains("grant_type=client_credentials", fake.lastTokenForm);
        Assert.Contains("client_id=svc", fake.lastTokenForm);
        Assert.Contains("client_secret=s3", fake.lastTokenForm);
    }

    [Fact]
    public async Task An_expired_token_is_fetched_again_and_a_failed_fetch_sends_no_header()
    {
        using var pd = new TempProgramData();
        var fake = new FakeIdentity { expiresIn = 0 };
        // The base URL has a trailing slash, and tokens still arrive, which shows it is joined to
        // connect/token without a doubled slash.
        using var client = new HttpClient(new AuthorizationDelegatingHandler(fake, identityBaseUrl + "/"));

        Assert.Equal("Bearer t1", await client.GetStringAsync("http://127.0.0.1:1225/x"));
        // With expires_in 0, the second request fetches a new token, t2.
        Assert.Equal("Bearer t2", await client.GetStringAsync("http://127.0.0.1:1225/x"));
        Assert.Equal(2, fake.tokenCalls);
        // Without a settings file the handler uses the Identity Service's built-in native client.
        Assert.Contains("client_id=%3CNATIVE_APP_CLIENT_ID%3E", fake.lastTokenForm);

        var failing = new FailingTokenEndpoint();
        using var client2 = new HttpClient(new AuthorizationDelegatingHandler(failing, identityBaseUrl));
        // When the token endpoint answers 400, the request still goes out but with no
        // Authorization header, so the echo is empty.
        Assert.Equal("", await client2.GetStringAsync("http://127.0.0.1:1225/x"));
    }

    private sealed class FailingTokenEndpoint : HttpMessageHandler
    {
        /// <summary>
        /// Matches the token path by suffix, so any base path reaches the failing branch.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(request.RequestUri!.AbsolutePath.EndsWith("/connect/token")
                ? new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("{\"error\":\"invalid_client\"}", Encoding.UTF8, "application/json") }
                : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(request.Headers.Authorization?.ToString() ?? "") });
    }
}
