/*
 * Declares storage for job changes: posting them, reading or counting them filtered by start time,
 * event types, key-path patterns and a since-id with paging, and removing them by expiry date.
 */
using System;
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IChangeQueueService
    {
        void PostChanges(IEnumerable<JobChange> changes);
        IEnumerable<JobChange> GetChanges(DateTime startDateTime, List<ChangeEvent> eventTypes, ICollection<String> keyPathPatterns, long? sinceId, int? startAt, int? maxResults);

        int GetChangeCount(DateTime startDateTime, long? sinceChangeId, List<ChangeEvent> eventTypes, 
            ICollection<String> keyPathPatterns);

        bool RemoveChanges(DateTime expireDate);

    }
}
