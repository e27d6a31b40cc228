/*
 * Models metadata as a list of keyed properties plus a list of markers, with structural comparison
 * and deep copying. MetadataProperty compares key, type and name with == and its JSON value with
 * JsonCompare. Metadata passes both lists to UnorderedDeepEquals and uses each property's key as
 * the selector. Copies rebuild each list, and a null list stays null.
 */
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// 메타데이터
    /// </summary>
    public class MetadataProperty
        : IDeepEquatable<MetadataProperty>, IDeepCloneable<MetadataProperty>
    {
        public bool DeepEquals(MetadataProperty v)
        {
            return key == v.key
                && type == v.type
                && value.JsonCompare(v.value)
                && name == v.name;
        }

        public MetadataProperty DeepClone()
        {
            // The JSON value is assigned as is rather than cloned, while the strings and the
            // nullable enum are plain assignments.
            return new MetadataProperty
            {
                key = key,
                type = type,
                value = value,
                name = name,
            };
        }

        /// <summary>
        /// 속성 키
        /// </summary>
        public required string key { get; set; }

        /// <summary>
        /// 속성 데이터 타입
        /// </summary>
        public MetadataType? type { get; set; }

        /// <summary>
        /// 속성 값
        /// </summary>
        public JsonElement? value { get; set; }

        /// <summary>
        /// <para>
        /// 스키마 미정의 시 사용.
        /// </para>
        /// <para>
        /// 사용자 정의 필드
        /// </para>
        /// </summary>
        [SwaggerReadOnly]
        public string? name { get; set; }
    }

    /// <summary>
    /// 메타데이터
    /// </summary>
    public class Metadata
        : IDeepEquatable<Metadata>, IDeepCloneable<Metadata>
    {
        public bool DeepEquals(Metadata v)
        {
            return properties.UnorderedDeepEquals(v.properties, x => x.key)
                && markers.UnorderedDeepEquals(v.markers);
        }

        public Metadata DeepClone()
        {
            // The null-conditional keeps an absent list null in the copy instead of producing an
            // empty one.
            return new Metadata
            {
                properties = properties?.DeepCloneList(),
                markers = markers?.DeepCloneList(),
            };
        }

        public List<MetadataProperty>? properties { get; set; }

        /// <summary>
        /// 스크럽/마커
        /// </summary>
        public List<Marker>? markers { get; set; }
    }
}
