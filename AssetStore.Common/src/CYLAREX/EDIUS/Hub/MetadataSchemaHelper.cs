/*
 * Keeps the built-in and custom metadata schemas and derives from them the search schemas used to
 * resolve query property keys. MetadataSchemaHelper guards the custom document with one lock;
 * Initialize wraps each search-list delegate in a SearchDataSchemaListHolder, and each change to
 * the document rebuilds every holder from the combined list. A holder splits its search schemas
 * into exact keys and templated keys with {placeholder} segments, which become regexes grouped
 * under a short bucket key. AssetSearchDataSchemaHelper builds such lists from fixed association
 * entries and from each metadata schema. Initialize must run first, since it sets the holders and
 * the document the other calls read.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYLAREX.EDIUS.Hub
{
    public class MetadataSchemaHelper : IMetadataSchemaHelper
    {
        /// <summary>
        /// Built-in schemas, marked non-custom at Initialize; upserts may not reuse their keys.
        /// </summary>
        protected List<MetadataSchema> builtInSchemas;
        /// <summary>
        /// Custom document; removed entries stay in it with deleted set and are filtered out when
        /// lists are built.
        /// </summary>
        protected MetadataSchemaDocument customSchema;
        /// <summary>
        /// One holder per delegate passed to Initialize; the index taken by GetSearchSchemas and
        /// FindSearchSchema is that delegate's position in the list.
        /// </summary>
        protected List<SearchDataSchemaListHolder> searchSchemas;
        private readonly object syncRoot = new();

        public List<MetadataSchema> Initialize(
            IEnumerable<MetadataSchema> builtInSchemas,
            MetadataSchemaDocument customSchema,
            IList<GetSearchDataSchemaListDelegate> getSearchDataSchemaList)
        {
            // A null built-in list becomes empty, so the later Concat and Find calls need no null
            // checks.
            this.builtInSchemas = builtInSchemas?.ToList() ?? [];
            this.builtInSchemas.ForEach(x => x.isCustom = false);

            // UpdateCustomSchema refreshes every holder, so the holders must exist before it runs.
            this.searchSchemas = getSearchDataSchemaList.Select(x => new SearchDataSchemaListHolder(x)).ToList();
            return UpdateCustomSchema(customSchema);
        }

        public List<MetadataSchema> UpdateCustomSchema(MetadataSchemaDocument customSchema)
        {
            lock (syncRoot)
            {
                this.customSchema = customSchema;
                // Monitor locks are reentrant, so calling GetMetadataSchemaList while already
                // holding syncRoot does not block. Passing false yields built-ins followed by the
                // live custom entries.
                var allSchemas = GetMetadataSchemaList(false).schemas;
                // Each holder replaces its search schemas with ones built from the new combined
                // list.
                searchSchemas.ForEach(x => x.SetSearchSchemas(allSchemas));
                return allSchemas;
            }
        }

        public MetadataSchemaList GetMetadataSchemaList(bool? isCustom)
        {
            // The lock is taken on a dedicated object that UpdateCustomSchema also holds while it
            // swaps the document.
            lock (syncRoot)
            {
                // Entries whose deleted flag is null or false count as live; true hides them.
                var rest = customSchema.schemas.Where(x => !x.deleted.GetValueOrDefault());
                // isCustom null or false returns built-ins plus live custom entries; true returns
                // only live custom entries. rev and modified come from the custom document either
                // way.
                return new MetadataSchemaList
                {
                    rev = customSchema.rev,
                    modified = customSchema.modified,
                    schemas = isCustom.GetValueOrDefault() ? rest.ToList() : builtInSchemas.Concat(rest).ToList(),
                };
            }
        }

        public MetadataSchemaList PatchCustomMetadataSchemas(
            MetadataSchemaArrayPatchRequest patchReq,
            bool? isCustom,
            Action<MetadataSchemaDocument, List<MetadataSchema>> onPatched)
        {
            lock (syncRoot)
            {
                var now = DateTime.UtcNow;
                // Working map keyed by schema key; the stored document's keys must be unique or
                // ToDictionary throws. Patches rewrite this map in request order, and its values
                // become the new schema list.
                var currentSchemas = customSchema.schemas
                    .ToDictionary(x => x.key);
                if (patchReq.patches.Any(p => p.ope == ArrayPatchOperation.Upsert
                    && (string.IsNullOrWhiteSpace(p.value.key) || !p.value.type.HasValue)))
                    throw new EHubException(EHubError.InvalidArg, $"Schema key or type cannot be empty.");
                foreach (var patch in patchReq.patches)
                {
                    if (patch.ope == ArrayPatchOperation.Remove)
                    {
                        // Removing an unknown key does nothing; a known key is soft-deleted and
                        // stamped, so it stays in the document but drops out of the lists.
                        if (currentSchemas.TryGetValue(patch.value.key, out var x))
                        {
                            x.deleted = true;
                            x.modified = now;
                        }
                    }
                    else if (patch.ope == ArrayPatchOperation.Upsert)
                    {
                        // A missing key or type fails the whole request. Every upsert is checked for
                        // this before any patch is applied.
                        if (string.IsNullOrWhiteSpace(patch.value.key) || !patch.value.type.HasValue)
                            throw new EHubException(EHubError.InvalidArg, $"Schema key or type cannot be empty.");
                        // check duplicate key
                        if (builtInSchemas.Find(x => x.key == patch.value.key) != null)
                            throw new EHubException(EHubError.InvalidArg, $"Schema key '{patch.value.key}' already exists in built-in schemas.");

                        // An upsert replaces any entry with the same key and clears a soft delete.
                        // Later patches see earlier ones: Remove a then Upsert a leaves a live
                        // with the new value, while Upsert a then Remove a marks that new value
                        // deleted.
                        patch.value.isCustom = true;
                        patch.value.deleted = null;
                        patch.value.modified = now;
                        currentSchemas[patch.value.key] = patch.value;
                    }
                }
                // The document and every patched entry share one timestamp taken at the start.
                customSchema.schemas = currentSchemas.Values.ToList();
                customSchema.modified = now;
                var allSchemaList = GetMetadataSchemaList(false);
                // The callback runs inside the lock with the updated document and the combined
                // list, before the holders are refreshed.
                onPatched?.Invoke(customSchema, allSchemaList.schemas);

                searchSchemas.ForEach(x => x.SetSearchSchemas(allSchemaList.schemas));
                // The combined list is reused for the default case; a custom-only request builds a
                // second list.
                return isCustom.GetValueOrDefault() ? GetMetadataSchemaList(isCustom) : allSchemaList;
            }
        }

        public List<SearchDataSchema> GetSearchSchemas(int index) => searchSchemas[index].GetSearchSchemas();
        public SearchDataSchema FindSearchSchema(int index, string propertyKey) => searchSchemas[index].FindSearchSchema(propertyKey);
    }

    /// <summary>
    /// Caches one delegate's search schemas for lookup: plain keys go in an exact map, and keys
    /// with {placeholder} segments become regexes stored under a bucket key from toSchemaDictKey.
    /// </summary>
    public class SearchDataSchemaListHolder
    {
        private List<SearchDataSchema> allSearchSchemas;
        private Dictionary<string, SearchDataSchema> searchSchemas;
        /// <summary>
        /// Bucket key to (schema, regex) pairs, kept in the order the schemas appear in the
        /// delegate's list.
        /// </summary>
        private Dictionary<string, List<(SearchDataSchema, string)>> searchRegexSchemas;
        private GetSearchDataSchemaListDelegate getSearchDataSchemaList;

        public SearchDataSchemaListHolder(GetSearchDataSchemaListDelegate getSearchDataSchemaList)
        {
            this.getSearchDataSchemaList = getSearchDataSchemaList;
        }

        public void SetSearchSchemas(IList<MetadataSchema> mdSchemas)
        {
            // The delegate maps the combined metadata schemas to search schemas; both maps are
            // rebuilt, not merged, on each call.
            allSearchSchemas = getSearchDataSchemaList(mdSchemas);
            // A key is templated when a colon is followed by a {name} segment without colons, e.g.
            // association:{associationType}:uri; asset:id is plain. The match is unanchored, so a
            // placeholder anywhere in the key counts.
            var searchRegexSchemas = allSearchSchemas.FindAll(x => System.Text.RegularExpressions.Regex.IsMatch(x.key, ".+:{[^:]+}"));
            // Plain keys must be unique, or ToDictionary throws.
            this.searchSchemas = allSearchSchemas
                .Except(searchRegexSchemas)
                .ToDictionary(x => x.key);
            // One empty list per distinct bucket, so several templates can share a bucket.
            this.searchRegexSchemas = searchRegexSchemas
                .Select(x => toSchemaDictKey(x.key))
                .Distinct()
                .ToDictionary(x => x, x => new List<(SearchDataSchema, string)>());
            searchRegexSchemas.ForEach(x =>
            {
                var dictKey = toSchemaDictKey(x.key);
                // Each placeholder and its leading colon is cut out, the literal pieces are
                // escaped and rejoined with ":.*", and "$" anchors the end.
                // association:{associationType}:uri:path:{index} splits into association,
                // :uri:path and an empty piece, giving association:.*:uri:path:.*$.
                var regex = string.Join(":.*", System.Text.RegularExpressions.Regex.Split(x.key, ":{[^:]+}")
                    .Select(System.Text.RegularExpressions.Regex.Escape)) + "$";
                this.searchRegexSchemas[dictKey].Add((x, regex));
            });
        }

        public List<SearchDataSchema> GetSearchSchemas() => allSearchSchemas;
        public SearchDataSchema FindSearchSchema(string propertyKey)
        {
            // An exact key wins; otherwise the query key's bucket is scanned in order and the
            // first matching regex gives the schema, and no bucket or no match yields null.
            // association:Original:uri has no exact entry, lands in bucket association:uri and
            // matches association:.*:uri$. The regex has no start anchor and ".*" crosses colons,
            // so the first fitting template in bucket order wins.
            return searchSchemas.GetValueOrDefault(propertyKey)
                ?? searchRegexSchemas.GetValueOrDefault(toSchemaDictKey(propertyKey))?
                    .Find(x => System.Text.RegularExpressions.Regex.IsMatch(propertyKey, x.Item2)).Item1;
        }

        /// <summary>
        /// Reduces a key to its first segment plus its last named segment, skipping a final {index}
        /// or integer segment, so a template and the concrete keys it covers share a bucket.
        /// association:{associationType}:uri:path:{index} and association:Original:uri:path:2 both
        /// give association:path; a key without a colon is returned unchanged.
        /// </summary>
        private static string toSchemaDictKey(string key)
        {
            var parts = key.Split(':');
            if (parts.Length <= 1)
                return key;

            var last = parts[^1];
            if (last == "{index}" || int.TryParse(last, out _))
                last = parts[^2];
            return parts[0] + ":" + last;
        }
    }

    /// <summary>
    /// Fixed property keys; none has a {placeholder}, so a holder whose list contains them stores
    /// them as plain keys. AssocUri can also resolve through the association:{associationType}:uri
    /// template.
    /// </summary>
    public static class SearchDataSchemaKey
    {
        public static string AssetId => "asset:id";
        public static string AssetType => "asset:type";
        public static string AssetCategory => "asset:category";
        public static string AssetOwner => "asset:owner";
        public static string AssetEdl => "asset:edl";
        public static string AliasOf => "asset:aliasOf:id";
        public static string AssocUri => "association:Original:uri";

        public static string ProjectId => "project:id";
        public static string ClipId => "clip:id";
        public static string ClipSourceId => "clip:source:id";
        public static string ClipProjectId => "clip:project:id";

        public static string RelationTo => "relation:to";
        public static string RelationToRoot => "relation:to::type";
        public static string RelationType => "relation:type";
    }

    public partial class AssetSearchDataSchemaHelper : IAssetSearchDataSchemaHelper
    {
        private ISearchDataSchemaHelper searchDataSchemaHelper;

        public AssetSearchDataSchemaHelper(ISearchDataSchemaHelper searchDataSchemaHelper)
        {
            this.searchDataSchemaHelper = searchDataSchemaHelper;
        }

        /// <summary>
        /// Returns the operators sorted by their default ordering, with duplicates dropped.
        /// </summary>
        static List<Models.Search.Operator> NewOperators(params Models.Search.Operator[] operators)
            => operators.OrderBy(x => x).Select(x => x).Distinct().ToList();

        public List<SearchDataSchema> InitAssetSearchDataSchemaList(IList<MetadataSchema> allSchemas)
        {
            var searchSchemas = new List<SearchDataSchema>();
            searchSchemas.AddRange(_InitAssetSearchSchema(allSchemas));
            // The association entries use a placeholder prefix, so one set of templates covers
            // every association type through the holder's regex lookup.
            searchSchemas.AddRange(_InitAssociationSearchSchema("association:{associationType}", allSchemas));
            // FillSchema runs on every entry after the list is built, templated ones included.
            return searchSchemas.Select(x => searchDataSchemaHelper.FillSchema(x)).ToList();
        }

        public List<SearchDataSchema> InitClipSearchDataSchemaList(IList<MetadataSchema> allSchemas)
        {
            var searchSchemas = new List<SearchDataSchema>();
            searchSchemas.AddRange(_InitClipSearchSchema(allSchemas));
            return searchSchemas.Select(x => searchDataSchemaHelper.FillSchema(x)).ToList();
        }

        private List<SearchDataSchema> _InitAssociationSearchSchema(string prefix, IList<MetadataSchema> allSchemas)
        {
            // The doubled braces in {{index}} emit a literal {index}, which toSchemaDictKey skips
            // when bucketing, so path parts are grouped under the path segment.
            var searchDataSchemaList = new List<SearchDataSchema>{
                // association
                new () { name="Association State", key=$"{prefix}:state", type=SearchDataType.String, choices = Enum.GetNames(typeof(AssociationState)).ToList() },
                new () { name="Association URI", key=$"{prefix}:uri", type=SearchDataType.String, defaultExactMatch=true, isUri=true },
                new () { name="Association URI scheme", key=$"{prefix}:uri:scheme", type=SearchDataType.String },
                new () { name="Association URI host", key=$"{prefix}:uri:host", type=SearchDataType.String },
                new () { name="Association URI path", key=$"{prefix}:uri:path", type=SearchDataType.String },
                new () { name="Association URI path {index}th part", key=$"{prefix}:uri:path:{{index}}", type=SearchDataType.String },
                new () { name="Association URI file name", key=$"{prefix}:uri:fileName", type=SearchDataType.String },
                new () { name="Association URI file extension", key=$"{prefix}:uri:fileExt", type=SearchDataType.String },

                new () { name="Association FileID", key=$"{prefix}:fileId", type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Association DiskID", key=$"{prefix}:diskId", type=SearchDataType.String, defaultExactMatch=true },
                new () { name="Association Has Video", key=$"{prefix}:hasVideo", type=SearchDataType.Boolean },
                new () { name="Association Has Audio", key=$"{prefix}:hasAudio", type=SearchDataType.Boolean },
                new () { name="Association Media Type", key=$"{prefix}:mediaType", type=SearchDataType.String, choices = Enum.GetNames(typeof(MediaType)).ToList() },

                new () { name="Association Created Date", key=$"{prefix}:created", type=SearchDataType.DateTime },
                new () { name="Association Modified Date", key=$"{prefix}:modified", type=SearchDataType.DateTime },
            };
            // Attachment entries add a second placeholder:
            // association:{associationType}:attachment:{attachmentType}:count becomes the regex
            // association:.*:attachment:.*:count$ in bucket association:count.
            searchDataSchemaList.AddRange(_InitAttachmentSearchSchema(prefix, "association"));
            // Each metadata schema adds zero or more entries under the same prefix.
            searchDataSchemaList.AddRange(allSchemas.SelectMany(x => _InitMetadataSearchSchema(prefix, x)));
            return searchDataSchemaList;
        }

        private List<SearchDataSchema> _InitAttachmentSearchSchema(string prefix, string name) => new()
        {
            new () { name=$"Total count of {name} attachments", key=$"{prefix}:attachment:{{attachmentType}}:count", type=SearchDataType.Int32 },
            new () { name=$"Total content length of {name} attachments", key=$"{prefix}:attachment:{{attachmentType}}:totalContentLength", type=SearchDataType.Double },
        };

        private List<SearchDataSchema> _InitMetadataSearchSchema(string prefix, MetadataSchema schema)
        {
            // Copies display and matching settings from a metadata schema; isArray follows the
            // schema passed in, so the first-element entry takes it from its clone.
            SearchDataSchema ToSearchDataSchema(MetadataSchema x, string key, SearchDataType searchDataType)
            {
                var result = new SearchDataSchema
                {
                    name = x.name,
                    key = key,
                    type = searchDataType,
                    isTag = x.isTagIndexed,
                    choices = x.choices,
                    decimalPlaces = x.decimalPlaces,
                    defaultExactMatch = x.defaultExactMatch,
                    isArray = x.type.IsArray(),
                };
                // Only an explicit true forces exact matching and locks the toggle; null or false
                // keeps the copied defaultExactMatch.
                if (x.isOnlyExactMatch == true)
                {
                    result.isExactMatchSelectable = false;
                    result.defaultExactMatch = true;
                }
                return result;
            }
            var searchSchemas = new List<SearchDataSchema>();
            // A schema with no type, or one whose type maps to Unsupported, yields an empty list.
            if (schema.type.HasValue)
            {
                var searchDataType = schema.type.Value.SearchDataType();
                if (searchDataType != SearchDataType.Unsupported)
                {
                    var key = $"{prefix}:metadata:{schema.key}";
                    var searchDataSchema = ToSearchDataSchema(schema, key, searchDataType);
                    searchSchemas.Add(searchDataSchema);
                    // The helper may add derived entries for each main entry.
                    searchSchemas.AddRange(searchDataSchemaHelper.GetAdditionalSchemas(searchDataSchema));
                    if (schema.type.IsArray())
                    {
                        // An array schema gets a first-element entry only when
                        // isFirstElementSearchable is explicitly true and the clone's element type
                        // is supported.
                        if (schema.isFirstElementSearchable == true)
                        {
                            var searchSchemaForFirstElement = schema.CloneForArrayElement();
                            var firstElementSearchDataType = searchSchemaForFirstElement.type!.Value.SearchDataType();
                            if (firstElementSearchDataType != SearchDataType.Unsupported)
                            {
                                // The :0 suffix is an integer, so toSchemaDictKey buckets by the
                                // segment before it: schema key tags under the association prefix
                                // gives association:{associationType}:metadata:tags:0, in bucket
                                // association:tags.
                                var searchDataSchemaForFirstElement = ToSearchDataSchema(searchSchemaForFirstElement, $"{key}:0", firstElementSearchDataType);
                                searchSchemas.Add(searchDataSchemaForFirstElement);
                                searchSchemas.AddRange(searchDataSchemaHelper.GetAdditionalSchemas(searchDataSchemaForFirstElement));

                            }
                        }
                    }
                }
            }
            return searchSchemas;
        }
    }
}
