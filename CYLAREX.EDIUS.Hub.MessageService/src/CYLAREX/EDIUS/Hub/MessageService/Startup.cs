using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Logging;
using CYLAREX.EDIUS.Hub.ModelBinders;

namespace CYLAREX.EDIUS.Hub.MessageService;

public class Startup
{
    public Startup(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    public IConfiguration Configuration { get; }

    // This method gets called by the runtime. Use this method to add services to the container.
    public void ConfigureServices(IServiceCollection services)
    {
        // response gzip compression
        services.AddResponseCompression()
            .AddControllers(options => {
                // Lets an empty request body bind instead of failing model binding with 400.
                options.AllowEmptyInputInBodyModelBinding = true;
                // The models were written without nullable annotations: an unset string is optional.
                options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
            })
            .AddJsonOptions(options =>
        {
            options.JsonSerializerOptions.SetupForEdius();
        })
            ;

        // load the configurations
        services.Configure<HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"))
            .Configure<MessageServiceSettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.MessageService"))
            .Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"))
            .Configure<GzipDecompressionSettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.GzipDecompression"));

        // Register the Swagger services
        services.AddSwaggerGen(c =>
        {
            c.SwaggerDoc("v1", new OpenApiInfo { Title = "Chorus Hub Message Service API", 
                Description = "", 
                Version = "v1" });
            c.EnableAnnotations();
            c.SchemaFilter<SwaggerSchemaFilter>();
            // CustomDocumentFilter for paths
            c.DocumentFilter<CustomDocumentFilter>();
            // RawJsonValue by schema { }
            c.MapType<RawJsonValue>(() => new OpenApiSchema() { });

            // Set the comments path for the Swagger JSON and UI.
            var xmlFilename = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
            // All three XML files must sit beside the binary; each feeds the Swagger descriptions.
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFilename));
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"));
        });

        services.AddCors(options =>
        {
            options.AddDefaultPolicy(builder => {
                // Only origins whose host is localhost are allowed, with credentials; a malformed
                // Origin makes the Uri constructor throw.
                builder.SetIsOriginAllowed(origin => new Uri(origin).Host == "localhost")
                    .AllowAnyMethod()
                    .AllowAnyHeader()
                    .AllowCredentials()
                ;
            });
        });

        // Maintenance Task
        services
            // Maintenance Service
            .AddMaintenanceService<MessageServiceMaintenanceTask>()
            // Recyclable Memory
            .AddRecyclableMemoryStream(Configuration, (settings) =>
            {
                // 128 MB
                settings.MaximumSmallPoolFreeBytes = 1024L * 1024 * 128;
            });

        // The CBL factory is registered alongside the embedded store, which takes its settings
        // from the config added first.
        services
            // load the cbl configurations
            .AddCBLConfig("Message Service", new CBLNameConfigX(
                DBSchemaVersionDefinition.MessageService.DataDirName, ""))
            .AddSingleton<ICBLFactory, CBLFactory>()
            // add the embedded couchbase lite and message service
            .AddEmbeddedCBLMessageService()
            ;
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
    {
        // URL settings are corrected before the pipeline is built.
        Configuration.CorrectUrlSettings(logger);

        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }
        app.UseResponseCompression();

        // The exception middleware is first so it also handles errors from the maintenance gate
        // and the controllers.
        app.UseMiddleware<EHubExceptionMiddleWare>()
            .UseMiddleware<MaintenanceMiddleware>()
            .UseRouting()
            .UseCors()
            .UseAuthorization()
            .UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
    }
}
