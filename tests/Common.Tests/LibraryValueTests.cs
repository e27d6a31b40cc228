/*
 * Exercises value handling that the services share. It covers UTF-8 text round-tripped through
 * pooled block streams, numbers written into query statements, metadata values converted to their
 * schema type and checked against update rules, and the query string the asset client sends. The
 * asset tests swap the HTTP transport for a recording handler, so no server is needed.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.N1ql;
using Microsoft.AspNetCore.WebUtilities;

namespace Common.Tests;

// EH.Common/EH.Models value handling shared by the services: text of pooled buffers, query literals, metadata
// conversion, and the Asset Store client's query string.
public class LibraryValueTests
{
    [Fact]
    public void Pooled_utf8_text_with_a_character_split_across_blocks_reads_back_unchanged()
    {
        // The default block is 128 KiB, so the first of the three bytes of 'あ' ends the first
        // block and the other two start the second.
        var text = new string('a', 128 * 1024 - 1) + "あb";
        using var stream = text.ToUtf8Stream();

        // Reading back must carry the partial character over the block boundary; decoding each
        // block on its own would yield replacement characters and the strings would differ.
        Assert.Equal(text, stream.Utf8ToString());
    }

    [Fact]
    public void A_small_double_keeps_its_value_in_the_query_literal()
    {
        // Round-trip formatting gives the exponent form for this value, which keeps it exact in
        // the statement text.
        Assert.Equal("1E-07", N1qlExpr.Double(1e-7).Statement);
    }

    [Fact]
    public void A_decimal_string_converts_to_double_under_a_comma_culture()
    {
        var saved = CultureInfo.CurrentCulture;
        // Under de-DE a comma separates decimals and a dot groups thousands, so a
        // culture-sensitive parse of 29.97 would give 2997; the assertion below needs 29.97.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var mdp = new MetadataProperty { key = "fps", type = MetadataType.String, value = "29.97".ObjectToJsonElement() };

            Assert.True(mdp.CorrectToFitSchema(MetadataType.Double));
            Assert.Equal(29.97, mdp.value!.Value.GetDouble());
        }
        finally
        {
            // Restores the culture so tests that run later on this thread don't see de-DE.
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void Giving_a_value_to_an_unset_property_that_cannot_be_updated_is_refused()
    {
        var validator = new MetadataValidator();
        validator.SetSchema([new MetadataSchema { key = "reel", type = MetadataType.String, canUpdate = false }]);
        // The stored property exists but has no value, so the refusal covers setting a value for
        // the first time, not only changing one.
        var current = new List<MetadataProperty> { new() { key = "reel", type = MetadataType.String } };
        var sent = new List<MetadataProperty> { new() { key = "reel", type = MetadataType.String, value = "A001".ObjectToJsonElement() } };

        var ex = Assert.Throws<EHubException>(() => validator.Validate(sent, current, true));
        Assert.Equal(EHubError.InvalidArg, ex.Error);
    }

    /// <summary>
    /// Stands in for the network: it records each request URI and answers every call with 200 and
    /// an empty JSON array.
    /// </summary>
    class Handler : HttpMessageHandler
    {
        public List<Uri> Requests = [];
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add(request.RequestUri!);
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("[]", Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task Asset_filters_reach_the_server_as_given()
    {
        var h = new Handler();
        using var client = new AssetStoreClient("http://127.0.0.1:1225/edius-hub/asset/v1", new HttpClient(h));

        // The URI contains '&', which has to be escaped in the query string; unescaped, parsing
        // would cut the value at that point.
        await client.GetAssets(null, null, null, null, "file:///media/a&b.mxf", null, null, null, null, null, null, null, 10, CancellationToken.None);

        var query = QueryHelpers.ParseQuery(Assert.Single(h.Requests).Query);
        Assert.Equal("file:///media/a&b.mxf", query["associationUri"].ToString());
        Assert.Equal("10", query["maxResults"].ToString());
        // Exactly two parameters: the null filters add nothing, and maxResults 10 is the only
        // other one sent.
        Assert.Equal(2, query.Count);
    }

    [Fact]
    public async Task Assets_can_be_listed_without_filters()
    {
        var h = new Handler();
        using var client = new AssetStoreClient("http://127.0.0.1:1225/edius-hub/asset/v1", new HttpClient(h));

        Assert.Empty(await client.GetAssets(null, null, null, null, null, null, null, null, null, null, null, null, null, CancellationToken.None));

        // The path is the base URL's path plus assets, with no query appended when every filter is
        // null.
        Assert.Equal("/edius-hub/asset/v1/assets", Assert.Single(h.Requests).AbsolutePath);
    }
}
