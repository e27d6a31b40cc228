/*
 * Startup helpers that check and repair Kestrel endpoint URLs across configuration providers, add
 * server-mode settings chosen by a command-line switch, and set the request body size limit.
 * CorrectUrlSettings uses ValidateKestrelUrlPort to tell a usable URL from a bad one; the other
 * helpers stand alone.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

public static class ConfigurationExtensions
{
    public static bool ValidateKestrelUrlPort(string url)
    {
        try
        {
            // Remove scheme (http:// or https://)
            if (url.StartsWith("http://"))
                url = url.Substring(7);
            else if (url.StartsWith("https://"))
                url = url.Substring(8);

            // Remove trailing slash
            if (url.EndsWith("/"))
                url = url.Substring(0, url.Length - 1);

            int lastColon = url.LastIndexOf(':');
            if (lastColon >= 0)
            {
                string portStr = url.Substring(lastColon + 1);
                if (ushort.TryParse(portStr, out var port))
                {
                    return true;
                }
            }
        }
        catch { }
        return false;
    }

    /// <summary>
    /// Walks the providers in registration order and remembers the last valid Http and Https URL it
    /// has seen. A later provider whose URL fails the port check is overwritten in place with the
    /// remembered value, and a warning is logged. An invalid URL with no valid one before it is
    /// left as is. Anything that is not an IConfigurationRoot is returned untouched.
    /// </summary>
    public static IConfiguration CorrectUrlSettings(this IConfiguration configuration, Microsoft.Extensions.Logging.ILogger? logger)
    {
        if (configuration is IConfigurationRoot r)
        {
            string? httpEndpoint = null;
            string? httpsEndpoint = null;
            foreach (var provider in r.Providers)
            {
                if (provider.TryGet("Kestrel:EndPoints:Http:Url", out var url))
                {
                    if (ValidateKestrelUrlPort(url!))
                    {
                        httpEndpoint = url;
                    }
                    else if (httpEndpoint != null)
                    {
                        if (logger != null)
                        {
                            logger.LogWarning($"'{url}' invalid service endpoint. Change to '{httpEndpoint}'");
                        }
                        provider.Set("Kestrel:EndPoints:Http:Url", httpEndpoint);
                    }
                }
                if (provider.TryGet("Kestrel:EndPoints:Https:Url", out url))
                {
                    if (ValidateKestrelUrlPort(url!))
                    {
                        httpsEndpoint = url;
                    }
                    else if (httpsEndpoint != null)
                    {
                        if (logger != null)
                        {
                            logger.LogWarning($"'{url}' invalid service endpoint. Change to '{httpsEndpoint}'");
                        }
                        provider.Set("Kestrel:EndPoints:Https:Url", httpsEndpoint);
                    }
                }
            }
        }
        return configuration;
    }


    public static IConfigurationBuilder AddHubServerConfig(this IConfigurationBuilder builder, string[] args)
    {
        // The switch matches '-server' in any case. The added source comes after earlier ones, so
        // its two sync values override theirs.
        if (args.Any(x => x.Equals("-server", StringComparison.OrdinalIgnoreCase)))
        {
            builder.AddCommandLine([
                    "Sync:TargetHost=localhost",
                    "Sync:IsPrimaryClient=true"
                ]);
        }
        return builder;
    }
    public static KestrelServerOptions SetKestrelOptions(this KestrelServerOptions options, WebHostBuilderContext context, long? defautMaxRequestBodySize)
    {
        long? MaxRequestBodySize = context.Configuration.GetValue<long?>("Kestrel:Limits:MaxRequestBodySize");
        // The configured limit wins over the default. For example, with no configured limit and a
        // default of 1048576, the limit is 1048576. With both null, Kestrel's own limit is kept.
        if (MaxRequestBodySize != null || defautMaxRequestBodySize != null)
        {
            options.Limits.MaxRequestBodySize = MaxRequestBodySize ?? defautMaxRequestBodySize;
        }
        return options;
    }
}
