/*
 * Builds the "s" search dictionary that goes into an asset document: AssetIndex flattens the
 * asset, its relations, associations, attachments, metadata and sub-document ids into flat keys,
 * and ClipIndex does the same for one clip together with its asset's id and type. Every key passes
 * through IndexKey, and DocKey adds the root, so queries can address a value by one property path.
 * The underscore helpers write no key for null values or empty lists. CBLAssetSearchInfoProvider
 * pairs a search key with that path and with its schema, so the query layer can find the stored
 * value.
 */
using System.Text.Json;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// The searchable values of an asset (or of one clip of it), kept in the "s" dictionary of its
    /// document under the keys of the asset and clip search schemas (AssetSearchDataSchemaHelper),
    /// plus the ids of its sub-documents, so that search, group-by and sub-document lookup run as
    /// Couchbase Lite queries.
    /// </summary>
    public static class CBLAssetSearchIndex
    {
        public const string Root = "s";

        public const string AssociationIds = "ids:association";
        public const string ClipIds = "ids:clip";
        public const string MarkerIds = "ids:marker";
        public const string AttachmentIds = "ids:attachment";
        public const string ClipSourceIds = "ids:clipSource";
        public const string RelationTo = "relation:to";

        /// <summary>
        /// A '.' in a key (metadata keys may hold one) would split the property path, so it is
        /// stored as '_'.
        /// </summary>
        public static string IndexKey(string key) => key.Replace('.', '_');

        /// <summary>
        /// For example, "asset:metadata:a.b" becomes "s.asset:metadata:a_b". The dot is replaced
        /// first, and only then is the root joined, so the one '.' left is the separator between
        /// "s" and the key.
        /// </summary>
        public static string DocKey(string key) => Root + "." + IndexKey(key);

        public static MutableDictionaryObject AssetIndex(Asset a)
        {
            var s = new MutableDictionaryObject();
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.AssetId), a.id);
            _Enum(s, SearchDataSchemaKey.AssetType, a.assetType);
            _Enum(s, SearchDataSchemaKey.AssetCategory, a.category);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.AssetOwner), a.owner);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.AliasOf), a.aliasOf);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.ProjectId), a.projectId);
            _Date(s, "asset:created", a.created);
            _Date(s, "asset:modified", a.modified);
            // The EDL is kept as a JSON string through SetString rather than StoreAndIndex.
            if (a.edl != null)
                s.SetString(IndexKey(SearchDataSchemaKey.AssetEdl), a.edl.SerializeToJsonString());

            // _Strings drops nulls, so the relation URI array and the relation type array line up
            // by position only when every relation has both a uri and a type.
            _Strings(s, RelationTo, a.relations?.Select(x => x.uri));
            _Strings(s, SearchDataSchemaKey.RelationType, a.relations?.Select(x => x.type?.ToString()));
            _Attachments(s, "asset", a.attachments);
            _Metadata(s, "asset", a.metadata?.properties);

            foreach (var assoc in a.associations ?? [])
            {
                // An association of type T writes keys such as "association:T:id" and
                // "association:T:metadata:k".
                var prefix = $"association:{assoc.type}";
                // The first association of a type is the one searched under that type.
                if (s.Contains(IndexKey(prefix + ":id")))
                    continue;
                s.SetString(IndexKey(prefix + ":id"), assoc.id);
                _Enum(s, prefix + ":state", assoc.state);
                _Uri(s, prefix + ":uri", assoc.uri);
                s.StoreAndIndex(IndexKey(prefix + ":fileId"), assoc.fileId);
                s.StoreAndIndex(IndexKey(prefix + ":diskId"), assoc.diskId);
                if (assoc.hasVideo != null) s.SetBoolean(IndexKey(prefix + ":hasVideo"), assoc.hasVideo.Value);
                if (assoc.hasAudio != null) s.SetBoolean(IndexKey(prefix + ":hasAudio"), assoc.hasAudio.Value);
                _Enum(s, prefix + ":mediaType", assoc.mediaType);
                _Date(s, prefix + ":created", assoc.created);
                _Date(s, prefix + ":modified", assoc.modified);
                _Attachments(s, prefix, assoc.attachments);
                // Alternative properties replace original ones that have the same key, and
                // original-only keys are kept.
                _Metadata(s, prefix, (assoc.original?.properties ?? [])._Merge(assoc.alternative?.properties));
            }

            // ids of the sub-documents, for FindSubDocument and the QueryFrom* filters
            _Strings(s, AssociationIds, a.associations?.Select(x => x.id));
            _Strings(s, ClipIds, a.clips?.Select(x => x.id));
            _Strings(s, ClipSourceIds, a.clips?.Select(x => x.sourceId));
            // AllMarkers also takes the markers of associations and clips, so a marker id found
            // here may belong to either of them.
            _Strings(s, MarkerIds, AllMarkers(a).Select(x => x.id));
            _Strings(s, AttachmentIds, AllAttachments(a).Select(x => x.id));
            return s;
        }

        public static MutableDictionaryObject ClipIndex(Asset a, Clip c)
        {
            var s = new MutableDictionaryObject();
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.ClipId), c.id);
            _Enum(s, "clip:type", c.clipType);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.ClipSourceId), c.sourceId);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.ClipProjectId), a.projectId);
            _Date(s, "clip:modified", c.modified);
            _Attachments(s, "clip", c.attachments);
            _Metadata(s, "clip", c.metadata?.properties);
            s.StoreAndIndex(IndexKey(SearchDataSchemaKey.AssetId), a.id);
            _Enum(s, SearchDataSchemaKey.AssetType, a.assetType);
            return s;
        }

        /// <summary>
        /// Markers are ordered as the asset's own, then each association's original and
        /// alternative, then each clip's. Null lists count as empty.
        /// </summary>
        public static IEnumerable<Marker> AllMarkers(Asset a)
            => (a.metadata?.markers ?? [])
                .Concat((a.associations ?? []).SelectMany(x => (x.original?.markers ?? []).Concat(x.alternative?.markers ?? [])))
                .Concat((a.clips ?? []).SelectMany(x => x.metadata?.markers ?? []));

        /// <summary>
        /// Attachments held by any marker returned by AllMarkers are included as well.
        /// </summary>
        public static IEnumerable<Attachment> AllAttachments(Asset a)
            => (a.attachments ?? [])
                .Concat((a.associations ?? []).SelectMany(x => x.attachments ?? []))
                .Concat((a.clips ?? []).SelectMany(x => x.attachments ?? []))
                .Concat(AllMarkers(a).SelectMany(x => x.attachments ?? []));

        /// <summary>
        /// With lower {a:1, b:2} and upper {b:3}, the result is a:1 then b:3. Lower entries come
        /// first, and upper is searched again for each lower entry.
        /// </summary>
        static IEnumerable<MetadataProperty> _Merge(this IEnumerable<MetadataProperty> lower, IEnumerable<MetadataProperty>? upper)
            => upper == null ? lower : lower.Where(x => !upper.Any(y => y.key == x.key)).Concat(upper);

        static void _Enum<T>(MutableDictionaryObject s, string key, T? value) where T : struct, Enum
        {
            if (value != null)
                s.StoreAndIndex(IndexKey(key), value.Value.ToString());
        }

        static void _Date(MutableDictionaryObject s, string key, DateTime? value)
        {
            if (value != null)
                s.SetDate(IndexKey(key), new DateTimeOffset(value.Value.ToUniversalTime()));
        }

        static void _Strings(MutableDictionaryObject s, string key, IEnumerable<string?>? values)
        {
            // Null entries are removed. An empty or null input writes no key at all, not an empty
            // array.
            var list = values?.Where(x => x != null).ToList();
            if (list == null || list.Count == 0)
                return;
            var array = new MutableArrayObject();
            var arrayFilter = new MutableArrayObject();
            foreach (var v in list)
                array.StoreAndIndex(arrayFilter, v!);
            s.StoreAndIndex(IndexKey(key), array, arrayFilter);
        }

        static void _Attachments(MutableDictionaryObject s, string prefix, List<Attachment>? attachments)
        {
            // For each attachment type, the count and the summed contentLength are written. A
            // missing length counts as 0, so lengths 100 and null give count 2 and total 100.
            foreach (var g in (attachments ?? []).GroupBy(x => x.type))
            {
                s.SetLong(IndexKey($"{prefix}:attachment:{g.Key}:count"), g.Count());
                s.SetDouble(IndexKey($"{prefix}:attachment:{g.Key}:totalContentLength"), g.Sum(x => (double)(x.contentLength ?? 0)));
            }
        }

        static void _Uri(MutableDictionaryObject s, string key, string? uri)
        {
            if (string.IsNullOrEmpty(uri))
                return;
            s.StoreAndIndexUri(IndexKey(key), uri);
            if (Uri.TryCreate(uri, UriKind.Absolute, out var u))
            {
                s.StoreAndIndex(IndexKey(key + ":scheme"), u.Scheme);
                s.StoreAndIndex(IndexKey(key + ":host"), u.Host);
                var path = Uri.UnescapeDataString(u.AbsolutePath);
                s.StoreAndIndex(IndexKey(key + ":path"), path);
                // Empty segments are removed, so "//x" still numbers its first segment 0.
                var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < parts.Length; i++)
                    s.StoreAndIndex(IndexKey($"{key}:path:{i}"), parts[i]);
                s.StoreAndIndex(IndexKey(key + ":fileName"), Path.GetFileName(path));
                s.StoreAndIndex(IndexKey(key + ":fileExt"), Path.GetExtension(path).TrimStart('.'));
            }
        }

        static void _Metadata(MutableDictionaryObject s, string prefix, IEnumerable<MetadataProperty>? properties)
        {
            foreach (var p in properties ?? [])
            {
                // Only JsonElement values with a non-empty key are indexed. Null and Object kinds
                // fall through the switch and write nothing.
                if (p.value is not JsonElement v || string.IsNullOrEmpty(p.key))
                    continue;
                var key = IndexKey($"{prefix}:metadata:{p.key}");
                switch (v.ValueKind)
                {
                    case JsonValueKind.String:
                        // A string that is declared DateTime but does not parse is stored as plain
                        // text.
                        if (p.type == MetadataType.DateTime && v.TryGetDateTime(out var dt))
                            s.SetDate(key, new DateTimeOffset(dt.ToUniversalTime()));
                        else
                            s.StoreAndIndex(key, v.GetString());
                        break;
                    case JsonValueKind.Number:
                        // UInt64 is tried first so that values above long.MaxValue keep their
                        // precision. Other numbers go to long when they fit, otherwise to double,
                        // so 1.5 is stored as a double.
                        if (p.type == MetadataType.UInt64 && v.TryGetUInt64(out var u64))
                            s.StoreAndIndex(key, u64);
                        else if (v.TryGetInt64(out var l))
                            s.SetLong(key, l);
                        else
                            s.SetDouble(key, v.GetDouble());
                        break;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        s.SetBoolean(key, v.GetBoolean());
                        break;
                    case JsonValueKind.Array:
                        // The array is indexed only when every element is a string. A mixed array
                        // writes nothing, and an empty array passes the check but _Strings then
                        // writes no key.
                        if (v.EnumerateArray().All(x => x.ValueKind == JsonValueKind.String))
                            _Strings(s, $"{prefix}:metadata:{p.key}", v.EnumerateArray().Select(x => x.GetString()));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Maps a search key to its place in the "s" dictionary and to its schema in the asset (index 0)
    /// or clip (index 1) search schema list.
    /// </summary>
    public class CBLAssetSearchInfoProvider : ISearchInfoProvider
    {
        readonly IMetadataSchemaHelper schemaHelper;
        readonly int index;

        public CBLAssetSearchInfoProvider(IMetadataSchemaHelper schemaHelper, int index)
        {
            this.schemaHelper = schemaHelper;
            this.index = index;
        }

        /// <summary>
        /// docKey uses the same IndexKey mapping as the writers above, so a schema key resolves to
        /// the stored property.
        /// </summary>
        public SearchInfo GetSearchInfo(string key) => new()
        {
            schemaKey = key,
            docKey = CBLAssetSearchIndex.DocKey(key),
            schema = schemaHelper.FindSearchSchema(index, key),
        };
    }
}
