/*
 * Holds the process-wide pooled memory stream manager used by the pipe writer. A default manager
 * exists from type load. AddRecyclableMemoryStream replaces it with one built from a callback and
 * a configuration section, but registers nothing in the service collection itself.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IO;

namespace CYLAREX.EDIUS.Hub;

public static class RecyclableMemory
{
    /// <summary>
    /// Defaults are 128 KiB blocks, up to 16 MiB of free small blocks (128 blocks of 128 KiB), and
    /// 1 MiB of free large buffers kept for reuse.
    /// </summary>
    static RecyclableMemoryStreamManager.Options StreamManagerOptions { get; } = new RecyclableMemoryStreamManager.Options
    {
        BlockSize = 128 * 1024,
        MaximumSmallPoolFreeBytes = 16 * 1024 * 1024, // 128 * 128 * 1024
        MaximumLargePoolFreeBytes = 1 * 1024 * 1024,
    };
    public static RecyclableMemoryStreamManager StreamManager { get; private set; } = new RecyclableMemoryStreamManager(StreamManagerOptions);

    /// <summary>
    /// Replaces the shared manager, while streams already taken from the old one stay with it. Each
    /// null setting falls back to its default, and the large-pool limit never comes from settings.
    /// </summary>
    public static void InitializeStreamManager(StreamManagerSettings? settings)
    {
        var options = new RecyclableMemoryStreamManager.Options
        {
            BlockSize = settings?.BlockSize ?? StreamManagerOptions.BlockSize,
            MaximumSmallPoolFreeBytes = settings?.MaximumSmallPoolFreeBytes ?? StreamManagerOptions.MaximumSmallPoolFreeBytes,
            MaximumLargePoolFreeBytes = StreamManagerOptions.MaximumLargePoolFreeBytes,
        };
        StreamManager = new RecyclableMemoryStreamManager(options);
    }

    public static IServiceCollection AddRecyclableMemoryStream(this IServiceCollection services, IConfiguration config, Action<StreamManagerSettings>? configure = null)
    {
        var settings = new StreamManagerSettings();
        configure?.Invoke(settings);

        // Configuration values override the callback: if the callback sets BlockSize to 65536 and
        // the section sets 262144, the manager uses 262144. A key that is absent from the section
        // leaves the callback's value in place.
        var cfgSettings = config?.GetSection("CYLAREX.EDIUS.Hub.RecyclableMemoryStream").Get<StreamManagerSettings>();
        if (cfgSettings != null)
        {
            if (cfgSettings.BlockSize.HasValue)
            {
                settings.BlockSize = cfgSettings.BlockSize;
            }
            if (cfgSettings.MaximumSmallPoolFreeBytes.HasValue)
            {
                settings.MaximumSmallPoolFreeBytes = cfgSettings.MaximumSmallPoolFreeBytes;
            }
        }

        InitializeStreamManager(settings);
        return services;
    }

    public class StreamManagerSettings
    {
        public int? BlockSize { get; set; }
        public long? MaximumSmallPoolFreeBytes { get; set; }
    }
}
