/*
 * Builds HTTP clients for a hub server's API gateway and sends its server-settings and
 * server-status requests. The factory owns one HttpClient and hands it to every client it creates.
 * Every request from that HttpClient carries a fixed User-Agent, which IsMyRequest checks for on
 * the receiving side. Each client builds its URL from a base URL with no trailing slash, sends a
 * GET or a JSON PATCH, passes the response to ThrowIfHttpFailed and then reads the typed body with
 * GetResponse. The extension method sends one settings patch to each of the other servers at the
 * same time.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using CYLAREX.EDIUS.Hub.Models;
using System.IO;
using System.Net.Http;
using Microsoft.AspNetCore.Http;

namespace CYLAREX.EDIUS.Hub
{
	public class ApiGatewayClientFactory : IApiGatewayClientFactory
	{
		public ApiGatewayClientFactory()
		{
			// One HttpClient per factory, shared by every client it creates, so a timeout set here
			// applies to all of them, including clients created earlier.
			httpClient = new(new HttpClientHandler());
			// IsMyRequest compares against this exact string, so the two must be changed together.
			httpClient.DefaultRequestHeaders.Add("User-Agent", "ApiGatewayClient");
		}

		/// <summary>
		/// Matches only when the header holds exactly this one value; an absent header or several
		/// values give false.
		/// </summary>
		public static bool IsMyRequest(Microsoft.AspNetCore.Http.HttpRequest request)
			=>request.Headers.TryGetValue("User-Agent", out var value) && value=="ApiGatewayClient";

		HttpClient httpClient;
		/// <summary>
		/// Milliseconds. HttpClient accepts a new Timeout only before its first request, so this
		/// must be set before any client sends anything.
		/// </summary>
		public int HttpTimeout { set { httpClient.Timeout = TimeSpan.FromMilliseconds(value); } }

		public IApiGatewayClient Create(string baseUrl) 
			=> new ApiGatewayClient(baseUrl.TrimEnd('/'), httpClient);

		public IApiGatewayClient Create(HubServer server)
		{
			int port = 1230;
			var baseUrl = $"https://{server.hostName}:{port}/{"edius-hub/apigw/v1/"}".TrimEnd('/');
			return new ApiGatewayClient(baseUrl, httpClient);
		}
	}

	public class ApiGatewayClient : WebServiceClientBase, IApiGatewayClient
	{
		public ApiGatewayClient(string baseUrl) : base(baseUrl, null) { }
		public ApiGatewayClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient) { }

		public async Task<HubServerSettingsResponse> GetServerSettings(string? since, int? timeout, CancellationToken cancellation)
		{
			// Each parameter is followed by '&', and the final decrement removes the last
			// character. With since null and timeout 5, ".../serversettings?timeout=5&" becomes
			// ".../serversettings?timeout=5"; with both null, the bare '?' is removed instead.
			var b = new System.Text.StringBuilder(BaseUrl).Append("/serversettings?");
			// since is escaped so characters such as ':' or '+' in a timestamp reach the server
			// intact.
			if(since is not null) b.Append("since=").Append(Uri.EscapeDataString(since)).Append('&');
			if(timeout is not null) b.Append("timeout=").Append(timeout.Value).Append('&');
			--b.Length;
			var uri = new Uri(b.ToString());
			// The response is disposed when the method returns, after GetResponse has finished
			// reading it.
			using var response = await httpClient.GetAsync(uri, cancellation).ConfigureAwait(false);
			await ThrowIfHttpFailed(response).ConfigureAwait(false);
			return await GetResponse<HubServerSettingsResponse>(response).ConfigureAwait(false);
		}

		public async Task<HubServerSettingsResponse> PatchServerSettings(HubServerSettingsPatch patch, CancellationToken cancellation)
		{ 
			var uri = new Uri(BaseUrl+"/serversettings");
			// The patch object itself is sent as the UTF-8 JSON body.
			var content = new StringContent(patch.SerializeToJsonString(), System.Text.Encoding.UTF8, "application/json");
			using var response = await httpClient.PatchAsync(uri, content, cancellation).ConfigureAwait(false);
			await ThrowIfHttpFailed(response).ConfigureAwait(false);
			return await GetResponse<HubServerSettingsResponse>(response).ConfigureAwait(false);
		}

		public async Task<HubServerStatusResponse> GetServerStatus(string? since, int? timeout, CancellationToken cancellation)
		{
			// Same query building and trimming as GetServerSettings.
			var b = new System.Text.StringBuilder(BaseUrl).Append("/serverstatus?");
			if(since is not null) b.Append("since=").Append(Uri.EscapeDataString(since)).Append('&');
			if(timeout is not null) b.Append("timeout=").Append(timeout.Value).Append('&');
			--b.Length;
			var uri = new Uri(b.ToString());
			using var response = await httpClient.GetAsync(uri, cancellation).ConfigureAwait(false);
			await ThrowIfHttpFailed(response).ConfigureAwait(false);
			return await GetResponse<HubServerStatusResponse>(response).ConfigureAwait(false);
		}

		public async Task<HubServerStatusResponse> PatchServerStatus(HubServerStatusPatch patch, CancellationToken cancellation)
		{
			// The body is a HubServerStatus rather than the patch: each field that is null or
			// missing in the patch becomes null, and the others take the patch's boolean or string
			// value.
			var p = new HubServerStatus()
			{
				dnsRegisterServiceEnabled = patch.dnsRegisterServiceEnabled.IsNullOrMissing() ? null : patch.dnsRegisterServiceEnabled.GetBoolean(),
				uriConflictResolverEnabled = patch.uriConflictResolverEnabled.IsNullOrMissing() ? null : patch.uriConflictResolverEnabled.GetBoolean(),
				syncLicenseRetrieved = patch.syncLicenseRetrieved.IsNullOrMissing() ? null : patch.syncLicenseRetrieved.GetBoolean(),
				syncToLocalEnabled = patch.syncToLocalEnabled.IsNullOrMissing() ? null : patch.syncToLocalEnabled.GetBoolean(),
				syncToPrimaryEnabled = patch.syncToPrimaryEnabled.IsNullOrMissing() ? null : patch.syncToPrimaryEnabled.GetBoolean(),
				nlbNodeStatus = patch.nlbNodeStatus.IsNullOrMissing() ? null : patch.nlbNodeStatus.GetString()
			};
			var uri = new Uri(BaseUrl+"/serverstatus");
			var content = new StringContent(p.SerializeToJsonString(), System.Text.Encoding.UTF8, "application/json");
			using var response = await httpClient.PatchAsync(uri, content, cancellation).ConfigureAwait(false);
			await ThrowIfHttpFailed(response).ConfigureAwait(false);
			return await GetResponse<HubServerStatusResponse>(response).ConfigureAwait(false);
		}
	}

	public static class ApiGatewayClientExtensions
	{
		/// <summary>
		/// Creates a client for each server that EnumOtherServers returns for myHostName and starts
		/// its PATCH. Because Select is lazy, nothing is sent until WhenAll enumerates the
		/// sequence.
		/// </summary>
		public static Task TransferServerSettings(this IApiGatewayClientFactory factory, HubServerSettings sttg, HubServerSettingsPatch patch, string myHostName, CancellationToken cancellation)
			=> sttg.EnumOtherServers(myHostName).Select(server => factory. Create(server)).Select(client => client.PatchServerSettings(patch, cancellation)).WhenAll();
	}
}
