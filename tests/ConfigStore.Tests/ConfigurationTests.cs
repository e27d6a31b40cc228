/*
 * Drives the configuration REST API end to end through one shared host. It covers create, read,
 * replace, patch, delete, queries, ownership and impersonation, bulk requests on documents and
 * keys, and the change messages sent to the message service. Revisions start with 1- and the
 * number rises by one on each write; a write that quotes an older revision is refused with 409 and
 * changes nothing. The fixture and its database are shared by every test in the class, so each
 * test that creates documents uses its own classId to keep its queries apart.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.ConfigStore;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigStore.Tests;

/// <summary>
/// xUnit builds one factory for the whole class and passes it to each test's constructor.
/// </summary>
public class ConfigurationTests(ConfigStoreFactory factory) : IClassFixture<ConfigStoreFactory>
{
    private const string Base = "edius-hub/config/v1/configurations";

    /// <summary>
    /// Checks the status first, with the response body in the failure message, then parses. Clone
    /// lets the element outlive its document, and an empty body such as a 204 gives a default
    /// element.
    /// </summary>
    private static async Task<JsonElement> Json(HttpResponseMessage res, HttpStatusCode expected)
    {
        var text = await res.Content.ReadAsStringAsync();
        Assert.True(expected == res.StatusCode, $"{res.StatusCode}: {text}");
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone();
    }

    private static async Task<JsonElement> Create(HttpClient client, string type, string classId, string environment, string keys = "[]")
    {
        // Values are inserted without JSON escaping, so the arguments must not contain quotes or
        // backslashes; keys goes in as raw JSON.
        var body = $"{{\"configurationType\":\"{type}\",\"classId\":\"{classId}\",\"environment\":\"{environment}\",\"keys\":{keys}}}";
        return await Json(await client.PostAsync(Base, new StringContent(body, Encoding.UTF8, "application/json")), HttpStatusCode.Created);
    }

    /// <summary>
    /// Marks the body as an RFC 6902 patch document.
    /// </summary>
    private static StringContent JsonPatch(string ops) => new(ops, Encoding.UTF8, "application/json-patch+json");

    [Fact]
    public async Task CreateThenGet_StoresTheCallerAsOwnerAndGivesIdAndRevision()
    {
        var client = await factory.ClientFor("alice");
        var res = await client.PostAsync(Base, new StringContent(
            "{\"configurationType\":\"User\",\"classId\":\"create\",\"environment\":\"default\",\"keys\":[{\"key\":\"format\",\"value\":\"mp4\"}]}",
            Encoding.UTF8, "application/json"));
        var created = await Json(res, HttpStatusCode.Created);
        var id = created.GetProperty("id").GetString()!;
        // The Location header points at the new document's own URL, which ends in its id.
        Assert.EndsWith("/" + id, res.Headers.Location!.ToString());
        Assert.StartsWith("1-", created.GetProperty("rev").GetString());
        // The owner comes from the token's subject; the request body names no user.
        Assert.Equal("alice", created.GetProperty("user").GetString());

        var got = await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.OK);
        Assert.Equal(id, got.GetProperty("id").GetString());
        // A read with no write in between gives back the same revision.
        Assert.Equal(created.GetProperty("rev").GetString(), got.GetProperty("rev").GetString());
        Assert.Equal("mp4", got.GetProperty("keys")[0].GetProperty("value").GetString());
    }

    [Fact]
    public async Task Replace_WritesTheNewKeysAndRefusesAStaleRevision()
    {
        var client = await factory.ClientFor("alice");
        var created = await Create(client, "User", "replace", "default", "[{\"key\":\"a\",\"value\":1}]");
        var id = created.GetProperty("id").GetString();
        var rev1 = created.GetProperty("rev").GetString();
        string Body(string rev) => $"{{\"id\":\"{id}\",\"rev\":\"{rev}\",\"configurationType\":\"User\",\"user\":\"alice\",\"classId\":\"replace\",\"environment\":\"default\",\"keys\":[{{\"key\":\"b\",\"value\":2}}]}}";

        // The body quotes rev1, the revision it replaces, and the response carries the next one.
        var replaced = await Json(await client.PutAsync($"{Base}/{id}", new StringContent(Body(rev1!), Encoding.UTF8, "application/json")), HttpStatusCode.OK);
        Assert.StartsWith("2-", replaced.GetProperty("rev").GetString());
        Assert.Equal("b", replaced.GetProperty("keys")[0].GetProperty("key").GetString());
        // Replacing keeps the original creation time.
        Assert.Equal(created.GetProperty("created").GetString(), replaced.GetProperty("created").GetString());

        // The same body again: its rev1 is now one revision behind, so the answer is 409.
        await Json(await client.PutAsync($"{Base}/{id}", new StringContent(Body(rev1!), Encoding.UTF8, "application/json")), HttpStatusCode.Conflict);
    }

    [Fact]
    public async Task Patch_AppliesTheJsonPatchAtTheGivenRevision()
    {
        var client = await factory.ClientFor("alice");
        var created = await Create(client, "User", "patch", "default", "[{\"key\":\"format\",\"value\":\"mp4\"}]");
        var id = created.GetProperty("id").GetString();

        // The revision to check against goes in the query string, not in the patch body.
        var patched = await Json(await client.PatchAsync($"{Base}/{id}?rev={created.GetProperty("rev").GetString()}",
            JsonPatch("[{\"op\":\"replace\",\"path\":\"/keys/0/value\",\"value\":\"mov\"}]")), HttpStatusCode.OK);

        Assert.StartsWith("2-", patched.GetProperty("rev").GetString());
        var got = await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.OK);
        Assert.Equal("mov", got.GetProperty("keys")[0].GetProperty("value").GetString());
    }

    [Fact]
    public async Task Patch_WithAStaleRevisionIsAConflictAndChangesNothing()
    {
        var client = await factory.ClientFor("alice");
        var created = await Create(client, "User", "patch-conflict", "default", "[{\"key\":\"format\",\"value\":\"mp4\"}]");
        var id = created.GetProperty("id").GetString();
        var rev1 = created.GetProperty("rev").GetString();
        await Json(await client.PatchAsync($"{Base}/{id}?rev={rev1}", JsonPatch("[{\"op\":\"replace\",\"path\":\"/keys/0/value\",\"value\":\"mov\"}]")), HttpStatusCode.OK);

        // rev1 is stale after the first patch, so the second patch is refused.
        await Json(await client.PatchAsync($"{Base}/{id}?rev={rev1}", JsonPatch("[{\"op\":\"replace\",\"path\":\"/keys/0/value\",\"value\":\"avi\"}]")), HttpStatusCode.Conflict);

        var got = await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.OK);
        // The value is still the first patch's, so the refused patch wrote nothing.
        Assert.Equal("mov", got.GetProperty("keys")[0].GetProperty("value").GetString());
    }

    [Fact]
    public async Task Delete_RemovesTheConfiguration()
    {
        var client = await factory.ClientFor("alice");
        var id = (await Create(client, "User", "delete", "default")).GetProperty("id").GetString();

        await Json(await client.DeleteAsync($"{Base}/{id}"), HttpStatusCode.NoContent);

        // The document is gone both when read by id and from queries on its class.
        await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.NotFound);
        Assert.Empty((await Json(await client.GetAsync($"{Base}?classId=delete"), HttpStatusCode.OK)).EnumerateArray());
    }

    [Fact]
    public async Task MissingId_IsNotFoundForEveryOperation()
    {
        var client = await factory.ClientFor("alice");
        await Json(await client.GetAsync($"{Base}/nosuch"), HttpStatusCode.NotFound);
        // Even an empty patch gives 404, so the id is looked up before any operation is applied.
        await Json(await client.PatchAsync($"{Base}/nosuch", JsonPatch("[]")), HttpStatusCode.NotFound);
        await Json(await client.DeleteAsync($"{Base}/nosuch"), HttpStatusCode.NotFound);
        // The key patch endpoint checks the id in the same way.
        await Json(await client.PatchAsync($"{Base}/nosuch/keys", JsonContent.Create(new { patches = new[] { new { ope = "Upsert", value = new { key = "k", value = 1 } } } })), HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Query_FiltersByTypeClassAndEnvironment_AndShowsOthersOnlySystemConfigurations()
    {
        var alice = await factory.ClientFor("alice");
        var bob = await factory.ClientFor("bob");
        // Four documents in the query class: a User and a System one in studio, a User one in
        // home, and one created by the second user in studio.
        var mine = (await Create(alice, "User", "query", "studio")).GetProperty("id").GetString();
        var shared = (await Create(alice, "System", "query", "studio")).GetProperty("id").GetString();
        var otherEnv = (await Create(alice, "User", "query", "home")).GetProperty("id").GetString();
        var bobs = (await Create(bob, "User", "query", "studio")).GetProperty("id").GetString();

        // The ids are sorted, so the assertions don't depend on the order the server returns them
        // in.
        async Task<string?[]> Ids(HttpClient c, string q) =>
            (await Json(await c.GetAsync($"{Base}?{q}"), HttpStatusCode.OK)).EnumerateArray().Select(x => x.GetProperty("id").GetString()).Order().ToArray();

        // The caller sees their own documents in every environment, plus the System one; the
        // second user's document is absent.
        Assert.Equal(new[] { mine, otherEnv, shared }.Order(), await Ids(alice, "classId=query"));
        Assert.Equal(new[] { mine, shared }.Order(), await Ids(alice, "classId=query&environment=studio"));
        Assert.Equal(new[] { shared }, await Ids(alice, "classId=query&configurationType=System"));
        // The second user sees their own document and the System one, never the first user's User
        // documents.
        Assert.Equal(new[] { bobs, shared }.Order(), await Ids(bob, "classId=query&environment=studio"));
        Assert.Empty(await Ids(alice, "classId=query&environment=nowhere"));
    }

    [Fact]
    public async Task Ownership_AnotherUsersConfigurationIsRefused_SystemOnesAreNot_AndATokenIsRequired()
    {
        var alice = await factory.ClientFor("alice");
        var bob = await factory.ClientFor("bob");
        var personal = (await Create(alice, "User", "owner", "default")).GetProperty("id").GetString();
        var shared = await Create(alice, "System", "owner", "default");
        // A System document is stored without an owner.
        Assert.False(shared.TryGetProperty("user", out _));

        // Another user's User document answers 405, for reading and for deleting alike.
        await Json(await bob.GetAsync($"{Base}/{personal}"), HttpStatusCode.MethodNotAllowed);
        await Json(await bob.DeleteAsync($"{Base}/{personal}"), HttpStatusCode.MethodNotAllowed);
        await Json(await bob.GetAsync($"{Base}/{shared.GetProperty("id").GetString()}"), HttpStatusCode.OK);

        var anonymous = factory.CreateClient();
        // A request with no bearer token at all gives 401.
        await Json(await anonymous.GetAsync($"{Base}/{personal}"), HttpStatusCode.Unauthorized);
    }

    [Fact]
    public async Task ImpersonateUser_IsTakenFromAServiceProgramsTokenOnly()
    {
        // The token's client_id marks it as the service program, whose Impersonate-User header is
        // honoured.
        var service = await factory.ClientFor("service-program", clientId: "service-program");
        service.DefaultRequestHeaders.Add("Impersonate-User", "bob");
        var created = await Create(service, "User", "impersonate", "default");
        // The document is owned by the impersonated user, not by the token's subject.
        Assert.Equal("bob", created.GetProperty("user").GetString());

        var alice = await factory.ClientFor("alice", clientId: "ehub_cli");
        alice.DefaultRequestHeaders.Add("Impersonate-User", "bob");
        // From the CLI client the header is ignored, so the caller stays themselves and the
        // impersonated user's document is refused.
        await Json(await alice.GetAsync($"{Base}/{created.GetProperty("id").GetString()}"), HttpStatusCode.MethodNotAllowed);
    }

    [Fact]
    public async Task Bulk_RunsEachOperationAndReportsItsResult()
    {
        var client = await factory.ClientFor("alice");
        var existing = (await Create(client, "User", "bulk", "default")).GetProperty("id").GetString();
        var doomed = (await Create(client, "User", "bulk", "doomed")).GetProperty("id").GetString();
        var body = $$$"""
            {"operations":[
              {"ope":"Create","doc":{"configurationType":"User","classId":"bulk","environment":"new"}},
              {"ope":"Get","id":"{{{existing}}}"},
              {"ope":"Delete","id":"{{{doomed}}}"},
              {"ope":"Find","classId":"bulk","environment":"new"}]}
            """;

        // Results come back in the order of the operations, one per operation.
        var results = (await Json(await client.PostAsync($"{Base}/_bulk", new StringContent(body, Encoding.UTF8, "application/json")), HttpStatusCode.OK)).GetProperty("results");

        var newId = results[0].GetProperty("id").GetString();
        // A Create result gives the new id both at the top level and inside the returned doc.
        Assert.Equal(newId, results[0].GetProperty("doc").GetProperty("id").GetString());
        Assert.Equal(existing, results[1].GetProperty("doc").GetProperty("id").GetString());
        // The Find runs after the Create in the same request and sees the document it made.
        Assert.Equal([newId], results[3].GetProperty("ids").EnumerateArray().Select(x => x.GetString()));
        await Json(await client.GetAsync($"{Base}/{doomed}"), HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Bulk_WhenOneOperationFails_NothingIsApplied()
    {
        var client = await factory.ClientFor("alice");
        var kept = (await Create(client, "User", "bulk-fail", "kept")).GetProperty("id").GetString();
        var body = $$$"""
            {"operations":[
              {"ope":"Create","doc":{"configurationType":"User","classId":"bulk-fail","environment":"new"}},
              {"ope":"Delete","id":"{{{kept}}}"},
              {"ope":"Delete","id":"nosuch"}]}
            """;

        // The last Delete names a missing id, so the whole request answers 404.
        await Json(await client.PostAsync($"{Base}/_bulk", new StringContent(body, Encoding.UTF8, "application/json")), HttpStatusCode.NotFound);

        // Neither the Delete nor the Create that came before the failing operation took effect.
        await Json(await client.GetAsync($"{Base}/{kept}"), HttpStatusCode.OK);
        Assert.Empty((await Json(await client.GetAsync($"{Base}?classId=bulk-fail&environment=new"), HttpStatusCode.OK)).EnumerateArray());
    }

    [Fact]
    public async Task KeyBulk_KeyCreatedThenDeletedInOneRequestIsGone()
    {
        var client = await factory.ClientFor("alice");
        var id = (await Create(client, "User", "key-bulk", "default")).GetProperty("id").GetString()!;
        // KeyBulkOperation is called on the service directly, so the test needs its own scope; the
        // user is passed as a plain string.
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IConfigService>();

        var res = await service.KeyBulkOperation("alice", id, new KeyBulkRequest { operations = [
            new() { ope = DocOperationType.Create, id = "tmp", doc = new ConfigurationKey { key = "tmp", value = JsonDocument.Parse("1").RootElement } },
            new() { ope = DocOperationType.Delete, id = "tmp" }] });

        // One result for each of the two operations.
        Assert.Equal(2, res.results.Count);
        // The Delete sees the key the Create just added, so the document ends with no keys.
        Assert.Equal(0, (await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.OK)).GetProperty("keys").GetArrayLength());
    }

    [Fact]
    public async Task PatchKeys_UpsertsAndRemovesKeys()
    {
        var client = await factory.ClientFor("alice");
        var created = await Create(client, "User", "keys", "default", "[{\"key\":\"a\",\"value\":1},{\"key\":\"b\",\"value\":2}]");
        var id = created.GetProperty("id").GetString();
        var request = new
        {
            rev = created.GetProperty("rev").GetString(),
            patches = new object[]
            {
                new { ope = "Upsert", value = new { key = "a", value = 10 } },
                new { ope = "Upsert", value = new { key = "c", value = 3 } },
                new { ope = "Remove", value = new { key = "b" } },
            },
        };

        // Operations run in list order: a is upserted in place, c is appended, and b is removed.
        var result = await Json(await client.PatchAsync($"{Base}/{id}/keys", JsonContent.Create(request)), HttpStatusCode.OK);

        Assert.StartsWith("2-", result.GetProperty("rev").GetString());
        var keys = (await Json(await client.GetAsync($"{Base}/{id}"), HttpStatusCode.OK)).GetProperty("keys").EnumerateArray()
            .Select(k => $"{k.GetProperty("key").GetString()}={k.GetProperty("value").GetInt32()}");
        // a keeps its place with the new value and c follows it, as the key order in the stored
        // document shows.
        Assert.Equal(["a=10", "c=3"], keys);
        // The request still quotes the original revision, which the first call advanced, so
        // resending it gives 409.
        await Json(await client.PatchAsync($"{Base}/{id}/keys", JsonContent.Create(request)), HttpStatusCode.Conflict);
    }

    [Fact]
    public async Task EachChange_IsPublishedToTheConfigChangeChannel()
    {
        var client = await factory.ClientFor("alice");
        var id = (await Create(client, "User", "publish", "default")).GetProperty("id").GetString()!;
        await Json(await client.DeleteAsync($"{Base}/{id}"), HttpStatusCode.NoContent);

        string[] subjects = [];
        // Messages are posted asynchronously, so the test polls up to 100 times at 100 ms
        // intervals, about ten seconds, until both messages are seen.
        for (var i = 0; i < 100 && subjects.Length < 2; i++)
        {
            await Task.Delay(100);
            // Only bulk posts on the config change channel that name this id are read. Each body
            // is an array of messages, and only messages whose changeIds include this id count.
            subjects = factory.Published
                .Where(p => p.Path == "/edius-hub/message/v1/messages/eh-config-change/_bulk" && p.Body.Contains(id))
                .SelectMany(p => JsonDocument.Parse(p.Body).RootElement.EnumerateArray())
                .Where(m => m.GetProperty("data").GetProperty("changeIds").EnumerateArray().Any(x => x.GetString() == id))
                .Select(m => m.GetProperty("subject").GetString()!).ToArray();
        }
        // The create and the delete arrive as separate subjects, in that order.
        Assert.Equal(["Configuration.Create", "Configuration.Delete"], subjects);
    }
}
