// Stand-in for Ocelot's configuration repository and setter (CYLAREX.EDIUS.Hub.ApiGateway reads and replaces the live
// route table through them). The table starts from the "Routes" of the configuration (ocelot.json)
// and is kept in memory; each route's upstream template is compiled for the proxy middleware.
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using Ocelot.Configuration.File;
using Ocelot.Responses;

namespace Ocelot.Configuration
{
    /// <summary>One usable route: its upstream template as a pattern, and how to build the downstream path.</summary>
    public class DownstreamRoute
    {
        private static readonly Regex Placeholder = new(@"\{([^{}/]+)\}");
        private readonly Regex upstream;
        private readonly List<string> names = new();

        public FileRoute File { get; }

        private DownstreamRoute(FileRoute file)
        {
            File = file;
            var template = file.UpstreamPathTemplate;
            var pattern = new System.Text.StringBuilder("^");
            var last = 0;
            foreach (Match m in Placeholder.Matches(template))
            {
                pattern.Append(Regex.Escape(template[last..m.Index]));
                var atEnd = m.Index + m.Length == template.Length;
                // A placeholder that ends the template takes the rest of the path; others one segment.
                pattern.Append(atEnd ? $"(?<p{names.Count}>.*)" : $"(?<p{names.Count}>[^/]*)");
                names.Add(m.Groups[1].Value);
                last = m.Index + m.Length;
            }
            pattern.Append(Regex.Escape(template[last..])).Append('$');
            upstream = new Regex(pattern.ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        public static List<Error> Validate(FileRoute r)
        {
            var errors = new List<Error>();
            if (r is null)
            {
                errors.Add(new Error("Route is null"));
                return errors;
            }
            if (string.IsNullOrEmpty(r.UpstreamPathTemplate) || !r.UpstreamPathTemplate.StartsWith('/'))
                errors.Add(new Error($"UpstreamPathTemplate '{r.UpstreamPathTemplate}' must start with '/'"));
            if (string.IsNullOrEmpty(r.DownstreamPathTemplate) || !r.DownstreamPathTemplate.StartsWith('/'))
                errors.Add(new Error($"DownstreamPathTemplate '{r.DownstreamPathTemplate}' must start with '/'"));
            if (!string.IsNullOrEmpty(r.DownstreamScheme) && r.DownstreamScheme != "http" && r.DownstreamScheme != "https")
                errors.Add(new Error($"DownstreamScheme '{r.DownstreamScheme}' is not http or https"));
            if (r.DownstreamHostAndPorts is null || r.DownstreamHostAndPorts.Count == 0
                || r.DownstreamHostAndPorts.Any(h => h is null || string.IsNullOrEmpty(h.Host) || h.Port <= 0 || h.Port > 65535))
                errors.Add(new Error($"Route '{r.UpstreamPathTemplate}' needs DownstreamHostAndPorts with a host and a port"));
            return errors;
        }

        public static DownstreamRoute Create(FileRoute r) => new(r);

        /// <summary>True when method and path match; downstreamPath is the downstream template with the placeholders filled.</summary>
        public bool TryMatch(string method, string path, out string downstreamPath)
        {
            downstreamPath = null;
            if (File.UpstreamHttpMethod is { Count: > 0 } methods && !methods.Any(m => string.Equals(m, method, StringComparison.OrdinalIgnoreCase)))
                return false;
            var m = upstream.Match(path);
            if (!m.Success)
                return false;
            var result = File.DownstreamPathTemplate;
            for (var i = 0; i < names.Count; i++)
                result = result.Replace("{" + names[i] + "}", m.Groups["p" + i].Value);
            downstreamPath = result;
            return true;
        }
    }
}

namespace Ocelot.Configuration.Repository
{
    public interface IFileConfigurationRepository
    {
        Task<Response<FileConfiguration>> Get();
        Task<Response> Set(FileConfiguration fileConfiguration);
    }

    public class FileConfigurationRepository : IFileConfigurationRepository
    {
        private volatile Snapshot current;

        private sealed record Snapshot(FileConfiguration File, IReadOnlyList<DownstreamRoute> Routes);

        public FileConfigurationRepository(IConfiguration configuration)
        {
            // Unusable routes are dropped from the proxy silently here, whereas Ocelot refuses to
            // start and throws with the list of validation errors when the configuration is
            // invalid.
            var file = new FileConfiguration { Routes = configuration.GetSection("Routes").Get<List<FileRoute>>() ?? new() };
            // Routes of the shipped file that are not usable are kept in the table but not proxied.
            current = new Snapshot(file, file.Routes.Where(r => DownstreamRoute.Validate(r).Count == 0).Select(DownstreamRoute.Create).ToList());
        }

        public IReadOnlyList<DownstreamRoute> Routes => current.Routes;

        public Task<Response<FileConfiguration>> Get() => Task.FromResult(new Response<FileConfiguration>(current.File));

        /// <summary>
        /// Only replaces the in-memory snapshot, whereas Ocelot's disk repository also writes the
        /// new configuration back to ocelot.json.
        /// </summary>
        public Task<Response> Set(FileConfiguration fileConfiguration)
        {
            var routes = fileConfiguration?.Routes ?? new List<FileRoute>();
            var errors = routes.SelectMany(DownstreamRoute.Validate).ToList();
            if (errors.Count > 0)
                return Task.FromResult(new Response(errors));
            current = new Snapshot(fileConfiguration, routes.Select(DownstreamRoute.Create).ToList());
            return Task.FromResult(new Response());
        }
    }
}

namespace Ocelot.Configuration.Setter
{
    using Ocelot.Configuration.Repository;

    public interface IFileConfigurationSetter
    {
        Task<Response> Set(FileConfiguration fileConfiguration);
    }

    public class FileConfigurationSetter : IFileConfigurationSetter
    {
        private readonly IFileConfigurationRepository repository;
        public FileConfigurationSetter(IFileConfigurationRepository repository) => this.repository = repository;
        public Task<Response> Set(FileConfiguration fileConfiguration) => repository.Set(fileConfiguration);
    }
}
