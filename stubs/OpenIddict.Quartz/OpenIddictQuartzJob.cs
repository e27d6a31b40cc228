// Stub: part of the stand-in for the OpenIddict.Quartz package (see OpenIddictQuartzBuilder.cs).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OpenIddict.Abstractions;
using Quartz;

namespace OpenIddict.Quartz
{
    public sealed class OpenIddictQuartzOptions
    {
        public TimeSpan MinimumAuthorizationLifespan { get; set; } = TimeSpan.FromDays(14);
        public TimeSpan MinimumTokenLifespan { get; set; } = TimeSpan.FromDays(14);
    }

    /// <summary>
    /// Removes expired, revoked or otherwise invalid tokens and authorizations older than the
    /// configured minimum lifespans, through the OpenIddict managers of a fresh scope.
    /// </summary>
    [DisallowConcurrentExecution]
    public sealed class OpenIddictQuartzJob : IJob
    {
        public const string Identity = "OpenIddict.Quartz.PruneJob";

        private readonly IServiceProvider _provider;
        private readonly IOptionsMonitor<OpenIddictQuartzOptions> _options;

        public OpenIddictQuartzJob(IServiceProvider provider, IOptionsMonitor<OpenIddictQuartzOptions> options)
        {
            _provider = provider;
            _options = options;
        }

        public async ValueTask Execute(IJobExecutionContext context, CancellationToken cancellationToken)
        {
            await using var scope = _provider.CreateAsyncScope();
            var now = DateTimeOffset.UtcNow;

            var tokens = scope.ServiceProvider.GetService<IOpenIddictTokenManager>();
            if (tokens != null)
                await tokens.PruneAsync(now - _options.CurrentValue.MinimumTokenLifespan, cancellationToken);

            var authorizations = scope.ServiceProvider.GetService<IOpenIddictAuthorizationManager>();
            if (authorizations != null)
                await authorizations.PruneAsync(now - _options.CurrentValue.MinimumAuthorizationLifespan, cancellationToken);
        }
    }
}
