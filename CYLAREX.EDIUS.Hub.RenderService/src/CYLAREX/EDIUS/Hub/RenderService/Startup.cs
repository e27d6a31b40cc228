/*
 * Sets up the Render Service's dependency container and HTTP pipeline. The host calls
 * ConfigureServices before Configure, which builds the request pipeline from the registrations.
 * Controllers read and write JSON through System.Text.Json, except for JSON-patch bodies, which go
 * through a Newtonsoft formatter built in a separate container. Jobs and configs are stored
 * through Couchbase Lite repositories, and job changes flow through a shared change buffer to the
 * Message Service. Configure fixes the middleware order that every request passes through.
 */
using CYLAREX.EDIUS.Hub.CBL;
using EHServiceUtility;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Start-up of the Render Service (written after the Queue Service's Startup): registers what
    /// the controllers, services and background tasks of this part take, and starts the
    /// maintenance task, the licence observer, the engine observer, the invalid-job deleter and the
    /// sleep expiry.
    /// </summary>
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // Registers IHttpContextAccessor, so singleton services can reach the current request
            // when one is in progress.
            services.AddHttpContextAccessor();
            services.AddControllers(options =>
            {
                // A request with no body binds the [FromBody] parameter to null instead of
                // recording a model-state error.
                options.AllowEmptyInputInBodyModelBinding = true;
                // The models and controllers were written without nullable annotations: a
                // non-nullable reference is not a required field.
                options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
                // The controllers take Microsoft.AspNetCore.JsonPatch documents (jobs and config PATCH).
                options.InputFormatters.Insert(0, GetJsonPatchInputFormatter());
            }).
            AddJsonOptions(options =>
            {
                // All controller JSON except patch bodies goes through these System.Text.Json
                // options.
                options.JsonSerializerOptions.SetupForEdius();
            });
            // Configuration uses ':' as its separator, so "Couchbase.Lite" is read as one literal
            // section name, not as a nested path.
            services
                .Configure<SyncSettings>(Configuration.GetSection("Sync"))
                .Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"))
                .ConfigureServerSettings(Configuration);

            services.AddSwaggerGen(c =>
            {
                // The group names "v1" and "v1internal" are the names controllers must use to
                // appear in one of the two documents.
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "Chorus Hub Render Service API", Version = "v1" });
                c.SwaggerDoc("v1internal", new OpenApiInfo { Title = "Chorus Hub Render Service API (internal)", Version = "v1" });
                // Lets Swashbuckle read its own attributes on the controllers when it builds the
                // documents.
                c.EnableAnnotations();
            });

            services.AddCors(options =>
            {
                options.AddDefaultPolicy(
                    builder =>
                    {
                        builder
                            .SetIsOriginAllowed(origin => (new Uri(origin)).Host == "localhost")
                            .AllowAnyMethod()
                            .AllowAnyHeader()
                            .AllowCredentials();
                    });
            });

            // Maintenance
            services.AddMaintenanceService<RenderServiceMaintenanceTask>();

            // Each of these is one shared instance for the app's lifetime. That is why
            // SleepService and SleepExpiryObserver see the same in-memory SleepRepository. Hosted
            // services are started by the host in the order they are registered. A generic
            // IModelService is registered only for Config.
            services.AddSingleton<ICommandLineInterface, CommandInterface>()
                .AddSingleton<IRenderServiceContext, RenderServiceContext>()
                .AddSingleton<IDateTimeService, DateTimeService>()
                .AddSingleton<IHashService, HashService>()
                .AddSingleton<IRepositoryService<Job>, CBLRepositoryService<Job>>()
                .AddSingleton<IRepositoryService<Config>, CBLRepositoryService<Config>>()
                .AddSingleton<IModelService<Config>, ModelService<Config>>()
                .AddSingleton<IJobArrangeService, JobArrangeService>()
                .AddSingleton<IJobService, CBLJobService>()
                .AddSingleton<IEngineHolder, EngineHolder>()
                .AddSingleton<IOnMemoryRepository<Sleep>, SleepRepository>()
                .AddSingleton<ISleepService, SleepService>()
                .AddSingleton<IInvalidJobHolder, InvalidJobHolder>()
                .AddSingleton<IObservableInvalidJobNotifier, ObservableInvalidJobNotifier>()
                .AddSingleton<ILicenseHolder, LicenseHolder>()
                .AddSingleton<IXREWatchProvider, XREWatchLoaderProvider>()
                .AddSingleton<ISyncContextService, SyncContextService>()
                .AddSingleton<ISyncTargetService, SyncTargetService>()
                .AddMemoryCache()
                .AddHostedService<LicenseObserver>()
                .AddHostedService<BackgroundEngineObserverService>()
                .AddHostedService<BackgroundInvalidJobDeleteService>()
                .AddHostedService<SleepExpiryObserver>();

            services.AddCouchbaseLite("Render Service");

            // Job changes are published to the Message Service.
            services.AddSingleton<IChangeBuffer<RenderJobChangeTag>, ChangeBuffer<RenderJobChangeTag>>()
                .AddHostedService<ChangeBufferSubscriber<RenderJobChangeTag>>()
                .AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<RenderJobChangeTag>>()!);
            // The non-generic IChangeBuffer registered just above returns the same instance as
            // IChangeBuffer<RenderJobChangeTag>, so changes pushed by SyncContextService end up in
            // this subscriber's buffer. The fallback URL is used only when the key is missing
            // (null); an empty string is passed on as it is.
            services.AddMessageServiceClient(Configuration.GetValue<string>("MessageServiceBaseUrl") ?? EHServiceUtil.GetBaseUrl(serviceEnum.Message, true));
            services.AddChangeNotification<RenderJobChangeTag>(Constants.RenderServiceChangeChannel);

            // This is a static registration, made directly rather than through the DI container.
            CBLConverter.AddFactory(new JobCBLConverterFactory());
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
        {
            Configuration.CorrectUrlSettings(logger);
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            // It is added before MaintenanceMiddleware, so it wraps that middleware, routing and
            // the controllers, and sees exceptions thrown by any of them.
            app.UseMiddleware<EHubExceptionMiddleWare>();
            app.UseMiddleware<MaintenanceMiddleware>();

            app.UseRouting();

            // With endpoint routing, UseCors has to sit between UseRouting and UseEndpoints for
            // the policy to apply to endpoints.
            app.UseCors();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
        }

        /// <summary>
        /// The JSON-patch input formatter of Microsoft.AspNetCore.Mvc.NewtonsoftJson alone, so every
        /// other body stays with System.Text.Json. It reads only JSON-patch documents, for both media
        /// types the PATCH actions consume ("application/json-patch+json", "application/json").
        /// </summary>
        static NewtonsoftJsonPatchInputFormatter GetJsonPatchInputFormatter()
        {
            // A separate container is used so that AddNewtonsoftJson never replaces
            // System.Text.Json in the app's own MVC setup. Its only purpose is to take the
            // formatter it creates.
            var builder = new ServiceCollection()
                .AddLogging()
                .AddMvc()
                .AddNewtonsoftJson()
                .Services.BuildServiceProvider();

            // First() throws if AddNewtonsoftJson did not add a patch formatter.
            var formatter = builder
                .GetRequiredService<IOptions<MvcOptions>>()
                .Value
                .InputFormatters
                .OfType<NewtonsoftJsonPatchInputFormatter>()
                .First();
            // The formatter is inserted at index 0, so it is asked first. A plain application/json
            // body for a JsonPatchDocument parameter is therefore read by Newtonsoft rather than
            // System.Text.Json.
            formatter.SupportedMediaTypes.Add("application/json");
            return formatter;
        }
    }
}
