/*
 * Defines the payload shapes for change notifications sent to clients. A Change describes one
 * change event: its type, operation, scope fields and the affected entities in a ChangeData.
 * ChangeData holds one list per entity kind, and Combine merges a second batch into an existing
 * one. ChangeMessage wraps a Change with a subject and metadata. The JsonIgnore attributes keep
 * cblSequenceNumbers and queueName out of serialized output.
 */
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Every property is nullable, so a payload can fill in only the fields that apply to a given
    /// change.
    /// </summary>
    public class Change : IMessagePayload
    {
        public ChangeType? changeType { get; set; }
        public ChangeOperation? changeOperation { get; set; }

        public ConfigurationType? configurationType { get; set; }
        public string? user { get; set; }
        public string? classId { get; set; }
        public string? environment { get; set; }
        public bool? isNonPrimary { get; set; }
        /// <summary>
        /// Kept separate from data, so a change can carry identifiers with or without the full
        /// entities.
        /// </summary>
        public List<string>? changeIds { get; set; }
        public ChangeData? data { get; set; }

        /// <summary>
        /// Internal only; never serialized into the message sent to clients.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public List<long?>? cblSequenceNumbers { get; set; }
    }
    
    /// <summary>
    /// Each entity kind has its own nullable list, so null (kind not supplied) stays distinct from
    /// an empty list.
    /// </summary>
    public class ChangeData
    {
        public List<Project>? projects { get; set; }
        public List<Asset>? assets { get; set; }
        public List<Association>? associations { get; set; }
        public List<Marker>? markers { get; set; }
        public List<Clip>? clips { get; set; }
        public List<Attachment>? attachments { get; set; }

        public List<SyncContext>? syncContexts { get; set; }
        public List<SyncTarget>? syncTargets { get; set; }

        public List<MetadataSchema>? metadataSchemas { get; set; }

        public List<OrderChange>? orders { get; set; }

        public List<ConfigurationResource>? configurations { get; set; }

        public List<RenderJobChange>? renderJobChanges { get; set; }

        public List<User>? users { get; set; }

        public List<QueueChange>? queueChanges { get; set; }

        public List<QueueJobChange>? queueJobChanges { get; set; }

        /// <summary>
        /// Appends data's lists onto this instance's lists. A list that is null in data is skipped,
        /// and a list that is null here is created first.
        /// </summary>
        public void Combine(ChangeData data)
        {
            // The ??= creates a list only when data has entries of that kind, so a kind stays null
            // when both sides lack it. For example, if projects is null here and data has 2
            // projects, a new list of those 2 is created; if this already had 3, the result is 5
            // in order, existing first. Nothing in data is changed, and data itself must not be
            // null, since its lists are read without a check.
            if (data.projects != null) (this.projects ??= []).AddRange(data.projects);
            if (data.assets != null) (this.assets ??= []).AddRange(data.assets);
            if (data.associations != null) (this.associations ??= []).AddRange(data.associations);
            if (data.markers != null) (this.markers ??= []).AddRange(data.markers);
            if (data.clips != null) (this.clips ??= []).AddRange(data.clips);
            if (data.attachments != null) (this.attachments ??= []).AddRange(data.attachments);

            if (data.syncContexts != null) (this.syncContexts ??= []).AddRange(data.syncContexts);
            if (data.syncTargets != null) (this.syncTargets ??= []).AddRange(data.syncTargets);

            if (data.metadataSchemas != null) (this.metadataSchemas ??= []).AddRange(data.metadataSchemas);

            if (data.orders != null) (this.orders ??= []).AddRange(data.orders);

            if (data.configurations != null) (this.configurations ??= []).AddRange(data.configurations);

            if (data.renderJobChanges != null) (this.renderJobChanges ??= []).AddRange(data.renderJobChanges);

            if (data.users != null) (this.users ??= []).AddRange(data.users);

            if (data.queueChanges != null) (this.queueChanges ??= []).AddRange(data.queueChanges);
            if (data.queueJobChanges != null) (this.queueJobChanges ??= []).AddRange(data.queueJobChanges);
        }
    }

    /// <summary>
    /// Base for the job and queue change wrappers below, giving each a list of paths beside its
    /// entity.
    /// </summary>
    public class ChangeBase
    {
        public List<string>? paths { get; set; }
    }

    public class RenderJobChange : ChangeBase
    {
        public Job? job { get; set; }
    }

    public class QueueChange : ChangeBase
    {
        public Queue? queue { get; set; }
    }

    public class QueueJobChange : ChangeBase
    {
        /// <summary>
        /// Not serialized; consumers receive only the job and paths.
        /// </summary>
        [JsonIgnore]
        public string? queueName { get; set; }

        public QueueJob? job { get; set; }
    }

    /// <summary>
    /// A struct, so copies are made on assignment, although change and metadata remain shared
    /// references.
    /// </summary>
    public struct ChangeMessage
    {
        /// <summary>
        /// May be null, so readers of a message should check it before reading its fields.
        /// </summary>
        public Change? change { get; set; }
        public string? subject { get; set; }
        public GenericObject? metadata { get; set; }
    }
}
