using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// <para>
    /// 메타데이터 스키마 항목.
    /// </para>
    /// <para>
    /// 메타데이터 스키마
    /// </para>
    /// </summary>
    [ChangeType(ChangeType.MetadataSchema)]
    public class MetadataSchema
        : IIDHolder, IModifiedHolder, ICloneable, IDeepEquatable<MetadataSchema>
    {
        /// <summary>
        /// Equality is decided by comparing the serialized JSON, so members marked JsonIgnore, such
        /// as isFullTextIndexed and deleted, never affect the result.
        /// </summary>
        public bool DeepEquals(MetadataSchema v)
        {
            return this.DeepEqualsByJsonSerializer(v);
        }

        /// <summary>
        /// 이 속성의 키 이름
        /// </summary>
        public string? key { get; set; }

        /// <summary>
        /// 속성 버전
        /// </summary>
        public int? version { get; set; }

        /// <summary>
        /// 속성의 데이터 유형
        /// </summary>
        public MetadataType? type { get; set; }

        /// <summary>
        /// Object 유형의 서브 속성과 연결된 부모의 필드 키
        /// </summary>
        public string? linkedPropertyKey { get; set; }

        /// <summary>
        /// 속성의 이름
        /// </summary>
        public string? name { get; set; }

        /// <summary>
        /// 속성에 대한 자세한 설명
        /// </summary>
        public string? description { get; set; }

        /// <summary>
        /// 사용자 정의 스키마 인지
        /// </summary>
        [SwaggerReadOnly]
        public bool? isCustom { get; set; }

        /// <summary>
        /// 전문 인덱싱하는 지 <br/>
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public bool? isFullTextIndexed { get; set; }

        /// <summary>
        /// '코멘트' 검색 범위에 포함할 지 여부
        /// </summary>
        public bool? isTagIndexed { get; set; }

        /// <summary>
        /// 배열에서 첫 번째 값으로 Search 사용 유무
        /// </summary>
        [SwaggerIgnore]
        public bool? isFirstElementSearchable { get; set; }

        /// <summary>
        /// 단위 타입
        /// </summary>
        [SwaggerDocGroup("v1internal")]
        public string? unitType { get; set; }

        /// <summary>
        /// 메타 데이터 변경 가능여부
        /// </summary>
        public bool? canUpdate { get; set; }

        /// <summary>
        /// 메타 데이터 삭제 가능여부
        /// </summary>
        public bool? canDelete { get; set; }

        /// <summary>
        /// Only exact matched searches on property(dontcare = false)
        /// </summary>
        public bool? isOnlyExactMatch { get; set; }

        /// <summary>
        /// By default, for you to choose whether to fuzzy match or exact match (like a keyword field). (dontcare = false)
        /// </summary>
        public bool? defaultExactMatch { get; set; }

        /// <summary>
        /// 문자열 배열의 선택 항목
        /// </summary>
        public List<string>? choices { get; set; }

        /// <summary>
        /// 소수점 자리 수
        /// </summary>
        public List<int?>? decimalPlaces { get; set; }

        /// <summary>
        /// 검증
        /// </summary>
        public MetadataValidation? validation { get; set; }

        /// <summary>
        /// 수정일
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        /// <summary>
        /// 삭제 여부
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public bool? deleted { get; set; }

        #region IIDHolder
        /// <summary>
        /// The id is the schema key itself; it is read-only in practice because assigning it
        /// throws.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public string? id
        {
            get => key;
            set => throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// This is a shallow copy: choices, decimalPlaces and validation are shared with the
        /// source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Builds a schema for one element of an array property. The indexing flags are cleared and
        /// the type is replaced by its element type. The type must be set, or reading Value throws.
        /// </summary>
        public MetadataSchema CloneForArrayElement()
        {
            var v = (MetadataSchema)MemberwiseClone();
            v.isFullTextIndexed = null;
            v.isTagIndexed = null;
            v.type = type.Value.ArrayElementType();

            return v;
        }
    }

    /// <summary>
    /// The minimum and maximum are kept as raw JSON so that they can hold a number or any other
    /// type that matches the property.
    /// </summary>
    public class MetadataValidation
    {
        public bool? nullable { get; set; }
        public JsonElement? minimum { get; set; }
        public JsonElement? maximum { get; set; }
        public int? minLength { get; set; }
        public int? maxLength { get; set; }
        public string? pattern { get; set; }
    }

    /// <summary>
    /// 메타데이터 스키마 지정 검색
    /// </summary>
    [SwaggerSchemaFilter(typeof(MetadataSchemaListFilter))]
    public class MetadataSchemaList
    {
        /// <summary>
        /// 리비전
        /// </summary>
        public string? rev { get; set; }

        /// <summary>
        /// 수정일
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        /// <summary>
        /// 추가적인 메타데이터 스키마 속성
        /// </summary>
        public List<MetadataSchema>? schemas { get; set; }
    }

    /// <summary>
    /// <para>
    /// 사용자별 메타데이터 스키마
    /// </para>
    /// </summary>
    public class MetadataSchemaDocument : MetadataSchemaList, IIDRevHolder
    {
        /// <summary>
        /// 인프라 별 인증 키
        /// </summary>
        public required string id { get; set; }
    }

    // =================================================================
    //
    // ArrayPatch 지원
    //
    // =================================================================
    /// <summary>
    /// 메타데이터 속성 패치 생성
    /// </summary>
    [SwaggerSchemaFilter(typeof(MetadataPropArrayPatchRequestFilter))]
    public class MetadataPropArrayPatchRequest : ArrayPatchRequest<MetadataProperty>
    {
    }

    /// <summary>
    /// This is the result of a metadata property array patch.
    /// </summary>
    [SwaggerSchemaFilter(typeof(MetadataPropArrayPatchResultFilter))]
    public class MetadataPropArrayPatchResult : ArrayPatchResult<MetadataProperty>
    {
    }

    /// <summary>
    /// This is an array patch request over schema entries.
    /// </summary>
    [SwaggerSchemaFilter(typeof(MetadataSchemaArrayPatchRequestFilter))]
    public class MetadataSchemaArrayPatchRequest : ArrayPatchRequest<MetadataSchema>
    {
    }
}
