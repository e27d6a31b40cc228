/*
 * Defines the project model: a ProjectMain header with metadata and links, and the Bin, SmartBin
 * and TLSequence elements that a Project lists. Each of these four classes compares itself to
 * another IProjectElement by first testing the concrete type, then ids, revision, metadata, link
 * lists and timestamps. A Bin is therefore never equal to a SmartBin or any other of these
 * classes. ProjectMain and Bin also build deep copies that rebuild metadata and lists while
 * assigning strings and timestamps directly. Each element exposes its metadata through
 * Alternative, and Original is fixed at null. ProjectElement bundles one slot per kind for
 * array-patch requests and results.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// <para>
    /// 단일 프로젝트 객체
    /// </para>
    /// <para>
    /// 프로젝트 생성
    /// </para>
    /// <para>
    /// 프로젝트 상세
    /// </para>
    /// <para>
    /// 메타데이터 업데이트
    /// </para>
    /// </summary>
    /// <remarks>
    /// Main 연계 정보
    /// </remarks>
    public class ProjectMain
        : IProjectElement, IDeepEquatable<IProjectElement>, IAssociationHolder, IDeepCloneable<ProjectMain>
    {
        #region IEquatable<IProjectElement>

        /// <summary>
        /// Returns false for null or any other class, because the type pattern fails on null, so
        /// a.DeepEquals(null) is false without a separate null check. A Project instance passes the
        /// test because Project derives from ProjectMain, and only the fields declared in
        /// ProjectMain are compared.
        /// </summary>
        public bool DeepEquals(IProjectElement? value)
        {
            if (value is not ProjectMain v)
                return false;

            // Nullable DateTime equality is true when both sides are null and otherwise compares
            // ticks while ignoring DateTimeKind, so a UTC and a local value with the same ticks
            // count as equal. Metadata goes through SafeDeepEquals and both link lists through
            // UnorderedDeepEquals.
            return id == v.id
                && rev == v.rev
                && activeTlsequenceId == v.activeTlsequenceId
                && metadata.SafeDeepEquals(v.metadata)
                && associations.UnorderedDeepEquals(v.associations)
                && relations.UnorderedDeepEquals(v.relations)
                && created == v.created
                && modified == v.modified;
        }

        public ProjectMain DeepClone()
        {
            // Metadata and the two link lists are rebuilt through DeepClone and DeepCloneList, and
            // a null one stays null. Called on a Project, this still builds a plain ProjectMain,
            // so owner, tlsequences, bins, smartBins and attachments are not in the result.
            return new ProjectMain
            {
                id = id,
                rev = rev,
                activeTlsequenceId = activeTlsequenceId,
                metadata = metadata?.DeepClone(),
                associations = associations?.DeepCloneList(),
                relations = relations?.DeepCloneList(),
                created = created,
                modified = modified,
            };
        }
        #endregion

        #region ProjectMain

        /// <summary>
        /// Both id and rev are required, so every object initializer must set them, and DeepEquals
        /// treats a differing rev as a different element.
        /// </summary>
        public required string id { get; set; }
        public required string rev { get; set; }

        /// <summary>
        /// 활성화 TLSequence id
        /// </summary>
        public string? activeTlsequenceId { get; set; }

        /// <summary>
        /// 메타데이터
        /// </summary>
        public Metadata? metadata { get; set; }

        /// <summary>
        /// Link(Association)
        /// </summary>
        public List<Association>? associations { get; set; }

        /// <summary>
        /// Link(Relation)
        /// </summary>
        public List<Relation>? relations { get; set; }

        /// <summary>
        /// 생성 시간. UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? created { get; set; }

        /// <summary>
        /// 수정 시간, UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }
        #endregion
        #region ILinkalbeChangeTracker
        /// <summary>
        /// Original is fixed at null, and both accessors are JSON-ignored and hidden from Swagger,
        /// so neither appears in serialized output.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original => null;

        /// <summary>
        /// Alternative reads and writes the same backing metadata, so assigning Alternative
        /// replaces metadata.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get => metadata;
            set => metadata = value;
        }
        #endregion
    }

    /// <summary>
    /// <para>
    /// Bin 정보
    /// </para>
    /// <para>
    /// Bin 생성
    /// </para>
    /// <para>
    /// Bin 상세
    /// </para>
    /// <para>
    /// Bin 업데이트
    /// </para>
    /// </summary>
    /// <remarks>
    /// Main 연계 정보
    /// </remarks>
    public class Bin
        : IProjectElement, IClipHolder, IDeepEquatable<IProjectElement>, IDeepCloneable<Bin>
    {
        #region IProjectElement

        /// <summary>
        /// This follows the ProjectMain pattern: the type test rejects null and other classes, then
        /// id, rev, parentId, metadata, clips and timestamps are compared.
        /// </summary>
        public bool DeepEquals(IProjectElement? value)
        {
            if (value is not Bin v)
                return false;

            return id == v.id
                && rev == v.rev
                && parentId == v.parentId
                && metadata.SafeDeepEquals(v.metadata)
                && clips.UnorderedDeepEquals(v.clips)
                && created == v.created
                && modified == v.modified;
        }

        /// <summary>
        /// This copies parentId along with the header fields, rebuilds clips with DeepCloneList and
        /// metadata with DeepClone, and leaves either one null when it is absent.
        /// </summary>
        public Bin DeepClone()
        {
            return new Bin
            {
                id = id,
                rev = rev,
                parentId = parentId,
                metadata = metadata?.DeepClone(),
                clips = clips?.DeepCloneList(),
                created = created,
                modified = modified,
            };
        }
        #endregion

        #region Bin
        public required string id { get; set; }
        public required string rev { get; set; }
        /// <summary>
        /// parentId is required, so every Bin is created with a parent reference, and because
        /// DeepEquals compares it, two bins that differ only in parent are unequal.
        /// </summary>
        public required string parentId { get; set; }
        public Metadata? metadata { get; set; }
        /// <summary>
        /// Link(Clip)
        /// </summary>
        public List<Clip>? clips { get; set; }

        /// <summary>
        /// 생성 시간. UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? created { get; set; }

        /// <summary>
        /// 수정 시간, UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }
        #endregion
        #region ILinkalbeChangeTracker
        /// <summary>
        /// As on ProjectMain, Original is fixed at null and Alternative forwards to metadata.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original => null;

        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get => metadata;
            set => metadata = value;
        }
        #endregion
    }

    /// <summary>
    /// <para>
    /// SmartBin 정보
    /// </para>
    /// <para>
    /// SmartBin 생성
    /// </para>
    /// <para>
    /// SmartBin 상세
    /// </para>
    /// <para>
    /// SmartBin 업데이트
    /// </para>
    /// </summary>
    /// <remarks>
    /// Main 연계 정보
    /// </remarks>
    public class SmartBin
        : IProjectElement, IDeepEquatable<IProjectElement>
    {
        #region IProjectElement

        /// <summary>
        /// The type test rejects null and other element classes before any field is read.
        /// </summary>
        public bool DeepEquals(IProjectElement? value)
        {
            if (value is not SmartBin v)
                return false;

            // The saved search request is compared through DeepEqualsByJsonSerializer instead of
            // field by field. SmartBin, unlike ProjectMain and Bin, has no DeepClone.
            return id == v.id
                && rev == v.rev
                && parentId == v.parentId
                && metadata.SafeDeepEquals(v.metadata)
                && search.DeepEqualsByJsonSerializer(v.search)
                && created == v.created
                && modified == v.modified;
        }
        #endregion

        #region SmartBin
        public required string id { get; set; }
        public required string rev { get; set; }
        public required string parentId { get; set; }
        public Metadata? metadata { get; set; }

        /// <summary>
        /// 검색
        /// </summary>
        public ClipSearchRequest? search { get; set; }

        /// <summary>
        /// 생성 시간. UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? created { get; set; }

        /// <summary>
        /// 수정 시간, UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }
        #endregion
        #region ILinkalbeChangeTracker
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original => null;

        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get => metadata;
            set => metadata = value;
        }
        #endregion
    }

    /// <summary>
    /// <para>
    /// TLSequence 정보
    /// </para>
    /// <para>
    /// TLSequence 생성
    /// </para>
    /// <para>
    /// TLSequence 상세
    /// </para>
    /// <para>
    /// TLSequence 업데이트
    /// </para>
    /// </summary>
    /// <remarks>
    /// Main 연계 정보
    /// </remarks>
    public class TLSequence
        : IProjectElement, IAssociationHolder, IClipHolder, IRelationHolder, IAttachmentHolder
    {
        /// <summary>
        /// TLSequence has no parentId and carries the most link lists: associations, clips,
        /// relations and attachments each go through UnorderedDeepEquals after the type test.
        /// </summary>
        public bool DeepEquals(IProjectElement? value)
        {
            if (value is not TLSequence v)
                return false;

            return id == v.id
                && rev == v.rev
                && metadata.SafeDeepEquals(v.metadata)
                && associations.UnorderedDeepEquals(v.associations)
                && clips.UnorderedDeepEquals(v.clips)
                && relations.UnorderedDeepEquals(v.relations)
                && attachments.UnorderedDeepEquals(v.attachments)
                && created == v.created
                && modified == v.modified;
        }

        #region TLSequence
        public required string id { get; set; }
        public required string rev { get; set; }
        public Metadata? metadata { get; set; }

        /// <summary>
        /// Link(Association)
        /// </summary>
        public List<Association>? associations { get; set; }

        /// <summary>
        /// Link(Clip)
        /// </summary>
        public List<Clip>? clips { get; set; }

        /// <summary>
        /// Link(Relation)
        /// </summary>
        public List<Relation>? relations { get; set; }

        /// <summary>
        /// 첨부 사진
        /// </summary>
        public List<Attachment>? attachments { get; set; }

        /// <summary>
        /// 생성 시간. UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? created { get; set; }

        /// <summary>
        /// 수정 시간, UTC 시간으로 저장됨
        /// </summary>
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }
        #endregion
        #region ILinkalbeChangeTracker
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original => null;

        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get => metadata;
            set => metadata = value;
        }
        #endregion
    }

    /// <summary>
    /// Project adds owner and the element lists to ProjectMain and inherits its DeepEquals and
    /// DeepClone, which look only at the ProjectMain fields.
    /// </summary>
    [ChangeType(ChangeType.Project)]
    [SwaggerSchemaFilter(typeof(ProjectSchemaFilter))]
    public class Project : ProjectMain, IProject, IAttachmentHolder, IIDHolder
    {
        /// <summary>
        /// <para>
        /// 프로젝트의 소유자
        /// </para>
        /// <para>
        /// 미디어라이브러리 사용자 ID
        /// </para>
        /// </summary>
        [SwaggerReadOnly]
        public string? owner { get; set; }

        /// <summary>
        /// The element lists hold full TLSequence, Bin and SmartBin objects inline, each with its
        /// own id, revision and metadata.
        /// </summary>
        public List<TLSequence>? tlsequences { get; set; }
        public List<Bin>? bins { get; set; }
        public List<SmartBin>? smartBins { get; set; }
        public List<Attachment>? attachments { get; set; }

        #region IProject
        /// <summary>
        /// IsProject is constant true and projectId mirrors id. Both are JSON-ignored and hidden
        /// from Swagger, so they are computed on access and not serialized.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public bool IsProject => true;

        [SwaggerIgnore]
        [JsonIgnore]
        public string? projectId => id;
        #endregion
    }

    /// <summary>
    /// Holds one nullable slot per element kind and serves as the element type of the project
    /// array-patch request and result.
    /// </summary>
    public class ProjectElement
    {
        public ProjectMain? projectMain { get; set; }
        public TLSequence? tlsequence { get; set; }
        public Bin? bin { get; set; }
        public SmartBin? smartBin { get; set; }
    }

    // =================================================================
    //
    // ArrayPatch 지원
    //
    // =================================================================
    /// <summary>
    /// array-patch
    /// </summary>
    [SwaggerSchemaFilter(typeof(ProjectElementArrayPatchRequestFilter))]
    public class ProjectElementArrayPatchRequest : ArrayPatchRequest<ProjectElement>
    {
    }

    [SwaggerSchemaFilter(typeof(ProjectElementArrayPatchResultFilter))]
    public class ProjectElementArrayPatchResult : ArrayPatchResult<ProjectElement>
    {
    }
}
