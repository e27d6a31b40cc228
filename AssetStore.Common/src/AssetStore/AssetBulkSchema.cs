/*
 * Builds the example request body that Swagger shows for the asset bulk endpoint. The request
 * schema filter walks a fixed table of operations. For each position i it creates an ID service
 * seeded with the i-th sample IDs, then fills in an id, a document or a JSON patch depending on
 * the operation type. The example base class supplies the document builders and the tables, and
 * its nested ID service gives every operation in the example its own position-based IDs instead of
 * one shared sequence.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    [SwaggerSchemaFilter(typeof(AssetBulkRequestSchemaFilter))]
    public class AssetBulkRequest : BulkRequest<Asset> {
        /// <summary>
        /// Lets shared bulk code such as GetBulkChanges read the concrete AssetDocOperation list
        /// through the base DocOperation type.
        /// </summary>
        public IEnumerable<DocOperation<Asset>> GetDocOperations() => operations.Cast<DocOperation<Asset>>();
        public List<AssetDocOperation> operations { get; set; }
    }

    [SwaggerSchemaFilter(typeof(AssetBulkResponseSchemaFilter))]
    public class AssetBulkResponse : BulkResponse<Asset> {
    }

    [ExcludeFromCodeCoverage]
    public class AssetBulkExample : AssetExample {

        /// <summary>
        /// Wraps one sample result. For a Delete the document is dropped, so the example carries
        /// only the operation, id and created flag.
        /// </summary>
        public DocResult<T> BuildDocResult<T>(DocOperationType type, string id, bool? created, T doc) where T : class, IIDHolder {
            return new DocResult<T> {
                ope = type,
                id = id,
                created = created,
                doc = type == DocOperationType.Delete ? null : doc,
            };
        }

        /// <summary>
        /// The index is folded into both association paths, so assets built for different positions
        /// point at different media and proxy files.
        /// </summary>
        public Asset BuildAssetInRequest(string name, int index) {
            return new Asset {
                assetType = AssetType.Media,
                metadata = new Metadata { properties = new List<MetadataProperty> { BuildMdProp("name", MetadataType.String, name) } },
                associations = new List<Association> {
                            new Association{ type = AssociationType.Original, state = AssociationState.Ready, uri = UriService.PathToUri($@"C:\VideoMedia{$"-{index}"}.mxf").ToString() },
                            new Association{ type = AssociationType.Proxy, state = AssociationState.Ready, uri = UriService.PathToUri($@"C:\VideoMedia{$"-{index}"}.mxf.proxy.mov").ToString() },
                        },
            };
        }

        public Association BuildAssociationInRequest(int index) {
            return new Association { 
                type = AssociationType.Original, 
                state= AssociationState.Ready, 
                uri = UriService.PathToUri($@"C:\VideoMedia{$"-{index}"}.mxf").ToString()
            };
        }

        public Clip BuildClipInRequest(string name, int index) {
            return new Clip {
                clipType = ClipType.Media,
                metadata = new Metadata {
                    properties = new List<MetadataProperty> {
                        BuildMdProp("name", MetadataType.String, name),
                        BuildMdProp("color", MetadataType.String, ColorName.Green) } },
            };
        }

        /// <summary>
        /// The range start scales with the index; for example, index 2 yields BuildRange(200,
        /// null).
        /// </summary>
        public Marker BuildMarkerInRequest(string name, int index) {
            return new Marker {
                markerType = MarkerType.Marker,
                range = BuildRange(100 * index, null),
                comment = name,
                color = ColorName.Green,
            };
        }


        /// <summary>
        /// The position of each entry becomes the ID-service index, and the operation type decides
        /// which of id, doc or patch the example fills. The third element is the asset name for
        /// Create and Update and the replacement name for Patch.
        /// </summary>
        protected (DocOperationType ope, bool? patch, string schema)[] assetBulkOpes = {
            (DocOperationType.Get, null, "AssetBulkGet-1"),
            (DocOperationType.Delete, null, "AssetBulkDelete-1"),
            (DocOperationType.Create, null, "Bulk Asset-1"),
            (DocOperationType.Update, true, "Bulk Asset-2"),
            (DocOperationType.Patch, null, "Bulk Asset-3"),
        };

        protected (DocOperationType ope, string schema)[] assocBulkOpes = {
            (DocOperationType.Get, ""),
            (DocOperationType.Delete, ""),
            (DocOperationType.Create, ""),
            (DocOperationType.Update, ""),
        };

        protected (DocOperationType ope, string schema)[] clipBulkOpes = {
            (DocOperationType.Get, "clip-1"),
            (DocOperationType.Delete, "clip-2"),
            (DocOperationType.Create, "clip-3"),
            (DocOperationType.Update, "clip-4"),
        };

        protected (DocOperationType ope, string schema)[] markerBulkOpes = {
            (DocOperationType.Get, "marker-1"),
            (DocOperationType.Delete, "marker-2"),
            (DocOperationType.Create, "marker-3"),
            (DocOperationType.Update, "marker-4"),
        };

        /// <summary>
        /// Sample ID source that gives each example position its own IDs. The constructor
        /// pre-generates one ID per position from the base generators, and the overrides hand out
        /// only the entry at this instance's index.
        /// </summary>
        protected class AssetBulkExampleIDService : ExampleIDService{
            ExampleIDService.Pool[] assetIds;
            ExampleIDService.Pool[] assocIds;
            ExampleIDService.Pool[] clipIds;
            ExampleIDService.Pool[] markerIds;
            ExampleIDService.Pool[] assetRevs;
            
            int index;

            /// <summary>
            /// The pools up to the given index, each holding the sample id the base service hands
            /// out at that position.
            /// </summary>
            public AssetBulkExampleIDService(int index) {
                this.index = index;
                // These must be base calls, because the overrides read the pool arrays, which are
                // still null while this constructor runs. For example, index 2 builds three pools
                // holding the first, second and third base IDs.
                Pool[] pools(Func<string> next) => Enumerable.Range(0, index + 1).Select(_ => new Pool([next()])).ToArray();
                assetIds = pools(base.CreateNewAssetID);
                assocIds = pools(base.CreateNewAssociationID);
                clipIds = pools(base.CreateNewClipID);
                markerIds = pools(base.CreateNewMarkerID);
                // The revision for position i is i+1, a dash, then the asset ID popped from that
                // position's pool, so position 0 pairs the prefix 1 with the first asset ID.
                assetRevs = Enumerable.Range(0, index + 1).Select(i => new Pool([$"{i + 1}-{assetIds[i].pop()}"])).ToArray();
            }

            /// <summary>
            /// Only the pool at index is read. The lower pools exist to advance the base generator
            /// to the right sample.
            /// </summary>
            public override string CreateNewAssetID() { return assetIds[index].pop(); }
            public override string CreateNewAssociationID() { return assocIds[index].pop(); }
            public override string CreateNewClipID() { return clipIds[index].pop(); }
            public override string CreateNewMarkerID() { return markerIds[index].pop(); }

            public string CreateNewAssetRevision() { return assetRevs[index].pop(); }
        }
    }

    [ExcludeFromCodeCoverage]
    public class AssetBulkRequestSchemaFilter : AssetBulkExample, ISchemaFilter {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context) {
            // Only a concrete OpenApiSchema gets its Example set; other implementations of the
            // interface pass through unchanged.
            if (abstSchema is OpenApiSchema schema) {

                // i is the operation's position in the table, so each operation gets a fresh ID
                // service keyed by it; for example, the Patch entry at position 4 takes the fifth
                // sample asset ID.
                var ops = assetBulkOpes.Select((x, i) => {
                    var idSrv = new AssetBulkExampleIDService(i);
                    Asset doc = null;
                    JsonElement? patch = null;
                    string id = null;

                    // Get and Delete carry only an id, with no document or patch.
                    if (x.Item1 == DocOperationType.Get || x.Item1 == DocOperationType.Delete) {
                        id = idSrv.CreateNewAssetID();

                    } else if (x.Item1 == DocOperationType.Create) {
                        doc = BuildAssetInRequest(x.Item3, i);

                    } else if (x.Item1 == DocOperationType.Update) {
                        doc = BuildAssetInRequest(x.Item3, i);
                        // The Update example also runs SetupNewAsset with this position's ID
                        // service and the sample time. No separate id is sent for it.
                        GetAssetModelService(idSrv).SetupNewAsset(doc, SampleDateTime, AssetModelSetupFlags.None);

                    } else if (x.Item1 == DocOperationType.Patch) {
                        id = idSrv.CreateNewAssetID();
                        // Builds a one-element JSON Patch array that replaces /name with the
                        // table's name, converted to a JsonElement.
                        patch = new object[] { BuildJsonPatch("replace", "/name", x.Item3) }.ObjectToJsonElement();
                    }

                    return new AssetDocOperation {
                        ope = x.Item1,
                        id = id,
                        doc = doc,
                        patch = patch,
                    };
                });

                // ToList runs the Select now, creating every ID service and document before the
                // model is serialised.
                var mdl = new AssetBulkRequest() {
                    operations = ops.ToList(),
                };

                // ModelToOpenApi turns the whole request into the OpenAPI example value.
                schema.Example = mdl.ModelToOpenApi();
            }
        }
    }
}
