/*
 * Configures the asset store web host. ConfigureServices binds configuration sections to settings
 * types, sets up JWT bearer authentication against the platform service, builds two Swagger
 * documents and registers the services, change buffer, message client and CORS policy. Configure
 * then builds the request pipeline in a fixed order and, when a web client folder can be found,
 * serves its static files under a fixed request path. The runtime calls ConfigureServices before
 * Configure, and both read the same Configuration given to the constructor.
 */
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Reflection;
using System.Net.Http;
using System.Net.Security;

using CYLAREX.EDIUS.Hub.AssetStoreHost;
using EH.Common;
using EH.Models;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.ModelBinders;
using EHServiceUtility;

using AssetStore.Common;
using AssetStore.Common.CBL;

using HTTPRequest;

using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi;

using Swashbuckle.AspNetCore.Annotations;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStoreHost
{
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
            // Compression is registered here and turned on by UseResponseCompression in Configure;
            // both halves are needed. The empty controller options lambda leaves MVC defaults
            // unchanged.
            services.AddHttpContextAccessor()
                    .AddResponseCompression()
                    .AddControllers(options =>
                    {
                    })
                    .AddJsonOptions(options =>
                    {
                        options.JsonSerializerOptions.SetupForEdius();
                    });

            // Each call binds one configuration section to a settings type. A dot in a section
            // name is part of the key, not a separator (the separator is a colon), so
            // "Couchbase.Lite" is one top-level key.
            services.Configure<SyncSettings>(Configuration.GetSection("Sync"));
            services.Configure<HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"));
            services.Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"));
            services.ConfigureServerSettings(Configuration);
            services.Configure<CBLAssetRepositorySettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.CBL.CBLAssetRepository"));
            services.Configure<GzipDecompressionSettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.GzipDecompression"));

            services.AddAuthentication()
                    .AddJwtBearer("Bearer", options =>
                    {
                        // The handler fetches the authority's signing-key metadata at runtime
                        // through the backchannel handler set up below.
                        options.Authority = EHServiceUtil.GetBaseUrl(serviceEnum.PlatformService);
                        options.TokenValidationParameters = new TokenValidationParameters
                        {
                            ValidateAudience = false,
                            ValidateIssuer = false,
                        };
                        // The callback accepts a backchannel server certificate only when the
                        // reported SSL policy errors are None.
                        options.BackchannelHttpHandler = new HttpClientHandler
                        {
                            ServerCertificateCustomValidationCallback = (c, i, q, r) => r == SslPolicyErrors.None
                        };
                        // The default handlers are replaced by a single JwtSecurityTokenHandler
                        // with MapInboundClaims off, so claim types stay exactly as in the token;
                        // for example "sub" is not renamed to the long NameIdentifier claim URI,
                        // and code reading claims must use the short names.
                        options.TokenHandlers.Clear();
                        options.TokenHandlers.Add(new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler()
                        {
                            MapInboundClaims = false
                        });
                    });

            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc(
                    "v1",
                    new OpenApiInfo
                    {
                        Title = "Chorus Hub Asset Store API",
                        Description = "Asset Store is a service that manages the metadata of asset and project.",
                        Version = "v1"
                    }
                );

                c.SwaggerDoc(
                    "v1internal",
                    new OpenApiInfo
                    {
                        Title = "Chorus Hub Asset Store API - Internal",
                        Description = "Asset Store is a service that manages the metadata of asset and project.",
                        Version = "v1-internal"
                    }
                );

                c.EnableAnnotations();
                // The scheme is declared as an API key in the Authorization header, so Swagger UI
                // sends exactly what the user types; the value must include the "Bearer " prefix,
                // as the description shows.
                c.AddSecurityDefinition(
                    "Bearer",
                    new OpenApiSecurityScheme() {
                        Description = "Example: 'Bearer <access-token>'",
                        Name = "Authorization",
                        In = ParameterLocation.Header,
                        Type = SecuritySchemeType.ApiKey,
                        Scheme = "Bearer"
                    }
                );

                // The requirement is added for the whole document with an empty scope list, so
                // every operation is shown as needing the Bearer scheme.
                c.AddSecurityRequirement( document => 
                    new OpenApiSecurityRequirement()
                    {
                        [ new OpenApiSecuritySchemeReference("Bearer", document) ] = new List<string>(),
                    }
                );

                c.SchemaFilter<SwaggerSchemaFilter>();
                c.DocumentFilter<CustomDocumentFilter>();

                // XML doc files are read from the application base directory: the host's own,
                // named after the executing assembly (an assembly named Foo gives Foo.xml), then
                // those of three referenced libraries.
                var xmlFile = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFile));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "AssetStore.Common.xml"));
            });

            services.AddMaintenanceService<AssetStoreMaintenanceTask>();

            services.AddHostedService<ChangeBufferSubscriber<AssetChangeTag>>();
            services.AddSingleton<IChangeBuffer<AssetChangeTag>, ChangeBuffer<AssetChangeTag>>();
            // The buffer is registered once as a singleton and exposed again under the non-generic
            // IChangeBuffer by forwarding, so both interfaces resolve to one shared instance, not
            // two.
            services.AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<AssetChangeTag>>());

            // Dependency Injection Setup
            services.AddTransient<IJsonPatchService, JsonPatchService>();
            // Scoped services get one instance per HTTP request; singletons live for the process.
            // A singleton must not take a scoped service in its constructor, or the container
            // rejects it when scope validation is on, as it is by default in Development.
            services.AddScoped<IMetadataService, MetadataService>();
            services.AddScoped<IAssetService, AssetService>();
            services.AddScoped<IAssociationService, AssociationService>();
            services.AddScoped<IClipService, ClipService>();
            services.AddScoped<IMarkerService, MarkerService>();
            services.AddScoped<IProjectService, ProjectService>();
            services.AddScoped<IAttachmentService, AttachmentService>();
            services.AddScoped<ISyncTargetService, SyncTargetService>();
            services.AddSingleton<ISyncContextService, SyncContextService>();
            services.AddSingleton<IIDService, IDService>();
            services.AddSingleton<IUriService, UriService>();
            services.AddSingleton<IAssetModelService, AssetModelService>();
            // MetadataValidator is created once and handed out for both IMetadataValidator and
            // IMetadataNameResolver, so validation and name resolution share one object and its
            // state.
            services.AddSingleton<MetadataValidator>();
            services.AddSingleton<IMetadataValidator>(x => x.GetService<MetadataValidator>());
            services.AddSingleton<IMetadataNameResolver>(x => x.GetService<MetadataValidator>());
            services.AddSingleton<IMetadataSchemaHelper, MetadataSchemaHelper>();
            services.AddSingleton<IHashService, HashService>();
            services.AddSingleton<IMetadataLoader, MetadataLoader>();
            services.AddSingleton<IProjectUtil, ProjectUtil>();
            services.AddScoped<IProjectOperator, ProjectOperator>();
            services.AddSingleton<IAssetSearchDataSchemaHelper, AssetSearchDataSchemaHelper>();
            services.AddSingleton<IDateTimeService, DateTimeService>();

            services.AddCouchbaseLite("Asset Store");
            // A MessageServiceBaseUrl setting wins; the message service's default base URL applies
            // only when the setting is absent (null). An empty string is not null and is passed
            // through unchanged.
            var messageServiceUrl = Configuration.GetValue<string>("MessageServiceBaseUrl") ?? EHServiceUtil.GetBaseUrl(serviceEnum.MessageService);
            services.AddMessageServiceClient(messageServiceUrl);

            MessageServiceClient.Configure(Configuration);

            services.AddChangeNotification<AssetChangeTag>("eh-asset-change");

            CBLConverter.AddFactory(new CBLAssetConverterFactory());

            // Configure Cross-Origin Resource Sharing such that APIs can be called on web browser from localhost origins.
            services.AddCors(options =>
            {
                options.AddDefaultPolicy(
                    builder =>
                    {
                        // The origin is parsed as an absolute URI and allowed only if its host is
                        // exactly "localhost": any scheme or port passes, an unparsable origin
                        // fails TryCreate and is refused, and a loopback IP literal does not
                        // match. A predicate is needed because credentials cannot be combined with
                        // a wildcard origin.
                        builder.SetIsOriginAllowed(origin => Uri.TryCreate(origin, UriKind.Absolute, out var originUri) && originUri.Host == "localhost")
                               .AllowAnyMethod()
                               .AllowAnyHeader()
                               .AllowCredentials();
                    }
                );
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger, ILoggerFactory loggerFactory)
        {
            loggerFactory.Configure();
            Configuration.CorrectUrlSettings(logger);

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            // Added first, compression wraps every later middleware and can compress their
            // responses, static files included.
            app.UseResponseCompression();

            // Middleware runs in the order added, so the exception middleware wraps the
            // maintenance middleware, routing and everything after them.
            app.UseMiddleware<EHubExceptionMiddleWare>();
            app.UseMiddleware<MaintenanceMiddleware>();
            app.UseRouting();

            // UseCors must sit between UseRouting and UseEndpoints, and before UseAuthorization,
            // so it sees the matched endpoint and answers preflight requests before authorization
            // runs.
            app.UseCors();

            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // Controllers are tried first; when no endpoint matches, the request goes on to
                // the file server added below.
                endpoints.MapControllers();
            });

            // Serve static client files
            var staticFilesRoot = Configuration.GetValue<string>("FileServerRoot");
            string? physicalPath = null;
            // A fully qualified FileServerRoot is used as is; a relative one is resolved against
            // the executable's directory, so "web" beside an executable in C:\App gives
            // C:\App\web. A rooted but not fully qualified path, such as "\web" on Windows,
            // matches neither branch and falls through to the webclient search.
            if (!String.IsNullOrEmpty(staticFilesRoot))
            {
                if (Path.IsPathFullyQualified(staticFilesRoot))
                    physicalPath = staticFilesRoot;
                else if (!Path.IsPathRooted(staticFilesRoot))
                    physicalPath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), staticFilesRoot);
            }

            // when fileServerRoot isn't set, check if "webclient" directory exist next to the executable or the current working
            // directory (because executable directory may not be under working directory in debug).
            if (String.IsNullOrEmpty(physicalPath))
            {
                physicalPath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "webclient");
                if (!Directory.Exists(physicalPath))
                {
                    physicalPath = Path.Combine(Directory.GetCurrentDirectory(), "webclient");
                    if (!Directory.Exists(physicalPath))
                        physicalPath = String.Empty;
                }
            }

            if (!String.IsNullOrEmpty(physicalPath))
            {
                // Default files are on, so a request for the folder itself returns a default
                // document such as index.html if present; directory listings stay off.
                app.UseFileServer(new FileServerOptions()
                {
                    EnableDefaultFiles = true,
                    EnableDirectoryBrowsing = false,
                    FileProvider = new PhysicalFileProvider(physicalPath),
                    RequestPath = new Microsoft.AspNetCore.Http.PathString("/edius-hub/asset/v1/webclient"),
                });
            }
        }
    }
}
