/*
 * Defines associations, attachments and thumbnails, the nested parts of an asset document, each
 * with deep equality and deep cloning over its full property set. Association keeps two metadata
 * objects, original and alternative, and exposes them through the IMetadataHolder pair, where only
 * Alternative can be replaced. Attachment carries inline content plus an optional blob holder that
 * is excluded from JSON and the schema, so it takes part in cloning and comparison but not in
 * serialization. Fields marked read-only for the schema, such as assetId and assetRev, still have
 * public setters, so the model itself accepts any value.
 */
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ChangeType(ChangeType.Association)]
    [SwaggerSchemaFilter(typeof(AssociationSchemaFilter))]
    public class Association : IIDHolder, IDateHolder, IModifiedHolder, IMetadataHolder, IAttachmentHolder, IDeepEquatable<Association>, IDeepCloneable<Association>
    {
        /// <summary>
        /// The argument must not be null. Scalars and enums compare with ==, so null equals null;
        /// attachments go through UnorderedDeepEquals and both metadata objects through
        /// SafeDeepEquals, called as extension methods so null members are passed along without
        /// throwing here.
        /// </summary>
        public bool DeepEquals(Association v)
        {
            return
                this.id == v.id &&
                this.type == v.type &&
                this.state == v.state &&
                this.uri == v.uri &&
                this.fileId == v.fileId &&
                this.diskId == v.diskId &&
                this.attachments.UnorderedDeepEquals(v.attachments) &&
                this.mediaType == v.mediaType &&
                this.hasVideo == v.hasVideo &&
                this.hasAudio == v.hasAudio &&
                this.original.SafeDeepEquals(v.original) &&
                this.alternative.SafeDeepEquals(v.alternative) &&
                this.created == v.created &&
                this.modified == v.modified &&
                this.assetId == v.assetId &&
                this.assetRev == v.assetRev;
        }

        /// <summary>
        /// Each metadata object and the attachment list is cloned through ?., keeping nulls as
        /// null; all remaining fields are immutable strings or value types and are copied directly.
        /// </summary>
        public Association DeepClone()
        {
            return new Association
            {
                id = this.id,
                type = this.type,
                state = this.state,
                uri = this.uri,
                fileId = this.fileId,
                diskId = this.diskId,
                attachments = this.attachments?.DeepCloneList(),
                mediaType = this.mediaType,
                hasVideo = this.hasVideo,
                hasAudio = this.hasAudio,
                original = this.original?.DeepClone(),
                alternative = this.alternative?.DeepClone(),

                created = this.created,
                modified = this.modified,
                assetId = this.assetId,
                assetRev = this.assetRev,
            };
        }

        public string? id { get; set; }

        public AssociationType? type { get; set; }
        public AssociationState? state { get; set; }

        public string? uri { get; set; }

        public string? fileId { get; set; }
        public string? diskId { get; set; }

        public List<Attachment>? attachments { get; set; }

        public MediaType? mediaType { get; set; }
        public bool? hasVideo { get; set; }
        public bool? hasAudio { get; set; }

        public Metadata? original { get; set; } // original metadata
        public Metadata? alternative { get; set; } // alternative metadata

        [SwaggerReadOnly]
        public DateTime? created { get; set; }
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        [SwaggerReadOnly]
        public string? assetId { get; set; }
        [SwaggerReadOnly]
        public string? assetRev { get; set; }

        #region IMetadataHolder

        /// <summary>
        /// Original has no setter, so interface callers can read but not replace the original
        /// metadata, while writes through Alternative go straight to the alternative field. Both
        /// are hidden from JSON because the lowercase fields already serialize the same objects.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Original
        {
            get { return this.original; }
        }

        [SwaggerIgnore]
        [JsonIgnore]
        public Metadata? Alternative
        {
            get { return this.alternative; }
            set { this.alternative = value; }
        }

        #endregion
    }

    [ChangeType(ChangeType.Attachment)]
    [SwaggerSchemaFilter(typeof(AttachmentSchemaFilter))]
    public class Attachment : IIDHolder, IModifiedHolder, IDeepEquatable<Attachment>, IDeepCloneable<Attachment>
    {
        /// <summary>
        /// JsonElement defines no == operator, so userData goes through JsonCompare instead;
        /// blobHolder, although excluded from JSON, still takes part through SafeDeepEquals.
        /// </summary>
        public bool DeepEquals(Attachment v)
        {
            return
                this.id == v.id &&
                this.type == v.type &&
                this.thumbnail.SafeDeepEquals(v.thumbnail) &&
                this.userDataType == v.userDataType &&
                this.userData.JsonCompare(v.userData) &&
                this.contentType == v.contentType &&
                this.contentLength == v.contentLength &&
                this.content == v.content &&
                this.modified == v.modified &&
                this.associationId == v.associationId &&
                this.clipId == v.clipId &&
                this.markerId == v.markerId &&
                this.assetId == v.assetId &&
                this.assetRev == v.assetRev &&
                this.blobHolder.SafeDeepEquals(v.blobHolder); 
        }

        /// <summary>
        /// Thumbnail is cloned deeply, but userData is a JsonElement struct copy that still refers
        /// to the same parsed JSON document, and blobHolder is the same reference, so the clone
        /// shares both with the source.
        /// </summary>
        public Attachment DeepClone()
        {
            return new Attachment
            {
                id = this.id,
                type = this.type,
                thumbnail = this.thumbnail?.DeepClone(),
                userDataType = this.userDataType,
                userData = this.userData,
                contentType = this.contentType,
                contentLength = this.contentLength,
                content = this.content,
                modified = this.modified,
                associationId = this.associationId,
                clipId = this.clipId,
                markerId = this.markerId,
                assetId = this.assetId,
                assetRev = this.assetRev,
                blobHolder = this.blobHolder,
            };
        }

        public string? id { get; set; }

        public AttachmentType? type { get; set; }

        public Thumbnail? thumbnail { get; set; }

        public string? userDataType { get; set; }
        public JsonElement? userData { get; set; }

        public string? contentType { get; set; }
        public int? contentLength { get; set; }

        /// <summary>
        /// Documented as write-only in the schema; DeepEquals compares it by string value like the
        /// other scalars.
        /// </summary>
        [SwaggerWriteOnly]
        public string? content { get; set; }

        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        [SwaggerReadOnly]
        public string? associationId { get; set; }
        [SwaggerReadOnly]
        public string? clipId { get; set; }
        [SwaggerReadOnly]
        public string? markerId { get; set; }

        [SwaggerReadOnly]
        public string? assetId { get; set; }
        [SwaggerReadOnly]
        public string? assetRev { get; set; }

        /// <summary>
        /// Not serialized and absent from the schema, so a value here is lost on any JSON round
        /// trip.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public IBlobHolder? blobHolder { get; set; }
    }

    public class Thumbnail : IDeepEquatable<Thumbnail>, IDeepCloneable<Thumbnail>
    {
        /// <summary>
        /// Each part is compared through SafeDeepEquals and cloned through ?., so a missing
        /// position, duration or frame size stays missing in the copy.
        /// </summary>
        public bool DeepEquals(Thumbnail v)
        {
            return
                this.position.SafeDeepEquals(v.position) &&
                this.duration.SafeDeepEquals(v.duration) &&
                this.frameSize.SafeDeepEquals(v.frameSize);
        }

        public Thumbnail DeepClone()
        {
            return new Thumbnail
            {
                position = this.position?.DeepClone(),
                duration = this.duration?.DeepClone(),
                frameSize = this.frameSize?.DeepClone(),
            };
        }

        public Position? position { get; set; }
        public Position? duration { get; set; }

        public FrameSize? frameSize { get; set; }
    }

    /// <summary>
    /// Holds the same owner and asset id fields as Attachment, without the attachment's own id or
    /// content.
    /// </summary>
    public class AttachmentDeleteResult
    {
        public string? associationId { get; set; }
        public string? clipId { get; set; }
        public string? markerId { get; set; }
        public string? assetId { get; set; }
        public string? assetRev { get; set; }
    }
}
