/*
 * Models a link identified by its URI, with optional ranges and extra data, and supports
 * structural comparison and deep copying. JSON members with no matching property are collected
 * into properties on deserialization and written back on serialization. Unlike the other link
 * lists in this model, ranges are compared with OrderedDeepEquals.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// <para>
    /// 릴레이션. Local, Http
    /// </para>
    /// <para>
    /// array-patch
    /// </para>
    /// <para>
    /// 프로젝트 스키마
    /// </para>
    /// </summary>
    public class Relation
        : IIDHolder, IModifiedHolder, IDeepEquatable<Relation>, IDeepCloneable<Relation>
    {
        public bool DeepEquals(Relation v)
        {
            // Type, URI and modification time compare with ==, ranges go through OrderedDeepEquals
            // and the extension-data dictionary through SafeDeepEquals.
            return type == v.type
                && uri == v.uri
                && ranges.OrderedDeepEquals(v.ranges)
                && modified == v.modified
                && properties.SafeDeepEquals(v.properties);
        }

        public Relation DeepClone()
        {
            // Ranges and extra data are rebuilt through their deep-clone helpers, and a null
            // source stays null.
            return new Relation
            {
                type = type,
                uri = uri,
                ranges = ranges?.DeepCloneList(),
                modified = modified,
                properties = properties?.DeepClone(),
            };
        }

        /// <summary>
        /// Relation 타입
        /// </summary>
        public RelationType? type { get; set; }

        public string? uri { get; set; }

        public List<Range>? ranges { get; set; }

        /// <summary>
        /// The identifier is the URI. Assigning id throws NotImplementedException, so callers
        /// change uri instead.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public string? id
        {
            get => uri;
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// 메타데이터 수정시간
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        /// <summary>
        /// 추가 데이터
        /// </summary>
        [SwaggerIgnore]
        [JsonExtensionData]
        public Dictionary<string, JsonElement>? properties { get; set; }
    }

    [SwaggerSchemaFilter(typeof(RelationArrayPatchRequestFilter))]
    public class RelationArrayPatchRequest : ArrayPatchRequest<Relation>
    {
    }

    [SwaggerSchemaFilter(typeof(RelationArrayPatchResultFilter))]
    public class RelationArrayPatchResult : ArrayPatchResult<Relation>
    {
    }
}
