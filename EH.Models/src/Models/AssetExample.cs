/*
 * Builds fixed sample instances of the Hub's asset, association, clip, marker and project models
 * and turns them into JSON nodes for OpenAPI examples. The Build* methods assemble the model
 * graphs and take every generated identifier from an ID service passed in. The *InRequest and
 * *InResponse methods each create a canned ID service and build a graph. The response forms then
 * add revisions and run the asset model service's setup step before converting with
 * ModelToOpenApi. The nested ID services hand out IDs from fixed lists, so the number and order of
 * draws in the builders decides which ID ends up on which object.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using Microsoft.OpenApi;
    using Swashbuckle.AspNetCore.SwaggerGen;

    [ExcludeFromCodeCoverage]
    public class AssetExample : CommonExample
    {
        /// <summary>
        /// One ExampleUriService per instance turns file paths and asset IDs into the URIs stored
        /// in associations and relations.
        /// </summary>
        public IUriService UriService { get; } = new ExampleUriService();
        /// <summary>
        /// Creates a new AssetModelService on each call, bound to the given ID service, so the
        /// setup step works against the same ID service instance that the builder used for the
        /// model.
        /// </summary>
        public IAssetModelService GetAssetModelService(IIDService idSvc) => new AssetModelService(idSvc);
        /// <summary>
        /// Sample display names and paths shared with the schema filters that derive from this
        /// class.
        /// </summary>
        protected string SampleAssetName = "Video Media Name";
        protected string SampleClipName = "Sample Clip";
        protected string SampleMarkerName = "Sample Marker";
        protected string SampleMediaUri = @"C:\VideoMedia.mxf";
        /// <summary>
        /// A fixed UTC timestamp is passed to the setup calls instead of the current time, so the
        /// time given to setup is the same on every run.
        /// </summary>
        protected DateTime SampleDateTime = new DateTime(2021, 11, 24, 18, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A null value stays null. Any other object goes through ObjectToJsonElement, so callers
        /// can pass strings, ints, enums such as FieldOrder.Progressive, or helper results such as
        /// fractions and frame sizes.
        /// </summary>
        public MetadataProperty BuildMdProp(string key, MetadataType? type = null, object? value = null)
        {
            return new MetadataProperty
            {
                key = key,
                type = type,
                value = value == null ? null : value.ObjectToJsonElement(),
            };
        }
        /// <summary>
        /// A null track type falls back to Video and a null track number falls back to 0, so
        /// BuildClipSource(null, null, r) yields a video source on track 0 with range r.
        /// </summary>
        public ClipSource BuildClipSource(SourceTrackType? trackType, int? trackNo, Range range)
        {
            return new ClipSource
            {
                trackType = trackType ?? SourceTrackType.Video,
                trackNo = trackNo ?? 0,
                range = range,
            };
        }
        /// <summary>
        /// Copies the arguments straight into the marker; id may be null, as in the request-form
        /// markers built below.
        /// </summary>
        public Marker BuildMarker(string? id, MarkerType type, MarkerSubtype? subtype, Range range, string? comment, ColorName? color)
        {
            return new Marker
            {
                id = id,
                markerType = type,
                markerSubtype = subtype,
                range = range,
                comment = comment,
                color = color,
            };
        }
        /// <summary>
        /// Draws IDs in this order: one clip ID, then one asset ID used as sourceId, then two
        /// marker IDs for the fixed markers built with BuildRange(0, null) and BuildRange(60,
        /// null). The name becomes the "name" metadata property. Sources are copied into a new
        /// list, and a null sources argument stays null.
        /// </summary>
        public Clip BuildClip(IIDService idSvc, ClipType clipType, string name, IEnumerable<ClipSource>? sources)
        {
            return new Clip
            {
                id = idSvc.CreateNewClipID(),
                clipType = clipType,
                sourceId = idSvc.CreateNewAssetID(),

                sources = sources == null ? null : [.. sources],
                metadata = new Metadata
                {
                    markers =
                    [
                        BuildMarker(idSvc.CreateNewMarkerID(), MarkerType.Marker, null, BuildRange(0, null), "ClipMarker-1", ColorName.Default),
                        BuildMarker(idSvc.CreateNewMarkerID(), MarkerType.Marker, null, BuildRange(60, null), "ClipMarker-2", ColorName.Default),
                    ],
                    properties =
                    [
                        BuildMdProp("name", MetadataType.String, name),
                    ],
                },
            };
        }
        /// <summary>
        /// Stores a URI made from the asset ID by UriService, not the raw ID. A null ranges
        /// argument stays null; otherwise the ranges are copied into a new list. modified defaults
        /// to null.
        /// </summary>
        public Relation BuildRelation(string id, RelationType? type, IEnumerable<Range>? ranges, DateTime? modified = default)
        {
            return new Relation
            {
                uri = UriService.AssetIdToUri(id),
                type = type,
                ranges = ranges == null ? null : [.. ranges],
                modified = modified,
            };
        }
        /// <summary>
        /// Request form of a media asset, so no id or rev is set. It draws exactly two asset IDs
        /// from idSvc, one per relation, Caption first and then Media.
        /// </summary>
        public Asset BuildAssetInRequest(IIDService idSvc, string name)
        {
            return new Asset
            {
                assetType = AssetType.Media,
                metadata = new Metadata
                {
                    properties = new List<MetadataProperty> {
                        BuildMdProp("name", MetadataType.String, name),
                        BuildMdProp("comment", MetadataType.String, "Video Media Comment"),
                    }
                },
                associations = new List<Association> {
                    new Association {
                        // The original and proxy associations describe the same length. Video is
                        // 3600 frames (60*60*1) at 60000/1001, which is 3600*1001/60000 = 60.06
                        // seconds. Audio is 2,880,000 samples (48000L*60) at 48000/1, exactly 60
                        // seconds.
                        type = AssociationType.Original,
                        state = AssociationState.Ready,
                        uri = UriService.PathToUri(@"C:\VideoMedia.mxf", null).ToString(),
                        hasVideo = true,
                        hasAudio = true,
                        original = new Metadata {
                            properties = new List<MetadataProperty> {
                                BuildMdProp("containerFormat", MetadataType.String, "MXF"),
                                BuildMdProp("video.codecName", MetadataType.String, "H.265/HEVC"),
                                BuildMdProp("video.frameSize", MetadataType.Size, BuildFrameSize(3840, 2160)),
                                BuildMdProp("video.fieldOrder", MetadataType.String, "Progressive"),
                                BuildMdProp("video.sampleRate", MetadataType.Fraction, BuildFraction(60000, 1001)),
                                BuildMdProp("video.sampleCount", MetadataType.Frame, BuildPosition(60 * 60 * 1)),
                                BuildMdProp("audio.codecName", MetadataType.String, "LPCM"),
                                BuildMdProp("audio.channels", MetadataType.Int32, 2),
                                BuildMdProp("audio.bitsPerSample", MetadataType.Int32, 16),
                                BuildMdProp("audio.sampleRate", MetadataType.Fraction, BuildFraction(48000, 1)),
                                BuildMdProp("audio.sampleCount", MetadataType.Sample, BuildPosition(48000L * 60)),
                            },
                            markers = new List<Marker>
                            {
                                BuildMarker(null, MarkerType.Marker, null, BuildRange(0, 60), "START", null),
                                BuildMarker(null, MarkerType.Marker, null, BuildRange(60, 0), "OPENING", null),
                            },
                        },
                    },
                    new Association {
                        type = AssociationType.Proxy,
                        state = AssociationState.Ready,
                        uri = UriService.PathToUri(@"C:\VideoMedia.mxf.proxy.mov", null).ToString(),
                        hasVideo = true,
                        hasAudio = true,
                        original = new Metadata {
                            properties = new List<MetadataProperty> {
                                BuildMdProp("containerFormat", MetadataType.String, "MP4"),
                                BuildMdProp("video.codecName", MetadataType.String, "H.264/AVC"),
                                BuildMdProp("video.frameSize", MetadataType.Size, BuildFrameSize(1920, 1080)),
                                BuildMdProp("video.fieldOrder", MetadataType.String, "Progressive"),
                                BuildMdProp("video.sampleRate", MetadataType.Fraction, BuildFraction(60000, 1001)),
                                BuildMdProp("video.sampleCount", MetadataType.Frame, BuildPosition(60 * 60 * 1)),
                                BuildMdProp("audio.codecName", MetadataType.String, "MPEG-4 AAC LC"),
                                BuildMdProp("audio.channels", MetadataType.Int32, 2),
                                BuildMdProp("audio.bitsPerSample", MetadataType.Int32, 16),
                                BuildMdProp("audio.sampleRate", MetadataType.Fraction, BuildFraction(48000, 1)),
                                BuildMdProp("audio.sampleCount", MetadataType.Sample, BuildPosition(48000L * 60)),
                            }
                        },
                    },
                },
                relations = new List<Relation> {
                    BuildRelation(idSvc.CreateNewAssetID(), RelationType.Caption, null, null),
                    BuildRelation(idSvc.CreateNewAssetID(), RelationType.Media, new Range[] {
                        BuildRange(100, 100),
                        BuildRange(300, 200),
                    }, null),
                },
            };
        }
        /// <summary>
        /// Waveform association in request form. It sets no hasVideo or hasAudio flags and carries
        /// only audio properties, with the same 60-second sample count as the media asset.
        /// </summary>
        public Association BuildAssociationInRequest()
        {
            return new Association
            {
                type = AssociationType.Waveform,
                state = AssociationState.Ready,
                uri = UriService.PathToUri(@"C:\VideoMedia.mp4.ewc2", null).ToString(),
                original = new Metadata {
                    properties = new List<MetadataProperty> {
                        BuildMdProp("audio.channels", MetadataType.Int32, 2),
                        BuildMdProp("audio.bitsPerSample", MetadataType.Int32, 16),
                        BuildMdProp("audio.sampleRate", MetadataType.Fraction, BuildFraction(48000, 1)),
                        BuildMdProp("audio.sampleCount", MetadataType.Sample, BuildPosition(48000L * 60)),
                    }
                },
            };
        }
        /// <summary>
        /// Uses a literal sourceId instead of an ID service, so this builder needs no idSvc and
        /// sets no clip id.
        /// </summary>
        public Clip BuildClipInRequest()
        {
            return new Clip
            {
                clipType = ClipType.Media,
                sourceId = "45641936399044a7bb17ce92cadedfcb",
                sources = new List<ClipSource> {
                    BuildClipSource(SourceTrackType.Video, 0, BuildRange(0, 100)),
                },
                metadata = new Metadata {
                    markers = new List<Marker> {
                        BuildMarker(null, MarkerType.Marker, null, BuildRange(0, null), "Marker-1", ColorName.Default),
                    },
                    properties = new List<MetadataProperty> {
                        BuildMdProp("name", MetadataType.String, SampleClipName),
                    },
                },
            };
        }
        /// <summary>
        /// Request-form marker: no id, only type, range, comment and a blue color.
        /// </summary>
        public Marker BuildMarkerInRequest()
        {
            return new Marker
            {
                markerType = MarkerType.Marker,
                range = BuildRange(0, null),
                comment = SampleMarkerName,
                color = ColorName.Blue,
            };
        }
        /// <summary>
        /// Every nested bin, smart bin, sequence and clip takes its IDs from idSvc. Object
        /// initializers run in source order, so the draws follow the order in which members appear
        /// here. With ProjectExampleIDService this comes to nine asset IDs, four clip IDs and
        /// eleven marker IDs, equal to the length of each of its lists.
        /// </summary>
        public Project BuildProjectInRequest(IIDService idSvc, string name)
        {
            // Computed once for the project's Original association; ProjectInResponse later
            // derives each sequence URI from this value.
            var proxyPath = UriService.PathToUri(@"C:\News-2020-0202.ezp", null).ToString();
            // Drawn before the initializer so that the same ID can serve as the project id and as
            // the value in the smart bin's project:id query.
            var projectId = idSvc.CreateNewAssetID();
            return new Project
            {
                rev = null!,
                id = projectId,
                metadata = new Metadata {
                    properties = new List<MetadataProperty> {
                        BuildMdProp("name", MetadataType.String, name),
                        BuildMdProp("comment", MetadataType.String, "NEWS 2021-03-10"),
                        BuildMdProp("program/title", MetadataType.String, "NEWS"),
                    },
                },
                associations =
                [
                    new Association
                    {
                        // This is the project's only association, which ProjectInResponse reads as
                        // associations[0] to copy its state and URI into each sequence.
                        type = AssociationType.Original,
                        state = AssociationState.Ready,
                        uri = proxyPath,
                        original = new Metadata
                        {
                            properties =
                            [
                                BuildMdProp("video.frameSize", MetadataType.Size, BuildFrameSize(3840, 2160)),
                                BuildMdProp("video.fieldOrder", MetadataType.String, FieldOrder.Progressive),
                                BuildMdProp("video.sampleRate", MetadataType.Fraction, BuildFraction(60000, 1001)),
                                BuildMdProp("video.sampleCount", MetadataType.Frame, BuildPosition(2)),
                                BuildMdProp("audio.channels", MetadataType.Int32, 8),
                                BuildMdProp("audio.bitsPerSample", MetadataType.Int32, 24),
                                BuildMdProp("audio.sampleRate", MetadataType.Fraction, BuildFraction(48000, 1)),
                                BuildMdProp("audio.sampleCount", MetadataType.Sample, BuildPosition(2))
                            ],
                        },
                    },
                ],
                bins =
                [
                    new Bin
                    {
                        // null! fills parentId and rev with no value in the request form;
                        // ProjectInResponse assigns rev later.
                        parentId = null!, rev = null!,
                        id = idSvc.CreateNewAssetID(),
                        metadata = new Metadata {
                            properties = new List<MetadataProperty> {
                                BuildMdProp("name", MetadataType.String, "Bin-1"),
                            },
                        },
                        clips =
                        [
                            BuildClip(idSvc, ClipType.Media, "BinClip-1", [
                                BuildClipSource(SourceTrackType.Video, 0, BuildRange(BuildPosition(0L), BuildPosition(60))),
                                BuildClipSource(SourceTrackType.Audio, 0, BuildRange(BuildPosition(0L), BuildPosition(60))),
                                BuildClipSource(SourceTrackType.Audio, 1, BuildRange(BuildPosition(0L), BuildPosition(60)))
                            ]),
                        ],
                    },
                ],
                smartBins =
                [
                    new()
                    {
                        // The smart bin's query is a single Eq condition matching project:id
                        // against projectId, converted to a JsonElement.
                        parentId = null!, rev = null!,
                        id = idSvc.CreateNewAssetID(),
                        metadata = new Metadata {
                            properties = new List<MetadataProperty> {
                                BuildMdProp("name", MetadataType.String, "SmartBin-1"),
                            },
                        },

                        search = new ()
                        {
                            query = (new Search.Condition
                            {
                                ope = Search.Operator.Eq,
                                name = "project:id",
                                value = projectId.ObjectToJsonElement(),
                            }).ToJsonElement(),
                        },
                    },
                ],
                tlsequences =
                [
                    new TLSequence
                    {
                        // The sequence's rev is assigned later by ProjectInResponse, which also
                        // fills in state, flags and uri on its Original association.
                        rev = null!,
                        id = idSvc.CreateNewAssetID(),
                        metadata = new Metadata {
                            properties = new List<MetadataProperty>  {
                                BuildMdProp("name", MetadataType.String, "Sequence-1"),
                                BuildMdProp("comment", MetadataType.String, "NEWS-1"),
                            },
                        },
                        associations =
                        [
                            new Association
                            {
                                // Besides the eight marker IDs drawn by the four BuildClip calls,
                                // these three markers take the remaining three, for eleven in
                                // total.
                                type = AssociationType.Original,
                                original = new Metadata
                                {
                                    properties =
                                    [
                                        BuildMdProp("video.sampleRate", MetadataType.Fraction, BuildFraction(60000, 1001))
                                    ],
                                    markers =
                                    [
                                        BuildMarker(idSvc.CreateNewMarkerID(), MarkerType.RedFlag, MarkerSubtype.Warning, BuildRange(100, 200), "Warning-1", ColorName.Default),
                                        BuildMarker(idSvc.CreateNewMarkerID(), MarkerType.Marker, null, BuildRange(0, null), "SequenceMarker-1", ColorName.Orange),
                                        BuildMarker(idSvc.CreateNewMarkerID(), MarkerType.Marker, null, BuildRange(600, null), "SequenceMarker-2", ColorName.Purple),
                                    ],
                                },
                            },
                        ],
                        clips =
                        [
                            BuildClip(idSvc, ClipType.Media, "Clip-1", [
                                BuildClipSource(SourceTrackType.Video, 0, BuildRange(0, 60)),
                                BuildClipSource(SourceTrackType.Audio, 0, BuildRange(0, 60)),
                                BuildClipSource(SourceTrackType.Audio, 1, BuildRange(0, 60)),
                            ]),
                            BuildClip(idSvc, ClipType.Media, "Clip-2", [
                                BuildClipSource(SourceTrackType.Audio, 0, BuildRange(60, 60)),
                            ]),
                        ],
                    },
                    new TLSequence
                    {
                        rev = null!,
                        id = idSvc.CreateNewAssetID(),
                        metadata = new Metadata {
                            properties = new List<MetadataProperty>  {
                                BuildMdProp("name", MetadataType.String, "Sequence-2"),
                                BuildMdProp("comment", MetadataType.String, "NEWS-2"),
                            },
                        },

                        associations =
                        [
                            new Association
                            {
                                // The second sequence has no markers of its own, so it adds only
                                // Clip-3's draws.
                                type = AssociationType.Original,
                                original = new Metadata
                                {
                                    properties =
                                    [
                                        BuildMdProp("video.sampleRate", MetadataType.Fraction, BuildFraction(60000, 1001)),
                                    ]
                                },
                            },
                        ],
                        clips =
                        [
                            BuildClip(idSvc, ClipType.Media, "Clip-3", [
                                BuildClipSource(SourceTrackType.Video, 0, BuildRange(0, 600))
                            ]),
                        ],
                    },
                ],
            };
        }
        /// <summary>
        /// A fresh AssetExampleIDService on each call means every call starts from full pools.
        /// </summary>
        public JsonNode AssetInRequest(string name)
        {
            var idSvc = new AssetExampleIDService();
            var req = BuildAssetInRequest(idSvc, name);
            return req.ModelToOpenApi();
        }
        /// <summary>
        /// Builds the request form, then adds the given id (AssetSchemaFilter passes null) and the
        /// one revision from the pool. The model service then finishes the asset with the fixed
        /// timestamp and no setup flags before conversion.
        /// </summary>
        public JsonNode AssetInResponse(string? id, string name)
        {
            var idSvc = new AssetExampleIDService();
            var m = BuildAssetInRequest(idSvc, name);
            m.id = id;
            m.rev = idSvc.CreateNewAssetRevision();

            GetAssetModelService(idSvc).SetupNewAsset(m, SampleDateTime, AssetModelSetupFlags.None);
            return m.ModelToOpenApi();
        }
        public JsonNode ProjectInRequest(string name)
        {
            var idSvc = new ProjectExampleIDService();
            var req = BuildProjectInRequest(idSvc, name);
            return req.ModelToOpenApi();
        }
        /// <summary>
        /// Revisions are drawn in order: the project, then bins, then smart bins, then each
        /// sequence. That is five in all, the size of the revision list in ProjectExampleIDService.
        /// </summary>
        public JsonNode ProjectInResponse(string name)
        {
            var idSvc = new ProjectExampleIDService();
            var project = BuildProjectInRequest(idSvc, name);
            project.rev = idSvc.CreateNewAssetRevision();
            project.bins?.ForEach(x => x.rev = idSvc.CreateNewAssetRevision());
            project.smartBins?.ForEach(x => x.rev = idSvc.CreateNewAssetRevision());
            project.tlsequences?.ForEach(tl =>
            {
                tl.rev = idSvc.CreateNewAssetRevision();
                // ToList is needed because ForEach is defined on List, not on IEnumerable.
                tl.associations?
                    .Where(x => x.type == AssociationType.Original)
                    .ToList()
                    .ForEach(x =>
                    {
                        // Relies on the project built above having one association at index 0.
                        // Each sequence's Original association copies that association's state,
                        // and its URI is derived from that association's URI and the sequence id.
                        var org = project.associations![0];
                        x.state = org.state;
                        x.hasVideo = true;
                        x.hasAudio = true;
                        x.uri = UriService.CreateTLSequenceUri(org.uri, tl.id!);
                    });
            });

            // Setup runs only after revisions and sequence associations are filled in, using the
            // fixed timestamp and no flags.
            GetAssetModelService(idSvc).SetupNewProject(project, SampleDateTime, AssetModelSetupFlags.None);
            return project.ModelToOpenApi();
        }
        /// <summary>
        /// Holds three asset IDs, two association IDs, two marker IDs and one revision. Each Create
        /// method returns pop() of its pool; creators not overridden here come from
        /// ExampleIDService.
        /// </summary>
        public class AssetExampleIDService : ExampleIDService
        {
            private Pool assetIds = new Pool2([
                "f5ee3a37da3d43dfb13c056237981a79",
                "96e82e81a1bc4dff99240e9d6375191c",
                "ecd1f6cedcdb4c43a165e39a593c671e",
            ]);
            private Pool assocIds = new Pool2([
                "8db2ce8be8014ea6bc352c52308bfb9a",
                "c53a4e3c991d499ea140a01883ef75b9",
            ]);
            private Pool markerIds = new Pool2([
                "54fe5570a17145749dada61aa2a9641d",
                "4f936636644d48bc808ccc6d1cf8b516",
            ]);
            private Pool assetRevs = new Pool2([
                "6-15cb217c179d41f28b7168ac72b36a0e",
            ]);
            public override string CreateNewAssetID() => assetIds.pop();
            public override string CreateNewAssociationID() => assocIds.pop();
            public override string CreateNewMarkerID() => markerIds.pop();
            public string CreateNewAssetRevision() => assetRevs.pop();
        }
        /// <summary>
        /// The list lengths equal the draws counted at BuildProjectInRequest and ProjectInResponse.
        /// Its three association IDs equal the number of Association objects in the built project:
        /// one on the project and one per sequence.
        /// </summary>
        public class ProjectExampleIDService : ExampleIDService
        {
            private Pool assetIds = new Pool2([
                "ab377cae81fe4fe39f27fcdc7b8f4642",
                "594eb2a7b5e342699a764ba30cc8772e",
                "c980b5feccc048d4a0000c280d6c012d",
                "734166fe66a54fd0b3e9f7ae2283ac0d",
                "73694184ce62462b81e9a001153b53cc",
                "2a106813420545e0b681559676604ee3",
                "528542cb9a0f434e9bfa038cfff393f1",
                "dfc7c24bb13b4e97bfad3695686f12d5",
                "907cb2efe74c45e8b6dc9a1f5c39e5c2",
            ]);
            private Pool assocIds = new Pool2([
                "59a348660ce546998cda298aa76963d2",
                "c029017c17b540c59f43691fd7b6a86a",
                "d0281f03b64a40a187c2208fa3e0dff6",
            ]);
            private Pool clipIds = new Pool2([
                "1a3b1a2aea8e4ac4938dc0d9d5b514fc",
                "81427594a9f242828f4fa8835d1976ea",
                "a3cdc669a245427d8092a6f2adfcd7b3",
                "eb6e091189b84102a62dd8afdce590fb",
            ]);
            private Pool markerIds = new Pool2([
                "a499186225e7496089fb77c818550e0c",
                "af5ba5dce4fa467aa2b2b4739389d927",
                "124a414c1e874cf9b4139b418a0ca82b",
                "5c95927ddd1941e6887c8e72a6ade83a",
                "c0bad757e9b44e5b975378c78c15d28b",
                "b10bd8628dcd48e7a16eaa1afbf3a45e",
                "483f93046e29466fad8ce243589d3744",
                "a986587c08bf409e8061802a4a819265",
                "0f21b31f23724734995106d0dd3b0f62",
                "6228d54818dc4fdcaf9b3fb8bf5147b2",
                "184d624fcf354079bf6a86172cadf0b7"
            ]);
            private Pool assetRevs = new Pool2([
                "2-bdd2a1017069464fa0311a6ca151545e",
                "3-33921a920cde463d847af2842908cab3",
                "6-7d1e9f50b5744506ac65ebdc23279024",
                "4-6e9aa008168c41a8909704993de44850",
                "5-cb36b62c5d1e4f3b8c6470012e34845c",
            ]);
            public override string CreateNewAssetID() => assetIds.pop();
            public override string CreateNewAssociationID() => assocIds.pop();
            public override string CreateNewClipID() => clipIds.pop();
            public override string CreateNewMarkerID() => markerIds.pop();
            public string CreateNewAssetRevision() => assetRevs.pop();
        }

        /// <summary>
        /// Two asset IDs for use by derived classes; only asset ID creation is overridden.
        /// </summary>
        protected class RelationArrayExampleIDService : ExampleIDService
        {
            private Pool assetIds = new Pool2([
                "6e7aef25963a45d0b0061edd25efbe77",
                "6d35e64c99ce4abab44d7b1fc13fc1fd"
            ]);
            public override string CreateNewAssetID() => assetIds.pop();
        }
    }
}
