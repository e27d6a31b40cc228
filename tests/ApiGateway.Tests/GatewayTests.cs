using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using CYLAREX.EDIUS.Hub.ApiGateway;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;

namespace ApiGateway.Tests;

public class GatewayTests : IClassFixture<GatewayFixture>
{
    private const string Base = "edius-hub/apigw/v1/";
    private readonly GatewayFixture gw;
    private HttpClient Client => gw.Client;

    public GatewayTests(GatewayFixture gw) => this.gw = gw;

    private static StringContent Json(string json) => new(json, Encoding.UTF8, "application/json");

    private async Task<JsonNode> GetJson(string url)
    {
        var resp = await Client.GetAsync(url);
        Assert.Equal(HttpStatusCode.OK, resp.StatusCode);
        return JsonNode.Parse(await resp.Content.ReadAsStringAsync())!;
    }

    [Fact]
    public async Task Health()
    {
        Assert.Equal(HttpStatusCode.OK, (await Client.GetAsync(Base + "service/healthcheck")).StatusCode);
    }

    [Fact]
    public async Task ProxiedRequest_ReachesTheServiceBehindIt()
    {
        var resp = await Client.PostAsync("edius-hub/message/v1/messages/eh-test?x=1", Json("{\"a\":1}"));
        Assert.Equal(HttpStatusCode.OK, resp.StatusCode);
        var echo = JsonNode.Parse(await resp.Content.ReadAsStringAsync())!;
        Assert.Equal("POST", (string)echo["method"]!);
        Assert.Equal("/edius-hub/message/v1/messages/eh-test?x=1", (string)echo["path"]!);
        Assert.Equal("{\"a\":1}", (string)echo["body"]!);
        Assert.Equal($"localhost:{gw.GatewayPort}", (string)echo["forwardedHost"]!);

        // a service that is down, and a path no route takes
        Assert.Equal(HttpStatusCode.BadGateway, (await Client.GetAsync("edius-hub/config/v1/service/healthcheck")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await Client.GetAsync("no-such-route/x")).StatusCode);
    }

    [Fact]
    public async Task Configuration_ReadAndReplaceTheLiveRouteTable()
    {
        var config = await GetJson(Base + "configuration");
        var routes = config["routes"]!.AsArray();
        Assert.Contains(routes, r => (string)r!["upstreamPathTemplate"]! == "/connect/{all}"
            && (string)r["downstreamPathTemplate"]! == "/edius-hub/identity/v1/connect/{all}");

        // a new route to the listener, the rest kept
        routes.Add(new JsonObject
        {
            ["upstreamPathTemplate"] = "/moved/{all}",
            ["downstreamPathTemplate"] = "/edius-hub/message/{all}",
            ["downstreamScheme"] = "http",
            ["downstreamHostAndPorts"] = new JsonArray(new JsonObject { ["host"] = "127.0.0.1", ["port"] = gw.MessagePort }),
        });
        Assert.Equal(HttpStatusCode.OK, (await Client.PostAsync(Base + "configuration", Json(config.ToJsonString()))).StatusCode);
        var echo = await GetJson("moved/v1/messages/eh-x");
        Assert.Equal("/edius-hub/message/v1/messages/eh-x", (string)echo["path"]!);
        Assert.Equal(routes.Count, (await GetJson(Base + "configuration"))["routes"]!.AsArray().Count);

        // a route without a downstream host is refused and the table stays
        var bad = "{\"routes\":[{\"upstreamPathTemplate\":\"/x/{all}\",\"downstreamPathTemplate\":\"/x/{all}\"}]}";
        Assert.Equal(HttpStatusCode.BadRequest, (await Client.PostAsync(Base + "configuration", Json(bad))).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await Client.GetAsync("moved/v1/messages/eh-x")).StatusCode);
    }

    [Fact]
    public async Task Services_ListsTheServicesWithTheirBaseUrls()
    {
        var list = (await GetJson(Base + "services?internalUrl=true")).AsArray();
        var message = list.Single(s => (string)s!["serviceName"]! == "Message Service")!;
        Assert.Equal("message-v1", (string)message["serviceId"]!);
        Assert.Equal("https://localhost:1230/edius-hub/message/v1/", (string)message["baseUrl"]!);
        Assert.Equal($"http://localhost:{gw.GatewayPort}/edius-hub/message/v1/", (string)message["internalUrl"]!);
        // the Identity connect / well-known routes and the application host are no services of their own
        Assert.DoesNotContain(list, s => ((string)s!["serviceName"]!).StartsWith("Identity Service ") || (string)s["serviceId"]! == "applicationhost-v1");
    }

    [Fact]
    public async Task EHConfigurations_MapsServiceUrlsAndPorts_PortChangeNeedsAToken()
    {
        var local = (await GetJson(Base + "EHConfigurations"))["LocalService"]!;
        Assert.Equal($"http://localhost:{gw.GatewayPort}/edius-hub/message/v1/", (string)local["Http"]!["Message Service"]!);
        Assert.Equal(gw.MessagePort, (int)local["Local Port"]!["Message Service"]!);
        Assert.Equal(gw.GatewayPort, (int)local["Local Port"]!["Api Gateway"]!["Http"]!);

        var put = await Client.PutAsync(Base + "EHConfigurations/Message", Json("{\"port\":1300}"));
        Assert.Equal(HttpStatusCode.Unauthorized, put.StatusCode);
    }

    [Fact]
    public void BearerToken_ForAnotherAudience_IsRefused()
    {
        var tvp = gw.Services.GetRequiredService<IOptionsMonitor<JwtBearerOptions>>().Get("Bearer").TokenValidationParameters;
        // the hub's API scopes name "ehub_service" as their resource; an identity token names its client
        Assert.True(tvp.AudienceValidator(["ehub_service"], null, tvp));
        Assert.False(tvp.AudienceValidator(["ehub_cli"], null, tvp));
    }

    [Fact]
    public async Task ServerStatus_PatchWakesALongPoll()
    {
        var digest = (string)(await GetJson(Base + "serverstatus"))["digest"]!;
        // woken by the next change: the patch, or the watcher's next round (at most 500 ms here)
        var poll = Client.GetAsync(Base + $"serverstatus?since={Uri.EscapeDataString(digest)}&timeout=10000");
        var patch = await Client.PatchAsync(Base + "serverstatus", Json("{\"syncLicenseRetrieved\":true,\"floatingLicenseServer\":{\"licenses\":[\"L1\"]}}"));
        Assert.Equal(HttpStatusCode.OK, patch.StatusCode);
        var woken = JsonNode.Parse(await (await poll).Content.ReadAsStringAsync())!;
        Assert.NotEqual(digest, (string)woken["digest"]!);

        var status = await GetJson(Base + "serverstatus");
        Assert.True((bool)status["syncLicenseRetrieved"]!);
        Assert.Equal("L1", (string)status["floatingLicenseServer"]!["licenses"]![0]!);
    }

    [Fact]
    public async Task ServerSettings_PatchPrimaryServer_WritesTheFileAndWakesALongPoll()
    {
        var digest = (string)(await GetJson(Base + "serversettings"))["digest"]!;
        var poll = Client.GetAsync(Base + $"serversettings?since={Uri.EscapeDataString(digest)}&timeout=10000");

        var patch = await Client.PatchAsync(Base + "serversettings", Json("{\"primaryServerId\":\"s1\"}"));
        Assert.Equal(HttpStatusCode.OK, patch.StatusCode);
        Assert.Contains("\"primaryServerId\": \"s1\"", File.ReadAllText(Path.Combine(gw.ProgramData, "IxmeZo", "Chorus Hub", "serversettings.json")));

        var settings = JsonNode.Parse(await (await poll).Content.ReadAsStringAsync())!;
        Assert.Equal("s1", (string)settings["primaryServerId"]!);
        Assert.NotEqual(digest, (string)settings["digest"]!);

        // a server that is not in the list, and null
        Assert.Equal(HttpStatusCode.BadRequest, (await Client.PatchAsync(Base + "serversettings", Json("{\"primaryServerId\":\"nope\"}"))).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await Client.PatchAsync(Base + "serversettings", Json("{\"primaryServerId\":null}"))).StatusCode);
    }

    [Fact]
    public async Task ServerHealth_ReportsTheServicesThatAreDown()
    {
        // every probe has to stay down for serverDownTimeout before it is reported
        HttpResponseMessage resp;
        string detail;
        var until = DateTime.UtcNow.AddSeconds(20);
        do
        {
            await Task.Delay(200);
            resp = await Client.GetAsync(Base + "serverhealth");
            detail = (string)JsonNode.Parse(await resp.Content.ReadAsStringAsync())!["detail"];
        } while (!(detail?.Contains("EH Queue Service is down.") == true && detail.Contains("Floating License Server is down.")) && DateTime.UtcNow < until);

        Assert.Equal(HttpStatusCode.ServiceUnavailable, resp.StatusCode);
        Assert.Contains("EH Queue Service is down.", detail);
        Assert.Contains("Floating License Server is down.", detail);
        Assert.DoesNotContain("EH Message Service", detail);
    }

    [Fact]
    public async Task LicenseAndSync_HandOutTheAddresses_OnAServerOnly()
    {
        var license = await GetJson(Base + "license");
        Assert.Equal("127.0.0.1", (string)license["floatingLicenseServer"]!["address"]!);
        // no address set: the host the caller reached
        var sync = await GetJson(Base + "sync");
        Assert.Equal("localhost", (string)sync["syncGateway"]!["address"]!);
        Assert.Equal("", Program.syncGatewaySettings.syncGateway.address);

        ModifyJson.isServer = false;
        try
        {
            Assert.Equal(HttpStatusCode.NotImplemented, (await Client.GetAsync(Base + "license")).StatusCode);
            Assert.Equal(HttpStatusCode.NotImplemented, (await Client.GetAsync(Base + "sync")).StatusCode);
        }
        finally
        {
            ModifyJson.isServer = true;
        }
    }
}
