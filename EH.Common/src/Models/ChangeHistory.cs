using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Reorder is a separate operation from Update.
    /// </summary>
    public enum ChangeOperation
    {
        Create,
        Update,
        Delete,
        Reorder,
    }

    public enum ChangeType
    {
        Asset,
        Association,
        Marker,
        Project,
        Clip,
        SyncTarget,
        SyncContext,
        MetadataSchema,
        Attachment,
        Configuration,
        RenderJob,
        User,
        Queue,
        QueueJob,
        /// <summary>
        /// Everything the subscriber holds is to be read again; published on its own.
        /// </summary>
        Reset,
    }
}
