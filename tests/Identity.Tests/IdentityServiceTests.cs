/*
 * Tests the identity service over HTTP through a shared fixture. It covers discovery and signing
 * keys, client credentials at the token endpoint, the authorization code with PKCE and refresh
 * flows, userinfo and introspection, the users API and its token checks, client registration, sync
 * endpoints and forwarded HTTPS. The helpers post token forms and send requests with an optional
 * bearer token, and SignIn chains them to sign a Windows user in through the CLI client and return
 * the token response. The user store is shared across tests, so each test uses a distinct SID and
 * the user count is checked only as a lower bound.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.IdentityService;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenIddict.Abstractions;
using Xunit;

namespace Identity.Tests;

/// <summary>
/// Tests in one xUnit collection run one after another and share the same fixture.
/// </summary>
[Collection("Identity")]
public class IdentityServiceTests(IdentityServiceFixture service)
{
    private readonly HttpClient client = service.Client();

    private async Task<(HttpStatusCode status, JsonElement json)> Token(params (string, string)[] form)
    {
        // The form is sent urlencoded. An empty body comes back as a default element, so callers
        // can still check the status.
        var response = await client.PostAsync("connect/token", new FormUrlEncodedContent(form.Select(x => new KeyValuePair<string, string>(x.Item1, x.Item2))));
        var text = await response.Content.ReadAsStringAsync();
        return (response.StatusCode, text.Length == 0 ? default : JsonDocument.Parse(text).RootElement);
    }

    /// <summary>
    /// offline_access is in the default scope, so these tokens come with a refresh token.
    /// </summary>
    private Task<(HttpStatusCode status, JsonElement json)> ServiceToken(string scope = "ehub_api offline_access") =>
        Token(("grant_type", "client_credentials"), ("client_id", IdentityServiceFixture.ServiceClientId),
              ("client_secret", IdentityServiceFixture.ServiceClientSecret), ("scope", scope));

    private async Task<HttpResponseMessage> Get(string path, string? accessToken)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, path);
        // Without a token the request is sent anonymously, which the 401 checks rely on.
        if (accessToken != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        return await client.SendAsync(request);
    }

    /// <summary>Authorization code with PKCE for the CLI client, signed in as the given Windows user.</summary>
    private async Task<JsonElement> SignIn(string sid, string name)
    {
        // 32 random bytes give a 43-character base64url verifier. The challenge is the base64url
        // SHA-256 of the verifier's ASCII bytes, which is the S256 method.
        var verifier = Base64UrlTextEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        var challenge = Base64UrlTextEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));
        // The CLI listens on a free port; the registered loopback redirect has none.
        var redirect = "http://localhost:50123/ehub_cli/callback";
        var url = QueryHelpers.AddQueryString("connect/authorize", new Dictionary<string, string?>
        {
            ["client_id"] = "ehub_cli", ["response_type"] = "code", ["redirect_uri"] = redirect,
            ["scope"] = "openid profile offline_access ehub_api", ["state"] = "s1",
            ["code_challenge"] = challenge, ["code_challenge_method"] = "S256",
        });

        // Without credentials the authorize endpoint challenges for Negotiate instead of
        // answering.
        var anonymous = await client.GetAsync(url);
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        Assert.Equal("Negotiate", anonymous.Headers.WwwAuthenticate.ToString());

        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // The header carries the SID and the account name separated by a semicolon;
        // TryAddWithoutValidation passes the value on without checking it against the header's
        // format.
        request.Headers.TryAddWithoutValidation("Authorization", $"Negotiate {sid};{name}");
        var authorized = await client.SendAsync(request);
        Assert.Equal(HttpStatusCode.Redirect, authorized.StatusCode);
        var location = authorized.Headers.Location!;
        Assert.StartsWith(redirect, location.ToString());
        // On success the browser would be sent to the redirect URI with the code in its query.
        var code = QueryHelpers.ParseQuery(location.Query)["code"].ToString();

        // The exchange repeats the redirect URI and sends the verifier, which the server hashes
        // and compares with the earlier challenge.
        var (status, json) = await Token(("grant_type", "authorization_code"), ("client_id", "ehub_cli"), ("code", code),
                                         ("redirect_uri", redirect), ("code_verifier", verifier));
        Assert.Equal(HttpStatusCode.OK, status);
        return json;
    }

    [Fact]
    public async Task Discovery_names_the_endpoints_under_the_path_base_and_the_configured_flows()
    {
        var doc = await client.GetFromJsonAsync<JsonElement>(".well-known/openid-configuration");
        // Endpoints are given as absolute https URLs under the path base.
        Assert.Equal("https://localhost/edius-hub/identity/v1/connect/token", doc.GetProperty("token_endpoint").GetString());
        var grants = doc.GetProperty("grant_types_supported").EnumerateArray().Select(x => x.GetString()).ToList();
        // The grants are sorted, so the comparison ignores the order discovery lists them in.
        Assert.Equal(new[] { "authorization_code", "client_credentials", "refresh_token" }, grants.Order());
        Assert.Contains("ehub_api", doc.GetProperty("scopes_supported").EnumerateArray().Select(x => x.GetString()));
    }

    [Fact]
    public async Task Jwks_serves_the_signing_key()
    {
        var jwks = await client.GetFromJsonAsync<JsonElement>(".well-known/jwks");
        // Another test project's service may add its development certificate to the same user store at the same time.
        var keys = jwks.GetProperty("keys").EnumerateArray().ToList();
        Assert.NotEmpty(keys);
        Assert.All(keys, key => Assert.Equal("RS256", key.GetProperty("alg").GetString()));
    }

    [Fact]
    public async Task Client_credentials_token_is_accepted_by_the_users_api()
    {
        var (status, json) = await ServiceToken();
        Assert.Equal(HttpStatusCode.OK, status);
        var accessToken = json.GetProperty("access_token").GetString();

        // The same path with and without the token: 200 against 401.
        Assert.Equal(HttpStatusCode.OK, (await Get("users", accessToken)).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Get("users", null)).StatusCode);
    }

    [Fact]
    public async Task Wrong_client_secret_is_refused()
    {
        var (status, json) = await Token(("grant_type", "client_credentials"), ("client_id", IdentityServiceFixture.ServiceClientId),
                                         ("client_secret", "wrong"));
        Assert.NotEqual(HttpStatusCode.OK, status);
        // invalid_client is the OAuth error for failed client authentication.
        Assert.Equal("invalid_client", json.GetProperty("error").GetString());
    }

    [Fact]
    public async Task Client_credentials_with_user_auth_issues_the_token_to_the_windows_user()
    {
        var form = new Dictionary<string, string> { ["grant_type"] = "client_credentials", ["client_id"] = "test1", ["client_secret"] = "<TEST1_CLIENT_SECRET>", ["scope"] = "ehub_api" };
        var anonymous = await client.PostAsync("connect/token", new FormUrlEncodedContent(form));
        // This client needs a Windows user as well, so client credentials alone give 401.
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);

        var request = new HttpRequestMessage(HttpMethod.Post, "connect/token") { Content = new FormUrlEncodedContent(form) };
        // The token is issued for the SID in the header, and that user is recorded under the name
        // given.
        request.Headers.TryAddWithoutValidation("Authorization", "Negotiate S-1-5-21-7-7-7-1001;DOMAIN\\carol");
        var response = await client.SendAsync(request);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var accessToken = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString();

        var user = await (await Get("users/S-1-5-21-7-7-7-1001", accessToken)).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("DOMAIN\\carol", user.GetProperty("name").GetString());
    }

    [Fact]
    public async Task Authorization_code_with_pkce_signs_the_user_in_and_records_them()
    {
        var tokens = await SignIn("S-1-5-21-1-2-3-1001", "DOMAIN\\alice");
        // The refresh token is present because the scope asked for offline_access.
        Assert.True(tokens.TryGetProperty("refresh_token", out _));

        var user = await (await Get("users/S-1-5-21-1-2-3-1001", tokens.GetProperty("access_token").GetString())).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("DOMAIN\\alice", user.GetProperty("name").GetString());
    }

    [Fact]
    public async Task Refresh_token_gives_a_new_access_token()
    {
        var (_, first) = await ServiceToken();
        var (status, json) = await Token(("grant_type", "refresh_token"), ("client_id", IdentityServiceFixture.ServiceClientId),
                                         ("client_secret", IdentityServiceFixture.ServiceClientSecret),
                                         ("refresh_token", first.GetProperty("refresh_token").GetString()!));
        Assert.Equal(HttpStatusCode.OK, status);
        var accessToken = json.GetProperty("access_token").GetString();
        // A fresh access token, not the first one handed back again.
        Assert.NotEqual(first.GetProperty("access_token").GetString(), accessToken);
        Assert.Equal(HttpStatusCode.OK, (await Get("users/_count", accessToken)).StatusCode);
    }

    [Fact]
    public async Task Unknown_refresh_token_is_refused()
    {
        var (status, json) = await Token(("grant_type", "refresh_token"), ("client_id", IdentityServiceFixture.ServiceClientId),
                                         ("client_secret", IdentityServiceFixture.ServiceClientSecret), ("refresh_token", "not-a-token"));
        Assert.NotEqual(HttpStatusCode.OK, status);
        // invalid_grant is the OAuth error for a refresh token the server does not know.
        Assert.Equal("invalid_grant", json.GetProperty("error").GetString());
    }

    [Fact]
    public async Task Userinfo_tells_the_signed_in_user()
    {
        var tokens = await SignIn("S-1-5-21-1-2-3-1002", "DOMAIN\\bob");
        var info = await (await Get("connect/userinfo", tokens.GetProperty("access_token").GetString())).Content.ReadFromJsonAsync<JsonElement>();
        // The subject is the SID, and the name claim is the account name given at sign-in.
        Assert.Equal("S-1-5-21-1-2-3-1002", info.GetProperty("sub").GetString());
        Assert.Equal("DOMAIN\\bob", info.GetProperty("name").GetString());
    }

    [Fact]
    public async Task Introspection_client_sees_an_issued_token_as_active()
    {
        var (_, json) = await ServiceToken();
        // Introspection authenticates as a different client from the one the token was issued to.
        var response = await client.PostAsync("connect/introspect", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = "ehub_service", ["client_secret"] = "<EHUB_SERVICE_CLIENT_SECRET>",
            ["token"] = json.GetProperty("access_token").GetString()!,
        }));
        // active true means the server knows the token and still accepts it.
        var result = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.True(result.GetProperty("active").GetBoolean());
        // A client credentials token's subject is the client id itself.
        Assert.Equal(IdentityServiceFixture.ServiceClientId, result.GetProperty("sub").GetString());
    }

    [Fact]
    public async Task Users_are_counted_listed_read_in_bulk_and_deleted()
    {
        const string sid = "S-1-5-21-1-2-3-1003";
        var accessToken = (await SignIn(sid, "DOMAIN\\dave")).GetProperty("access_token").GetString();

        var count = await (await Get("users/_count", accessToken)).Content.ReadFromJsonAsync<JsonElement>();
        // The check is at least one, not an exact number, because other tests add users to the
        // same store.
        Assert.True(count.GetProperty("total").GetInt32() >= 1);
        var list = await (await Get("users", accessToken)).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Contains(list.EnumerateArray(), u => u.GetProperty("id").GetString() == sid);

        // A single Get operation; its result holds the user under doc.
        var bulk = new HttpRequestMessage(HttpMethod.Post, "users/_bulk") { Content = JsonContent.Create(new { operations = new[] { new { ope = "Get", id = sid } } }) };
        bulk.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        var bulkResult = await (await client.SendAsync(bulk)).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("DOMAIN\\dave", bulkResult.GetProperty("results")[0].GetProperty("doc").GetProperty("name").GetString());

        var delete = new HttpRequestMessage(HttpMethod.Delete, $"users/{sid}");
        delete.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        Assert.Equal(HttpStatusCode.NoContent, (await client.SendAsync(delete)).StatusCode);
        // The deleted user is gone on a later read.
        Assert.Equal(HttpStatusCode.NotFound, (await Get($"users/{sid}", accessToken)).StatusCode);
    }

    [Fact]
    public async Task Deleting_a_user_needs_a_token()
    {
        const string sid = "S-1-5-21-1-2-3-1004";
        var accessToken = (await SignIn(sid, "DOMAIN\\erin")).GetProperty("access_token").GetString();

        // The delete is refused without a token, and the user is still there afterwards.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.DeleteAsync($"users/{sid}")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await Get($"users/{sid}", accessToken)).StatusCode);
    }

    [Fact]
    public async Task Client_entry_without_grant_types_is_skipped()
    {
        using var scope = service.Services.CreateScope();
        var manager = scope.ServiceProvider.GetRequiredService<IOpenIddictApplicationManager>();

        // An entry with no grant types is not registered at all.
        await Worker.RegisterOidcClientAsync(manager, new OidcClient { clientId = "no-grant-types", clientSecretPlain = "secret" }, CancellationToken.None);

        // Null means no application with that client id exists.
        Assert.Null(await manager.FindByClientIdAsync("no-grant-types", CancellationToken.None));
    }

    [Fact]
    public async Task Sync_contexts_and_targets_are_listed_and_a_context_needs_a_target_host()
    {
        // Nothing is configured, so both lists are empty JSON arrays.
        Assert.Equal("[]", await client.GetStringAsync("syncContexts"));
        Assert.Equal("[]", await client.GetStringAsync("edius-hub/identity/v1/syncTargets"));
        var response = await client.PostAsync("syncContexts", JsonContent.Create(new { continuous = false }));
        // A context posted with no target host gives 400.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task Users_are_counted_and_listed_with_a_query_expression_too()
    {
        var repo = service.Services.GetRequiredService<IIdentityRepository>();
        // A query expression with no conditions counts and lists the same users as passing no
        // expression.
        Assert.Equal((await repo.CountAsync<User>(null)).total, (await repo.CountAsync<User>(QueryExpression.Config())).total);
        Assert.Equal((await repo.QueryModelsAsync<User>(null, null, null)).Count, (await repo.QueryModelsAsync<User>(QueryExpression.Config(), null, null)).Count);
    }

    [Fact]
    public async Task Request_a_proxy_forwards_as_https_is_not_redirected()
    {
        // the https port a redirect would go to, as Kestrel's https endpoint gives it outside the test server
        service.Services.GetRequiredService<IConfiguration>()["HTTPS_PORT"] = "443";
        // A plain http client that doesn't follow redirects, so a redirect would show up as its
        // own status code.
        using var http = service.CreateClient(new WebApplicationFactoryClientOptions
        {
            BaseAddress = new Uri("http://localhost/edius-hub/identity/v1/"),
            AllowAutoRedirect = false,
        });
        var request = new HttpRequestMessage(HttpMethod.Get, "service/healthcheck");
        // The forwarded scheme makes the request count as https, so no redirect to port 443
        // happens and the check answers 200.
        request.Headers.Add("X-Forwarded-Proto", "https");
        Assert.Equal(HttpStatusCode.OK, (await http.SendAsync(request)).StatusCode);
    }

    [Fact]
    public async Task Health_check_answers()
    {
        // The health check answers 200 without a token.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("service/healthcheck")).StatusCode);
    }
}
