/*
 * Round-trips the Asset model through Couchbase Lite documents and query results with the asset
 * converters registered, and checks that saving a changed model over its stored document keeps it
 * intact. Two further tests check JSON details: RelationConverter skipping an unknown object
 * property, and UTC date reading in a freshly loaded copy of the library. Each database test opens
 * its own temporary database and compares models with DeepEquals.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CBL.Tests;

// CYLAREX.EDIUS.Hub.CBL's converters with CYLAREX.EDIUS.Hub.CBL.Models' asset-store converters, registered as the Asset Store does.
public class ConverterTests
{
    /// <summary>
    /// Registered once in the static constructor, before any test of the class runs, so
    /// ToCBLDocument and CBLDocToModel find the asset converters.
    /// </summary>
    static ConverterTests() => CBLConverter.AddFactory(new CBLAssetConverterFactory());

    /// <summary>
    /// Fills nested parts of each kind (typed metadata values, a marker at position 48 in a 24/1
    /// unit, a clip) plus UTC dates, so a round trip that drops or alters any of them fails
    /// DeepEquals.
    /// </summary>
    static Asset NewAsset() => new()
    {
        id = "asset-1",
        assetType = AssetType.Media,
        category = AssetCategory.Video,
        owner = "user-1",
        created = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc),
        modified = new DateTime(2024, 5, 2, 11, 30, 0, DateTimeKind.Utc),
        metadata = new Metadata
        {
            properties =
            [
                new MetadataProperty { key = "title", type = MetadataType.String, value = JsonSerializer.SerializeToElement("Evening news") },
                new MetadataProperty { key = "take", type = MetadataType.Int32, value = JsonSerializer.SerializeToElement(3) },
            ],
            markers =
            [
                new Marker
                {
                    id = "m1", markerType = MarkerType.Marker, color = ColorName.Default, comment = "cut here",
                    range = new Range { inPoint = new Position { pos = 48, unit = new Fraction { numerator = 24, denominator = 1 } } },
                },
            ],
        },
        clips = [new Clip { id = "clip-1", clipType = ClipType.Media, sourceId = "src-1" }],
        projectId = "project-1",
    };

    [Fact]
    public void Asset_saved_through_its_converter_reads_back_the_same()
    {
        using var tmp = new TempCBL();
        using var db = tmp.OpenDB("assets");
        var asset = NewAsset();

        using (var doc = asset.ToCBLDocument())
        {
            db.SaveDocument(doc);
            // The model had no revision before saving; copying the saved document's RevisionID
            // makes it equal to the read-back model, which carries its revision.
            asset.rev = doc.RevisionID;
        }

        using var read = db.GetDocument("asset-1");
        var back = read.CBLDocToModel<Asset>();

        Assert.Equal("asset-1", back.id);
        Assert.Equal(asset.rev, back.rev);
        Assert.True(asset.DeepEquals(back));
        // The converter also stamps the document type into the stored body.
        Assert.Equal("Asset", read.GetString("docType"));
    }

    [Fact]
    public void Query_result_through_the_converter_carries_id_and_revision()
    {
        using var tmp = new TempCBL();
        using var db = tmp.OpenDB("assets");
        var asset = NewAsset();
        using (var doc = asset.ToCBLDocument())
        {
            db.SaveDocument(doc);
            asset.rev = doc.RevisionID;
        }

        var qp = new CYLAREX.EDIUS.Hub.CBL.Query.QueryBuilderParams
        {
            DB = db,
            Source = db.Source,
            Selects = CYLAREX.EDIUS.Hub.CBL.Query.Select.All,
            Limit = 10,
        };
        using var query = CYLAREX.EDIUS.Hub.CBL.Query.CBLQueryExtensions.BuildQuery(qp);
        // Rows from Select.All are converted with db.ResultAll and must still yield the id and
        // revision, so the result equals the saved model.
        var back = query.Execute().Select(r => r.CBLResultToModel<Asset>(db.ResultAll)).Single();

        Assert.True(asset.DeepEquals(back));
    }

    [Fact]
    public void Saving_a_changed_model_over_its_former_keeps_the_untouched_parts()
    {
        using var tmp = new TempCBL();
        using var db = tmp.OpenDB("assets");
        var former = NewAsset();
        using (var doc = former.ToCBLDocument())
            db.SaveDocument(doc);

        var changed = NewAsset();
        changed.owner = "user-2";
        changed.clips!.Add(new Clip { id = "clip-2", clipType = ClipType.TLSequence });
        // The changed model is written over the stored document together with the former model;
        // the read-back must show the new owner and the added clip as well as the unchanged parts.
        using (var stored = db.GetDocument("asset-1"))
        using (var doc = changed.ToCBLDocument(former, stored.ToMutable(), new CBLConvertContext { CAU = true }))
        {
            db.SaveDocument(doc);
            changed.rev = doc.RevisionID;
        }

        using var read = db.GetDocument("asset-1");
        Assert.True(changed.DeepEquals(read.CBLDocToModel<Asset>()));
    }

    [Fact]
    public void Relation_with_an_unknown_object_property_still_reads_the_properties_after_it()
    {
        var options = new JsonSerializerOptions { Converters = { new RelationConverter() } };
        // The unknown note object comes before uri; reading uri afterwards shows the converter
        // skipped the whole object, not just its first token.
        var relation = JsonSerializer.Deserialize<Relation>("{\"note\":{\"by\":\"editor\"},\"uri\":\"urn:asset:1\"}", options)!;
        Assert.Equal("urn:asset:1", relation.uri);
    }

    [Fact]
    public void Default_options_read_dates_as_utc_before_any_converter_lookup()
    {
        // A fresh load of the library: no converter lookup has run in it yet.
        var cbl = new System.Runtime.Loader.AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(CBLConvertOptions).Assembly.Location);
        var options = cbl.GetType(typeof(CBLConvertOptions).FullName!)!;
        var date = (DateTime)options.GetMethod(nameof(CBLConvertOptions.DeserializeJsonString))!.MakeGenericMethod(typeof(DateTime))
            .Invoke(options.GetProperty(nameof(CBLConvertOptions.Default))!.GetValue(null), ["\"2024-05-01T19:00:00+09:00\""])!;
        Assert.Equal(DateTimeKind.Utc, date.Kind);
        // 19:00 at +09:00 is 10:00 UTC on the same day.
        Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), date);
    }
}
