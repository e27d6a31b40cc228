/*
 * Holds one fixed process-wide Guid, parsed when the class is first used.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    public static class ConfigModelDefinition
    {
        public static Guid CONFIG_ID = Guid.Parse("B13C2A79-72EE-45A0-8E79-EB239FACAF95");
    }
}
