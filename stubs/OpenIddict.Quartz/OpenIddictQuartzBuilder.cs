// Stub: stands in for the OpenIddict.Quartz package (not served by any registry here). It keeps the
// members the Identity Service calls (UseQuartz and the minimum lifespans) and hands the periodic
// pruning of expired tokens and authorizations to the served Quartz scheduler.
using OpenIddict.Quartz;
using Quartz;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class OpenIddictQuartzExtensions
    {
        /// <summary>
        /// Registers a Quartz job that prunes the OpenIddict token and authorization stores.
        /// </summary>
        public static OpenIddictQuartzBuilder UseQuartz(this OpenIddictCoreBuilder builder)
        {
            builder.Services.AddQuartz(quartz => quartz
                .AddJob<OpenIddictQuartzJob>(job => job.StoreDurably().WithIdentity(OpenIddictQuartzJob.Identity))
                .AddTrigger<OpenIddictQuartzJob>(trigger => trigger
                    .ForJob(OpenIddictQuartzJob.Identity)
                    .WithSimpleSchedule(schedule => schedule.WithInterval(TimeSpan.FromHours(1)).RepeatForever())
                    .StartAt(DateTimeOffset.UtcNow.AddMinutes(2))));

            return new OpenIddictQuartzBuilder(builder.Services);
        }
    }

    public sealed class OpenIddictQuartzBuilder
    {
        public OpenIddictQuartzBuilder(IServiceCollection services) => Services = services;

        public IServiceCollection Services { get; }

        /// <summary>
        /// Authorizations younger than this are kept by the pruning job.
        /// </summary>
        public OpenIddictQuartzBuilder SetMinimumAuthorizationLifespan(TimeSpan lifespan)
        {
            Services.Configure<OpenIddictQuartzOptions>(options => options.MinimumAuthorizationLifespan = lifespan);
            return this;
        }

        /// <summary>
        /// Tokens younger than this are kept by the pruning job.
        /// </summary>
        public OpenIddictQuartzBuilder SetMinimumTokenLifespan(TimeSpan lifespan)
        {
            Services.Configure<OpenIddictQuartzOptions>(options => options.MinimumTokenLifespan = lifespan);
            return this;
        }
    }
}
