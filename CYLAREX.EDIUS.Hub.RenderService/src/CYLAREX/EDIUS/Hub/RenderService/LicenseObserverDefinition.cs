/*
 * Holds two double settings for a license check: a period of 1 and a due time of 0. No unit is
 * fixed for either value here.
 */
using System.Runtime.ConstrainedExecution;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    using LC = LicenseObserverDefinition;

    public static class LicenseObserverDefinition
    {
        public const double licenseCheckPeriod = 1;
        public const double licenseCheckDuetime = 0;
    }
}
