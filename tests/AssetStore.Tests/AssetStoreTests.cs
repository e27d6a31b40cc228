/*
 * Drives the Asset Store's HTTP API end to end through the shared in-memory server from
 * AssetStoreFactory, one scenario per test: asset CRUD and revisions, listing and counting by
 * association URI, clips, markers, associations, search and grouping, bulk rollback, URI-conflict
 * merging, attachments, schemas, projects, service status and the web client folder. Every test
 * gets its client from ReadyClient, directly or through CreateAsset, so no request reaches the
 * store while it still answers 503. The static helpers build request bodies and turn responses
 * into JSON nodes, failing the test with status code and body when a call does not succeed.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace AssetStore.Tests;

/// <summary>
/// The collection fixture gives every test here the same factory, hence one server and one database
/// for the whole run; assets left by one test stay visible to the others, which is why each test
/// uses its own media file name and asserts exact counts only for queries on that name.
/// </summary>
[Collection("AssetStore")]
public class AssetStoreTests
{
    const string Base = "edius-hub/asset/v1/";
    readonly AssetStoreFactory factory;

    public AssetStoreTests(AssetStoreFactory factory)
    {
        this.factory = factory;
    }

    /// <summary>
    /// The name becomes the last path segment of the Original association URI, so a distinct name
    /// per test keeps association and URI queries from matching another test's assets.
    /// </summary>
    static string Uri(string name) => $"file://testhost/C:/media/{name}";

    /// <summary>
    /// Minimal Media asset: a String title property and one Ready Original association whose URI is
    /// what the list, count and conflict queries below match on.
    /// </summary>
    static JsonObject NewAsset(string uri, string title) => new()
    {
        ["assetType"] = "Media",
        ["metadata"] = new JsonObject { ["properties"] = new JsonArray(new JsonObject { ["key"] = "title", ["type"] = "String", ["value"] = title }) },
        ["associations"] = new JsonArray(new JsonObject { ["type"] = "Original", ["state"] = "Ready", ["uri"] = uri }),
    };

    /// <summary>
    /// Reading the body before the assertion lets a failed call report status code and server
    /// message together, e.g. "404: ..."; AsObject throws when the body is an array, so array
    /// responses go through JsonAny instead.
    /// </summary>
    static async Task<JsonObject> Json(HttpResponseMessage res)
    {
        var text = await res.Content.ReadAsStringAsync();
        Assert.True(res.IsSuccessStatusCode, $"{(int)res.StatusCode}: {text}");
        return JsonNode.Parse(text)!.AsObject();
    }

    static async Task<JsonNode> JsonAny(HttpResponseMessage res)
    {
        var text = await res.Content.ReadAsStringAsync();
        Assert.True(res.IsSuccessStatusCode, $"{(int)res.StatusCode}: {text}");
        return JsonNode.Parse(text)!;
    }

    /// <summary>
    /// Search body matching assets whose Original association has exactly this URI, limited to 10
    /// results.
    /// </summary>
    static JsonObject UriQuery(string uri) => new()
    {
        ["query"] = new JsonObject { ["eq"] = new JsonObject { ["association:Original:uri"] = uri } },
        ["maxResults"] = 10,
    };

    /// <summary>
    /// Asset PATCH uses the JSON Patch media type; the metadata schema PATCH below sends plain JSON
    /// instead.
    /// </summary>
    static StringContent Patch(string json) => new(json, Encoding.UTF8, "application/json-patch+json");

    async Task<(HttpClient client, JsonObject asset)> CreateAsset(string name)
    {
        var client = await factory.ReadyClient();
        // Title and URI both come from the name, so the search test can find an asset by the same
        // string it was created with.
        var asset = await Json(await client.PostAsJsonAsync(Base + "assets", NewAsset(Uri(name), name)));
        return (client, asset);
    }

    [Fact]
    public async Task Asset_is_created_read_replaced_patched_and_deleted()
    {
        var (client, asset) = await CreateAsset("crud.mxf");
        var id = (string)asset["id"]!;

        var got = await Json(await client.GetAsync(Base + $"assets/{id}"));
        Assert.Equal("crud.mxf", (string)got["metadata"]!["properties"]![0]!["value"]!);

        got["category"] = "Video";
        var replaced = await Json(await client.PutAsJsonAsync(Base + $"assets/{id}", got));
        // A successful PUT must return a new revision, and that new revision is the one the PATCH
        // below has to send as its rev query parameter.
        Assert.NotEqual((string)got["rev"]!, (string)replaced["rev"]!);

        var patched = await Json(await client.PatchAsync(Base + $"assets/{id}?rev={replaced["rev"]}",
            Patch("""[{"op":"replace","path":"/category","value":"Audio"}]""")));
        Assert.Equal("Audio", (string)patched["category"]!);
        // Besides the category, the PATCH must also move the modified stamp.
        Assert.NotEqual((string)replaced["modified"]!, (string)patched["modified"]!);

        Assert.Equal(HttpStatusCode.NoContent, (await client.DeleteAsync(Base + $"assets/{id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(Base + $"assets/{id}")).StatusCode);
    }

    [Fact]
    public async Task Replacing_with_a_stale_revision_is_a_conflict()
    {
        var (client, asset) = await CreateAsset("stale.mxf");
        var id = (string)asset["id"]!;
        // DeepClone keeps asset untouched with its original revision while first is sent; after
        // first's PUT the stored revision has moved on, so the later PUT of asset, still carrying
        // the older revision, must be rejected with 409 rather than overwrite.
        var first = asset.DeepClone().AsObject();
        first["category"] = "Video";
        await Json(await client.PutAsJsonAsync(Base + $"assets/{id}", first));

        asset["category"] = "Audio";   // still carries the first revision
        var res = await client.PutAsJsonAsync(Base + $"assets/{id}", asset);
        Assert.Equal(HttpStatusCode.Conflict, res.StatusCode);
    }

    [Fact]
    public async Task Missing_asset_is_not_found()
    {
        var client = await factory.ReadyClient();
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(Base + "assets/no-such-asset")).StatusCode);
        // HEAD must give the same 404 as GET for an unknown id.
        Assert.Equal(HttpStatusCode.NotFound, (await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, Base + "assets/no-such-asset"))).StatusCode);
    }

    [Fact]
    public async Task Assets_are_listed_and_counted_by_association()
    {
        var (client, asset) = await CreateAsset("listed.mxf");
        // The URI is escaped because it contains ':' and '/' and goes into a query string;
        // Assert.Single holds because only this test uses listed.mxf.
        var list = (await JsonAny(await client.GetAsync(Base + $"assets?associationUri={System.Uri.EscapeDataString(Uri("listed.mxf"))}"))).AsArray();
        Assert.Equal((string)asset["id"]!, (string)Assert.Single(list)!["id"]!);
        var count = await Json(await client.GetAsync(Base + $"assets/_count?associationUri={System.Uri.EscapeDataString(Uri("listed.mxf"))}"));
        // The _count endpoint answers with an object whose total must agree with the single listed
        // asset.
        Assert.Equal(1, (int)count["total"]!);
    }

    [Fact]
    public async Task Clip_and_marker_are_added_to_an_asset_and_found_by_id()
    {
        var (client, asset) = await CreateAsset("clipped.mxf");
        var id = (string)asset["id"]!;
        // The clip is attached through the assetId query parameter, and reading the clip back by
        // its own id must report that asset.
        var clip = await Json(await client.PostAsJsonAsync(Base + $"clips?assetId={id}", new JsonObject { ["clipType"] = "Media", ["sourceId"] = id }));
        var clipId = (string)clip["id"]!;
        Assert.Equal(id, (string)(await Json(await client.GetAsync(Base + $"clips/{clipId}")))["assetId"]!);

        // The marker hangs under the clip through clipId, and reading it back by id must return
        // both its comment and that clip.
        var marker = await Json(await client.PostAsJsonAsync(Base + $"markers?clipId={clipId}", new JsonObject { ["markerType"] = "Marker", ["comment"] = "look here" }));
        var got = await Json(await client.GetAsync(Base + $"markers/{marker["id"]}"));
        Assert.Equal("look here", (string)got["comment"]!);
        Assert.Equal(clipId, (string)got["clipId"]!);
    }

    [Fact]
    public async Task Association_is_added_and_queried()
    {
        var (client, asset) = await CreateAsset("assoc.mxf");
        var id = (string)asset["id"]!;
        var assoc = await Json(await client.PostAsJsonAsync(Base + $"associations?assetId={id}",
            new JsonObject { ["type"] = "Proxy", ["state"] = "Ready", ["uri"] = Uri("assoc-proxy.mp4") }));
        // Only the new Proxy association has this URI; the asset's Original association has a
        // different one, so exactly one association is found.
        var found = (await JsonAny(await client.GetAsync(Base + $"associations?associationUri={System.Uri.EscapeDataString(Uri("assoc-proxy.mp4"))}"))).AsArray();
        Assert.Equal((string)assoc["id"]!, (string)Assert.Single(found)!["id"]!);
    }

    [Fact]
    public async Task Search_finds_by_metadata_and_does_not_match_others()
    {
        var (client, asset) = await CreateAsset("searched-harbour.mxf");
        var hit = await Json(await client.PostAsJsonAsync(Base + "assets/_search",
            JsonNode.Parse("""{"query":{"eq":{"asset:metadata:title":"searched-harbour.mxf"}},"maxResults":10}""")));
        Assert.Equal((string)asset["id"]!, (string)Assert.Single(hit["assets"]!.AsArray())!["id"]!);

        var miss = await Json(await client.PostAsJsonAsync(Base + "assets/_search",
            JsonNode.Parse("""{"query":{"eq":{"asset:metadata:title":"searched-harbour"}},"maxResults":10}""")));
        Assert.Empty(miss["assets"]!.AsArray());

        // Without maxResults a search gives a page of the default size, not one result.
        await CreateAsset("searched-harbour-2.mxf");
        var all = await Json(await client.PostAsJsonAsync(Base + "assets/_search",
            JsonNode.Parse("""{"query":{"in":{"asset:metadata:title":["searched-harbour.mxf","searched-harbour-2.mxf"]}}}""")));
        Assert.Equal(2, all["assets"]!.AsArray().Count);
    }

    [Fact]
    public async Task Search_groups_by_asset_type()
    {
        var (client, _) = await CreateAsset("grouped.mxf");
        var res = await Json(await client.PostAsJsonAsync(Base + "assets/_search/group",
            JsonNode.Parse("""{"groupBy":["asset:type"],"maxResults":10}""")));
        // Each group lists its grouped values in a value array; other tests also create Media
        // assets in the shared database, so only a count of at least one is certain.
        var original = res["results"]!.AsArray().Single(x => (string)x!["value"]![0]! == "Media");
        Assert.True((int)original!["count"]! >= 1);
    }

    [Fact]
    public async Task Bulk_request_with_a_failing_operation_leaves_nothing_behind()
    {
        var client = await factory.ReadyClient();
        // The Create would succeed on its own; the Get of a missing id fails the whole request
        // with 404, and the count of zero afterwards shows the Create was not kept.
        var bulk = new JsonObject
        {
            ["operations"] = new JsonArray(
                new JsonObject { ["ope"] = "Create", ["doc"] = NewAsset(Uri("bulk.mxf"), "bulk") },
                new JsonObject { ["ope"] = "Get", ["id"] = "no-such-asset" }),
        };
        var res = await client.PostAsJsonAsync(Base + "assets/_bulk", bulk);
        Assert.Equal(HttpStatusCode.NotFound, res.StatusCode);
        var count = await Json(await client.GetAsync(Base + $"assets/_count?associationUri={System.Uri.EscapeDataString(Uri("bulk.mxf"))}"));
        Assert.Equal(0, (int)count["total"]!);
    }

    [Fact]
    public async Task Uri_conflicts_are_found_and_merged()
    {
        var (client, a) = await CreateAsset("twice.mxf");
        // A second asset posted with the same Original URI makes the two a conflict group of count
        // 2.
        var b = await Json(await client.PostAsJsonAsync(Base + "assets", NewAsset(Uri("twice.mxf"), "twice")));
        var conflicts = await Json(await client.PostAsJsonAsync(Base + "assets/_search/uri-conflicts",
            UriQuery(Uri("twice.mxf"))));
        Assert.Equal(2, (int)Assert.Single(conflicts["results"]!.AsArray())!["count"]!);

        // Here a, the first id in assetIds, ends up as the main asset and b as its alias: a GET by
        // b's id returns a, listing b in aliasIds, and no URI conflict remains afterwards.
        await Json(await client.PostAsJsonAsync(Base + "assets/_merge", new JsonObject { ["assetIds"] = new JsonArray((string)a["id"]!, (string)b["id"]!) }));
        var main = await Json(await client.GetAsync(Base + $"assets/{b["id"]}"));   // the alias stands for the main asset
        Assert.Equal((string)a["id"]!, (string)main["id"]!);
        Assert.Contains((string)b["id"]!, main["aliasIds"]!.AsArray().Select(x => (string)x!));
        var after = await Json(await client.PostAsJsonAsync(Base + "assets/_search/uri-conflicts",
            UriQuery(Uri("twice.mxf"))));
        Assert.Empty(after["results"]!.AsArray());
    }

    [Fact]
    public async Task Attachment_content_is_stored_and_read_back()
    {
        var (client, asset) = await CreateAsset("attached.mxf");
        // Content is sent as Base64 inside the JSON body; the content endpoint returns the decoded
        // bytes, so the plain string "hello" is read back.
        var att = await Json(await client.PostAsJsonAsync(Base + $"assets/{asset["id"]}/attachments", new JsonObject
        {
            ["type"] = "Thumbnail",
            ["contentType"] = "text/plain",
            ["content"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("hello")),
        }));
        var content = await client.GetAsync(Base + $"attachments/{att["id"]}/content");
        Assert.Equal("hello", await content.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Metadata_schemas_hold_the_built_in_file_and_take_custom_ones()
    {
        var client = await factory.ReadyClient();
        var all = await Json(await client.GetAsync(Base + "metadata/schemas"));
        // The built-in schemas must already define the title key that NewAsset uses.
        Assert.Contains(all["schemas"]!.AsArray(), x => (string)x!["key"]! == "title");

        // An Upsert patch adds the custom key, and the response carries the schemas with the new
        // key among them.
        var patched = await Json(await client.PatchAsync(Base + "metadata/schemas", JsonContent.Create(JsonNode.Parse(
            """{"patches":[{"ope":"Upsert","value":{"key":"custom.scene","name":"Scene","type":"String"}}]}"""))));
        Assert.Contains(patched["schemas"]!.AsArray(), x => (string)x!["key"]! == "custom.scene");
    }

    [Fact]
    public async Task Project_is_created_and_read()
    {
        var client = await factory.ReadyClient();
        // The project id is chosen by the client, and rev is sent as null for a new document.
        var project = await Json(await client.PostAsJsonAsync(Base + "projects", new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString("N"),
            ["rev"] = null,
            ["metadata"] = new JsonObject { ["properties"] = new JsonArray(new JsonObject { ["key"] = "title", ["type"] = "String", ["value"] = "proj" }) },
        }));
        var got = await Json(await client.GetAsync(Base + $"projects/{project["id"]}"));
        Assert.Equal((string)project["id"]!, (string)got["id"]!);
    }

    [Fact]
    public async Task Service_reports_health_status_and_sync_state()
    {
        var client = await factory.ReadyClient();
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(Base + "service/healthcheck")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(Base + "syncTargets")).StatusCode);
        // Once ReadyClient has returned, the service state reads Ready, and this test store has no
        // sync contexts.
        Assert.Equal("Ready", (string)(await Json(await client.GetAsync(Base + "service")))["state"]!);
        Assert.Empty((await JsonAny(await client.GetAsync(Base + "syncContexts"))).AsArray());
    }

    [Fact]
    public async Task Web_client_folder_is_served()
    {
        var client = await factory.ReadyClient();
        // The factory writes index.html into the folder configured as FileServerRoot, so the
        // folder URL returns that page's text.
        Assert.Contains("asset web client", await client.GetStringAsync(Base + "webclient/"));
    }
}
