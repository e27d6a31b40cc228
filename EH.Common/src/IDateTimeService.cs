/*
 * Supplies the current UTC time through an interface rather than reading DateTime directly.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    public interface IDateTimeService
    {
        DateTime UtcNow { get; }
    }
}
