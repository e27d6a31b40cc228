/*
 * Builds the example request and response bodies that Swagger shows for the bulk asset,
 * association, clip and marker APIs. Each schema filter walks one operation table from
 * AssetBulkExample and uses the entry's position as the index for its IDs and media paths. It
 * builds each document with the shared builders and stores the serialized model in schema.Example.
 * Request filters fill different fields depending on the operation type. Response filters build a
 * full, set-up document for every entry and wrap it with BuildDocResult. The model setup uses the
 * base's GetAssetModelService and SampleDateTime.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Shared base of the eight schema filters below, which all read the same operation tables and
    /// builder methods.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssetBulkExample
        : AssetExample
    {
        /// <summary>
        /// Each tuple holds the operation type, the created flag copied into response results, and
        /// a name. The name becomes the asset's name metadata, or the new value in the Patch entry.
        /// Only the Update entry sets created, to true. Array position doubles as the example
        /// index.
        /// </summary>
        protected (DocOperationType, bool?, string)[] assetBulkOpes
            = [
                (DocOperationType.Get, null, "AssetBulkGet-1"),
                (DocOperationType.Delete, null, "AssetBulkDelete-1"),
                (DocOperationType.Create, null, "Bulk Asset-1"),
                (DocOperationType.Update, true, "Bulk Asset-2"),
                (DocOperationType.Patch, null, "Bulk Asset-3"),
            ];
        /// <summary>
        /// Association filters read only the operation type from each entry; the position still
        /// selects IDs and the media path number.
        /// </summary>
        protected (DocOperationType, string)[] assocBulkOpes
            = [
                (DocOperationType.Get, ""),
                (DocOperationType.Delete, ""),
                (DocOperationType.Create, ""),
                (DocOperationType.Update, ""),
            ];
        /// <summary>
        /// The string becomes the clip's name metadata in both clip filters.
        /// </summary>
        protected (DocOperationType, string)[] clipBulkOpes
            = [
                (DocOperationType.Get, "clip-1"),
                (DocOperationType.Delete, "clip-2"),
                (DocOperationType.Create, "clip-3"),
                (DocOperationType.Update, "clip-4"),
            ];
        /// <summary>
        /// The string becomes the marker's comment in both marker filters.
        /// </summary>
        protected (DocOperationType, string)[] markerBulkOpes
            = [
                (DocOperationType.Get, "marker-1"),
                (DocOperationType.Delete, "marker-2"),
                (DocOperationType.Create, "marker-3"),
                (DocOperationType.Update, "marker-4"),
            ];

        /// <summary>
        /// Supplies example IDs from per-index pools, so entry i of a table always draws from pool
        /// slot i.
        /// </summary>
        protected class AssetBulkExampleIDService
            : ExampleIDService
        {
            /// <summary>
            /// One pool array per ID kind; every accessor below indexes these arrays with the same
            /// index field.
            /// </summary>
            ExampleIDService.Pool[] assetIds;
            ExampleIDService.Pool[] assocIds;
            ExampleIDService.Pool[] clipIds;
            ExampleIDService.Pool[] markerIds;
            ExampleIDService.Pool[] assetRevs;
            int index;

            /// <summary>
            /// Overrides route each base ID request to pop() on the slot chosen by index. The
            /// filters also pass this service to GetAssetModelService.
            /// </summary>
            public override string CreateNewAssetID() => assetIds[index].pop();
            public override string CreateNewAssociationID() => assocIds[index].pop();
            public override string CreateNewClipID() => clipIds[index].pop();
            public override string CreateNewMarkerID() => markerIds[index].pop();
            /// <summary>
            /// Not an override; only the response filters call it, to give the returned document a
            /// revision before setup.
            /// </summary>
            public string CreateNewAssetRevision() => assetRevs[index].pop();
        }

        /// <summary>
        /// Copies id and created as given, but drops doc for Delete, so delete results show no
        /// body.
        /// </summary>
        public DocResult<T> BuildDocResult<T>(DocOperationType type, string id, bool? created, T doc) where T : class
        {
            return new DocResult<T>
            {
                ope = type,
                id = id,
                created = created,
                doc = type != DocOperationType.Delete ? doc : null
            };
        }
        /// <summary>
        /// Gives the name to the "name" property and numbers both media paths by index. For
        /// example, index 2 gives C:\VideoMedia-2.mxf and C:\VideoMedia-2.mxf.proxy.mov before
        /// conversion to URI strings.
        /// </summary>
        public Asset BuildAssetInRequest(string name, int index)
        {
            return new Asset()
            {
                assetType = AssetType.Video,
                metadata = new Metadata()
                {
                    properties = [
                        BuildMdProp("name", MetadataType.String, name),
                    ],
                },
                associations = [
                    new Association {
                        // Two associations per asset, a media file and its proxy, both marked
                        // online and sharing the index-based base path.
                        type = AssociationType.Media,
                        state = AssociationState.OnLine,
                        uri = UriService.PathToUri($"C:\\VideoMedia-{index}.mxf")!.ToString(),
                    },
                    new Association {
                        type = AssociationType.Proxy,
                        state = AssociationState.OnLine,
                        uri = UriService.PathToUri($"C:\\VideoMedia-{index}.mxf.proxy.mov")!.ToString(),
                    },
                ],
            };
        }
        /// <summary>
        /// Same media path as BuildAssetInRequest yields for the same index, so association and
        /// asset examples line up.
        /// </summary>
        public Association BuildAssociationInRequest(int index)
        {
            return new Association
            {
                type = AssociationType.Media,
                state = AssociationState.OnLine,
                uri = UriService.PathToUri($"C:\\VideoMedia-{index}.mxf")!.ToString(),
            };
        }
        /// <summary>
        /// Adds a red color metadata property next to the name.
        /// </summary>
        public Clip BuildClipInRequest(string name, int index)
        {
            return new Clip()
            {
                clipType = ClipType.General,
                metadata = new Metadata()
                {
                    properties = [
                        BuildMdProp("name", MetadataType.String, name),
                        BuildMdProp("color", MetadataType.String, ColorName.Red),
                    ],
                },
            };
        }
        /// <summary>
        /// Spaces the examples apart by passing 100 × index to BuildRange; for example, index 3
        /// passes 300.
        /// </summary>
        public Marker BuildMarkerInRequest(string name, int index)
        {
            return new Marker()
            {
                markerType = MarkerType.General,
                range = BuildRange(100 * index),
                comment = name,
                color = ColorName.Red,
            };
        }
    }
    /// <summary>
    /// Request example: one AssetDocOperation per assetBulkOpes entry, with only the fields each
    /// operation type uses.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssetBulkRequestSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema, 
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            // The example is set on the concrete OpenApiSchema, so any other schema implementation
            // is returned unchanged.
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var ops = assetBulkOpes.Select((x, i) =>
            {
                // A fresh service for each entry ties that entry's IDs to pool slot i.
                var IDService = new AssetBulkExampleIDService(i);
                Asset? doc = null;
                JsonElement? patch = null;
                string? newId = null;
                // Get and Delete only name a target, so they carry an id and no document.
                if (x.Item1 == DocOperationType.Get || x.Item1 == DocOperationType.Delete)
                {
                    newId = IDService.CreateNewAssetID();
                }
                else if (x.Item1 == DocOperationType.Create)
                {
                    doc = BuildAssetInRequest(x.Item3, i);
                }
                else if (x.Item1 == DocOperationType.Update)
                {
                    doc = BuildAssetInRequest(x.Item3, i);
                    // Update sends a document that has been through new-asset setup with the
                    // sample time, unlike Create, which sends the bare document.
                    GetAssetModelService(IDService).SetupNewAsset(doc, SampleDateTime);
                }
                else if (x.Item1 == DocOperationType.Patch)
                {
                    newId = IDService.CreateNewAssetID();
                    // Builds a one-element JSON Patch array that replaces /name with the table
                    // name. For the table above that is "Bulk Asset-3", and the result is
                    // converted to a JsonElement.
                    patch = new object[] { CommonExample.BuildJsonPatch("replace", $"/name", x.Item3!) }.ObjectToJsonElement();
                }
                return new AssetDocOperation
                {
                    ope = x.Item1,
                    id = newId,
                    doc = doc,
                    patch = patch,
                };
            }).ToList();
            var ret = new AssetBulkRequest { operations = ops, };
            // ModelToOpenApi turns the whole request model into the OpenAPI example value.
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Response example: every entry, whatever its operation, builds and sets up a full asset
    /// before BuildDocResult trims it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssetBulkResponseSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var r = assetBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                var doc = BuildAssetInRequest(x.Item3, i);
                // The revision is assigned before setup runs on the document.
                doc.rev = IDService.CreateNewAssetRevision();
                GetAssetModelService(IDService).SetupNewAsset(doc, SampleDateTime);
                // doc.id is read after setup, so the result id is whatever setup left on the
                // document. Created comes from the table, so only Update shows true, and Delete's
                // doc is dropped.
                return BuildDocResult(x.Item1, doc.id, x.Item2, doc);
            }).ToList();
            var ret = new AssetBulkResponse { results = r, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Request example for associations: Create carries the owning asset's ID in assetId, and
    /// Update sends a set-up association.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssociationBulkRequestSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var ops = assocBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                Association? doc = null;
                string? aId = null;
                string? newId = null;
                if (x.Item1 == DocOperationType.Get || x.Item1 == DocOperationType.Delete)
                {
                    newId = IDService.CreateNewAssociationID();
                }
                else if (x.Item1 == DocOperationType.Create)
                {
                    doc = BuildAssociationInRequest(i);
                    aId = IDService.CreateNewAssetID();
                }
                else if (x.Item1 == DocOperationType.Update)
                {
                    doc = BuildAssociationInRequest(i);
                    // The null second argument is passed through as given to association setup.
                    GetAssetModelService(IDService).SetupNewAssociation(doc, null, SampleDateTime);
                }
                return new AssociationDocOperation
                {
                    ope = x.Item1,
                    id = newId,
                    doc = doc,
                    assetId = aId,
                };
            }).ToList();
            var ret = new AssociationBulkRequest { operations = ops, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Response example for associations: each document gets an owning asset ID and revision, then
    /// setup, and results never set created.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssociationBulkResponseSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var r = assocBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                var doc = BuildAssociationInRequest(i);
                doc.assetId = IDService.CreateNewAssetID();
                doc.assetRev = IDService.CreateNewAssetRevision();
                GetAssetModelService(IDService).SetupNewAssociation(doc, null, SampleDateTime);
                return BuildDocResult(x.Item1, doc.id, null, doc);
            }).ToList();
            var ret = new AssociationBulkResponse { results = r, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Request example for clips: Create names its owning asset through assetId, and Update sends a
    /// set-up clip.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ClipBulkRequestSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var ops = clipBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                Clip? doc = null;
                string? mId = null;
                string? newId = null;
                if (x.Item1 == DocOperationType.Get || x.Item1 == DocOperationType.Delete)
                {
                    newId = IDService.CreateNewClipID();
                }
                else if (x.Item1 == DocOperationType.Create)
                {
                    doc = BuildClipInRequest(x.Item2, i);
                    mId = IDService.CreateNewAssetID();
                }
                else if (x.Item1 == DocOperationType.Update)
                {
                    doc = BuildClipInRequest(x.Item2, i);
                    GetAssetModelService(IDService).SetupNewClip(doc, null, SampleDateTime);
                }
                return new ClipDocOperation
                {
                    ope = x.Item1,
                    id = newId,
                    doc = doc,
                    assetId = mId,
                };
            }).ToList();
            var ret = new ClipBulkRequest { operations = ops, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Response example for clips: same sequence as the association response, with the clip name
    /// taken from the table.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ClipBulkResponseSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var r = clipBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                var doc = BuildClipInRequest(x.Item2, i);
                doc.assetId = IDService.CreateNewAssetID();
                doc.assetRev = IDService.CreateNewAssetRevision();
                GetAssetModelService(IDService).SetupNewClip(doc, null, SampleDateTime);
                return BuildDocResult(x.Item1, doc.id, null, doc);
            }).ToList();
            var ret = new ClipBulkResponse { results = r, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Request example for markers: Create takes an association ID as associationId rather than an
    /// asset ID.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MarkerBulkRequestSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var ops = markerBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                Marker? doc = null;
                string? aId = null;
                string? newId = null;
                if (x.Item1 == DocOperationType.Get || x.Item1 == DocOperationType.Delete)
                {
                    newId = IDService.CreateNewMarkerID();
                }
                else if (x.Item1 == DocOperationType.Create)
                {
                    doc = BuildMarkerInRequest(x.Item2, i);
                    aId = IDService.CreateNewAssociationID();
                }
                else if (x.Item1 == DocOperationType.Update)
                {
                    doc = BuildMarkerInRequest(x.Item2, i);
                    GetAssetModelService(IDService).SetupNewMarker(doc, SampleDateTime);
                }
                return new MarkerDocOperation
                {
                    ope = x.Item1,
                    id = newId,
                    doc = doc,
                    associationId = aId,
                };
            }).ToList();
            var ret = new MarkerBulkRequest { operations = ops, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
    /// <summary>
    /// Response example for markers: each marker gets an asset ID and revision before setup, and
    /// its range varies with the index.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MarkerBulkResponseSchemaFilter
        : AssetBulkExample, Swashbuckle.AspNetCore.SwaggerGen.ISchemaFilter
    {
        public void Apply(
            Microsoft.OpenApi.IOpenApiSchema abstSchema,
            Swashbuckle.AspNetCore.SwaggerGen.SchemaFilterContext context)
        {
            if (abstSchema is not Microsoft.OpenApi.OpenApiSchema schema) return;

            var r = markerBulkOpes.Select((x, i) =>
            {
                var IDService = new AssetBulkExampleIDService(i);
                var doc = BuildMarkerInRequest(x.Item2, i);
                doc.assetId = IDService.CreateNewAssetID();
                doc.assetRev = IDService.CreateNewAssetRevision();
                GetAssetModelService(IDService).SetupNewMarker(doc, SampleDateTime);
                return BuildDocResult(x.Item1, doc.id, null, doc);
            }).ToList();
            var ret = new MarkerBulkResponse { results = r, };
            schema.Example = ret.ModelToOpenApi();
            return;
        }
    }
}
