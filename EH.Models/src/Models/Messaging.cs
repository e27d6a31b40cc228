using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class Change : IMessagePayload
    {
        public ChangeType? changeType { get; set; }
        public ChangeOperation? changeOperation { get; set; }

        public ConfigurationType? configurationType { get; set; }
        public string? user { get; set; }
        public string? classId { get; set; }
        public string? environment { get; set; }
        public bool? isNonPrimary { get; set; }
        public List<string>? changeIds { get; set; }
        public ChangeData? data { get; set; }

        /// <summary>
        /// Internal only; never serialized into the message sent to clients.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public List<long?>? cblSequenceNumbers { get; set; }
    }
    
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
        /// Appends data's lists onto this instance's lists. A list that is null here is skipped, so
        /// its incoming items are dropped. If this list exists but the matching list in data is
        /// null, AddRange throws ArgumentNullException; the ! only silences the nullable warning.
        /// </summary>
        public void Combine(ChangeData data)
        {
            this.projects?.AddRange(data.projects!);
            this.assets?.AddRange(data.assets!);
            this.associations?.AddRange(data.associations!);
            this.markers?.AddRange(data.markers!);
            this.clips?.AddRange(data.clips!);
            this.attachments?.AddRange(data.attachments!);

            this.syncContexts?.AddRange(data.syncContexts!);
            this.syncTargets?.AddRange(data.syncTargets!);

            this.metadataSchemas?.AddRange(data.metadataSchemas!);

            this.orders?.AddRange(data.orders!);

            this.configurations?.AddRange(data.configurations!);

            this.renderJobChanges?.AddRange(data.renderJobChanges!);

            this.users?.AddRange(data.users!);

            this.queueChanges?.AddRange(data.queueChanges!);
            this.queueJobChanges?.AddRange(data.queueJobChanges!);
        }
    }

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
        public Change? change { get; set; }
        public string? subject { get; set; }
        public GenericObject? metadata { get; set; }
    }
}
