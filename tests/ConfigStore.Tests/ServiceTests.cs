/*
 * Runs the config service through ConfigStoreFactory and checks what a plain CreateClient gets
 * back: the health check, plus the sync target and sync context routes on a store that has none.
 */
using System.Net;
using System.Net.Http.Json;

namespace ConfigStore.Tests;

public class ServiceTests(ConfigStoreFactory factory) : IClassFixture<ConfigStoreFactory>
{
    [Fact]
    public async Task HealthCheck_AnswersWithoutAToken()
    {
        await factory.ClientFor("alice");
        var res = await factory.CreateClient().GetAsync("edius-hub/config/v1/service/healthcheck");
        Assert.Equal(HttpStatusCode.OK, res.StatusCode);
    }

    [Fact]
    public async Task SyncTargetsAndContexts_ListEmpty_UnknownHostNotFound_AndAnUnreachableTargetLeavesNoContext()
    {
        await factory.ClientFor("alice");
        var client = factory.CreateClient();
        Assert.Equal("[]", await client.GetStringAsync("edius-hub/config/v1/syncTargets"));
        Assert.Equal("[]", await client.GetStringAsync("edius-hub/config/v1/syncContexts"));
        // An unknown host gives 404 on target get, on context get and on context delete alike.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("edius-hub/config/v1/syncTargets/nohost")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("edius-hub/config/v1/syncContexts/nohost")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync("edius-hub/config/v1/syncContexts/nohost")).StatusCode);

        // No Sync Gateway listens here: creating a context fails and records nothing.
        var res = await client.PostAsync("edius-hub/config/v1/syncContexts", JsonContent.Create(new { targetHost = "127.0.0.1", continuous = false }));
        // The test requires only a failure, not any particular status, and then checks that the
        // context list is still empty.
        Assert.False(res.IsSuccessStatusCode);
        Assert.Equal("[]", await client.GetStringAsync("edius-hub/config/v1/syncContexts"));
    }
}
