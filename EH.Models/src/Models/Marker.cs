using CYLAREX.EDIUS.Hub.Models;
using Swashbuckle.AspNetCore.Annotations;
namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Represents a marker that can be embedded into asset or anchored to a clip or at specific place in the timeline of a server clip.
    /// </summary>
    /// <remarks>
    /// It implements <seealso cref="IIDHolder" /> so that each marker instance can be uniquely identified and also <seealso cref="IAttachmentHolder" /> as so that it can associate arbitrary number of attachments.
    ///In addition, the class implements <seealso cref="IDeepEquatable" /> and <seealso cref="IDeepCloneable" /> interfaces so that the instances can be compared without taking <seealso cref="Id" /> into consideration, and to be initialized by another marker instance.
    /// </remarks>
    [ChangeType(ChangeType.Marker)]
    [SwaggerSchemaFilter(typeof(MarkerSchemaFilter))]
    public class Marker : IIDHolder, IModifiedHolder, IAttachmentHolder, IDeepEquatable<Marker>, IDeepCloneable<Marker>
    {
        /// <summary>
        /// New Marker with additional association, clip, asset and asset revision IDs set after cloning
        /// </summary>
        /// <remarks>
        /// New Marker with additional association, clip, asset and asset revision IDs set after cloning
        /// </remarks>
        /// <returns>Cloned Marker</returns>
        public Marker DeepClone()
        {

            // Every field, including id and the server-set association fields, is copied, so the
            // clone DeepEquals the source; range and attachments are deep cloned so that changing
            // them on the clone leaves the source unchanged.
            var useMarker = new Marker()
            {
                id = id,
                markerType = markerType,
                markerSubtype = markerSubtype,
                range = range?.DeepClone(),
                color = color,
                comment = comment,
                anchor = anchor,
                deleted = deleted,
                attachments = attachments?.DeepCloneList(),
                modified = modified,
                associationId = associationId,
                clipId = clipId,
                assetId = assetId,
                assetRev = assetRev
            };

            return useMarker;
        }



        /// <summary>
        /// <inheritdoc cref="IIDHolder" />
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Mark type
        /// </summary>
        public MarkerType? markerType { get; set; }

        /// <summary>
        /// Mark subtype
        /// </summary>
        public MarkerSubtype? markerSubtype { get; set; }

        /// <summary>
        /// Position/range
        /// </summary>
        public Range range { get; set; }

        /// <summary>
        /// Color
        ///</summary>
        /// <remarks>
        /// Only these colors can be specified for the marker: Orange, Red, Yellow, Blue, Pink, Purple
        ///</remarks>
        [SwaggerDescription("Only these colors can be specified for the marker: Orange, Red, Yellow, Blue, Pink, Purple")]
        public ColorName? color { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// Whether it is anchored to clip timeline or not
        ///If this property is <code> true </code>, then the actual timeline position referencing the asset information should be explicitly specified in order to resolve an absolute timeline position.If <seealso cref="ModMarker.Modified" /> was provided along with this field, the additional association could be acquired by changing the associationId of the request in order to add new associations to existing anchored server clip.
        /// </summary>
        public bool? anchor { get; set; }

        /// <summary>
        /// Deleted flag
        /// </summary>
        public bool? deleted { get; set; }

        /// <summary>
        /// Attachments
        /// </summary>
        public List<Attachment> attachments { get; set; }

        /// <inheritdoc cref="IModifiedHolder.Modified" />
        [SwaggerReadOnly]
        public System.DateTime? modified { get; set; }

		/// <summary>
		/// Association ID
		/// </summary>
		[SwaggerReadOnly]
        public string associationId { get; set; }
		
		/// <summary>
		/// Clip ID
		/// </summary>
		[SwaggerReadOnly]
        public string clipId { get; set; }

		/// <summary>
		/// Asset ID
		/// </summary>
		[SwaggerReadOnly]
        public string assetId { get; set; }

		/// <summary>
		/// Asset Revision.
		/// </summary>
		[SwaggerReadOnly]
        public string assetRev {  get; set; }


        /// <summary>
        /// Performs a deep equality except <see cref="ModMarker.Id" />comparison.
        ///</summary>
        ///<remarks>
        ///	If <see cref="ModMarker.Id" /> match is also to be taken into consideration, you could just perform deep equality comparison between the two markers.
        /// </remarks>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public bool DeepEqualsExceptId(Marker v)
        {

            // v is dereferenced without a check, so passing null throws. Attachments are compared
            // regardless of order, and modified, association, clip, asset and assetRev are left
            // out together with id.
            return (
                this.markerType == v.markerType &&
                this.markerSubtype == v.markerSubtype &&
                ComparerExtensions.SafeDeepEquals(range, v.range) &&
                this.color == v.color &&
                this.comment == v.comment &&
                this.anchor == v.anchor &&
                this.deleted == v.deleted &&
                ComparerExtensions.UnorderedDeepEquals(attachments, v.attachments)
            );
        }

        /// <summary>
        /// Performs a equality deep comparison
        ///</summary>
        ///<remarks>
        ///If you don't want to take <see cref="ModMarker.Id" /> into consideration, please use <seealso cref="DeepEqualsExceptId" />.
        /// </remarks>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public bool DeepEquals(Marker v)
        {
            // id is checked first so that a mismatch returns early, before the deeper range and
            // attachment comparisons run.
            return (
                this.id == v.id &&
                DeepEqualsExceptId(v) &&
                this.modified == v.modified &&
                this.associationId == v.associationId &&
                this.clipId == v.clipId &&
                this.assetId == v.assetId &&
                this.assetRev == v.assetRev
            );
        }
    }

}
