/*
 * Holds a single fixed Guid, CONFIG_ID, parsed when the static class is first used.
 */
using System;
using System.Numerics;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public static class ConfigModelDefinition
    {
        public static Guid CONFIG_ID = Guid.Parse("B13C2A79-72EE-45A0-8E79-EB239FACAF95");
    }
}
