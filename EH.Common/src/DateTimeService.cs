/*
 * Supplies the current UTC time through IDateTimeService, read anew on every property access.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    public class DateTimeService : IDateTimeService
    {
        public DateTime UtcNow => DateTime.UtcNow;

    }

}
